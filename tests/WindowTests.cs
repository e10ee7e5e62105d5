/*
 * Plays the windows between battles on a slot written by Slot, then calls the game's classes
 * directly on statics. Slot parses the fixed User and Json texts, applies path changes and writes
 * user1 and json1. The WindowSteps Load walks from the start menu into that slot. Tests then click
 * by name, check the screen with Sees, and read the files back with Saved and Items. A second Play
 * after the first is disposed checks that the state comes back after a restart. Direct tests set
 * statics on GameDataCeeper, SkillShop, Shop and the GUI classes; Gui builds the GUI statics once,
 * and the tests that use them share them.
 */
using System.Json;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using AssemblyCSharp;
using static OnScreen;

// The windows between battles, each job played through the player on a slot save written as
// server.cs and Net.send_json write it; then the rules they rest on, called directly.
public class WindowTests : IDisposable
{
	readonly Play play = new Play();

	/// <summary>
	/// Strings.language is static and one test sets it to french, so each test starts again from
	/// english.
	/// </summary>
	public WindowTests() => Strings.language = "english";

	public void Dispose() => play.Dispose();

	/// <summary>
	/// buys and ups hold one decimal digit per hero slot, counted from the right: 1111 owns slots 0
	/// to 3.
	/// </summary>
	const string User = """{"mifril":500,"kills":0,"level":0,"maxLevel":5,"difficult":0,"ups":0,"buys":1111,"troops":[0,1,2,3],"time":0,"quality":0,"mifril_total":500,"session":3,"last_bonus":0}""";
	const string Json = """{"quests":{"a_quests":[],"c_quests":[49]},"inventory":{"items":[]},"bag":{"slots":2,"items":[]},"shop":{"items":[]},"promos":{"s_promos":[],"f_promos":[],"p_promos":[]},"user":{"tutor":0,"session":3,"difficult":0,"maxLevel":5,"stars":0,"starsTotal":0,"starsCanBuy":0,"skills":0,"updated":4,"ratingTotal":0,"openDifficult":0,"completedDifficult":0},"wintutor":{"finished":[true,true,true,true,true,true,true],"complete":[1,0,-1,-1,-1,-1,-1]}}""";

	// Writes slot 1; each change is "user.key=value" or "json.a.b=value" (values in JSON).
	void Slot(params string[] changes)
	{
		// Changes split at the first '=' only, so a value may contain '='. The first path segment
		// picks the file, which is saved as user1 or json1. An unknown first segment throws
		// KeyNotFoundException.
		var files = new Dictionary<string, JsonObject> { ["user"] = (JsonObject)JsonValue.Parse(User), ["json"] = (JsonObject)JsonValue.Parse(Json) };
		foreach (string c in changes)
		{
			string[] kv = c.Split('=', 2), path = kv[0].Split('.');
			JsonValue o = files[path[0]];
			// The walk stops before the last segment, which is assigned. "json.quests=..."
			// therefore replaces a whole part, and "json.user.stars=3" sets one field. Values are
			// parsed as JSON, so strings need their own quotes.
			for (int i = 1; i < path.Length - 1; i++) o = o[path[i]];
			o[path[^1]] = JsonValue.Parse(kv[1]);
		}
		foreach (var f in files) play.Save(f.Key + "1", f.Value.ToString());
	}

	JsonValue Saved(string file) => JsonValue.Parse(play.Saved(file + "1"));

	/// <summary>
	/// The stacks are sorted as strings, so order in the file does not matter: types 2 and 0 with
	/// count 1 give "0x1,2x1", and "10x1" sorts before "1x2".
	/// </summary>
	static string Items(JsonValue list) => string.Join(",", ((JsonArray)list["items"]).Select(i => $"{i["type"]}x{i["count"]}").Order());

	Game Play() => new Game(play).Load();

