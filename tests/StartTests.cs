using System.Diagnostics;
using System.Json;
using System.Text.RegularExpressions;

// The start (issue 3): start menu, save slots, erase, language, quit, played through the player.
public class StartTests
{
	[Fact]
	public void StartLoadsTheConfigsAndShowsTheMenu()
	{
		using var game = new Game();
		string s = game.Do("wait 0.5\nscreen");
		foreach (string b in new[] { "PLAY", "LANGUAGE", "EXIT" }) Game.At(s, b);
		Assert.DoesNotContain("LOADING", s);
	}

	[Fact]
	public void AFreeSlotBeginsTheTutorialBehindTheFog()
	{
		using var game = new Game();
		string s = game.Click(game.Do("wait 0.5\nscreen"), "PLAY");
		Assert.Equal(3, Game.Texts(s).Count(t => t == "FREE"));
		s = game.Click(s, "FREE");
		Game.At(s, "image load_bg");
		s = game.Do("wait 7\nscreen");
		Assert.Equal(4, Regex.Matches(s, "^object .* tag=troop ", RegexOptions.Multiline).Count);
		Assert.Contains(" tag=enemy ", s);
	}

	// A slot as Server.saveUser and Net.send_json write it; "updated" below 4 makes the first
	// party opening write the json again.
	const string User = "{\"mifril\":345,\"kills\":0,\"level\":2,\"maxLevel\":3,\"difficult\":0,\"ups\":0,\"buys\":111,\"troops\":[0,1,2,3],\"time\":10,\"quality\":0,\"mifril_total\":500,\"session\":1,\"last_bonus\":0}";
	const string Json = "{\"quests\":{\"a_quests\":[{\"id\":1,\"start\":1,\"completed\":false,\"fresh\":false}],\"c_quests\":[49]},\"inventory\":{\"items\":[{\"type\":0,\"count\":2}]},\"bag\":{\"slots\":2,\"items\":[{\"type\":4,\"count\":1}]},\"shop\":{\"items\":[0,2]},"
		+ "\"user\":{\"tutor\":1,\"session\":1,\"difficult\":0,\"maxLevel\":3,\"stars\":2,\"starsTotal\":2,\"starsCanBuy\":0,\"skills\":0,\"updated\":3,\"ratingTotal\":0,\"openDifficult\":0,\"completedDifficult\":0},"
		+ "\"action\":{\"every_day_bonus\":{\"day\":0,\"finished\":0,\"started\":0},\"free_star\":{\"cicle\":0,\"finished\":0,\"get_day\":0,\"started\":0}},\"promos\":{\"s_promos\":[],\"f_promos\":[],\"p_promos\":[]},"
		+ "\"wintutor\":{\"finished\":[false,false,false,false,false,false,false],\"complete\":[0,-1,-1,-1,-1,-1,-1]},\"battlebag\":{\"dead\":false,\"shop\":false,\"start\":false}}";

	static string Restore(Game game, string user)
	{
		if (user != null) game.Save("user1", user);
		game.Save("json1", Json);
		return game.Click(game.Click(game.Do("wait 0.5\nscreen"), "PLAY"), "image save_btn");
	}

	[Fact]
	public void ASlotWithASaveIsRestoredIntoThePartyWindow()
	{
		using var game = new Game();
		string s = Restore(game, User);
		Game.At(s, "CHOOSE YOUR TEAM");
		Game.At(s, "345");
		Assert.DoesNotContain("start_bg", s);
		var saved = (JsonObject)JsonValue.Parse(File.ReadAllText(Path.Combine(game.Saves, "json1.txt")));
		var json = (JsonObject)JsonValue.Parse(Json.Replace("\"updated\":3", "\"updated\":4"));
		foreach (string part in new[] { "quests", "inventory", "bag", "shop", "user" })
			Assert.Equal(json[part].ToString(), saved[part].ToString());
	}

	// Server.restoreResurses: no user save means no mifril; the starting heroes (buyMask 111) stay owned.
	[Theory]
	[InlineData(false, "0")]
	[InlineData(true, "345")]
	public void RestoringNeverLosesTheStartingHeroes(bool userSave, string mifril)
	{
		using var game = new Game();
		string s = Restore(game, userSave ? User.Replace("\"buys\":111", "\"buys\":0") : null);
		Game.At(s, mifril);
		Assert.Equal(3, Game.Texts(s).Count(t => t.StartsWith("Upgrade for")));
	}

