/*
 * Each test writes a save slot with Slot, starts the player on it as a Game, and plays through
 * Game.Do batches. The batches hold clicks that OnScreen finds on the last printed screen, plus
 * waits, keys and console cheats. The tests then check the printed screen lines or the save files,
 * read back through Play.Saved. Each test instance has its own Play, and Dispose deletes its
 * folder, so saves never carry over between tests.
 */
using System.Text.RegularExpressions;
using static OnScreen;
using static Play;

// The battle's end and what lies around it (game over, win and endless, difficulty, resume, help,
// cheats, debug keys) and the Steam achievements, played through the player from a saved slot.
public class BattleEndTests : IDisposable
{
	readonly Play play = new Play();

	public void Dispose() => play.Dispose();

	/// <summary>
	/// Opens the console with F10, types the cheat after the fixed prefix and submits it with
	/// Return. Every line ends in a newline, so several cheats can be joined into one batch.
	/// </summary>
	static string Cheat(string c) => $"key F10\ntype orel {c}\nkey Return\n";

	/// <summary>
	/// Keeps only the "object" lines, which carry scene positions, so two screens compare by where
	/// things stand and ignore their image and text lines.
	/// </summary>
	static string Objects(string screen) => string.Join("\n", screen.Split('\n').Where(l => l.StartsWith("object ")));

