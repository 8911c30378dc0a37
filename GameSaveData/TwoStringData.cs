/*
 * Challenge subtype under tag 102 that adds an integer goal and a second string, d2.
 */
using ProtoBuf;


namespace GameSaveData
{
	[global::ProtoBuf.ProtoContract]
	public class TwoStringData : ChallengeData 
	{

		public TwoStringData () 
		{
		}


		[global::ProtoBuf.ProtoMember(1)]
		public int goal;

		[global::ProtoBuf.ProtoMember(2)]
		public string d2;

	}

}
