/*
 * Challenge subtype under tag 100 that adds one integer goal.
 */
using ProtoBuf;


namespace GameSaveData
{
	[global::ProtoBuf.ProtoContract]
	public class NumericData : ChallengeData 
	{

		public NumericData () 
		{
		}


		[global::ProtoBuf.ProtoMember(1)]
		public int goal;

	}

}
