/*
 * Holds the game's interface text and returns it in the chosen language. Each label is a Russian
 * string constant that is both the Russian text shown on screen and the lookup key into the
 * english and german dictionaries. prepareLanguage fills those dictionaries. getString then reads
 * the static language field, picks the matching dictionary and returns the translation. It falls
 * back to the Russian key when no dictionary is chosen or the chosen one has no entry. The
 * dictionaries and language are shared static state, so prepareLanguage has to run before any
 * translation can be found.
 */
using System.Collections.Generic;

namespace AssemblyCSharp {
    /// <summary>
    /// The constants, the three dictionaries and the language selector all live at type level, so
    /// every caller shares one translation state.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Each value is the Russian display text and also the dictionary key. Editing a value here
        /// changes the key too, and the entries in prepareLanguage follow it because they refer to
        /// the constant name, not the literal.
        /// </summary>
        public const string back = "НАЗАД";
        public const string startGame = "НАЧАТЬ ИГРУ";
        public const string chooseHeroes = "ВЫБЕРИ КОМАНДУ";
        /// <summary>
        /// The trailing spaces in upgrade and buy, and later in forr, are part of the key. A caller
        /// has to pass the constant exactly, since a trimmed "Улучшить" finds no entry and is
        /// returned unchanged.
        /// </summary>
        public const string upgrade = "Улучшить ";
        public const string buy = "Купить  ";
        public const string locked = "ЗАБЛОКИРОВАНО";
        public const string buyed = "КУПЛЕНО";

        /// <summary>
        /// This is a separate key from startGame even though both translate to "PLAY" in English,
        /// because the keys are the Russian values and those differ.
        /// </summary>
        public const string play = "ИГРАТЬ";
        public const string quests = "КВЕСТЫ";
        public const string description = "ОПИСАНИЕ";
        public const string reward = "НАГРАДА";
        public const string getReward = "ЗАБРАТЬ НАГРАДУ";
        public const string storage = "СКЛАД";
        public const string inventory = "СУМКА";
        public const string skills = "НАВЫКИ";
        public const string info = "ИНФО";
        public const string resetSkills = "СБРОСИТЬ НАВЫКИ";
        public const string choseSkill = "Выберите навык, чтобы увидеть его описание";
        public const string know = "ИЗУЧИТЬ";
        public const string known = "ИЗУЧЕНО";
        public const string shop = "МАГАЗИН";
        public const string choseItem = "Выберите предмет, чтобы увидеть его описание";
        public const string bestPlayers = "ЛУЧШИЕ ИГРОКИ";
        public const string friendsRating = "РЕЙТИНГ ДРУЗЕЙ";
        public const string myRecord = "Мой  рекорд";
        public const string grandBuy = "КУПИТЬ";
        public const string grandFor = "ЗА";
        public const string buyStars = "КУПИТЬ ЗВЕЗДЫ";
        public const string done = "ГОТОВО";
        public const string upgradeShop = "МАГАЗИН УЛУЧШЕНИЙ";
        public const string forr = "за ";
        public const string restart = "НАЧАТЬ ЗАНОВО";

        public const string choseDifficult = "ВЫБЕРИТЕ РЕЖИМ";
        public const string normal = "НОРМА";
        public const string nightmare = "КОШМАР";
        public const string hell = "АД";

        public const string bagVillBeDisabled = "Сумка будет недоступна со следующего хода";
        public const string usePotions = "Используй зелья в начале битвы, чтобы усилить персонажа";
        public const string useTreasures = "Используй сокровища, чтобы получить больше улучшений";
        public const string useRunes = "Используй руны, чтобы изменить ход битвы";
        public const string mifril = "Мифрил";
        public const string star = "Звезда";
        public const string block = "Блок";