	[Fact]
	public void PartyStartsOnlyWithFourHeroesAndQuest49Done()
	{
		// Quest 49 is completed here but its reward is not yet taken.
		Slot("json.quests={\"a_quests\":[{\"id\":49,\"start\":1,\"completed\":true,\"fresh\":false}],\"c_quests\":[]}");
		using var pl = Play();
		foreach (string h in new[] { "t_pikeman", "t_nun", "t_huntress", "t_warlock" }) pl.Click(h);
		// start_btn_3 stays on screen while the reward is untaken, even with four heroes picked.
		Assert.True(pl.Sees("start_btn_3"));
		pl.Click("quest_btn");
		pl.Click("TAKE REWARD");
		foreach (string h in new[] { "t_pikeman", "t_nun", "t_huntress" }) pl.Click(h);
		Assert.True(pl.Sees("start_btn_3"));
		pl.Click("t_warlock");
		// start_btn_3 goes only after the reward is taken and the four heroes are picked again.
		Assert.False(pl.Sees("start_btn_3"));
		pl.Click("PLAY");
		Assert.True(pl.Sees("WAREHOUSE"));
		pl.Click("PLAY");
		pl.Do("wait 4");
		foreach (string u in new[] { "pikeman", "nun", "huntress", "warlock" }) Assert.Contains($"object {u}_troop tag=troop", pl.Screen());
	}

	[Fact]
	public void HeroesAreBoughtAndUpgradedWithMifrilAsTheUnitsConfigPrices()
	{
		// With 450 mifril the 550 hero cannot be bought. The 250 hero and the 200 upgrade can: 450
		// − 250 − 200 = 0, as the saved user shows.
		Slot("user.buys=111", "user.mifril=450");
		using (var pl = Play())
		{
			pl.Twice("Buy for 550");
			pl.Twice("Buy for 250");
			Assert.True(pl.Sees("en4"));
			pl.Do("wait 5");
			Assert.False(pl.Sees("en4"));
			pl.Twice("Upgrade for 200");
			Assert.True(pl.Sees("en101"));
		}
		var u = Saved("user");
		// The bought hero adds a 1 at digit 4 (111 to 10111), and the upgrade sets slot 0's ups
		// digit to 1.
		Assert.Equal((0, 10111, 1), ((int)u["mifril"], (int)u["buys"], (int)u["ups"]));
		using var again = Play();
		Assert.True(again.Sees("t_dwarf") && again.Sees("t_assassin_nb") && !again.Sees("Buy for 250"));
	}

	[Fact]
	public void ItemsMoveBetweenStorageAndBagWithinItsSlotsAndTheBattleBagShowsThem()
	{
		Slot("json.inventory={\"items\":[{\"type\":2,\"count\":2},{\"type\":0,\"count\":1},{\"type\":6,\"count\":1}]}");
		using (var pl = Play())
		{
			pl.Click("inventory_btn");
			// Each name is clicked twice, to select and then to confirm a move. dmg5 comes twice,
			// so it moves one way and back.
			foreach (string i in new[] { "hp20", "dmg5", "gold100", "dmg5" }) pl.Twice(i);
			pl.Click("BACK");
		}
		var j = Saved("json");
		// The two-slot bag ends up with one stack of type 2, and storage keeps the rest.
		Assert.Equal(("0x1,2x1,6x1", "2x1"), (Items(j["inventory"]), Items(j["bag"])));
		using var again = Play();
		foreach (string h in new[] { "t_pikeman", "t_nun", "t_huntress", "t_warlock" }) again.Click(h);
		again.Click("PLAY");
		again.Click("PLAY");
		again.Do("wait 4");
		string s = again.Screen();
		var bag = Find(s, "bag").Single();
		var icon = Find(s, "hp20").Single();
		// The hp20 icon's left edge must lie within the battle bag's horizontal span.
		Assert.InRange(icon.X, bag.X, bag.X + bag.W);
	}

