/*
 * Plays a map animation between levels and then starts the next level. The constructor loads the
 * map prefab, swaps its background for the language version, and collects the star and patch child
 * objects in order. openPatch(id) shows the finished stars and patches, blinks the next patch for
 * seven seconds and reveals a star spawn animation after half a second. update runs these timers
 * and closes the window when the blinking ends, and onClose then loads the battle for the current
 * level and shows the top panel that onOpen hid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AssemblyCSharp
{
    public class MapWindow: BaseWindow
    {
        private TextField _title;
        private MovieClip _starspawn;
        private int _star_num;
        private GameObject _showed_patch;
        private int _period;
        private int _time;
        private int _elapsed;
        private int _starDelay;

        private System.Collections.Generic.List<GameObject> _stars;
        private System.Collections.Generic.List<GameObject> _patches;

        private BaseGUiContainer _map;

        public static MapWindow shared;

        public MapWindow()
        {
            // Mouse input is off, so only the blink timer in update closes the window.
            mouseEnabled = false;
            mouseChildren = false;
            _background = ImageSpriteStack.getImageSprite("endless_bg");
            _background.image.type = UnityEngine.UI.Image.Type.Sliced;
            _background.width = 875;
            _background.height = GameDataCeeper.default_height;
            width = _background.width;
            height = _background.height;
            addChild(_background);                        

            _title = TextFieldStack.getTextField();            
            _title.text = String.Empty;
            _title.size = 48;
            _title.fontStyle = FontStyle.Bold;            
            _title.x = (_background.width - _title.width) / 2;
            _title.y = 10;
            _title.outline = true;
            _title.outlineColor = Color.black;
            addChild(_title);

            _map = new BaseGUiContainer();
            // The container's default game object is replaced with one built from the "ui/map"
            // resource, whose children hold the background, the stars and the patches.
            Mainn.shared.removeGameObject(_map.gameobject);
            _map.gameobject = Mainn.shared.addGameObject("ui/map");
            string lang = string.Empty;
            switch (Strings.language)
            {
                case "english":
                    lang = "en_";
                    break;
                case "german":
                    lang = "de_";
                    break;
                case "russian":
                    lang = string.Empty;
                    break;
            }
            UnityEngine.UI.Image image = _map.gameobject.GetComponentInChildren<UnityEngine.UI.Image>();
            // Swapped only while the sprite is the plain "mapbg"; onOpen repeats the swap with a
            // Contains match, so later language changes also apply.
            if (image.sprite.name == "mapbg")
            {
                image.sprite = ResMan.getSprite(lang + "mapbg");
            }
            _map.x = 30;
            _map.y = 30;            
            _map.scale = 2.0f;
            addChild(_map);

            ImageSprite mapImage = ImageSpriteStack.getImageSprite();
            mapImage.gameobject = _map.gameobject.transform.GetChild(0).gameObject;
            mapImage.image = mapImage.gameobject.GetComponent<UnityEngine.UI.Image>();

            // Fits the map drawn at scale 2 plus 30 px margins on each side; a 400 px wide sprite
            // gives 860.
            _background.width = mapImage.image.sprite.rect.width * 2 + 30 + 30;
            _background.height = GameDataCeeper.default_height;

            // Make sprites           
            _stars = new System.Collections.Generic.List<GameObject>();

            GameObject star = _map.gameobject.transform.FindChild("star1").gameObject;
            _stars.Add(star);

            // Stars are looked up by increasing number until the first missing one, so a gap ends
            // the list; star1 must exist, because its gameObject is read with no null check.
            int i = 1;
            while (star != null)
            {
                i++;
                Transform starTransform = _map.gameobject.transform.FindChild("star" + i.ToString());
                if (starTransform != null)
                {
                    star = starTransform.gameObject;
                    _stars.Add(star);
                }
                else
                {
                    star = null;
                }
            }

            _patches = new System.Collections.Generic.List<GameObject>();
            GameObject patch = _map.gameobject.transform.FindChild("patch1").gameObject;
            _patches.Add(patch);
            // Unlike the stars, patch2 to patch9 are all probed and missing ones skipped, so at
            // most nine patches are collected, in numeric order.
            for (int z = 2 ; z < 10 ; z++)
            {
                Transform patchTransform = _map.gameobject.transform.FindChild("patch" + z.ToString());
                if (patchTransform != null)
                {
                    patch = patchTransform.gameObject;
                    _patches.Add(patch);
                }
                else
                {
                    patch = null;
                }
            }

            _period = 300;
            _time = 0;
            _elapsed = 0;
            shared = this;
            _cross.visible = false;
            _cross.enable = false;
            width = _background.width;
            height = _background.height;
        }

        public override void update()
        {
            // While the blink runs, the shown patch toggles each 300 ms period; when the time runs
            // out it is left visible, unused assets are unloaded and the window closes.
            if (_elapsed > 0)
            {
                _elapsed -= Mainn.delta;
                _time += Mainn.delta;
                if (_time >= _period)
                {
                    // Subtracting the period keeps the leftover time, so a 320 ms total leaves 20
                    // ms toward the next toggle.
                    _time = _time - _period;
                    _showed_patch.SetActive(!_showed_patch.activeSelf);
                }
                if (_elapsed <= 0)
                {
                    _showed_patch.SetActive(true);
                    _showed_patch = null;
                    Resources.UnloadUnusedAssets();
                    close();
                }
            }
            // Children update every frame whether or not the blink timer is running.
            for (int i = 0; i < _childrens.Count; i++)
            {
                _childrens[i].update();
            }

            // The star spawn stays hidden until its 500 ms delay ends, and only after that does
            // its animation advance each frame.
            if (_starDelay > 0)
            {
                _starDelay -= Mainn.delta;
                if (_starDelay <= 0)
                {
                    _starspawn.visible = true;
                }
            }
            else if (_starspawn != null)
            {
                _starspawn.updateTime(Mainn.delta);
            }
        }

        protected override void onOpen()
        {
            string lang = string.Empty;
            switch (Strings.language)
            {
                case "english":
                    lang = "en_";
                    break;
                case "german":
                    lang = "de_";
                    break;
                case "russian":
                    lang = string.Empty;
                    break;
            }
            UnityEngine.UI.Image image = _map.gameobject.GetComponentInChildren<UnityEngine.UI.Image>();
            if (image.sprite.name.Contains("mapbg"))
            {
                image.sprite = ResMan.getSprite(lang + "mapbg");
            }            
            TopPanel.shared.visible = false;
        }

        /// <summary>
        /// id is offset by two: id 3 marks star and patch index 0 as done, blinks patch index 1 and
        /// places the spawn over star index 1. id must be at least 2, and id - 2 must be a valid
        /// index into both lists.
        /// </summary>
        public void openPatch(int id)
        {
            // A banner still on screen is closed first; its onClose also clears shared.
            if (LevelCompleteWindow.shared != null)
            {
                LevelCompleteWindow.shared.close();
            }
            // Difficulty 0 clears the title, 1 and 2 show their localized names, and any other
            // value keeps the previous text.
            switch (GameDataCeeper.you.difficult)
            {
                case 0:
                    _title.text = string.Empty;
                    break;
                case 1:
                    _title.text = Strings.getString("КОШМАР");
                    break;
                case 2:
                    _title.text = Strings.getString("АД");
                    break;
            }
            _title.x = (_background.width - _title.width) / 2;
            Mainn.shared.setFog(1.0f);
            _star_num = id - 2;
            // The spawn clip is created once and reused; each opening moves it onto the next star,
            // which itself stays inactive.
            if (_starspawn == null)
            {
                _starspawn = new MovieClip();
                _starspawn.setAnim("starspawn");
                _map.addChild(_starspawn);
            }
            _starspawn.image.rectTransform.anchoredPosition = 
                (_stars[_star_num].transform as RectTransform).anchoredPosition;
            _starspawn.frame = 1;
            _starspawn.visible = false;

            // Everything is hidden first, so opening again with a smaller id leaves no later stars
            // or patches visible.
            for (int i = 0; i < _stars.Count; i++)
            {
                _stars[i].SetActive(false);
            }
            for (int i = 0; i < _patches.Count; i++)
            {
                _patches[i].SetActive(false);
            }
            for (int i = 0; i < id - 2; i++)
            {
                _stars[i].SetActive(true);
            }
            for (int i = 0; i < id - 2 ; i++)
            {
                _patches[i].SetActive(true);
            }
            _showed_patch = _patches[id - 2];

            // 7000 ms at a 300 ms period gives 23 toggles before update forces the patch visible
            // and closes the window.
            _elapsed = 7000;
            _starDelay = 500;
            _time = 0;

            _title.x = (_background.width - _title.width) / 2;
            _title.y = 50;
            addChild(_title);
        }

        public override void onClose()
        {
            ObjectCache.clearCache();
            // Integer division pairs the levels: currentLevel 1 and 2 give 1, and 3 and 4 give 2.
            // The fog is cleared, enemy creation starts and the level hint hides only when
            // loadLevel returns false; the level effect is applied in both cases.
            int nextLvl = (GameDataCeeper.currentLevel - 1) / 2 + 1;
            BattleProps bp = Config.shared.getBattle(nextLvl);
            Battle.shared.startBattle();
            bool loaded = Battle.shared.loadLevel(bp);
            if (!loaded)
            {
                Mainn.shared.setFog(0f);
            }
            Battle.shared.setLevelEffect(GameDataCeeper.currentLevel);
            if (!loaded)
            {
                Battle.shared.startEnemyCretaing();
                LevelHint.shared.hide();
            }
            TopPanel.shared.visible = true;
        }
    }
}