	// Slot 1 after the tutorial (session 1, heroes 0-3, quest 49 done), as Server.saveUser and Net.send_json
	// write it, and the battle snapshot of a fight at `level` (Battle.createSaveJson) that the start resumes.
	void Slot(int level, bool saved = true, params int[] enemies)
	{
		play.Save("language", "english");
		// mifril starts at 100, so a reward of +20 leaves 120 in the save and +150 leaves 250.
		play.Save("user1", new { mifril = 100, kills = 0, level = 0, maxLevel = 0, difficult = 0, ups = 0, buys = 1111, troops = new[] { 0, 1, 2, 3 }, time = 0, quality = 0, mifril_total = 100, session = 1, last_bonus = 0 });
		play.Save("json1", new
		{
			quests = new { a_quests = new int[0], c_quests = new[] { 49 } }, inventory = new { items = new int[0] }, bag = new { slots = 2, items = new int[0] }, shop = new { items = new int[0] },
			user = new { tutor = 5, session = 1, difficult = 0, maxLevel = 0, stars = 0, starsTotal = 0, starsCanBuy = 0, skills = 0, updated = 0, ratingTotal = 0, openDifficult = 0, completedDifficult = 0 },
			wintutor = new { finished = Enumerable.Repeat(true, 7), complete = new int[7] },
		});
		// `saved` decides whether the start resumes this snapshot. Turn 2 and kills 7 are the
		// values the game over summary later shows. With no enemies given, a single unit of id 0
		// is used; each enemy i stands in column i of row 4.
		play.Save("battledata", new
		{
			saved, curid = 1, level, turn = 2, not_added_count = 3, deadsForLevelUp = 9, deadCount = 1, kills = 7, sessionKills = 7, difficalt = 0,
			bossIsHere = false, _boss_cast = false, _enemyCreating = false, _enemyTime = 0, inTurn = false,
			troops = new[] { Unit(0, 0, 1, 30, 5), Unit(1, 1, 1, 30, 5), Unit(2, 2, 1, 30, 5), Unit(3, 1, 0, 30, 5) },
			enemyes = (enemies.Length > 0 ? enemies : new[] { 0 }).Select((e, i) => Unit(e, i, 4, 30, 5)),
		});
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GameOverShowsTheRunCreditsMifrilAndLeadsBackToTheParty(bool surrender)
	{
		Slot(3);
		using var g = new Game(play);
		string s = g.Do("wait 2\nscreen");
		// Surrender goes through the gear menu and a Yes confirmation; the other case ends the
		// battle with the kill cheat.
		if (surrender)
		{
			s = g.Do(Click(s, "gear") + "wait 1\nscreen");
			s = g.Do(Click(s, "SURRENDER") + "wait 1\nscreen");
			g.Do(Click(s, "Yes"));
		}
		else g.Do(Cheat("kill"));
		s = g.Do("wait 3\nscreen");
		Assert.Contains("text \"GAME OVER\"", s);
		// The summary lines must follow in this order: turn 2 and kills 7 from the snapshot, the
		// +20 reward, then an elapsed time under ten seconds.
		Assert.Matches("text \"2\" at[^\n]*\ntext \"7\" at[^\n]*\ntext \"\\+20\" at[^\n]*\ntext \"00:0\\d\"", s);
		Assert.Contains("\"mifril\": 120", play.Saved("user1"));
		s = g.Do(Click(s, "CONTINUE") + "wait 7\nscreen");
		Assert.Contains("text \"CHOOSE YOUR TEAM\"", s);
		Assert.Contains("text \"120\"", s);
	}

	[Theory]
	[InlineData("Yes")]
	[InlineData("No")]
	public void WinningLevel10OffersEndlessModeOrTheParty(string answer)
	{
		Slot(10);
		using var g = new Game(play);
		string s = g.Do("wait 2\n" + Cheat("win") + "wait 1\nscreen");
		Assert.Contains("YOU WON!\" at", s);
		Assert.Contains("text \"+150\"", s);
		Assert.Contains("\"mifril\": 250", play.Saved("user1"));
		s = g.Do(Click(s, "GOOD JOB!") + "wait 6\nscreen");
		Assert.Contains("survival mode?", s);
		s = g.Do(Click(s, answer) + "wait 8\nscreen");
		// Each answer must lead to exactly one outcome: Yes to a battle with enemies, No to the
		// party window.
		Assert.Equal(answer == "Yes", s.Contains("tag=enemy"));
		Assert.Equal(answer == "No", s.Contains("text \"CHOOSE YOUR TEAM\""));
	}

	// A survival battle resumed after its last wave reopens the second half of the waves once they run out.
	[Fact]
	public void AResumedSurvivalBattleBringsNewWavesAfterItsLast()
	{
		Slot(11);
		// The edit works on the raw text, which relies on JsonSerializer writing the anonymous
		// object compactly and in declared order. Turn 8 with nothing left to add puts the resumed
		// battle past its last wave.
		play.Save("battledata", play.Saved("battledata").Replace("\"turn\":2,\"not_added_count\":3", "\"turn\":8,\"not_added_count\":0"));
		using var g = new Game(play);
		string s = g.Do("wait 2\nscreen");
		s = g.Do(Click(s, "pikeman_troop") + Click(s, "nun_troop") + "wait 8\nscreen");
		// More than one enemy tag means waves were spawned beyond the single saved enemy.
		Assert.True(Regex.Matches(s, "tag=enemy").Count > 1, s);
	}

	[Fact]
	public void AfterANormalWinItIsTickedAndNightmarePlaysItsOwnLevels()
	{
		Slot(10);
		using var g = new Game(play);
		string s = g.Do("wait 2\n" + Cheat("win") + "wait 1\nscreen");
		s = g.Do(Click(s, "GOOD JOB!") + "wait 6\nscreen");
		s = g.Do(Click(s, "No") + "wait 8\nscreen");
		// Selects all four heroes on the party screen before PLAY.
		foreach (string hero in new[] { "pikeman", "nun", "huntress", "warlock" }) g.Do(Click(s, "t_" + hero));
		s = g.Do(Click(s, "PLAY") + "wait 1\nscreen");
		// The skill_get image directly after NORMAL is the tick on the completed difficulty.
		Assert.Matches("text \"NORMAL\" at[^\n]*\nimage skill_get ", s);
		s = g.Do(Click(s, "NIGHTMARE") + "wait 1\nscreen");
		Assert.Contains("\"difficult\": 1", play.Saved("json1"));
		s = g.Do(Click(s, "PLAY") + "wait 5\nscreen");
		Assert.Matches("image dead_bg at[^\n]*\ntext \"6\" ", s); // nightmare's level 1 asks 6 kills, normal's 5
		s = g.Do(Cheat("win") + "wait 4\nscreen");
		s = g.Do(Click(s, "DONE") + "wait 1\nscreen");
		Assert.Contains("text \"NIGHTMARE\"", s);
	}

	[Fact]
	public void APausedBattleComesBackOnTheNextStart()
	{
		Slot(3);
		string s;
		// The block disposes the Game, which sends quit, before the second start below reads the
		// same folder.
		using (var g = new Game(play))
		{
			s = g.Do("wait 2\nscreen");
			s = g.Do(Click(s, "pikeman_troop") + Click(s, "nun_troop") + "wait 12\nscreen");
			g.Do("pause");
		}
		// The one swap moved the turn from 2 to 3 before pause wrote the snapshot.
		Assert.Contains("\"turn\": 3", play.Saved("battledata"));
		// A fresh start resumes that snapshot and must place every object where it stood at the
		// pause.
		Assert.Equal(Objects(s), Objects(play.Run("wait 2\nscreen\nquit\n")));
		Assert.Contains("tag=enemy", s);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheSnapshotIsResumedOnlyWhenFlaggedAndOnlyOnce(bool saved)
	{
		Slot(3, saved);
		// Only a flagged snapshot is resumed. Either way the flag is then saved as false, so the
		// second start shows no enemies.
		Assert.Equal(saved, play.Run("wait 1\nscreen\nquit\n").Contains("tag=enemy"));
		Assert.Matches("\"saved\": ?false", play.Saved("battledata"));
		Assert.DoesNotContain("tag=enemy", play.Run("wait 1\nscreen\nquit\n"));
	}

	[Fact]
	public void HelpOpenedMidSwapPagesClosesAndTheTurnRuns()
	{
		Slot(3);
		using var g = new Game(play);
		string s = g.Do("wait 2\nscreen");
		// Positions are taken before the swap, to check later that it completed once help closed.
		var (front, back) = (At(s, "pikeman_troop"), At(s, "nun_troop"));
		s = g.Do(Click(s, "pikeman_troop") + Click(s, "nun_troop") + Click(s, "gear") + "screen");
		s = g.Do(Click(s, "btn_help_0") + "wait 1\nscreen"); // while the swap still runs
		Assert.Contains("image en_help_window_0", s);
		Assert.DoesNotContain("image dead_bg", s);
		s = g.Do(Click(s, "NEXT") + "screen");
		Assert.Contains("image en_help_window_3", s);
		s = g.Do(Click(s, "BACK") + "screen");
		Assert.Contains("image en_help_window_1", s);
		s = g.Do(Click(s, "NEXT") + "screen");
		// FIGHT! closes help and lets the pending swap finish, leaving pikeman and nun traded; the
		// next swap trades them back.
		s = g.Do(Click(s, "FIGHT!") + "wait 8\nscreen");
		Assert.DoesNotContain("help_window", s);
		Assert.Contains("image dead_bg", s);
		Assert.Equal((back, front), (At(s, "pikeman_troop"), At(s, "nun_troop")));
		s = g.Do(Click(s, "pikeman_troop") + Click(s, "nun_troop") + "wait 8\nscreen");
		Assert.Equal((front, back), (At(s, "pikeman_troop"), At(s, "nun_troop")));
	}

	[Fact]
	public void TheCheatConsoleAddsGoldAndCompletesTheLevel()
	{
		Slot(3);
		using var g = new Game(play);
		string s = g.Do("wait 2\n" + Cheat("gold") + Cheat("win") + "wait 4\nscreen");
		Assert.Contains("UPGRADE YOUR HEROES", s);
		// The gold cheat leaves a four-digit coin count two lines after the coin image.
		Assert.Matches("image coin at [^\n]*\n[^\n]*\ntext \"1\\d\\d\\d\"", s);
	}

	[Fact]
	public void KeyXTogglesTheFlyCameraAndZResetsIt()
	{
		Slot(3);
		using var g = new Game(play);
		string at = Objects(g.Do("wait 2\nscreen"));
		// Without the fly camera, W moves nothing. After X, W moves the view, and after Z it stops
		// doing so again.
		Assert.Equal(at, Objects(g.Do("key W\nscreen")));
		string flown = Objects(g.Do("key X\nkey W\nkey W\nscreen"));
		Assert.NotEqual(at, flown);
		string reset = Objects(g.Do("key Z\nscreen"));
		Assert.NotEqual(flown, reset);
		Assert.Equal(reset, Objects(g.Do("key W\nscreen")));
	}

	[Fact]
	public void TheAchievementsCheatResetsThem()
	{
		// Two enemies of id 20 give the two ekill cheats a target each, one before the reset and
		// one after.
		Slot(3, true, 20, 20);
		using var g = new Game(play);
		string s = g.Do("wait 2\n" + Cheat("ekill") + "wait 1\n" + Cheat("achievements") + Cheat("ekill") + "wait 1");
		// The log must show the unlock, then the reset, then the same achievement unlocked again,
		// in that order.
		Assert.Matches(@"unlocked: ACH_KILL_HOG\n(.*\n)*\[steam\] achievements reset\n(.*\n)*\[steam\] achievement unlocked: ACH_KILL_HOG", s);
	}
}
