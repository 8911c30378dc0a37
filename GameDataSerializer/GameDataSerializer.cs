using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed class GameDataSerializer : TypeModel
{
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
		if (((object)instance).GetType() != typeof(GameSaveData.PuzzleBonus))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.PuzzleBonus), ((object)instance).GetType());
		}
		string answer = instance.answer;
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
		if (indexes == null)
		{
			return;
		}
		int[] array = indexes;
		foreach (int index in array)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
			ProtoWriter.WriteInt32(index, dest);
		}
	}

	private static GameSaveData.PuzzleBonus Read(GameSaveData.PuzzleBonus instance, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (instance == null)
				{
					GameSaveData.PuzzleBonus latest = new GameSaveData.PuzzleBonus();
					ProtoReader.NoteObject(latest, source);
					instance = latest;
				}
				string text = source.ReadString();
				if (text != null)
				{
					instance.answer = text;
				}
				break;
			case 2:
				if (instance == null)
				{
					GameSaveData.PuzzleBonus latest2 = new GameSaveData.PuzzleBonus();
					ProtoReader.NoteObject(latest2, source);
					instance = latest2;
				}
				string text2 = source.ReadString();
				if (text2 != null)
				{
					instance.question = text2;
				}
				break;
			case 3:
			{
				if (instance == null)
				{
					GameSaveData.PuzzleBonus latest3 = new GameSaveData.PuzzleBonus();
					ProtoReader.NoteObject(latest3, source);
					instance = latest3;
				}
				int[] indexes = instance.indexes;
				int num3;
				List<int> list;
				if (source.WireType != WireType.String)
				{
					num3 = source.FieldNumber;
					list = new List<int>();
					do
					{
						list.Add(source.ReadInt32());
					}
					while (source.TryReadFieldHeader(num3));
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
				num3 = ((indexes == null) ? 0 : indexes.Length);
				int[] array = new int[num3 + list.Count];
				if (num3 != 0)
				{
					indexes.CopyTo(array, 0);
				}
				list.CopyTo(array, num3);
				indexes = array;
				if (indexes != null)
				{
					instance.indexes = indexes;
				}
				break;
			}
			default:
				if (instance == null)
				{
					GameSaveData.PuzzleBonus latest4 = new GameSaveData.PuzzleBonus();
					ProtoReader.NoteObject(latest4, source);
					instance = latest4;
				}
				source.SkipField();
				break;
			}
		}
		if (instance == null)
		{
			GameSaveData.PuzzleBonus latest5 = new GameSaveData.PuzzleBonus();
			ProtoReader.NoteObject(latest5, source);
			instance = latest5;
		}
		return instance;
	}

	private static void Write(GameSaveData.ChallengeData instance, ProtoWriter dest)
	{
		GameSaveData.NumericData numericData = instance as GameSaveData.NumericData;
		if (instance is GameSaveData.NumericData)
		{
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			SubItemToken token = ProtoWriter.StartSubItem(null, dest);
			Write(numericData, dest);
			ProtoWriter.EndSubItem(token, dest);
		}
		else
		{
			GameSaveData.RuleData ruleData = instance as GameSaveData.RuleData;
			if (instance is GameSaveData.RuleData)
			{
				ProtoWriter.WriteFieldHeader(101, WireType.String, dest);
				SubItemToken token2 = ProtoWriter.StartSubItem(null, dest);
				Write(ruleData, dest);
				ProtoWriter.EndSubItem(token2, dest);
			}
			else
			{
				GameSaveData.TwoStringData twoStringData = instance as GameSaveData.TwoStringData;
				if (instance is GameSaveData.TwoStringData)
				{
					ProtoWriter.WriteFieldHeader(102, WireType.String, dest);
					SubItemToken token3 = ProtoWriter.StartSubItem(null, dest);
					Write(twoStringData, dest);
					ProtoWriter.EndSubItem(token3, dest);
				}
				else if (((object)instance).GetType() != typeof(GameSaveData.ChallengeData))
				{
					TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.ChallengeData), ((object)instance).GetType());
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

	private static GameSaveData.ChallengeData Read(GameSaveData.ChallengeData instance, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (instance == null)
				{
					GameSaveData.ChallengeData latest = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(latest, source);
					instance = latest;
				}
				string text = source.ReadString();
				if (text != null)
				{
					instance.title = text;
				}
				break;
			case 2:
				if (instance == null)
				{
					GameSaveData.ChallengeData latest2 = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(latest2, source);
					instance = latest2;
				}
				string text2 = source.ReadString();
				if (text2 != null)
				{
					instance.description = text2;
				}
				break;
			case 3:
				if (instance == null)
				{
					GameSaveData.ChallengeData latest3 = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(latest3, source);
					instance = latest3;
				}
				string text3 = source.ReadString();
				if (text3 != null)
				{
					instance.shortdescription = text3;
				}
				break;
			case 4:
			{
				if (instance == null)
				{
					GameSaveData.ChallengeData latest4 = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(latest4, source);
					instance = latest4;
				}
				int type = source.ReadInt32();
				instance.type = type;
				break;
			}
			case 5:
			{
				if (instance == null)
				{
					GameSaveData.ChallengeData latest5 = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(latest5, source);
					instance = latest5;
				}
				int category = source.ReadInt32();
				instance.category = category;
				break;
			}
			case 100:
			{
				if (instance != null && !(instance is GameSaveData.NumericData))
				{
					ProtoReader reader = source;
					GameSaveData.ChallengeData value = instance;
					GameSaveData.NumericData latest7 = new GameSaveData.NumericData();
					ProtoReader.NoteObject(latest7, source);
					instance = (GameSaveData.ChallengeData)ProtoReader.Merge(reader, value, latest7);
				}
				GameSaveData.NumericData numericData = (GameSaveData.NumericData)instance;
				SubItemToken token = ProtoReader.StartSubItem(source);
				GameSaveData.NumericData numericResult = Read(numericData, source);
				ProtoReader.EndSubItem(token, source);
				instance = numericResult;
				break;
			}
			case 101:
			{
				if (instance != null && !(instance is GameSaveData.RuleData))
				{
					ProtoReader reader2 = source;
					GameSaveData.ChallengeData value2 = instance;
					GameSaveData.RuleData latest6 = new GameSaveData.RuleData();
					ProtoReader.NoteObject(latest6, source);
					instance = (GameSaveData.ChallengeData)ProtoReader.Merge(reader2, value2, latest6);
				}
				GameSaveData.RuleData ruleData = (GameSaveData.RuleData)instance;
				SubItemToken token2 = ProtoReader.StartSubItem(source);
				GameSaveData.RuleData ruleResult = Read(ruleData, source);
				ProtoReader.EndSubItem(token2, source);
				instance = ruleResult;
				break;
			}
			case 102:
			{
				if (instance != null && !(instance is GameSaveData.TwoStringData))
				{
					ProtoReader reader3 = source;
					GameSaveData.ChallengeData value3 = instance;
					GameSaveData.TwoStringData latest8 = new GameSaveData.TwoStringData();
					ProtoReader.NoteObject(latest8, source);
					instance = (GameSaveData.ChallengeData)ProtoReader.Merge(reader3, value3, latest8);
				}
				GameSaveData.TwoStringData twoStringData = (GameSaveData.TwoStringData)instance;
				SubItemToken token3 = ProtoReader.StartSubItem(source);
				GameSaveData.TwoStringData twoStringResult = Read(twoStringData, source);
				ProtoReader.EndSubItem(token3, source);
				instance = twoStringResult;
				break;
			}
			default:
				if (instance == null)
				{
					GameSaveData.ChallengeData latest9 = new GameSaveData.ChallengeData();
					ProtoReader.NoteObject(latest9, source);
					instance = latest9;
				}
				source.SkipField();
				break;
			}
		}
		if (instance == null)
		{
			GameSaveData.ChallengeData latest10 = new GameSaveData.ChallengeData();
			ProtoReader.NoteObject(latest10, source);
			instance = latest10;
		}
		return instance;
	}

	private static void Write(GameSaveData.TwoStringData instance, ProtoWriter dest)
	{
		if (((object)instance).GetType() != typeof(GameSaveData.TwoStringData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.TwoStringData), ((object)instance).GetType());
		}
		int goal = instance.goal;
		if (goal != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(goal, dest);
		}
		string d = instance.d2;
		if (d != null)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
			ProtoWriter.WriteString(d, dest);
		}
	}

	private static GameSaveData.TwoStringData Read(GameSaveData.TwoStringData instance, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (instance == null)
				{
					GameSaveData.TwoStringData latest = new GameSaveData.TwoStringData();
					ProtoReader.NoteObject(latest, source);
					instance = latest;
				}
				int goal = source.ReadInt32();
				instance.goal = goal;
				break;
			case 2:
				if (instance == null)
				{
					GameSaveData.TwoStringData latest2 = new GameSaveData.TwoStringData();
					ProtoReader.NoteObject(latest2, source);
					instance = latest2;
				}
				string text = source.ReadString();
				if (text != null)
				{
					instance.d2 = text;
				}
				break;
			default:
				if (instance == null)
				{
					GameSaveData.TwoStringData latest3 = new GameSaveData.TwoStringData();
					ProtoReader.NoteObject(latest3, source);
					instance = latest3;
				}
				source.SkipField();
				break;
			}
		}
		if (instance == null)
		{
			GameSaveData.TwoStringData latest4 = new GameSaveData.TwoStringData();
			ProtoReader.NoteObject(latest4, source);
			instance = latest4;
		}
		return instance;
	}

	private static void Write(GameSaveData.NumericData instance, ProtoWriter dest)
	{
		if (((object)instance).GetType() != typeof(GameSaveData.NumericData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.NumericData), ((object)instance).GetType());
		}
		int goal = instance.goal;
		if (goal != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(goal, dest);
		}
	}

	private static GameSaveData.NumericData Read(GameSaveData.NumericData instance, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (instance == null)
				{
					GameSaveData.NumericData latest = new GameSaveData.NumericData();
					ProtoReader.NoteObject(latest, source);
					instance = latest;
				}
				source.SkipField();
				continue;
			}
			if (instance == null)
			{
				GameSaveData.NumericData latest2 = new GameSaveData.NumericData();
				ProtoReader.NoteObject(latest2, source);
				instance = latest2;
			}
			int goal = source.ReadInt32();
			instance.goal = goal;
		}
		if (instance == null)
		{
			GameSaveData.NumericData latest3 = new GameSaveData.NumericData();
			ProtoReader.NoteObject(latest3, source);
			instance = latest3;
		}
		return instance;
	}

	private static void Write(GameSaveData.RuleData instance, ProtoWriter dest)
	{
		if (((object)instance).GetType() != typeof(GameSaveData.RuleData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameSaveData.RuleData), ((object)instance).GetType());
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

	private static GameSaveData.RuleData Read(GameSaveData.RuleData instance, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			int goal;
			switch (num)
			{
			case 1:
				if (instance == null)
				{
					GameSaveData.RuleData latest = new GameSaveData.RuleData();
					ProtoReader.NoteObject(latest, source);
					instance = latest;
				}
				goal = source.ReadInt32();
				instance.goal = goal;
				break;
			case 2:
				if (instance == null)
				{
					GameSaveData.RuleData latest2 = new GameSaveData.RuleData();
					ProtoReader.NoteObject(latest2, source);
					instance = latest2;
				}
				goal = source.ReadInt32();
				instance.rule = goal;
				break;
			default:
				if (instance == null)
				{
					GameSaveData.RuleData latest3 = new GameSaveData.RuleData();
					ProtoReader.NoteObject(latest3, source);
					instance = latest3;
				}
				source.SkipField();
				break;
			}
		}
		if (instance == null)
		{
			GameSaveData.RuleData latest4 = new GameSaveData.RuleData();
			ProtoReader.NoteObject(latest4, source);
			instance = latest4;
		}
		return instance;
	}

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
