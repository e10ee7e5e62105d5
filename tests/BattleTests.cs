using System.Text.RegularExpressions;
using static OnScreen;
using static Play;

// The battle (tutorial, a battle turn, bag items, level complete) played through the player,
// then the battle rules they rest on. Battles start from a saved slot or a saved battle snapshot.
public class BattleTests : IDisposable
{
	readonly Play play = new Play();

	public void Dispose() => play.Dispose();

	static string Swap(string screen, string a, string b) => Click(screen, a) + Click(screen, b);

	static string Units(string screen, string kind) => string.Join("\n", screen.Split('\n').Where(l => l.StartsWith("object ") && l.Contains(kind)));

	static string Number(string screen, string after) => Regex.Match(screen, Regex.Escape(after) + @"[^\n]*\ntext ""(-?\d+)""").Groups[1].Value;

	// Kills left to complete the level, as its counter shows.
	static string KillsLeft(string screen) => Number(screen, "image dead_bg");

	// The stat bar of a unit clicked on the field: health and attack. A hero is clicked twice (select, unselect).
	static (int Health, int Attack) Stat(Game g, string unit)
	{
		string s = g.Screen();
		string bar = g.Screen(Click(s, unit));
		if (unit.EndsWith("_troop")) g.Screen(Click(s, unit));
		Match m = Regex.Match(bar, @"image stat_bg[^\n]*\ntext ""(-?\d+)""[^\n]*\ntext ""(-?\d+)""");
		Assert.True(m.Success, "no stat bar for " + unit + ":\n" + bar);
		return (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
	}

	// Slot 1 after the tutorial (session 1, heroes 0-3 bought, quest 49 done), as Server.saveUser and Net.send_json write it.
	void Slot(params int[] bag)
	{
		play.Save("user1", "{\"buys\": 1111, \"difficult\": 0, \"kills\": 6, \"last_bonus\": 1, \"level\": 0, \"maxLevel\": 0, \"mifril\": 0, \"mifril_total\": 0, \"quality\": 0, \"session\": 0, \"time\": 66, \"troops\": [1, 3, 2, 0], \"ups\": 0}");
		string items = string.Join(", ", bag.Select(t => $"{{\"count\": 1, \"type\": {t}}}"));
		play.Save("json1", "{\"action\": {\"every_day_bonus\": {\"day\": 0, \"finished\": 0, \"started\": 0}, \"free_star\": {\"cicle\": 0, \"finished\": 0, \"get_day\": 0, \"started\": 0}}, "
			+ $"\"bag\": {{\"items\": [{items}], \"slots\": {Math.Max(2, bag.Length)}}}, \"battlebag\": {{\"dead\": false, \"shop\": false, \"start\": false}}, \"inventory\": {{\"items\": []}}, "
			+ "\"promos\": {\"f_promos\": [], \"p_promos\": [], \"s_promos\": []}, \"quests\": {\"a_quests\": [], \"c_quests\": [49]}, \"shop\": {\"items\": []}, "
			+ "\"user\": {\"completedDifficult\": -1, \"difficult\": 0, \"maxLevel\": 0, \"openDifficult\": 0, \"ratingTotal\": 0, \"session\": 1, \"skills\": 0, \"stars\": 0, \"starsCanBuy\": 0, \"starsTotal\": 0, \"tutor\": 0, \"updated\": 4}, "
			+ "\"wintutor\": {\"complete\": [0, 0, -1, -1, -1, -1, -1], \"finished\": [false, true, false, false, false, false, false]}}");
	}

	// The four heroes where a new run puts them (warlock behind), with their config health and attack.
	static readonly Dictionary<string, (int Id, int X, int Y, int Health, int Attack)> Party = new()
	{
		["pikeman_troop"] = (0, 0, 1, 60, 7), ["nun_troop"] = (1, 1, 1, 45, 5), ["huntress_troop"] = (2, 2, 1, 40, 6), ["warlock_troop"] = (3, 1, 0, 50, 6),
	};

	// A level 1 battle saved at a turn's end (Battle.createSaveJson), resumed at the next start.
	Dictionary<string, object> Snapshot(int kills, params object[] goblins)
	{
		var b = new Dictionary<string, object> { ["saved"] = true, ["curid"] = 1, ["level"] = 1, ["turn"] = 1, ["not_added_count"] = 4, ["deadsForLevelUp"] = 5, ["deadCount"] = kills,
			["bossIsHere"] = false, ["_boss_cast"] = false, ["_enemyCreating"] = false, ["_enemyTime"] = 0, ["inTurn"] = false, ["difficalt"] = 0, ["kills"] = kills, ["sessionKills"] = kills,
			["troops"] = Party.Values.Select(h => Unit(h.Id, h.X, h.Y, h.Health, h.Attack)).ToArray(), ["enemyes"] = goblins };
		play.Save("battledata", b);
		return b;
	}

	// Start, slot 1, the party (all four heroes), the warehouse, and level 1 until its first enemies stand.
	static string Begin(Game g)
	{
		string s = g.Screen("wait 1");
		s = g.Screen(Click(s, "PLAY") + "wait 1");
		s = g.Screen(Click(s, "save_btn*") + "wait 3");
		foreach (Match m in Regex.Matches(s, @"^image troop_btn_0 at (\d+),(\d+) (\d+)x(\d+)", RegexOptions.Multiline))
			g.Screen($"click {int.Parse(m.Groups[1].Value) + int.Parse(m.Groups[3].Value) / 2} {int.Parse(m.Groups[2].Value) + int.Parse(m.Groups[4].Value) / 2}");
		s = g.Screen("wait 0.5");
		s = g.Screen(Click(s, "PLAY") + "wait 1");
		s = g.Screen(Click(s, "PLAY") + "wait 3");
		for (int i = 0; i < 8 && !s.Contains("_enemy"); i++) s = g.Screen("wait 1");
		return s;
	}

	[Fact]
	public void ANewSlotPlaysTheTutorialLevelToItsEndThenThePartyWindowOpens()
	{
		using var g = new Game(play);
		string s = g.Screen("wait 1");
		s = g.Screen(Click(s, "PLAY") + "wait 1");
		s = g.Screen(Click(s, "bigbtn1*") + "wait 8");
		Assert.Contains("image arrow", s);
		s = g.Screen(Swap(s, "pikeman_troop", "warlock_troop") + "wait 8");
		Assert.Contains("image arrow", s);
		s = g.Screen(Swap(s, "warlock_troop", "pikeman_troop") + "wait 8");
		Assert.Contains("image dead_bg", s);
		for (int turn = 0; turn < 16 && !s.Contains("CHOOSE YOUR TEAM"); turn++)
			s = g.Screen(s.Contains("object nun_troop") ? Swap(s, "nun_troop", "huntress_troop") + "wait 8" : "wait 2");
		Assert.Contains("CHOOSE YOUR TEAM", s);
		Assert.Contains("image en_help_window_0", g.Screen(Click(s, "btn_help_0") + "wait 1")); // shown by the tutorial's help bubble
		Assert.False(File.Exists(Path.Combine(play.Saves, "battledata"))); // the turn's snapshot goes to battledata.txt only
	}

	[Fact]
	public void SwappingTwoHeroesStartsATurnInWhichBothSidesFight()
	{
		Slot();
		using var g = new Game(play);
		string s = Begin(g);
		var (front, back) = (At(s, "pikeman_troop"), At(s, "warlock_troop"));
		string enemies = Units(s, "_enemy");
		s = g.Screen(Swap(s, "pikeman_troop", "warlock_troop") + "wait 8"); // front, then back where the stat bar shows
		Assert.Equal(back, At(s, "pikeman_troop"));
		Assert.Equal(front, At(s, "warlock_troop"));
		Assert.NotEqual(enemies, Units(s, "_enemy"));
		for (int turn = 0; turn < 4 && KillsLeft(s) == "5"; turn++)
			s = g.Screen(Swap(s, "nun_troop", "huntress_troop") + "wait 8");
		Assert.True(int.Parse(KillsLeft(s)) < 5, s);
		Match enemy = Regex.Match(s, @"^object (\w+)_enemy", RegexOptions.Multiline);
		Assert.Matches("(?i)text \"" + enemy.Groups[1].Value + "\"", g.Screen(Click(s, enemy.Groups[1].Value + "_enemy")));
	}

	[Fact]
	public void APotionFromTheBagRaisesTheAttackOfTheHeroItIsGivenTo()
	{
		Slot(0);
		using var g = new Game(play);
		string s = Begin(g);
		int attack = Stat(g, "pikeman_troop").Attack;
		s = g.Screen(Click(s, "dmg5") + "wait 0.3");
		s = g.Screen(Click(s, "t_pikeman") + "wait 1");
		Assert.DoesNotContain("image dmg5", s);
		Assert.Equal(attack + 5, Stat(g, "pikeman_troop").Attack);
	}

	[Theory]
	[InlineData("restart")]
	[InlineData("undo")]
	[InlineData("resurrection")]
	[InlineData(null)]
	public void AfterALossTheBagCountdownOffersTheRunesThenTheGameOverWindow(string rune)
	{
		Slot(9, 10, 11);
		Snapshot(2, Unit(0, 0, 3, 500, 100), Unit(0, 1, 3, 500, 100), Unit(0, 2, 3, 500, 100));
		using var g = new Game(play);
		string s = g.Screen("wait 3");
		s = g.Screen(Swap(s, "nun_troop", "huntress_troop") + "wait 8");
		string before = Units(s, "_troop");
		s = g.Screen(Swap(s, "nun_troop", "huntress_troop") + "wait 8");
		string fallen = Units(s, "_troop");
		Assert.Contains("image gow", s);
		if (rune == null)
		{
			Assert.Contains("GAME OVER", g.Screen("wait 12"));
			return;
		}
		s = g.Screen(Click(s, rune) + "wait 0.3");
		Assert.DoesNotContain("\"type\": " + (int)Enum.Parse<AssemblyCSharp.Item.Types>(rune) + "}", play.Saved("json1")); // one tap spends it
		s = g.Screen("wait 18");
		Assert.DoesNotContain("GAME OVER", s);
		Assert.DoesNotContain("image gow", s);
		foreach (string hero in new[] { "pikeman_troop", "nun_troop", "huntress_troop" })
			Assert.True(Stat(g, hero).Health > 0, hero);
		if (rune == "restart") Assert.Equal("5", KillsLeft(s));
		else Assert.Equal(rune == "undo" ? before : fallen, Units(s, "_troop"));
	}

	[Fact]
	public void ACompletedLevelShowsTheBannerTheUpgradesAndTheMapThenTheNextLevelIsPlayed()
	{
		Slot(6);
		Snapshot(4, Unit(0, 0, 2, 1, 1));
		using var g = new Game(play);
		string s = g.Screen("wait 3");
		s = g.Screen(Swap(s, "nun_troop", "huntress_troop") + "wait 2");
		for (int i = 0; i < 6 && !s.Contains("LEVEL COMPLETED"); i++) s = g.Screen("wait 0.5");
		Assert.Contains("LEVEL COMPLETED", s);
		s = g.Screen("wait 3");
		int gold = int.Parse(Number(s, "text \"UPGRADE YOUR HEROES\""));
		s = g.Screen(Click(s, "gold100") + "wait 0.3");
		s = g.Screen(Click(s, "gold100") + "wait 0.3");
		Assert.Equal(gold + 200, int.Parse(Number(s, "text \"UPGRADE YOUR HEROES\"")));
		// An offer: the hero's picture, what it raises, by how much, and its Buy button.
		Match offer = Regex.Match(s, @"image t_(\w+) at[^\n]*\nimage up_(attack|health) at[^\n]*\ntext ""\+(\d+)""[^\n]*\n[^\n]*\n(text ""Buy"" at[^\n]*)\ntext ""for (\d+)""");
		Assert.True(offer.Success, s);
		string hero = offer.Groups[1].Value + "_troop";
		int size = int.Parse(offer.Groups[3].Value), cost = int.Parse(offer.Groups[5].Value);
		s = g.Screen(Click(offer.Groups[4].Value, "Buy") + "wait 0.3");
		Assert.Equal(gold + 200 - cost, int.Parse(Number(s, "text \"UPGRADE YOUR HEROES\"")));
		s = g.Screen(Click(s, "DONE") + "wait 0.5");
		bool patch = false;
		for (int i = 0; i < 6; i++, s = g.Screen("wait 0.1")) patch |= s.Contains("mapbg") && s.Contains("image map_patch");
		Assert.True(patch, s);
		s = g.Screen("wait 12");
		Assert.DoesNotContain("mapbg", s);
		for (int i = 0; i < 6 && !s.Contains("_enemy"); i++) s = g.Screen("wait 1");
		Assert.Contains("_enemy", s);
		Assert.NotEqual("0", KillsLeft(s));
		var (health, attack) = Stat(g, hero);
		if (offer.Groups[2].Value == "attack") Assert.Equal(Party[hero].Attack + size, attack);
		else Assert.Equal(Party[hero].Health + size, health);
	}

	// A front hero strikes the goblin in front of it: the blow takes its attack off the goblin's life,
	// and a blow at least as strong as that life kills it, one kill less to complete the level.
	[Theory]
	[InlineData(20, 13, "3")]
	[InlineData(7, 0, "2")]
	public void AHerosBlowWoundsOrKillsTheEnemyInFront(int life, int lifeAfter, string killsLeft)
	{
		Slot();
		Snapshot(2, Unit(0, 0, 2, life, 1));
		using var g = new Game(play);
		string s = g.Screen("wait 3");
		string goblin = Units(s, "_enemy");
		s = g.Screen(Swap(s, "nun_troop", "huntress_troop") + "wait 8");
		Assert.Equal(killsLeft, KillsLeft(s));
		if (lifeAfter > 0) Assert.Equal(lifeAfter, Stat(g, "goblin_enemy").Health);
		else Assert.DoesNotContain(goblin, s);
		Assert.DoesNotContain("LEVEL COMPLETED", s);
	}

	// The spider's poison strikes the hero in row 1 of its column; with that column empty its cast still ends the turn.
	[Fact]
	public void ASpiderCastingAtAnEmptyColumnEndsItsTurn()
	{
		Slot();
		var b = Snapshot(2, Unit(17, 2, 3, 500, 1));
		b["troops"] = Party.Values.Where(h => h.X != 2).Select(h => Unit(h.Id, h.X, h.Y, h.Health, h.Attack)).ToArray();
		play.Save("battledata", b);
		using var g = new Game(play);
		string s = g.Screen("wait 3");
		for (int turn = 0; turn < 2; turn++) s = g.Screen(Swap(s, "nun_troop", "warlock_troop") + "wait 8"); // the spider casts on the second
		var nun = At(s, "nun_troop");
		s = g.Screen(Swap(s, "nun_troop", "warlock_troop") + "wait 8");
		Assert.Equal(nun, At(s, "warlock_troop"));
	}

	// A warlord saved while it summons comes back with its life; a huntress's volley past it ends her turn once,
	// so the goblin before the nun has one enemy turn, a step, and no blow.
	[Fact]
	public void AVolleyPastAResumedSummoningWarlordEndsTheTurnOnce()
	{
		Slot();
		var warlord = Unit(13, 0, 4, 300, 1);
		warlord["inMobsCast"] = true;
		var b = Snapshot(2, warlord, Unit(0, 1, 3, 500, 5));
		(b["level"], b["bossIsHere"]) = (10, true);
		b["troops"] = new[] { Unit(0, 0, 1, 60, 7), Unit(1, 1, 1, 45, 5), Unit(3, 2, 1, 50, 6), Unit(2, 1, 0, 40, 6) };
		play.Save("battledata", b);
		using var g = new Game(play);
		string s = g.Screen("wait 3");
		s = g.Screen(Swap(s, "huntress_troop", "warlock_troop") + "wait 8");
		Assert.Contains("warlord_enemy", s);
		Assert.Equal(45, Stat(g, "nun_troop").Health);
	}
}
