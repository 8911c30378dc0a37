/*
 * Writes a bonus table and a word list with GameDataSerializer into a fresh temporary resource
 * folder and points Runtime.resourcesPath at it. It then reads both back through ProtoLoader,
 * checking that every field returns unchanged and that a missing resource gives null.
 */
using System.IO;
using GameSaveData;
using Xunit;

public class DataTests
{
	[Fact]
	public void PuzzlesAndWordsComeBackThroughProtoLoader()
	{
		string dir = Path.Combine(Path.GetTempPath(), "lexigo-res-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(dir, "Puzzles"));
		Directory.CreateDirectory(Path.Combine(dir, "Words"));
		var serializer = new GameDataSerializer();
		var bonus = new PuzzleBonus[] { new PuzzleBonus { answer = "RUSH", question = "a hurry", indexes = new int[] { 7, 11, 12 } } };
		using (var f = File.Create(Path.Combine(dir, "Puzzles", "BOARD.bytes")))
			serializer.Serialize(f, bonus);
		using (var f = File.Create(Path.Combine(dir, "Words", "BOARD.bytes")))
			serializer.Serialize(f, new string[] { "RUSH", "SHUT" });
		UnityEngine.Runtime.resourcesPath = dir;

		var read = ProtoLoader.loadObjectFromResources<PuzzleBonus[]>("Puzzles/BOARD");
		var words = ProtoLoader.loadObjectFromResources<string[]>("Words/BOARD");

		Assert.Equal("RUSH", read[0].answer);
		Assert.Equal("a hurry", read[0].question);
		Assert.Equal(new int[] { 7, 11, 12 }, read[0].indexes);
		Assert.Equal(new string[] { "RUSH", "SHUT" }, words);
		Assert.Null(ProtoLoader.loadObjectFromResources<string[]>("Words/NONE"));
	}
}