	[Fact]
	public void AQuestRewardPaysAndOpensItsFollowUpQuestsShopItemsAndPromos()
	{
		// Quests 49 and 3 are both completed; quest 1 is already in c_quests.
		Slot("json.quests={\"a_quests\":[{\"id\":49,\"start\":1,\"completed\":true,\"fresh\":false},{\"id\":3,\"start\":2,\"completed\":true,\"fresh\":false}],\"c_quests\":[1]}");
		using (var pl = Play())
		{
			pl.Click("quest_btn");
			Assert.True(pl.Sees("A New Party"));
			pl.Click("TAKE REWARD");
			pl.Click("quest_btn");
			Assert.True(pl.Sees("Clear 5 levels."));
			pl.Click("TAKE REWARD");
			pl.Click("BACK");
			Assert.True(pl.Sees("700") && pl.Sees("en_promo_runes_btn"));
		}
		var j = Saved("json");
		// c_quests is not sorted, so the taken rewards must be appended in the order they were
		// claimed: 49, then 3.
		Assert.Equal("1,49,3", string.Join(",", ((JsonArray)j["quests"]["c_quests"]).Select(v => (int)v)));
		Assert.Equal("2,21,22", string.Join(",", ((JsonArray)j["quests"]["a_quests"]).Select(q => (int)q["id"]).Order()));
		// The two rewards open shop items 1 and 3, add one item of type 2, give one star and raise
		// mifril from 500 to 700.
		Assert.Equal(("1,3", "2x1", 1, 700), (string.Join(",", ((JsonArray)j["shop"]["items"]).Select(v => (int)v)), Items(j["inventory"]), (int)j["user"]["stars"], (int)Saved("user")["mifril"]));
		using var again = Play();
		Assert.True(again.Sees("en_promo_runes_btn"));
		again.Click("quest_btn");
		Assert.True(again.Sees("Into the Mountains"));
	}

	[Fact]
	public void SkillsCostStarsAndAResetGivesThemBackAndTrimsTheBag()
	{
		Slot("json.user.stars=3", "json.inventory={\"items\":[{\"type\":2,\"count\":1},{\"type\":0,\"count\":1},{\"type\":6,\"count\":1}]}");
		using (var pl = Play())
		{
			pl.Click("skill_btn");
			pl.Click("skill_bag1");
			pl.Click("LEARN");
			// The regex takes the text line right after the star_count image; learning one level
			// costs 1 of the 3 stars.
			Assert.Equal("text \"2\"", Regex.Match(pl.Screen(), @"image star_count.*\n(text ""\d+"")").Groups[1].Value);
			pl.Click("BACK");
			pl.Click("inventory_btn");
			foreach (string i in new[] { "hp20", "dmg5", "gold100" }) pl.Twice(i);
			pl.Click("BACK");
			// The bag is written when leaving the inventory. It holds three stacks, one more than
			// the base two slots, thanks to the learned skill.
			Assert.Equal(3, ((JsonArray)Saved("json")["bag"]["items"]).Count);
			pl.Click("skill_btn");
			pl.Click("RESET SKILLS");
			pl.Click("BACK");
		}
		var j = Saved("json");
		// The reset refunds every star, clears skills and drops the bag to 2 slots; the stack that
		// no longer fits (6x1) goes back to storage.
		Assert.Equal((3, 0, 2, "0x1,2x1", "6x1"), ((int)j["user"]["stars"], (int)j["user"]["skills"], (int)j["bag"]["slots"], Items(j["bag"]), Items(j["inventory"])));
		using var again = Play();
		again.Click("skill_btn");
		Assert.Equal("text \"3\"", Regex.Match(again.Screen(), @"image star_count.*\n(text ""\d+"")").Groups[1].Value);
	}

	[Fact]
	public void ShopSellsForMifrilAndSendsRealMoneyOrdersToThePageOnly()
	{
		// The mifril item is paid at 20 (100 − 20 = 80). The other item's price of 2 is real
		// money: it only prints a page order and gives nothing.
		Slot("user.mifril=100", "json.shop={\"items\":[0,2]}");
		using (var pl = Play())
		{
			pl.Click("shop_btn");
			pl.Click("dmg5");
			pl.Click("Buy for 20");
			pl.Click("hp20");
			pl.Click("Buy for 2");
			Assert.Contains("[page] order(10)", pl.Out);
			pl.Click("BACK");
		}
		Assert.Equal((80, "0x1"), ((int)Saved("user")["mifril"], Items(Saved("json")["inventory"])));
		using var again = Play();
		again.Click("shop_btn");
		again.Do("wait 0.1");
		Assert.True(again.Sees("80") && again.Sees("x1"));
	}

