/*
 * Standalone protobuf-net record with a question, its answer and an integer array.
 */
using ProtoBuf;


namespace GameSaveData
{
	[global::ProtoBuf.ProtoContract]
	public class PuzzleBonus 
	{

		public PuzzleBonus () 
		{
		}


		[global::ProtoBuf.ProtoMember(1)]
		public string answer;

		[global::ProtoBuf.ProtoMember(2)]
		public string question;

		[global::ProtoBuf.ProtoMember(3)]
		public int[] indexes;

	}

}