        public const string menu = "МЕНЮ";
        public const string speed = "СКОРОСТЬ БОЯ";
        public const string graph = "ГРАФИКА";
        public const string bubble = "ПОДСКАЗКИ СУПЕРУДАРОВ";
        public const string on = "Включить";
        public const string off = "Выключить";
        public const string backToGame = "НАЗАД В ИГРУ";
        public const string surrender = "СДАТЬСЯ";
        public const string low = "Низкие";
        public const string medium = "Средние";
        public const string high = "Высокие";
        public const string slow = "Медленно";
        public const string normaly = "Нормально";
        public const string fast = "Быстро";
        public const string wantSurrender = "Вы действительно хотите сдаться?";
        public const string wantExit = "Вы действительно хотите выйти?";
        public const string settings = "НАСТРОЙКИ";
        public const string exit = "ВЫХОД";
        public const string free = "СВОБОДНО";
        /// <summary>
        /// These language names are display labels only. getString chooses a dictionary by the
        /// lowercase English names held in language, such as "english", not by these values.
        /// </summary>
        public const string ru = "РУССКИЙ";
        public const string en = "АНГЛИЙСКИЙ";
        public const string de = "НЕМЕЦКИЙ";
        public const string lang = "ЯЗЫК";
        public const string wantErase = "Вы хотите продолжить или стереть текущую запись?";
        public const string reallyWantErase = "Вы действительно хотите стереть текущую запись?";
        public const string erase = "Стереть";
        /// <summary>
        /// fallow and continue1 differ only in letter case. They stay separate dictionary keys
        /// because the default string comparer these dictionaries use is case-sensitive, and each
        /// gets its own entry.
        /// </summary>
        public const string fallow = "Продолжить";
        public const string next = "ДАЛЕЕ";
        public const string toBattle = "В БОЙ";
        public const string yes = "Да";
        public const string no = "Нет";
        public const string continue1 = "ПРОДОЛЖИТЬ";
        public const string restartLevel = "УРОВЕНЬ ЗАНОВО";
        public const string gameOver = "ИГРА ОКОНЧЕНА";
        public const string levelComplete = "УРОВЕНЬ ПРОЙДЕН";
        /// <summary>
        /// The value contains a \n\r pair, so only the exact constant, line-break characters
        /// included, matches its translated entries.
        /// </summary>
        public const string congritulations = "ПОЗДРАВЛЯЕМ!\n\rВЫ ПОБЕДИЛИ!";
        public const string hurray = "Я МОЛОДЕЦ!";
        public const string endless = "Продолжить игру в режиме выживания?";
        public const string enemyTurn = "ДОЖДИСЬ СВОЕГО ХОДА";
        public const string loading = "ЗАГРУЗКА...";
        public const string loadingMenu = "ЗАГРУЗКА МЕНЮ...";
        public const string loadingSettings = "ЗАГРУЗКА НАСТРОЕК...";
        public const string loadingTutor = "ЗАГРУЗКА ОБУЧЕНИЯ...";
        public const string loadingPlayer = "ЗАГРУЗКА ДАННЫХ ИГРОКА...";

        public const string startPartyHint = "Выберите героев";
        public const string doubletaptouse = "Тапните для использования";
        public const string health = "Здоровье";
        public const string hero_damage = "Урон героя";
        public const string magic_damage = "Урон от способности";
        public const string magic_hint = "Чтобы применить способность, переместите героя с задней клетки вперед!";

        /// <summary>
        /// Selects the dictionary getString reads; the values it recognises are "russian",
        /// "english", "spanish" and "german". It starts as null, which matches no case, so until it
        /// is set every lookup returns the Russian key.
        /// </summary>
        public static string language;

        /// <summary>
        /// These dictionaries are keyed by the Russian constants above. They start empty and are
        /// filled only by prepareLanguage, so lookups made before that call return the Russian
        /// text.
        /// </summary>
        public static Dictionary<string, string> english = new Dictionary<string, string>();
        /// <summary>
        /// Nothing in this class adds to spanish. With language set to "spanish", getString
        /// therefore finds no entry and returns the Russian key.
        /// </summary>
        public static Dictionary<string, string> spanish = new Dictionary<string, string>();
        public static Dictionary<string, string> german = new Dictionary<string, string>();

