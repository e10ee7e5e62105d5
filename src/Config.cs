/*
 * Loads the game's JSON configuration tables from Resources and spreads them into static fields
 * here, GameDataCeeper and several shared managers, counting each finished part. The constructor
 * must run first: it creates the static lists, sets shared and fills the fixed messages. load()
 * reads every text asset, parses each in turn through the on...Loaded handlers or inline code, and
 * once the count reaches 16 tells Mainn.shared exactly once. updateLanguage() later reparses the
 * language-dependent tables, and the getters search the filled lists by id.
 */
using UnityEngine;
using System.Json;
using System.Collections.Generic;
using AssemblyCSharp;

public class Config {	

    //[ current dir : ]
    public static string server = GameDataCeeper.servFolder;
    
    
    //[ private: ]
    public static JsonObject server_says_msg;
    bool _loading_castle = false;
    WWW _castle_loader;
    bool _loading_battles = false;
    WWW _battles_loader;
    bool _loading_skills = false;
    WWW _skills_loader;
    bool _loading_quest = false;
    bool _loading_texts = false;
    bool _loading_upgrades = false;
    bool _loading_conf = false;
    public bool _loading = false;
    WWW _loader;
    WWW _quest_loader, _upgrade_loader, _text_loader, _conf_loader;
    WWW _units_www;
    WWW _enemies_www;
    WWW _levels_www;
    WWW _tutor_www;
    WWW _hints_www;
    WWW _items_loader;
    WWW _actions_loader;
    WWW _promos_loader;
    WWW _wintutor_loader;
    WWW _levels2_www;
    WWW _enemies2_www;
    WWW _levels3_www;
    WWW _enemies3_www;
    bool _units_loaded = false;
    bool _enemies_loaded = false;
    bool _levels_loaded = false;
    bool _tutor_loaded = false;
    bool _hints_loaded = false;
    bool _loading_items = false;
    bool _loading_actions = false;
    bool _loading_promos = false;
    bool _loading_wintutor = false;
    bool _enemies2_loaded = false;
    bool _levels2_loaded = false;
    bool _enemies3_loaded = false;
    bool _levels3_loaded = false;
    /// <summary>
    /// Counts finished parts; load() produces 16 of them, and checkLoadedAll compares against that
    /// number.
    /// </summary>
    int _loaded_count = 0;
    /// <summary>
    /// Keeps Mainn.shared.onConfigLoaded from firing more than once, even when updateLanguage
    /// pushes the count past 16.
    /// </summary>
    bool _loaded_all = false;
    //[ public: ]
    public List<PropMob> mobs = new List<PropMob>();
    public static JsonObject mobnames;
    public static JsonObject castleJson;
    public static List<BattleProps> battles;
    public static List<MagicProps> magics;
    public static List<PlayerData> players_datas;
    public static List<ItemProps> inv_items;
    public static List<LevelProps> levels;

    /// <summary>
    /// Set by the constructor, so it points at the most recently built Config.
    /// </summary>
    public static Config shared;


    /// <summary>
    /// Each construction replaces the static lists and shared, dropping whatever a previous
    /// instance held; battles is not created here and stays null until onBattlesLoaded runs.
    /// </summary>
    public Config() {
        inv_items = new List<ItemProps>();
        magics = new List<MagicProps>();
        players_datas = new List<PlayerData>();
        levels = new List<LevelProps>();
        shared = this;        
        server_says_msg = new JsonObject();
        // Keys are strings, so lookups use "0", "1" and so on rather than numbers.
        server_says_msg["0"] = new JsonObject();
        server_says_msg["0"]["text"] = "Недостаточно золота";
        server_says_msg["0"]["sound"] = "none";
        server_says_msg["0"]["screen"] = 1;
        server_says_msg["1"] = new JsonObject();
        server_says_msg["1"]["text"] = "Недостаточно маны";
        server_says_msg["1"]["sound"] = "error";
        server_says_msg["1"]["screen"] = 1;
        server_says_msg["2"] = new JsonObject();
        server_says_msg["2"]["text"] = "Волна окончена";
        server_says_msg["2"]["sound"] = "none";
        server_says_msg["2"]["screen"] = 0;
        server_says_msg["3"] = new JsonObject();
        server_says_msg["3"]["text"] = "Превышен лимит волны";
        server_says_msg["3"]["sound"] = "none";
        server_says_msg["3"]["screen"] = 1;
        server_says_msg["4"] = new JsonObject();
        server_says_msg["4"]["text"] = "Дождитесь начала игры";
        server_says_msg["4"]["sound"] = "none";
        server_says_msg["4"]["screen"] = 1;
        server_says_msg["5"] = new JsonObject();
        server_says_msg["5"]["text"] = "Недостаточно ресурсов";
        server_says_msg["5"]["sound"] = "none";
        server_says_msg["5"]["screen"] = 1;
        server_says_msg["6"] = new JsonObject();
        server_says_msg["6"]["text"] = "Невозможно построить";
        server_says_msg["6"]["sound"] = "cannotbuild";
        server_says_msg["6"]["screen"] = 1;
        server_says_msg["7"] = new JsonObject();
        server_says_msg["7"]["text"] = "Невозможно зайти в битву";
        server_says_msg["7"]["sound"] = "error";
        server_says_msg["7"]["screen"] = 1;
        server_says_msg["8"] = new JsonObject();
        server_says_msg["8"]["text"] = "Дождитесь окончания текущих улучшений";
        server_says_msg["8"]["sound"] = "error";
        server_says_msg["8"]["screen"] = 0;
    }

