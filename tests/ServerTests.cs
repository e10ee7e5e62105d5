using AssemblyCSharp;

// The offline server's file rules (server.cs), called directly in a save folder of the test's own.
public class ServerTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("saves").FullName;

	public ServerTests() => Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);

	public void Dispose() => Directory.Delete(dir, true);

	[Fact]
	public void ASlotWrittenIsReadBackAsOneTrimmedLine()
	{
		Server.shared.overwriteFile("json1", "{\"a\":1}\n{\"b\":2}");
		Assert.Equal("{\"a\":1} {\"b\":2}", Server.shared.getData("json1.txt"));
	}

	[Fact]
	public void AMissingFolderOrFileReadsAsEmpty()
	{
		Assert.Equal("", Server.shared.getData("user2.txt"));
		Assert.True(Directory.Exists(Path.Combine(dir, "Saves")));
		Assert.Equal("", Server.shared.getData("user2.txt"));
	}
}
