/*
 * Stores challenge records with protobuf-net: five base fields, shared by three derived contracts.
 */
using ProtoBuf;


namespace GameSaveData
{
	/// <summary>
	/// Subtype fields are nested under tags 100–102, so changing any of these tags stops data
	/// written earlier from being read.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	[global::ProtoBuf.ProtoInclude(100, typeof(NumericData))]
	[global::ProtoBuf.ProtoInclude(102, typeof(TwoStringData))]
	[global::ProtoBuf.ProtoInclude(101, typeof(RuleData))]
	public class ChallengeData 
	{

		public ChallengeData () 
		{
		}


		[global::ProtoBuf.ProtoMember(1)]
		public string title;

		[global::ProtoBuf.ProtoMember(2)]
		public string description;

		[global::ProtoBuf.ProtoMember(3)]
		public string shortdescription;

		[global::ProtoBuf.ProtoMember(4)]
		public int type;

		[global::ProtoBuf.ProtoMember(5)]
		public int category;

	}

}