    //loads local game configurations
    public void load() {
        // The per-table flags mark the load as running; each one is cleared just before its table
        // is parsed.
        _loading = true;
        _loading_battles = true;
        _loading_quest = true;
        _loading_items = true;
        _loading_skills = true;
        _loading_actions = true;
        _loading_promos = true;
        _loading_wintutor = true;

        _units_loaded = false;
        _levels_loaded = false;
        _tutor_loaded = false;

        // Runs synchronously: every asset is read first, then parsed and stored in a fixed order.
        // Resources.Load gives null for a missing asset, so a missing or malformed file stops
        // load() with an exception before the count reaches 16, and the completion call never
        // happens. Paths are relative to a Resources folder and carry no file extension.
        TextAsset battles_json = Resources.Load("configs/battles2", typeof(TextAsset)) as TextAsset;
        TextAsset units_json = Resources.Load("configs/units", typeof(TextAsset)) as TextAsset;
        TextAsset enemies_json0 = Resources.Load("configs/enemies_1", typeof(TextAsset)) as TextAsset;
        TextAsset enemies_json1 = Resources.Load("configs/enemies_2", typeof(TextAsset)) as TextAsset;
        TextAsset enemies_json2 = Resources.Load("configs/enemies_3", typeof(TextAsset)) as TextAsset;
        TextAsset levels_json = Resources.Load("configs/levels", typeof(TextAsset)) as TextAsset;
        TextAsset levels2_json = Resources.Load("configs/levels2", typeof(TextAsset)) as TextAsset;
        TextAsset levels3_json = Resources.Load("configs/levels3", typeof(TextAsset)) as TextAsset;
        TextAsset tutor_json = Resources.Load("configs/tutor4", typeof(TextAsset)) as TextAsset;
        TextAsset hints_json = Resources.Load("configs/hints", typeof(TextAsset)) as TextAsset;
        TextAsset quests_json = Resources.Load("configs/quests", typeof(TextAsset)) as TextAsset;
        TextAsset items_json = Resources.Load("configs/items", typeof(TextAsset)) as TextAsset;
        TextAsset skills_json = Resources.Load("configs/skills", typeof(TextAsset)) as TextAsset;
        TextAsset bonus_json = Resources.Load("configs/bonus", typeof(TextAsset)) as TextAsset;
        TextAsset actions_json = Resources.Load("configs/actions", typeof(TextAsset)) as TextAsset;
        TextAsset wintutor_json = Resources.Load("configs/window_tutor", typeof(TextAsset)) as TextAsset;



        // Battles are counted inside onBattlesLoaded rather than here.
        _loading_battles = false;
        JsonObject _json = JsonValue.Parse(battles_json.text) as JsonObject;
        this.onBattlesLoaded(_json);

        _units_loaded = true;
        string juststring = units_json.text;
        JsonObject jsonobj = JsonValue.Parse(juststring) as JsonObject;
        // Only the "troops" array of the units file is kept.
        GameDataCeeper.troops = jsonobj["troops"] as JsonArray;
        _loaded_count++;

        _enemies_loaded = true;
        juststring = enemies_json0.text;
        jsonobj = JsonValue.Parse(juststring) as JsonObject;
        GameDataCeeper.enemies0 = jsonobj["enemies"] as JsonArray;
        // The active enemies and levels follow GameDataCeeper.you.difficult; Battle.initEnems picks
        // them again once a slot or the difficulty window has set it. A value below 1 selects the first set.
        if(GameDataCeeper.you.difficult < 1) GameDataCeeper.enemies = GameDataCeeper.enemies0;
        _loaded_count++;

        string levstr = levels_json.text;
        GameDataCeeper.levelsArray0 = JsonValue.Parse(levstr) as JsonArray;
        if(GameDataCeeper.you.difficult < 1) GameDataCeeper.levelsArray = GameDataCeeper.levelsArray0;
        _levels_loaded = true;
        _loaded_count++;

        string hintsstr = hints_json.text;
        GameDataCeeper.hints = JsonValue.Parse(hintsstr) as JsonArray;
        // init runs after GameDataCeeper.hints is assigned; updateLanguage calls it again without
        // rereading the hints file.
        LevelHintManager.shared.init();
        _hints_loaded = true;
        _loaded_count++;

        string tutorstr = tutor_json.text;
        Tutorial.shared.tutorArray = JsonValue.Parse(tutorstr) as JsonArray;
        _tutor_loaded = true;
        _loaded_count++;

        _loading_items = false;
        JsonArray itemsDATA = JsonValue.Parse(items_json.text) as JsonArray;
        // Each handler below adds one to the count and calls checkLoadedAll, which stays silent
        // until the last step.
        onItemsLoaded(itemsDATA);        

        _loading_quest = false;
        JsonArray qustsDATA = JsonValue.Parse(quests_json.text) as JsonArray;
        onQuestsLoaded(qustsDATA);

        _loading_skills = false;
        JsonArray skillsData = JsonValue.Parse(skills_json.text) as JsonArray;
        onSkillsLoaded(skillsData);

        _loading_actions = false;
        // The asset named bonus feeds onActionsLoaded, while the asset named actions feeds
        // onPromosLoaded below.
        JsonArray actionsData = JsonValue.Parse(bonus_json.text) as JsonArray;
        onActionsLoaded(actionsData);

        _loading_promos = false;
        JsonArray promosData = JsonValue.Parse(actions_json.text) as JsonArray;
        onPromosLoaded(promosData);

        _loading_wintutor = false;
        WindowTutorial.shared.tutorArray = JsonValue.Parse(wintutor_json.text) as JsonArray;
        // The window tutorial has no handler, so it is counted here without a checkLoadedAll call.
        _loaded_count++;

        _enemies2_loaded = true;
        juststring = enemies_json1.text;
        jsonobj = JsonValue.Parse(juststring) as JsonObject;
        GameDataCeeper.enemies1 = jsonobj["enemies"] as JsonArray;
        // Difficulty 1 selects the second set and 2 the third; a value above 2 matches none of the
        // checks, so enemies and levelsArray keep what they held before load().
        if(GameDataCeeper.you.difficult == 1) GameDataCeeper.enemies = GameDataCeeper.enemies1;
        _loaded_count++;
        
        levstr = levels2_json.text;
        GameDataCeeper.levelsArray1 = JsonValue.Parse(levstr) as JsonArray;
        if(GameDataCeeper.you.difficult == 1) GameDataCeeper.levelsArray = GameDataCeeper.levelsArray1;        
        _levels2_loaded = true;
        _loaded_count++;        



        _enemies3_loaded = true;
        juststring = enemies_json2.text;
        jsonobj = JsonValue.Parse(juststring) as JsonObject;
        GameDataCeeper.enemies2 = jsonobj["enemies"] as JsonArray;
        if(GameDataCeeper.you.difficult == 2) GameDataCeeper.enemies = GameDataCeeper.enemies2;
        _loaded_count++;
        
        levstr = levels3_json.text;
        GameDataCeeper.levelsArray2 = JsonValue.Parse(levstr) as JsonArray;
        if(GameDataCeeper.you.difficult == 2) GameDataCeeper.levelsArray = GameDataCeeper.levelsArray2;        
        _levels3_loaded = true;
        _loaded_count++;


        // Tally: battles, units, three enemy sets, three level sets, hints, tutor, items, quests,
        // skills, actions, promos and window tutorial make 16, so this call sends the
        // notification.
        checkLoadedAll();
    }

