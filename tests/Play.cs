using System.Diagnostics;

// Runs the start program as a child process on a command script, in its own save folder.
public sealed class Play : IDisposable
{
	public readonly string DataPath = Directory.CreateTempSubdirectory("game").FullName;

	public string Saves => Path.Combine(DataPath, "Saves");

	public string Run(string script)
	{
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		psi.Environment["GAME_DATA_PATH"] = DataPath;
		using var p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		p.StandardInput.Write(script.Replace("\t", ""));
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		Assert.True(p.WaitForExit(240000), "the player did not end");
		return output + err.Result;
	}

	public void Dispose() => Directory.Delete(DataPath, true);
}
