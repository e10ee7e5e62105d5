/*
 * Drives the game from its start menu through the Play player. Each test writes save files with
 * play.Save, runs a Game, sends it wait, screen and click commands, then checks the printed screen
 * and the files left in the saves folder. Texts pulls the quoted strings out of a screen dump.
 * StartSteps.Click turns a named target into a click followed by half a second of waiting and a
 * fresh screen. Restore writes slot 1 and clicks through to its save, so the tests that use it
 * begin in the party window.
 */
using System.Json;
using System.Text.RegularExpressions;
using static OnScreen;

// The start: start menu, save slots, erase, language, quit, played through the player.
public class StartTests : IDisposable
{
	readonly Play play = new Play();

	public void Dispose() => play.Dispose();

	/// <summary>
	/// With Multiline, ^ anchors at each line of the dump, so a line like text "FREE" at 10 20
	/// yields FREE, and lines of any other kind are skipped.
	/// </summary>
	static IEnumerable<string> Texts(string screen) =>
		Regex.Matches(screen, "^text \"(.*)\" at ", RegexOptions.Multiline).Select(m => m.Groups[1].Value);

	// A saved language without config keys of its own (spanish) reads the English ones.
	[Theory]
	[InlineData(null)]
	[InlineData("spanish")]
	public void StartLoadsTheConfigsAndShowsTheMenu(string language)
	{
		if (language != null) play.Save("language", language);
		using var game = new Game(play);
		string s = game.Do("wait 0.5\nscreen");
		// Only the run with no saved language checks the English labels; the spanish run checks
		// just that the three big buttons exist.
		Assert.Equal(3, Find(s, "bigbtn1_*").Count);
		if (language == null) foreach (string b in new[] { "PLAY", "LANGUAGE", "EXIT" }) At(s, b);
	}

	[Fact]
	public void AFreeSlotBeginsTheTutorialBehindTheFog()
	{
		using var game = new Game(play);
		string s = game.Click(game.Do("wait 0.5\nscreen"), "PLAY");
		// The saves folder is empty here, so every slot reads FREE.
		Assert.Equal(3, Texts(s).Count(t => t == "FREE"));
		s = game.Click(s, "FREE");
		At(s, "load_bg*");
		s = game.Do("wait 7\nscreen");
		// Troops are counted as object lines tagged troop; the enemy only has to be present.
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

	string Restore(Game game, string user)
	{
		// A null user leaves no user1 file, so the slot holds json1 alone.
		if (user != null) play.Save("user1", user);
		play.Save("json1", Json);
		return game.Click(game.Click(game.Do("wait 0.5\nscreen"), "PLAY"), "save_btn*");
	}

	[Fact]
	public void ASlotWithASaveIsRestoredIntoThePartyWindow()
	{
		using var game = new Game(play);
		string s = Restore(game, User);
		At(s, "CHOOSE YOUR TEAM");
		At(s, "345");
		Assert.DoesNotContain("start_bg", s);
		var saved = (JsonObject)JsonValue.Parse(play.Saved("json1"));
		// The expected parts are Json with updated raised from 3 to 4. Only the five listed parts
		// are compared, not action, promos, wintutor or battlebag.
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
		using var game = new Game(play);
		// The user save gets buys 0, yet three upgrade buttons must still show; with no user file,
		// mifril reads 0.
		string s = Restore(game, userSave ? User.Replace("\"buys\":111", "\"buys\":0") : null);
		At(s, mifril);
		Assert.Equal(3, Texts(s).Count(t => t.StartsWith("Upgrade for")));
	}

	// Server.onInit keeps the slot's last bonus day, and the next user save writes it back.
	[Fact]
	public void ASlotKeepsItsLastBonusDay()
	{
		using var game = new Game(play);
		string s = Restore(game, User.Replace("\"last_bonus\":0", "\"last_bonus\":7"));
		// The first click selects and the second confirms, so the upgrade is paid and user1 is
		// written again.
		game.Click(game.Click(s, "Upgrade for 200"), "Upgrade for 200");
		Assert.Equal(7, (int)JsonValue.Parse(play.Saved("user1"))["last_bonus"]);
	}

	// The party window marks the battle save as done in battledata.txt and writes no other file.
	[Fact]
	public void TheRestoredSlotHasOnlyItsFilesAndTheBattleSave()
	{
		using var game = new Game(play);
		Restore(game, User);
		Assert.Equal(new[] { "battledata.txt", "json1.txt", "user1.txt" }, Directory.GetFiles(play.Saves).Select(Path.GetFileName).Order());
	}

	[Theory]
	[InlineData("Yes", new[] { "json2.txt" })]
	[InlineData("No", new[] { "json1.txt", "json2.txt", "settings1.txt", "user1.txt" })]
	public void EraseAsksAndOnlyYesDeletesTheSlot(string answer, string[] left)
	{
		using var game = new Game(play);
		// Slot 1 gets three files and slot 2 gets only json2, so only slot 3 reads FREE.
		foreach (string f in new[] { "json1", "user1", "settings1", "json2" }) play.Save(f, "{}");
		string s = game.Click(game.Do("wait 0.5\nscreen"), "PLAY");
		Assert.Single(Texts(s), t => t == "FREE");
		s = game.Click(s, "erase_btn_0");
		At(s, "Do you really want to erase?");
		s = game.Click(s, answer);
		Assert.Equal(left, Directory.GetFiles(play.Saves).Select(Path.GetFileName).Order());
		// Yes frees slot 1 as well, leaving two FREE; No leaves the one.
		Assert.Equal(answer == "Yes" ? 2 : 1, Texts(s).Count(t => t == "FREE"));
	}

	[Theory]
	[InlineData(null, "GERMAN", "german", new[] { "STARTE", "SPRACHE" })]
	[InlineData("german", "ENGLISCH", "english", new[] { "PLAY", "LANGUAGE", "EXIT" })]
	public void LanguageRelabelsIsSavedAndComesBackAtTheNextStart(string before, string button, string saved, string[] labels)
	{
		// The game is disposed before language is read, and a new run with play.Run must show the
		// same labels.
		using (var game = new Game(play))
		{
			if (before != null) play.Save("language", before);
			string s = game.Click(game.Do("wait 0.5\nscreen"), before == null ? "LANGUAGE" : "SPRACHE");
			s = game.Click(s, button);
			foreach (string l in labels) At(s, l);
		}
		Assert.Equal(saved, play.Saved("language").Trim());
		string next = play.Run("wait 0.5\nscreen\n");
		foreach (string l in labels) At(next, l);
	}

	[Fact]
	public void ExitEndsTheProgram()
	{
		using var game = new Game(play);
		// The EXIT click's output must not contain "> wait", and Ended must report that the run
		// stopped.
		Assert.DoesNotContain("> wait", game.Click(game.Do("wait 0.5\nscreen"), "EXIT"));
		Assert.True(game.Ended(), "the player still runs");
	}
}

// A user's step at the start menu: a click on a thing of the screen, then the screen half a second later.
file static class StartSteps
{
	/// <summary>
	/// The extension is file-scoped, so it does not clash with the other Click on Game in
	/// WindowTests.cs.
	/// </summary>
	public static string Click(this Game game, string screen, string what) => game.Do(OnScreen.Click(screen, what) + "wait 0.5\nscreen");
}