	[Theory]
	[InlineData("Yes", new[] { "json2.txt" })]
	[InlineData("No", new[] { "json1.txt", "json2.txt", "settings1.txt", "user1.txt" })]
	public void EraseAsksAndOnlyYesDeletesTheSlot(string answer, string[] left)
	{
		using var game = new Game();
		foreach (string f in new[] { "json1", "user1", "settings1", "json2" }) game.Save(f, "{}");
		string s = game.Click(game.Do("wait 0.5\nscreen"), "PLAY");
		Assert.Single(Game.Texts(s), t => t == "FREE");
		s = game.Click(s, "image erase_btn_0");
		Game.At(s, "Do you really want to erase?");
		s = game.Click(s, answer);
		Assert.Equal(left, Directory.GetFiles(game.Saves).Select(Path.GetFileName).Order());
		Assert.Equal(answer == "Yes" ? 2 : 1, Game.Texts(s).Count(t => t == "FREE"));
	}

	[Theory]
	[InlineData(null, "GERMAN", "german", new[] { "STARTE", "SPRACHE" })]
	[InlineData(null, "RUSSIAN", "russian", new[] { "НАЧАТЬ ИГРУ", "ЯЗЫК", "ВЫХОД" })]
	[InlineData("german", "ENGLISCH", "english", new[] { "PLAY", "LANGUAGE", "EXIT" })]
	public void LanguageRelabelsIsSavedAndComesBackAtTheNextStart(string before, string button, string saved, string[] labels)
	{
		using var play = new Play();
		using (var game = new Game(play))
		{
			if (before != null) game.Save("language", before);
			string s = game.Click(game.Do("wait 0.5\nscreen"), before == null ? "LANGUAGE" : "SPRACHE");
			s = game.Click(s, button);
			foreach (string l in labels) Game.At(s, l);
		}
		Assert.Equal(saved, File.ReadAllText(Path.Combine(play.Saves, "language.txt")).Trim());
		string next = play.Run("wait 0.5\nscreen\n");
		foreach (string l in labels) Game.At(next, l);
	}

	[Fact]
	public void ExitEndsTheProgram()
	{
		using var game = new Game();
		Assert.DoesNotContain("> wait", game.Click(game.Do("wait 0.5\nscreen"), "EXIT"));
		Assert.True(game.Ended(), "the player still runs");
	}

	// The player as a child process driven step by step, as a user would: each step's commands, then
	// its output up to a marker, in the Play's save folder.
	sealed class Game : IDisposable
	{
		readonly Play play;
		readonly bool own;
		readonly Process p;

		public Game(Play on = null)
		{
			own = on == null;
			play = on ?? new Play();
			var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory,
			};
			psi.Environment["GAME_DATA_PATH"] = play.DataPath;
			p = Process.Start(psi);
		}

		public string Saves => play.Saves;

		public void Save(string name, string content)
		{
			Directory.CreateDirectory(Saves);
			File.WriteAllText(Path.Combine(Saves, name + ".txt"), content + "\n");
		}

		public string Do(string commands)
		{
			p.StandardInput.Write(commands + "\nwait 0\n");
			p.StandardInput.Flush();
			var o = new System.Text.StringBuilder();
			for (string l; (l = p.StandardOutput.ReadLine()) != null && l != "> wait 0";) o.AppendLine(l);
			return o.ToString();
		}

		public string Click(string screen, string what)
		{
			var (x, y) = At(screen, what);
			return Do($"click {x} {y}\nwait 0.5\nscreen");
		}

		public bool Ended() => p.WaitForExit(5000);

		// The centre of the first text with that content, or of the first image whose name starts so ("image NAME").
		public static (int, int) At(string screen, string what)
		{
			string head = what.StartsWith("image ") ? Regex.Escape(what) + @"\S*" : "text \"" + Regex.Escape(what) + "\"";
			Match m = Regex.Match(screen, "^" + head + @" at (-?\d+),(-?\d+) (\d+)x(\d+)", RegexOptions.Multiline);
			Assert.True(m.Success, what + " is not on the screen:\n" + screen);
			int n(int i) => int.Parse(m.Groups[i].Value);
			return (n(1) + n(3) / 2, n(2) + n(4) / 2);
		}

		public static IEnumerable<string> Texts(string screen) =>
			Regex.Matches(screen, "^text \"(.*)\" at ", RegexOptions.Multiline).Select(m => m.Groups[1].Value);

		public void Dispose()
		{
			if (!p.HasExited) { p.StandardInput.Close(); if (!p.WaitForExit(10000)) p.Kill(); }
			p.Dispose();
			if (own) play.Dispose();
		}
	}
}