        /// <summary>
        /// Maps the constant keys to English and German text. Dictionary.Add throws
        /// ArgumentException when the key is already present, so this must run only once; a second
        /// call fails on its first Add. The same rule requires the constant values to be unique,
        /// since two constants sharing a value would stop the method at the second Add.
        /// </summary>
        public static void prepareLanguage() {
            english.Add(chooseHeroes, "CHOOSE YOUR TEAM");
            english.Add(back, "BACK");
            english.Add(startGame, "PLAY");
            english.Add(upgrade, "Upgrade");
            english.Add(buy, "Buy");
            english.Add(quests, "QUESTS");
            english.Add(reward, "REWARD");
            english.Add(getReward, "TAKE REWARD");
            english.Add(description, "DESCRIPTION");
            english.Add(inventory, "INVENTORY");
            english.Add(storage, "WAREHOUSE");
            english.Add(skills, "SKILLS");
            english.Add(info, "INFO");
            english.Add(resetSkills, "RESET SKILLS");
            english.Add(choseSkill, "Click on the ability to see the description");
            english.Add(shop, "SHOP");
            english.Add(choseItem, "Click on the item to see the description");
            english.Add(bestPlayers, "BEST PLAYERS");
            english.Add(friendsRating, "TOP FRIENDS");
            english.Add(myRecord, "My record");
            english.Add(grandBuy, "BUY");
            english.Add(grandFor, "FOR");
            english.Add(buyStars, "BUY STARS");
            english.Add(done, "DONE");
            english.Add(upgradeShop, "UPGRADE YOUR HEROES");
            english.Add(forr, "for ");
            english.Add(restart, "RESTART ");

            english.Add(normal, "NORMAL");
            english.Add(nightmare, "NIGHTMARE");
            english.Add(hell, "HELL");
            english.Add(choseDifficult, "CHOSE DIFFICULT");

            english.Add(bagVillBeDisabled, "Inventory will be unavailable starting with the next turn");
            english.Add(usePotions, "You can use potions to powerup your heroes");
            english.Add(useTreasures, "You can use treasures to make extra hero upgrades");
            english.Add(useRunes, "You can use runes to prevent hero from death");
            english.Add(mifril, "Mithril");
            english.Add(star, "Star");
            english.Add(block, "Blocked");

            english.Add(menu, "MENU");
            english.Add(on, "On");
            english.Add(off, "Off");
            english.Add(ru, "RUSSIAN");
            english.Add(en, "ENGLISH");
            english.Add(de, "GERMAN");
            english.Add(lang, "LANGUAGE");
            english.Add(exit, "EXIT");
            english.Add(wantErase, "Do you want erase or continue?");
            english.Add(erase, "Erase");
            english.Add(fallow, "Continue");
            english.Add(next, "NEXT");
            english.Add(toBattle, "FIGHT!");
            english.Add(yes, "Yes");
            english.Add(no, "No");
            english.Add(reallyWantErase, "Do you really want to erase?");
            english.Add(free, "FREE");
            english.Add(backToGame, "BACK TO GAME");
            english.Add(surrender, "SURRENDER");
            english.Add(low, "Low");
            english.Add(medium, "Average");
            english.Add(high, "High");
            // Translated values may repeat: slow and low both give "Low" here. Only the keys must
            // differ.
            english.Add(slow, "Low");
            english.Add(normaly, "Normal");
            english.Add(fast, "High");
            english.Add(speed, "Fight Speed");
            english.Add(bubble, "Magic Hints");
            english.Add(graph, "Graphics");

            english.Add(wantSurrender, "Do you  want to surrender?");
            english.Add(wantExit, "Do you  really want to exit?");
            english.Add(continue1, "CONTINUE");
            english.Add(restartLevel, "RESTART LEVEL");
            english.Add(gameOver, "GAME OVER");
            english.Add(levelComplete, "LEVEL COMPLETED");
            english.Add(locked, "LOCKED");
            english.Add(buyed, "MAXIMUM");

            english.Add(congritulations, "CONGRATULATIONS!\n\rYOU WON!");
            english.Add(hurray, "GOOD JOB!");

            english.Add(endless, "Do you  want to try survival mode?");
            english.Add(know, "LEARN");
            english.Add(known, "LEARNT");
            english.Add(enemyTurn, "WAIT YOUR TURN");

            english.Add(loading, "LOADING...");
            english.Add(loadingMenu, "MENU LOADING...");
            english.Add(loadingPlayer, "PLAYER DATA LOADING...");
            english.Add(loadingSettings, "SETTINGS LOADING...");
            english.Add(loadingTutor, "TUTORIAL LOADING...");
            english.Add(play, "PLAY");
            
            english.Add(health, "Health" );
            english.Add(hero_damage, "Damage" );
            english.Add(magic_damage, "Ability Damage" );
            english.Add(magic_hint, "Move to the front to use a superattack" );
            english.Add(startPartyHint, "Select heroes" );
            
            english.Add(doubletaptouse, "tap again to use");

            // The German table is built the same way. A constant with no German entry here falls
            // back to its Russian key in getString.
            german.Add(chooseHeroes, "WÄHLE DEIN TEAM");
            german.Add(back, "ZURÜCK");
            german.Add(startGame, "STARTE");
            german.Add(upgrade, "Upgrade");
            german.Add(buy, "Kaufe");
            german.Add(quests, "AUFGABEN");
            german.Add(reward, "BELOHNUNG");
            german.Add(getReward, "BELOHNUNG ANNEHMEN");
            german.Add(description, "BESCHREIBUNG");
            german.Add(inventory, "INVENTAR");
            german.Add(storage, "WARENLAGER");
            german.Add(skills, "FÄHIGKEITEN");
            german.Add(info, "INFO");
            german.Add(resetSkills, "FÄHIGKEITEN ZURÜCKSETZEN");
            german.Add(choseSkill, "Klicke die Fähigkeit an, um die Beschreibung zu lesen!");
            german.Add(shop, "SHOP");
            german.Add(choseItem, "Klicke den Gegenstand an, um die Beschreibung zu lesen!");
            german.Add(bestPlayers, "BESTER SPIELER");
            german.Add(friendsRating, "STÄRKSTE FREUNDE");
            german.Add(myRecord, "Bester Score");
            german.Add(grandBuy, "KAUFE");
            german.Add(grandFor, "FÜR");
            german.Add(buyStars, "STERNE KAUFEN");
            german.Add(done, "FERTIG");
            german.Add(upgradeShop, "DEINE HELDEN UPGRADEN");
            german.Add(forr, "für ");
            german.Add(restart, "LEVEL NEUSTARTEN ");

            german.Add(normal, "NORMAL");
            german.Add(nightmare, "ALBTRAUM");
            german.Add(hell, "HÖLLE");
            german.Add(choseDifficult, "SCHWIERIGKEITSSTUFE");

            german.Add(bagVillBeDisabled, "Das Inventar kann mit dem nächsten Zug nicht ausgewählt werden.");
            german.Add(usePotions, "Benutze Tränke zu Beginn der Schlacht, um die Stärke Deiner Helden zu steigern.");
            german.Add(useTreasures, "Benutze Schätze, um sie für Upgrades einzutauschen.");
            german.Add(useRunes, "Benutze Runen, um den Verlauf der Schlacht zu ändern.");
            german.Add(mifril, "Mithril");
            german.Add(star, "STERN");
            german.Add(block, "Abgeblockt");

            german.Add(menu, "MENU");
            german.Add(on, "An");
            german.Add(off, "Aus");
            german.Add(ru, "RUSSISCH");
            german.Add(en, "ENGLISCH");
            german.Add(de, "DEUTSCH");
            german.Add(lang, "SPRACHE");
            german.Add(exit, "EXIT");
            german.Add(erase, "Löschen");
            german.Add(fallow, "Weiter");
            german.Add(next, "WEITER");
            german.Add(toBattle, "ZUM KAMPF");
            german.Add(yes, "Ja");
            german.Add(no, "Nein");
            german.Add(reallyWantErase, "Möchtest Du diesen Spielstand wirklich überschreiben?");
            german.Add(free, "FREIER SLOT");
            german.Add(backToGame, "ZURÜCK ZUM SPIEL");
            german.Add(surrender, "AUFGEBEN");
            german.Add(low, "Niedrig");
            german.Add(medium, "Durchschnittlich");
            german.Add(high, "Hoch");
            german.Add(slow, "Langsam");
            german.Add(normaly, "Normal");
            german.Add(fast, "Schnell");
            german.Add(speed, "Spielgeschwindigkeit");
            german.Add(bubble, "Hinweise");
            german.Add(graph, "Grafik");

            german.Add(wantSurrender, "Möchtest Du wirklich aufgeben?");
            german.Add(wantExit, "Möchtest Du wirklich exit?");
            german.Add(continue1, "WEITER");
            german.Add(restartLevel, "STARTE DEN LEVEL ERNEUT");
            german.Add(gameOver, "GAME OVER");
            german.Add(levelComplete, "LEVEL GEMEISTERT");
            german.Add(locked, "GESPERRT");
            german.Add(buyed, "MAXIMUM");

            german.Add(congritulations, "GLÜCKWUNSCH!\n\rDU HAST GEWONNEN!");
            german.Add(hurray, "GENIAL!");

            german.Add(endless, "Möchtest Du den Überlebensmodus ausprobieren?");
            german.Add(know, "ERLERNE");
            german.Add(known, "ERLERNT");
            german.Add(enemyTurn, "WARTE DEINEN ZUG AB");

            german.Add(loading, "LOADING...");
            german.Add(loadingMenu, "MENU LOADING...");
            german.Add(loadingPlayer, "PLAYER DATA LOADING...");
            german.Add(loadingSettings, "SETTINGS LOADING...");
            german.Add(loadingTutor, "TUTORIAL LOADING...");
            german.Add(play, "SPIELEN");

            
            german.Add(health, "Gesundheit Schaden" );
            german.Add(hero_damage, "Held Schaden" );
            german.Add(magic_damage, "Fähigkeit Schaden" );
            german.Add(magic_hint, "Gehe nach vorn für die superattacke" );
            german.Add(startPartyHint, "Pick Heroes" ); 
            
            german.Add(doubletaptouse, "tap again to use");
        }

