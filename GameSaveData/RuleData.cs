/*
 * Challenge subtype under tag 101 that adds a goal and a rule, both integers.
 */
using ProtoBuf;


namespace GameSaveData
{
	[global::ProtoBuf.ProtoContract]
	public class RuleData : ChallengeData 
	{

		public RuleData () 
		{
		}


		[global::ProtoBuf.ProtoMember(1)]
		public int goal;

		[global::ProtoBuf.ProtoMember(2)]
		public int rule;

	}

}
