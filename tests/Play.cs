using System.Diagnostics;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

// A save folder of its own for the start program (the player), run on a one-shot command script or driven as a Game.
public sealed class Play : IDisposable
{
	public readonly string DataPath = Directory.CreateTempSubdirectory("game").FullName;

	public string Saves => Path.Combine(DataPath, "Saves");

	// Writes the save file `name`.txt: a string as it is, anything else as JSON.
	public void Save(string name, object content)
	{
		Directory.CreateDirectory(Saves);
		File.WriteAllText(Path.Combine(Saves, name + ".txt"), content as string ?? JsonSerializer.Serialize(content));
	}

	public string Saved(string name) => File.ReadAllText(Path.Combine(Saves, name + ".txt"));

	// A unit as a battle snapshot (Battle.createSaveJson) holds it.
	public static Dictionary<string, object> Unit(int id, int x, int y, int life, int attack)
	{
		var u = new Dictionary<string, object> { ["id"] = id, ["x"] = x, ["y"] = y, ["life"] = life, ["max_health"] = life, ["a_points"] = attack, ["preItemAttack"] = attack, ["preItemHealth"] = life, ["poisonTurn"] = -1 };
		foreach (string k in "rage curHealthItemLength curDamageItemLength curBigHealthItemLength curBigDamageItemLength curHeroItemLength cloneCountOfShields".Split(' ')) u[k] = 0;
		foreach (string k in "onRage inRage onPoison inStun onDamageItem onHealthItem onBigDamageItem onBigHealthItem onHeroItem inMobsCast".Split(' ')) u[k] = false;
		return u;
	}

	// A program of the build (Player.dll, Server.dll) with these settings, its streams redirected.
	public static Process Launch(string dll, params (string, string)[] env)
	{
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll))
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		foreach (var (k, v) in env) psi.Environment[k] = v;
		return Process.Start(psi);
	}

	// The player on this folder.
	public Process Start() => Launch("Player.dll", ("GAME_DATA_PATH", DataPath));

	public string Run(string script)
	{
		using var p = Start();
		var err = p.StandardError.ReadToEndAsync();
		p.StandardInput.Write(script.Replace("\t", ""));
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		Assert.True(p.WaitForExit(240000), "the player did not end");
		return output + err.Result;
	}

	public void Dispose() => Directory.Delete(DataPath, true);
}

// The player as a child process on a Play's folder, driven one batch of commands at a time.
public sealed class Game : IDisposable
{
	readonly Process p;

	public Game(Play play)
	{
		p = play.Start();
		p.BeginErrorReadLine();
	}

	// Everything the commands printed so far.
	public string Out { get; private set; } = "";

	// Runs the commands and returns what they printed.
	public string Do(string commands)
	{
		p.StandardInput.Write(commands.TrimEnd('\n') + "\nwait 0\n");
		p.StandardInput.Flush();
		var o = new StringBuilder();
		for (string l; ;)
		{
			var line = p.StandardOutput.ReadLineAsync();
			Assert.True(line.Wait(60000), "the player did not answer");
			if ((l = line.Result) == null || l == "> wait 0") break;
			o.AppendLine(l);
		}
		Out += o;
		return o.ToString();
	}

	// Runs the commands, then prints the screen and returns it.
	public string Screen(string commands = "")
	{
		string s = Do(commands + "\nscreen");
		return s.Substring(s.LastIndexOf("> screen\n") + 9);
	}

	public bool Ended() => p.WaitForExit(5000);

	public void Dispose()
	{
		try { p.StandardInput.Write("quit\n"); p.StandardInput.Close(); } catch (IOException) { }
		if (!p.WaitForExit(60000)) p.Kill();
		p.Dispose();
	}
}

// Where a printed screen shows things: its lines "image NAME at X,Y WxH", "text "WORDS" at X,Y WxH" and
// "object NAME[ tag=TAG] at X,Y". A thing is named by its NAME or WORDS; a * at the end stands for any rest.
public static class OnScreen
{
	public static List<(int X, int Y, int W, int H)> Find(string screen, string name) =>
		Regex.Matches(screen, @"^(?:(?:image|object) (\S+)|text ""(.*)"")(?: tag=\S+)? at (-?\d+),(-?\d+)(?: (\d+)x(\d+))?\r?$", RegexOptions.Multiline)
			.Where(m => m.Groups[1].Value + m.Groups[2].Value is string n && (n == name || name.EndsWith('*') && n.StartsWith(name.TrimEnd('*'))))
			.Select(m => (N(m, 3), N(m, 4), N(m, 5), N(m, 6))).ToList();

	static int N(Match m, int i) => m.Groups[i].Success ? int.Parse(m.Groups[i].Value) : 0;

	// The centre of the nth thing so named.
	public static (int X, int Y) At(string screen, string name, int nth = 0)
	{
		var found = Find(screen, name);
		Assert.True(found.Count > nth, name + " is not on screen:\n" + screen);
		return (found[nth].X + found[nth].W / 2, found[nth].Y + found[nth].H / 2);
	}

	public static string Click(string screen, string name, int nth = 0)
	{
		var (x, y) = At(screen, name, nth);
		return $"click {x} {y}\n";
	}
}