	[Fact]
	public void APromoTakesItsPriceGivesItsWholeRewardAndItsButtonGoes()
	{
		long now = DateTime.Now.Ticks;
		// session 4 is set in both files. startTime is the current tick count, so promo 2 counts
		// as started now, with period 5.
		Slot("user.session=4", "json.user.session=4", $"json.promos={{\"s_promos\":[{{\"id\":2,\"startTime\":{now},\"finishTime\":0,\"startDay\":0,\"finishDay\":0,\"period_start\":0,\"period\":5}}],\"f_promos\":[],\"p_promos\":[]}}");
		using (var pl = Play())
		{
			foreach (string p in new[] { "en_promo_hero_btn", "en_promo_runes_btn" })
			{
				pl.Click(p);
				pl.Click("BUY");
				// Each bought promo's button must vanish from the screen at once.
				Assert.False(pl.Sees(p));
			}
		}
		using (var again = Play())
		{
			Assert.True(again.Sees("250") && !again.Sees("promo_btn_bg_0"));
			again.Click("quest_btn");
			again.Click("BACK");
		}
		var j = Saved("json");
		Assert.Equal((3, "10x1,11x1,1x2,3x2"), ((int)j["user"]["stars"], Items(j["inventory"])));
		// After the purchases, f_promos starts with id 1 and p_promos with id 2.
		Assert.Equal("1|2", (int)j["promos"]["f_promos"][0]["id"] + "|" + (int)j["promos"]["p_promos"][0]["id"]);
	}

	[Fact]
	public void EachPromoRewardShowsItsOwnCount()
	{
		Slot("user.session=4", "json.user.session=4");
		using var pl = Play();
		pl.Click("en_promo_hero_btn");
		var s = pl.Screen();
		// The hero promo shows one +60 reward and three +2 rewards, each with its own label.
		Assert.Equal((1, 3), (Find(s, "+60").Count, Find(s, "+2").Count));
	}

	[Fact]
	public void BackInTheModeWindowLeavesOnlyThePartyOpen()
	{
		// openDifficult 1 makes PLAY in the party window open the mode window, where BACK is
		// clicked.
		Slot("json.user.openDifficult=1");
		using var pl = Play();
		foreach (string h in new[] { "t_pikeman", "t_nun", "t_huntress", "t_warlock" }) pl.Click(h);
		pl.Click("PLAY");
		pl.Click("BACK");
		pl.Click("gear");
		pl.Click("EXIT");
		pl.Click("Yes");
		Assert.True(pl.Sees("LANGUAGE") && !pl.Sees("WAREHOUSE"));
	}

	[Fact]
	public void MenuSettingsAreSavedToTheSlotAndItsOtherButtonsWork()
	{
		Slot();
		using (var pl = Play())
		{
			pl.Click("gear");
			// The int picks which match of the label to click: the first Low, the second High, the
			// first Off.
			foreach (var (t, n) in new[] { ("Low", 0), ("High", 1), ("Off", 0) }) pl.Click(t, n);
			pl.Click("btn_sound_0");
			Assert.True(pl.Sees("btn_sound_1"));
			pl.Click("BACK TO GAME");
			// settings1 is compared as exact text, spacing included.
			Assert.Equal("{\"bubble\": false, \"quality\": 2, \"speed\": 2}", play.Saved("settings1").Trim());
		}
		using var again = Play();
		again.Click("gear");
		var s = again.Screen();
		foreach (var (t, n) in new[] { ("Low", 0), ("High", 1), ("Off", 0) })
		{
			var r = Find(s, t)[n];
			// After the restart, each chosen label lies inside some start_btn_1 box, so the
			// choices came back from settings1.
			Assert.Contains(Find(s, "start_btn_1"), b => b.X <= r.X && r.X <= b.X + b.W && b.Y <= r.Y && r.Y <= b.Y + b.H);
		}
		again.Click("EXIT");
		again.Click("Yes");
		Assert.True(again.Sees("LANGUAGE"));
	}