    public void update() {
    }

    /// <summary>
    /// Reparses skills, promos and quests for the current Strings.language; each handler replaces
    /// its previous table instead of appending. The count grows by three, but _loaded_all blocks a
    /// second notification. Hints are only reinitialised, not reread.
    /// </summary>
    public void updateLanguage()
    {        
        LevelHintManager.shared.init();

        TextAsset skills_json = Resources.Load("configs/skills", typeof(TextAsset)) as TextAsset;
        JsonArray skillsData = JsonValue.Parse(skills_json.text) as JsonArray;
        onSkillsLoaded(skillsData);
        
        TextAsset actions_json = Resources.Load("configs/actions", typeof(TextAsset)) as TextAsset;
        JsonArray actionsData = JsonValue.Parse(actions_json.text) as JsonArray;
        // Uses the actions asset, as load() does, to feed onPromosLoaded.
        onPromosLoaded(actionsData);

        TextAsset quests_json = Resources.Load("configs/quests", typeof(TextAsset)) as TextAsset;
        JsonArray qustsDATA = JsonValue.Parse(quests_json.text) as JsonArray;
        onQuestsLoaded(qustsDATA);
    }
    /// <summary>
    /// Builds a new battles list on each call, so earlier entries are discarded.
    /// </summary>
    public void onBattlesLoaded(JsonObject json) {
        battles = new List<BattleProps>();
        JsonArray _battles = json["battles"] as JsonArray;
        for(int i = 0; i < _battles.Count; i++) {
            JsonObject bat = _battles[i] as JsonObject;
            BattleProps pb = new BattleProps();
            pb.id = (int)bat["id"];
            pb.name = (string)bat["name"];
            pb.type = (int)bat["type"];
            JsonArray levels = bat["levels"] as JsonArray;
            for(int j = 0; j < levels.Count; j++) {
                JsonObject level = levels[j] as JsonObject;
                BattleLevel bl = new BattleLevel();
                // Gold, wood, iron and mifril are always added in that order, and experience only
                // when above 0, so a level with exp 0 gets four rewards.
                bl.rewards.Add(new PropResource(PropResource.GOLD, (int)level["gold"]));
                bl.rewards.Add(new PropResource(PropResource.WOOD, (int)level["wood"]));
                bl.rewards.Add(new PropResource(PropResource.IRON, (int)level["iron"]));
                bl.rewards.Add(new PropResource(PropResource.MIFRIL, (int)level["mifril"]));
                if((int)level["exp"] > 0)
                    bl.rewards.Add(new PropResource(PropResource.EXP, (int)level["exp"]));
                bl.level = (string)level["level"];
                bl.map = (string)level["map"];
                bl.needgold = (int)level["ng"];
                JsonArray opens = level["opens"] as JsonArray;
                
                
                pb.levels.Add(bl);

            }
            pb.x = (float)bat["x"];
            pb.y = (float)bat["y"];
            pb.map_pic = (string)bat["img"];
            pb.night = (int)bat["night"];
            pb.description = (string)bat["text"];
            JsonArray needs = bat["needs"] as JsonArray;
            int id = 0;
            for(int j = 0; j < needs.Count; j++) {
                JsonObject need = needs[j] as JsonObject;
                int type = (int)need["t"];
                int val = (int)need["val"];
                // Needs past the last slot of pb.requirements are skipped, keeping the first ones
                // in file order.
                if(id < pb.requirements.Length) {
                    pb.requirements[id] = new PropResource(type, val);
                    id++;
                }
            }

            battles.Add(pb);
        }

        _loaded_count++;
        checkLoadedAll();
    }
    /// <summary>
    /// Skills are written by position into SkillShop.shared.skills, so that array must hold at
    /// least json.Count entries; each "type" number is cast straight to Skill.Types.
    /// </summary>
    public void onSkillsLoaded(JsonArray json) {
        // Key prefix by language: "russian" uses the bare keys "name" and "description". An
        // unknown language leaves "en_", which reads the English keys.
        string _lang = "en_";
        switch(Strings.language) {
            case "english": _lang = "en_"; break;
            case "german": _lang = "de_"; break;
            case "russian": _lang = ""; break;
        }
        for(int i = 0; i < json.Count; i++) {
            int type = (int)json[i]["type"];
            // With german the keys read are de_name and de_description.
            string name = (string)json[i][_lang+"name"];
            string desc = (string)json[i][_lang+"description"];
            int level = (int)json[i]["level"];
            Skill ski = new Skill((Skill.Types)type, name, desc, level);
            SkillShop.shared.skills[i] = ski;
        }
        _loaded_count++;
        checkLoadedAll();
    }
    /// <summary>
    /// Copies day, type and value of each entry into a fresh rewards array and records the largest
    /// day: days 1, 3, 2 give 3, and an empty array gives 0.
    /// </summary>
    public void onActionsLoaded(JsonArray json) {
        ActionManager.shared.rewards = new JsonArray();
        int ultimateDay = 0;
        for(int i = 0; i < json.Count; i++) {
            JsonObject reward = new JsonObject();
            int day = (int)json[i]["day"];
            if(day > ultimateDay)
                ultimateDay = day;
            reward.Add("day", json[i]["day"]);
            reward.Add("type", json[i]["type"]);
            reward.Add("value", json[i]["value"]);
            ActionManager.shared.rewards.Add(reward);
        }
        ActionManager.shared.ultimateBonusDay = ultimateDay;
        _loaded_count++;
        checkLoadedAll();
    }
    public void onPromosLoaded(JsonArray json) {
        // Clears the shared list first, so a second call replaces the promos instead of adding to
        // them.
        if(PromoManager.shared.promos != null && PromoManager.shared.promos.Count > 0) {
            PromoManager.shared.promos.Clear();
        }
        for(int i = 0; i < json.Count; i++) {
            JsonObject jsonResObj = json[i] as JsonObject;
            Promo promo = new Promo(jsonResObj);
            PromoManager.shared.promos.Add(promo);
        }
        _loaded_count++;
        checkLoadedAll();
    }
    public void onQuestsLoaded(JsonArray json) {
        // Cleared first, so a second call replaces the quest list.
        QuestManager.shared.quests.Clear();
        for(int i = 0; i < json.Count; i++) {
            JsonObject jsonQuestObj = json[i] as JsonObject;
            Quest quest = new Quest(jsonQuestObj);
            QuestManager.shared.quests.Add(quest);
        }
        _loaded_count++;
        checkLoadedAll();
    }
    public void onItemsLoaded(JsonArray json) {
        // Items are kept as the raw JSON array; no per-item parsing happens here.
        GameDataCeeper.items = json;
        _loaded_count++;
        checkLoadedAll();
    }
    public void onConfigLoaded(JsonObject data) { }
    /// <summary>
    /// The 16 matches the number of parts load() counts. The first call that finds the count at or
    /// above it notifies Mainn.shared, and later ones do nothing.
    /// </summary>
    private void checkLoadedAll() {
        if(_loaded_count >= 16 && !_loaded_all) {
            _loaded_all = true;
            Mainn.shared.onConfigLoaded();
        }
    }
    /// <summary>
    /// Builds mobnames keyed by each entry's "name" and stores the whole entry as the value; it
    /// also adds one to the loading count.
    /// </summary>
    private void onTextsLoad(JsonObject data) {
        JsonArray _namesAll = data["nm"] as JsonArray;
        mobnames = new JsonObject();
        for(int i = 0; i < _namesAll.Count; i++) {
            mobnames.Add((string)((JsonObject)_namesAll[i])["name"], _namesAll[i]);
        }
        _loaded_count++;
        checkLoadedAll();
    }
    //getters
    public BattleProps getBattle(int id) {
        for(int i = 0; i < battles.Count; i++) {
            if(battles[i].id == id)
                return battles[i].clone();
        }
        return null;
    }
    /// <summary>
    /// Same linear search over a static list, returning clone() of the first match or null.
    /// </summary>
    public static LevelProps getLevelProps(int id) {
        for(int i = 0; i < levels.Count; i++) {
            if(levels[i].id == id)
                return levels[i].clone();
        }
        return null;
    }
    public static MagicProps get_magic(int id) {
        for(int i = 0; i < magics.Count; i++) {
            if(magics[i].id == id)
                return magics[i].clone();
        }
        return null;
    }
    /// <summary>
    /// Only updates an entry already in players_datas with the same id: kills of -1 and name "none"
    /// mean that field is left unchanged. When no id matches, nothing is stored.
    /// </summary>
    public void add_playerdata(PlayerData pdata) {
        bool found = false;
        for(int i = 0; i < players_datas.Count; i++) {
            if(players_datas[i].id == pdata.id) {
                if(pdata.kills != -1)
                    players_datas[i].kills = pdata.kills;
                if(pdata.name != "none")
                    players_datas[i].name = pdata.name;
                pdata = players_datas[i];
                found = true;
                break;
            }
        }
    }
    /// <summary>
    /// Returns the stored object itself, so changes made by the caller show up in players_datas.
    /// </summary>
    public PlayerData getPlayerData(int id) {
        for(int i = 0; i < players_datas.Count; i++) {
            if(players_datas[i].id == id) {
                return players_datas[i];
            }
        }
        return null;
    }
    public void addLevelData(string str) {
        JsonObject json = JsonValue.Parse(str) as JsonObject;
    }
}