        /// <summary>
        /// Returns the translation of key for the current language, or key itself. For example,
        /// with language "english", getString(Strings.back) looks up "НАЗАД" and returns "BACK",
        /// while with language "russian" the same call returns "НАЗАД". Any string can be passed,
        /// but only values equal to a constant here can have entries.
        /// </summary>
        public static string getString(string key) {
            // Starting from key lets the russian case, a null language and an unrecognised one all
            // return the Russian text without any lookup.
            string text = key;
            Dictionary<string, string> strings = null;
            // A switch on a null string matches none of these cases, so strings stays null.
            switch (language) {
                // Russian needs no table because the keys are already Russian text, so strings is
                // left null.
                case "russian": {
                    break;
                }
                case "english": {
                    strings = english;
                    break;
                }
                case "spanish": {
                    strings = spanish;
                    break;
                }
                case "german": {
                    strings = german;
                    break;
                }
            }
            // The null check comes first so the lookup is skipped when no table was chosen. On a
            // miss, TryGetValue sets text to null. That is why the next line restores key; without
            // it, a missing entry would return null instead of the Russian fallback.
            if (strings != null && !strings.TryGetValue (key, out text)) {
                text = key;
            }
            // For example, with language "german" and key hurray, this returns "GENIAL!"; with an
            // unset language it returns "Я МОЛОДЕЦ!".
            return text;
        }
    }
}