	/// <summary>
	/// Reads a config file from Resources/configs beside the test binary.
	/// </summary>
	static JsonValue Conf(string name) => JsonValue.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "configs", name + ".json")));

	[Theory]
	[InlineData(111, 0, 0, true, 0)]
	[InlineData(111, 0, 3, false, 3)]
	[InlineData(10111, 1, 0, true, 101)]
	[InlineData(1001, 2000, 3, true, 32)]
	public void MasksHoldADigitPerSlotForOwnedAndUpgradeLevel(int buys, int ups, int slot, bool owned, int type)
	{
		GameDataCeeper.you.buyMask = buys;
		GameDataCeeper.you.upMask = ups;
		// The window is made without running its constructor. Its two methods are checked against
		// the masks set on GameDataCeeper.you: ups 2000 gives slot 3 type 32, and ups 1 gives slot
		// 0 type 101.
		var party = (PartyWindow)RuntimeHelpers.GetUninitializedObject(typeof(PartyWindow));
		Assert.Equal((owned, type), (party.isBuyed(slot), party.getCurUpgrade(slot)));
	}

	// Item 11 is sold for money as the page's order 48 (Mainn.onItemBuy maps 40 back to 11).
	[Fact]
	public void AMoneyPriceOnlyOrdersFromThePage()
	{
		GameDataCeeper.items = (JsonArray)Conf("items");
		GameDataCeeper.you.mifril = 100;
		GameDataCeeper.you.inventory.clear();
		var o = new StringWriter();
		var was = Console.Out;
		Console.SetOut(o);
		// Console output is captured to see the page order; finally restores it even if buyItem
		// throws.
		try { Shop.shared.buyItem(new Item(GameDataCeeper.getItem(11)), false); }
		finally { Console.SetOut(was); }
		// The money item leaves mifril and the inventory untouched and only prints order(48).
		Assert.Equal("100||[page] order(48)", $"{GameDataCeeper.you.mifril}|{Items(GameDataCeeper.you.inventory.toJSON())}|{o.ToString().Trim()}");
	}

	[Fact]
	public void ASkillLevelCostsItsLevelInStarsNeedsTheOneBelowAndResetRefundsAll()
	{
		var skills = (JsonArray)Conf("skills");
		// Skills are filled from the config by index, so indices 12 and 13 follow the config's
		// order.
		for (int i = 0; i < skills.Count; i++) SkillShop.shared.skills[i] = new Skill((Skill.Types)(int)skills[i]["type"], "", "", (int)skills[i]["level"]);
		var you = GameDataCeeper.you;
		(you.stars, you.skills) = (3, 0);
		SkillShop.shared.refreshSkills();
		// Skill 13 stays disabled until 12 is known.
		Assert.Equal((true, false), (SkillShop.shared.skills[12].enabled, SkillShop.shared.skills[13].enabled));
		SkillShop.shared.knowSkill(12);
		SkillShop.shared.knowSkill(13);
		// Levels 1 and 2 cost 1 and 2 stars (3 − 1 − 2 = 0), and two bag levels raise the slots to
		// 4.
		Assert.Equal((0, 4, 2, 0), (you.stars, you.bag.slots, you.getSkillLevel(Skill.Types.bag), you.getSkillLevel(Skill.Types.gold)));
		SkillShop.shared.resetSkills();
		Assert.Equal((3, 0, 0), (you.stars, you.skills, you.getSkillLevel(Skill.Types.bag)));
	}

	// A loaded stack keeps its whole count when it lands on an entry of its type.
	[Fact]
	public void ABagLoadsEveryItemOfAStack()
	{
		GameDataCeeper.items = (JsonArray)Conf("items");
		var bag = new Bag(2) { maxCount = 5 };
		// Both stacks are type 0 and 2 + 2 stays within maxCount 5, so they merge into one entry.
		bag.fromJSON((JsonObject)JsonValue.Parse("""{"slots":2,"items":[{"type":0,"count":2},{"type":0,"count":2}]}"""));
		Assert.Equal("0x4", Items(bag.toJSON()));
	}

	[Fact]
	public void TheShopsMifrilBuyButtonWearsItsOwnArt()
	{
		Slot("json.shop={\"items\":[0]}");
		using var pl = Play();
		pl.Click("shop_btn");
		pl.Click("dmg5");
		string s = pl.Screen();
		var t = Find(s, "Buy for 20").Single();
		// The price text must sit inside a start_btn_0 box.
		Assert.Contains(Find(s, "start_btn_0"), b => b.X <= t.X && t.X <= b.X + b.W && b.Y <= t.Y && t.Y <= b.Y + b.H);
	}

	[Fact]
	public void ThePartyWindowDarkensWhatLiesBehindIt()
	{
		Slot();
		using var pl = Play();
		Assert.True(pl.Sees("blurbg"));
	}

	// Promo.toJSON writes its period, which fromJSON reads back.
	[Fact]
	public void APromoReadsBackAsWritten()
	{
		var j = (JsonObject)JsonValue.Parse("""{"finishDay":0,"finishTime":0,"id":2,"period":5,"period_start":3,"startDay":0,"startTime":5}""");
		var promo = new Promo((JsonObject)((JsonArray)Conf("actions"))[1]);
		promo.fromJSON(j);
		// The comparison is by text, so toJSON must give the same keys, values and order as this
		// input.
		Assert.Equal(j.ToString(), promo.toJSON().ToString());
	}

	[Fact]
	public void APromoInAnotherLanguageTakesTheEnglishTitle()
	{
		var conf = (JsonObject)((JsonArray)Conf("actions"))[1];
		// The constructor sets english again for the next test.
		Strings.language = "french";
		Assert.Equal((string)conf["en_title"], new Promo(conf).title);
	}

	// The GUI's statics as Mainn's Awake makes them, for rule tests on its classes.
	static void Gui()
	{
		// The basket exists after the first build, so later calls return at once and every GUI
		// test shares one root and basket.
		if (GUIManager.basket != null) return;
		Mainn.shared = new UnityEngine.GameObject("Main").AddComponent<Mainn>();
		Mainn.ratio = 1;
		// These constructors are called only for what they set up in statics; the objects
		// themselves are discarded.
		new ObjectCache();
		new ResMan();
		new GUIManager();
		BaseWindow.createWindowBg();
	}

	[Fact]
	public void AMovedOrDestroyedNodeLeavesTheBasketAndTheBasketClears()
	{
		Gui();
		var (a, b) = (new BaseGUiContainer(), new BaseGUiContainer());
		a.addChild(b);
		// A node that has a parent is not kept in the basket.
		Assert.False(GUIManager.basket.haveChild(b));
		b.destroy();
		Assert.False(GUIManager.basket.haveChild(b));
		GUIManager.basket.removeAllChildren();
		Assert.Equal(0, GUIManager.basket.numChildren);
	}

	[Fact]
	public void RemovingADestroyedChildTakesItOutOfTheList()
	{
		Gui();
		var (a, b) = (new BaseGUiContainer(), new BaseGUiContainer());
		a.addChild(b);
		// destroyMain runs before the basket is asked to remove the child.
		b.destroyMain();
		GUIManager.basket.removeChild(b);
		Assert.False(GUIManager.basket.haveChild(b));
	}

	[Fact]
	public void ARemovedChildHearsItsOwnOnRemove()
	{
		Gui();
		var (a, b) = (new BaseGUiContainer(), new BaseGUiContainer());
		a.addChild(b);
		object heard = null;
		b.onRemove += s => heard = s;
		a.removeChild(b);
		// The handler receives the removed node itself.
		Assert.Same(b, heard);
	}

	[Fact]
	public void AScaledChildsHitAreaTakesItsAncestorsScale()
	{
		Gui();
		var (a, b) = (new BaseGUiContainer(), new BaseGUiContainer());
		a.scale = 2;
		a.addChild(b);
		b.width = 10;
		b.scale = 3;
		// The scales multiply down the tree: width 10 × 3 × 2 (parent) = 60.
		Assert.Equal(60f, b._screenRect.width);
	}

	[Fact]
	public void ACheckBoxMadeFromASpriteAloneCanBeEnabled()
	{
		Gui();
		var box = new CheckBoxTextButton("skill_get");
		box.enable = true;
		Assert.True(box.enable);
	}

	[Fact]
	public void AScrollLineDraggedOverShortContentKeepsItsRowsShown()
	{
		Gui();
		var (view, content, row) = (new BaseGUiContainer(), new BaseGUiContainer(), new BaseGUiContainer());
		(view.height, content.height, row.height, row.y) = (50, 55, 20, 30);
		view.addChild(content);
		content.addChild(row);
		var line = new ScrollLine();
		line.setContainer(content);
		// The private _drug flag is set through reflection so update runs as if a drag were under
		// way, with the mouse at y 30.
		typeof(ScrollLine).GetField("_drug", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(line, true);
		GUIManager.mousePosition = new UnityEngine.Vector3(0, 30, 0);
		line.update();
		Assert.True(row.visible);
	}

	[Fact]
	public void ClosingAWindowShowsOnlyTheTutorMessagesItHid()
	{
		Gui();
		Tutorial.shared.message1.show();
		var w = new BaseWindow();
		w.open();
		w.close();
		// Opening a window hides the shown message1; closing it shows message1 again but not
		// message2, which was never shown.
		Assert.Equal((true, false), (Tutorial.shared.message1.showed, Tutorial.shared.message2.showed));
	}

	[Fact]
	public void AMovieClipShowsTheFirstFrameOfEachNewAnimation()
	{
		Gui();
		var clip = new MovieClip();
		clip.setAnim("starspawn");
		clip.setAnim("cross");
		// After a second setAnim, the sprite is the new animation's frame 0.
		Assert.Equal("cross_0", clip.image.sprite.name);
	}

	[Fact]
	public void ADisabledOnOffButtonShowsItsDisabledFrame()
	{
		Gui();
		var btn = new OnOffBtn();
		btn.init("btn_sound");
		btn.enable = false;
		// The button's frames are the base name plus _0, _1 and _2; disabled shows _2.
		Assert.Equal("btn_sound_2", btn.image.sprite?.name);
	}

	[Fact]
	public void AProgressBarsNewMaximumReadsUnderItsValue()
	{
		Gui();
		var bar = new ProgressBar("lifebar_1", 10, 5);
		bar.maxvalue = 20;
		// The value 5 is kept while the label's maximum becomes 20.
		Assert.Equal("5/20", ((TextField)bar.getChild(1)).text);
	}

	[Fact]
	public void LeavingAScrollPanelIsAnOutNotAPress()
	{
		Gui();
		var panel = new ScrollContainer();
		panel.setSize(100, 100);
		GUIManager.root.addChild(panel);
		string heard = "";
		panel.onDown += _ => heard += "down ";
		panel.onOut += _ => heard += "out";
		foreach (int at in new[] { 50, 500 })
		{
			// The first point (50) lies inside the 100 by 100 panel and the second (500) outside.
			// Y is given as Screen.height minus the point.
			UnityEngine.Input.SetMouse(at, UnityEngine.Screen.height - at);
			GUIManager.update();
		}
		// The panel is taken off the shared root so that later GUI tests do not hit it.
		panel.remove();
		Assert.Equal("out", heard);
	}

	[Fact]
	public void AReEnabledBagUnitButtonShowsTheHerosPortrait()
	{
		Gui();
		// Only anim_name is set on the troop, and the portrait sprite is "t_" plus it.
		var troop = (Troop)RuntimeHelpers.GetUninitializedObject(typeof(Troop));
		troop.anim_name = "pikeman";
		var btn = new BagUnitButton();
		btn.init("item_btn");
		btn.troop = troop;
		btn.enable = false;
		btn.enable = true;
		Assert.Equal("t_pikeman", btn.icon.image.sprite?.name);
	}

	// The menu's music button (and the top bar's sound button) turn music off and on again.
	[Fact]
	public void MusicSwitchedOffAndOnAgainKeepsItsVolume()
	{
		new MusicManager();
		MusicManager.volume = 0.5f;
		MusicManager.musicOff();
		MusicManager.musicOn();
		// The volume must come back as 0.5 within three decimal places.
		Assert.Equal(0.5f, MusicManager.volume, 3);
	}

	[Fact]
	public void ABuyButtonsNewCostReplacesItsPrice()
	{
		Gui();
		var btn = new BuyButton("Buy", 20);
		btn.cost = 30;
		// After the cost changes to 30, the old price 20 must be gone from the label.
		Assert.DoesNotContain("20", btn.label.text);
	}
}

// A user's steps at the windows, each on a fresh screen: Click finds its target there.
file static class WindowSteps
{
	/// <summary>
	/// Each call takes a fresh screen, so it sees what the last step left.
	/// </summary>
	public static bool Sees(this Game player, string name) => Find(player.Screen(), name).Count > 0;

	/// <summary>
	/// No wait follows the click, so the next Screen or Sees call is what shows its effect.
	/// </summary>
	public static void Click(this Game player, string name, int nth = 0) => player.Do(OnScreen.Click(player.Screen(), name, nth));

	// Item, hero and buy buttons take two clicks: the first selects, the second confirms.
	public static void Twice(this Game player, string name, int nth = 0) { player.Click(name, nth); player.Click(name, nth); }

	public static Game Load(this Game player)
	{
		// Load waits on the start menu, clicks PLAY and then the first slot's save button, and
		// waits a second so the party window is up.
		player.Do("wait 1");
		player.Click("PLAY");
		player.Do("wait 0.3");
		player.Click("save_btn_*");
		player.Do("wait 1");
		return player;
	}
}
