/*
 * Hand-written protobuf-net serialization for five save-data types, built on a custom TypeModel.
 * The order of `knownTypes` sets the integer keys that `Serialize` and `Deserialize` switch on.
 * `GetKeyImpl` sends the three ChallengeData subtypes to the ChallengeData key. The ChallengeData
 * writer and reader therefore carry each subtype as a nested field (100, 101 or 102) next to the
 * shared base fields. Each reader creates its object lazily on the first field and registers it
 * with `NoteObject`, so an empty message still yields a fresh default instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed class GameDataSerializer : TypeModel
{
	/// <summary>
	/// The position in this array is the model key: 0 to 2 are the ChallengeData subtypes, 3 is
	/// PuzzleBonus and 4 is the ChallengeData base. Reordering it changes every key used by
	/// `GetKeyImpl`, `Serialize` and `Deserialize`.
	/// </summary>
	private static readonly Type[] knownTypes = new Type[5]
	{
		typeof(GameSaveData.TwoStringData),
		typeof(GameSaveData.NumericData),
		typeof(GameSaveData.RuleData),
		typeof(GameSaveData.PuzzleBonus),
		typeof(GameSaveData.ChallengeData)
	};

	private static void Write(GameSaveData.PuzzleBonus instance, ProtoWriter dest)
	{
		// Only the exact type is accepted, because no subtype branches exist for PuzzleBonus and a
		// derived object's extra data would be lost.
		if (instance.GetType() != typeof(GameSaveData.PuzzleBonus))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.PuzzleBonus), instance.GetType());
		}
		string answer = instance.answer;
		// A null string is left out of the stream entirely, so reading it back leaves the field at
		// whatever the target object already holds.
		if (answer != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
			ProtoWriter.WriteString(answer, dest);
		}
		string question = instance.question;
		if (question != null)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
			ProtoWriter.WriteString(question, dest);
		}
		int[] indexes = instance.indexes;
		// A null array writes nothing. An empty array also writes nothing, so both read back the
		// same way.
		if (indexes == null)
		{
			return;
		}
		// The array is written unpacked: every element gets its own field-3 header. For example,
		// [4, 7] becomes two header-plus-varint pairs.
		foreach (int index in indexes)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
			ProtoWriter.WriteInt32(index, dest);
		}
	}

	private static GameSaveData.PuzzleBonus Read(GameSaveData.PuzzleBonus instance, ProtoReader source)
	{
		int field;
		// ReadFieldHeader returns 0 at the end of the message or sub-item, which ends the loop.
		while ((field = source.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				if (instance == null)
				{
					instance = new GameSaveData.PuzzleBonus();
					ProtoReader.NoteObject(instance, source);
				}
				string answer = source.ReadString();
				if (answer != null)
				{
					instance.answer = answer;
				}
				break;
			case 2:
				if (instance == null)
				{
					instance = new GameSaveData.PuzzleBonus();
					ProtoReader.NoteObject(instance, source);
				}
				string question = source.ReadString();
				if (question != null)
				{
					instance.question = question;
				}
				break;
			case 3:
			{
				if (instance == null)
				{
					instance = new GameSaveData.PuzzleBonus();
					ProtoReader.NoteObject(instance, source);
				}
				int[] indexes = instance.indexes;
				List<int> list;
				// Field 3 is accepted in both encodings. Unpacked values arrive as separate
				// Variant fields, and TryReadFieldHeader keeps consuming consecutive field-3
				// headers. A packed run arrives as one length-delimited block read inside a
				// sub-item.
				if (source.WireType != WireType.String)
				{
					list = new List<int>();
					do
					{
						list.Add(source.ReadInt32());
					}
					while (source.TryReadFieldHeader(field));
				}
				else
				{
					SubItemToken token = ProtoReader.StartSubItem(source);
					list = new List<int>();
					while (ProtoReader.HasSubValue(WireType.Variant, source))
					{
						list.Add(source.ReadInt32());
					}
					ProtoReader.EndSubItem(token, source);
				}
				// New values are appended to any array the instance already has, not written over
				// it. For example, existing [1, 2] plus a read of [3] gives [1, 2, 3]. This also
				// joins field-3 runs that other fields have split apart.
				int count = ((indexes == null) ? 0 : indexes.Length);
				int[] array = new int[count + list.Count];
				if (count != 0)
				{
					indexes.CopyTo(array, 0);
				}
				list.CopyTo(array, count);
				indexes = array;
				if (indexes != null)
				{
					instance.indexes = indexes;
				}
				break;
			}
			// Unknown field numbers are skipped, so data with extra fields still loads.
			default:
				if (instance == null)
				{
					instance = new GameSaveData.PuzzleBonus();
					ProtoReader.NoteObject(instance, source);
				}
				source.SkipField();
				break;
			}
		}
		// With no fields at all, a default object is still created and returned instead of null.
		if (instance == null)
		{
			instance = new GameSaveData.PuzzleBonus();
			ProtoReader.NoteObject(instance, source);
		}
		return instance;
	}

	private static void Write(GameSaveData.ChallengeData instance, ProtoWriter dest)
	{
		// The subtype is written first as a nested message under its own field number, then the
		// base fields follow at the outer level. This lets the reader build the right subtype
		// before it fills in title, description and the rest. Each type test runs in order, and
		// the first match wins.
		if (instance is GameSaveData.NumericData numericData)
		{
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			SubItemToken token = ProtoWriter.StartSubItem(null, dest);
			Write(numericData, dest);
			ProtoWriter.EndSubItem(token, dest);
		}
		else
		{
			if (instance is GameSaveData.RuleData ruleData)
			{
				ProtoWriter.WriteFieldHeader(101, WireType.String, dest);
				SubItemToken token = ProtoWriter.StartSubItem(null, dest);
				Write(ruleData, dest);
				ProtoWriter.EndSubItem(token, dest);
			}
			else
			{
				if (instance is GameSaveData.TwoStringData twoStringData)
				{
					ProtoWriter.WriteFieldHeader(102, WireType.String, dest);
					SubItemToken token = ProtoWriter.StartSubItem(null, dest);
					Write(twoStringData, dest);
					ProtoWriter.EndSubItem(token, dest);
				}
				else if (instance.GetType() != typeof(GameSaveData.ChallengeData))
				{
					TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.ChallengeData), instance.GetType());
				}
			}
		}
		string title = instance.title;
		if (title != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
			ProtoWriter.WriteString(title, dest);
		}
		string description = instance.description;
		if (description != null)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
			ProtoWriter.WriteString(description, dest);
		}
		string shortdescription = instance.shortdescription;
		if (shortdescription != null)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
			ProtoWriter.WriteString(shortdescription, dest);
		}
		int type = instance.type;
		// Zero type and category are omitted. On read, an absent field leaves the existing value,
		// which is 0 for a new object.
		if (type != 0)
		{
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, dest);
			ProtoWriter.WriteInt32(type, dest);
		}
		int category = instance.category;
		if (category != 0)
		{
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
			ProtoWriter.WriteInt32(category, dest);
		}
	}

	/// <summary>
	/// Called with null at top level or with an existing object to merge into. The returned
	/// reference can differ from the one passed in when a subtype field replaces it.
	/// </summary>
	private static GameSaveData.ChallengeData Read(GameSaveData.ChallengeData instance, ProtoReader source)
	{
		int field;
		while ((field = source.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				if (instance == null)
				{
					instance = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(instance, source);
				}
				string title = source.ReadString();
				if (title != null)
				{
					instance.title = title;
				}
				break;
			case 2:
				if (instance == null)
				{
					instance = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(instance, source);
				}
				string description = source.ReadString();
				if (description != null)
				{
					instance.description = description;
				}
				break;
			case 3:
				if (instance == null)
				{
					instance = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(instance, source);
				}
				string shortdescription = source.ReadString();
				if (shortdescription != null)
				{
					instance.shortdescription = shortdescription;
				}
				break;
			case 4:
			{
				if (instance == null)
				{
					instance = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(instance, source);
				}
				instance.type = source.ReadInt32();
				break;
			}
			case 5:
			{
				if (instance == null)
				{
					instance = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(instance, source);
				}
				instance.category = source.ReadInt32();
				break;
			}
			case 100:
			{
				// If a base object, or one of another subtype, was already built from earlier
				// fields, ProtoReader.Merge moves its values onto a new NumericData. If instance
				// is null, the cast below yields null and the NumericData reader creates the
				// object itself.
				if (instance != null && !(instance is GameSaveData.NumericData))
				{
					GameSaveData.NumericData numericData = new GameSaveData.NumericData();
					ProtoReader.NoteObject(numericData, source);
					instance = (GameSaveData.ChallengeData)ProtoReader.Merge(source, instance, numericData);
				}
				// The subtype's own fields sit inside the length-delimited sub-item. StartSubItem
				// and EndSubItem must bracket the nested read so the outer loop resumes after it.
				SubItemToken token = ProtoReader.StartSubItem(source);
				instance = Read((GameSaveData.NumericData)instance, source);
				ProtoReader.EndSubItem(token, source);
				break;
			}
			case 101:
			{
				// Same replacement as field 100, producing a RuleData.
				if (instance != null && !(instance is GameSaveData.RuleData))
				{
					GameSaveData.RuleData ruleData = new GameSaveData.RuleData();
					ProtoReader.NoteObject(ruleData, source);
					instance = (GameSaveData.ChallengeData)ProtoReader.Merge(source, instance, ruleData);
				}
				SubItemToken token = ProtoReader.StartSubItem(source);
				instance = Read((GameSaveData.RuleData)instance, source);
				ProtoReader.EndSubItem(token, source);
				break;
			}
			case 102:
			{
				// Same replacement as field 100, producing a TwoStringData.
				if (instance != null && !(instance is GameSaveData.TwoStringData))
				{
					GameSaveData.TwoStringData twoStringData = new GameSaveData.TwoStringData();
					ProtoReader.NoteObject(twoStringData, source);
					instance = (GameSaveData.ChallengeData)ProtoReader.Merge(source, instance, twoStringData);
				}
				SubItemToken token = ProtoReader.StartSubItem(source);
				instance = Read((GameSaveData.TwoStringData)instance, source);
				ProtoReader.EndSubItem(token, source);
				break;
			}
			default:
				if (instance == null)
				{
					instance = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(instance, source);
				}
				source.SkipField();
				break;
			}
		}
		// An empty message gives a plain ChallengeData, not one of its subtypes.
		if (instance == null)
		{
			instance = new GameSaveData.ChallengeData();
			ProtoReader.NoteObject(instance, source);
		}
		return instance;
	}

	/// <summary>
	/// Writes only the subtype's own fields. The base fields come from the ChallengeData writer
	/// that wraps this call as field 102.
	/// </summary>
	private static void Write(GameSaveData.TwoStringData instance, ProtoWriter dest)
	{
		if (instance.GetType() != typeof(GameSaveData.TwoStringData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.TwoStringData), instance.GetType());
		}
		int goal = instance.goal;
		// A zero goal is omitted and reads back as the default.
		if (goal != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(goal, dest);
		}
		string d2 = instance.d2;
		if (d2 != null)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
			ProtoWriter.WriteString(d2, dest);
		}
	}

	/// <summary>
	/// Reads the inner sub-item of field 102. The instance passed in may already carry base fields
	/// from a merge, and these values are added to it.
	/// </summary>
	private static GameSaveData.TwoStringData Read(GameSaveData.TwoStringData instance, ProtoReader source)
	{
		int field;
		while ((field = source.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				if (instance == null)
				{
					instance = new GameSaveData.TwoStringData();
					ProtoReader.NoteObject(instance, source);
				}
				instance.goal = source.ReadInt32();
				break;
			case 2:
				if (instance == null)
				{
					instance = new GameSaveData.TwoStringData();
					ProtoReader.NoteObject(instance, source);
				}
				string d2 = source.ReadString();
				if (d2 != null)
				{
					instance.d2 = d2;
				}
				break;
			default:
				if (instance == null)
				{
					instance = new GameSaveData.TwoStringData();
					ProtoReader.NoteObject(instance, source);
				}
				source.SkipField();
				break;
			}
		}
		if (instance == null)
		{
			instance = new GameSaveData.TwoStringData();
			ProtoReader.NoteObject(instance, source);
		}
		return instance;
	}

	/// <summary>
	/// Called inside field 100 of the ChallengeData writer. It writes only goal, which is omitted
	/// when it is 0.
	/// </summary>
	private static void Write(GameSaveData.NumericData instance, ProtoWriter dest)
	{
		if (instance.GetType() != typeof(GameSaveData.NumericData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.NumericData), instance.GetType());
		}
		int goal = instance.goal;
		if (goal != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(goal, dest);
		}
	}

	/// <summary>
	/// Field 1 sets goal, and any other field is skipped. An object that came from a merge keeps
	/// its base fields.
	/// </summary>
	private static GameSaveData.NumericData Read(GameSaveData.NumericData instance, ProtoReader source)
	{
		int field;
		while ((field = source.ReadFieldHeader()) > 0)
		{
			if (field != 1)
			{
				if (instance == null)
				{
					instance = new GameSaveData.NumericData();
					ProtoReader.NoteObject(instance, source);
				}
				source.SkipField();
				continue;
			}
			if (instance == null)
			{
				instance = new GameSaveData.NumericData();
				ProtoReader.NoteObject(instance, source);
			}
			instance.goal = source.ReadInt32();
		}
		if (instance == null)
		{
			instance = new GameSaveData.NumericData();
			ProtoReader.NoteObject(instance, source);
		}
		return instance;
	}

	/// <summary>
	/// Called inside field 101. Goal and rule are each omitted when 0.
	/// </summary>
	private static void Write(GameSaveData.RuleData instance, ProtoWriter dest)
	{
		if (instance.GetType() != typeof(GameSaveData.RuleData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.RuleData), instance.GetType());
		}
		int goal = instance.goal;
		if (goal != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(goal, dest);
		}
		int rule = instance.rule;
		if (rule != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
			ProtoWriter.WriteInt32(rule, dest);
		}
	}

	/// <summary>
	/// Fills goal and rule on the instance passed in, or on a new RuleData if none was given.
	/// </summary>
	private static GameSaveData.RuleData Read(GameSaveData.RuleData instance, ProtoReader source)
	{
		int field;
		while ((field = source.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				if (instance == null)
				{
					instance = new GameSaveData.RuleData();
					ProtoReader.NoteObject(instance, source);
				}
				instance.goal = source.ReadInt32();
				break;
			case 2:
				if (instance == null)
				{
					instance = new GameSaveData.RuleData();
					ProtoReader.NoteObject(instance, source);
				}
				instance.rule = source.ReadInt32();
				break;
			default:
				if (instance == null)
				{
					instance = new GameSaveData.RuleData();
					ProtoReader.NoteObject(instance, source);
				}
				source.SkipField();
				break;
			}
		}
		if (instance == null)
		{
			instance = new GameSaveData.RuleData();
			ProtoReader.NoteObject(instance, source);
		}
		return instance;
	}

	/// <summary>
	/// For example, NumericData is at index 1 and maps to key 4, so it is written through the
	/// ChallengeData writer with its subtype wrapper. PuzzleBonus stays at 3 and ChallengeData at
	/// 4. A type not in the list gives IndexOf's -1.
	/// </summary>
	protected override int GetKeyImpl(Type type)
	{
		switch (((IList)knownTypes).IndexOf(type))
		{
		case 0:
		case 1:
		case 2:
			return 4;
		default:
			return ((IList)knownTypes).IndexOf(type);
		}
	}

	/// <summary>
	/// The key comes from GetKeyImpl, so in normal use only keys 3 and 4 reach this switch. An
	/// unknown key writes nothing.
	/// </summary>
	protected override void Serialize(int key, object value, ProtoWriter dest)
	{
		switch (key)
		{
		case 0:
			Write((GameSaveData.TwoStringData)value, dest);
			break;
		case 1:
			Write((GameSaveData.NumericData)value, dest);
			break;
		case 2:
			Write((GameSaveData.RuleData)value, dest);
			break;
		case 3:
			Write((GameSaveData.PuzzleBonus)value, dest);
			break;
		case 4:
			Write((GameSaveData.ChallengeData)value, dest);
			break;
		}
	}

	/// <summary>
	/// A null value lets the chosen reader create the object. An unknown key returns null.
	/// </summary>
	protected override object Deserialize(int key, object value, ProtoReader source)
	{
		return key switch
		{
			0 => Read((GameSaveData.TwoStringData)value, source), 
			1 => Read((GameSaveData.NumericData)value, source), 
			2 => Read((GameSaveData.RuleData)value, source), 
			3 => Read((GameSaveData.PuzzleBonus)value, source), 
			4 => Read((GameSaveData.ChallengeData)value, source), 
			_ => null, 
		};
	}
}
