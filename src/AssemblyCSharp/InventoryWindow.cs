/*
 * Lets the player move items between a stock of owned items and a battle bag of six cells before a
 * battle. Both grids are rebuilt from the player data in GameDataCeeper on every open and after
 * every move: updateState empties the two containers, draws the bag and then the stock again, and
 * refreshes BattleBag. Clicking a stock item tries to add it to the bag and removes it from the
 * stock only if the bag accepts it, and clicking a bag item returns one unit to the stock. The
 * start button launches the battle with the troops array and closes both this window and the party
 * window.
 */
using System;
using UnityEngine;
using System.Json;

namespace AssemblyCSharp
{
    public class InventoryWindow:BaseWindow
    {
        private static InventoryWindow _instance;
        public static InventoryWindow shared
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InventoryWindow();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Containers for the stock grid and the bag grid; their children are discarded and
        /// recreated on every updateState.
        /// </summary>
        public BaseGUiContainer _iCont;
        public BaseGUiContainer _bCont;
        private HoveringTextButton _go_btn;
        private HoveringTextButton _back_btn;
        private TextField _title;
        private TextField _bagTitle;

        /// <summary>
        /// The stock grid has 4 columns and at least 12 cells (3 rows); the bag grid has 2 columns
        /// and 6 cells.
        /// </summary>
        private const int _btnsInRow = 4;
        private const int _bag_btnsInRow = 2;
        /// <summary>
        /// Not assigned in this class; whatever it holds when the start button is pressed is passed
        /// to Battle.startBattle.
        /// </summary>
        public int[] troops;

        /// <summary>
        /// The one selected button across both grids; each click deselects the previous selection
        /// before selecting the new one.
        /// </summary>
        public ShopItemButton _seleced_btn;

        public InventoryWindow()
        {
            _background = ImageSpriteStack.getImageSprite("inventory_bg");
            _background.image.type = UnityEngine.UI.Image.Type.Sliced;
            _background.width = 1535;
            _background.height = 1050;
            _background.x = 0;
            _background.y = 0;

            width = _background.width;
            height = _background.height;

            addChild(_background);

            name = "inventory window";

            _title = TextFieldStack.getTextField();
            _title.text = Strings.getString("СКЛАД");
            _title.size = 62;
            // Titles are centered on x 490 for the stock and x 1250 for the bag; updateLanguage
            // recomputes both after the text changes.
            _title.x = 490 - _title.width / 2;
            _title.y = 50;
            addChild(_title);

            _bagTitle = TextFieldStack.getTextField();
            _bagTitle.text = Strings.getString("СУМКА");
            _bagTitle.size = 62;
            _bagTitle.x = 1250 - _bagTitle.width / 2;
            _bagTitle.y = 50;
            addChild(_bagTitle);

            _iCont = new BaseGUiContainer();
            _iCont.name = "inventoryPart";
            setInventoryBtns();
            _iCont.y = 0;
            addChild(_iCont);

            _bCont = new BaseGUiContainer();
            _bCont.name = "bagPart";
            setBagBtns();
            _bCont.x = 1032;
            _bCont.y = 0;
            addChild(_bCont);

            _back_btn = new HoveringTextButton(String.Empty, "start_btn");
            _back_btn.stretched = true;
            _back_btn.label.size = 36;
            _back_btn.image.type = UnityEngine.UI.Image.Type.Sliced;
            _back_btn.setText(Strings.getString("НАЗАД"));
            _back_btn.height = 115;
            _back_btn.x = 104;
            _back_btn.y = 875;
            _back_btn.onClick += onBackBtn;
            addChild(_back_btn);

            _go_btn = new HoveringTextButton(String.Empty, "start_btn");
            _go_btn.isStatic = true;
            _go_btn.image.type = UnityEngine.UI.Image.Type.Sliced;
            _go_btn.width = 418;
            _go_btn.height = 120;
            _go_btn.label.size = 36;
            _go_btn.setText(Strings.getString("НАЧАТЬ ИГРУ"));
            _go_btn.x = 350;
            _go_btn.y = 846;
            _go_btn.onClick += onGoBtn;
            addChild(_go_btn);

            ImageSprite tmp = ImageSpriteStack.getImageSprite("vert_line");
            tmp.image.type = UnityEngine.UI.Image.Type.Sliced;
            tmp.height = 593;
            tmp.x = 970;
            tmp.y = 194;
            addChild(tmp);

            tmp = ImageSpriteStack.getImageSprite("hor_line");
            tmp.image.type = UnityEngine.UI.Image.Type.Sliced;
            tmp.x = 118;
            tmp.y = 150;
            addChild(tmp);

            tmp = ImageSpriteStack.getImageSprite("hor_line");
            tmp.image.type = UnityEngine.UI.Image.Type.Sliced;
            tmp.width = 376;
            tmp.x = 1050;
            tmp.y = 150;
            addChild(tmp);
        }

        public void updateLanguage()
        {
            _title.text = Strings.getString("СКЛАД");            
            _title.x = 490 - _title.width / 2;

            _bagTitle.text = Strings.getString("СУМКА");
            _bagTitle.x = 1250 - _bagTitle.width / 2;

            _back_btn.setText(Strings.getString("НАЗАД"));
            _go_btn.setText(Strings.getString("НАЧАТЬ ИГРУ"));
            _back_btn.x = 105;
            _back_btn.y = 875;
            // The start button goes 25 px right of the back button on the same row, so its
            // position follows the back button's width after retranslation.
            _go_btn.x = _back_btn.x + _back_btn.width + 25;
            _go_btn.y = 875;
        }

        /// <summary>
        /// Places one button per item type with a positive count, row by row, in 4 columns 200 px
        /// apart and rows 196 px apart, starting at (90, 205). For example, the sixth item (count
        /// 5) is in column 1, row 1, at x 290 and y 401. Empty cells then fill the grid up to 12,
        /// and more than 12 types simply add further rows.
        /// </summary>
        private void setInventoryBtns()
        {
            int startX = 14;
            int startY = 205;
            int slotsInRow = _btnsInRow;
            int count = 0;

            _iCont.width = startX;

            foreach (int type in GameDataCeeper.you.inventory.items.Keys)
            {
                // Types with a zero or negative count get no button and take no cell, so the
                // remaining items close the gap.
                if (GameDataCeeper.you.inventory.items[(Item.Types)type] <= 0)
                {
                    continue;
                }
                JsonObject data = GameDataCeeper.getItem(type);
                Item tmpItem = new Item(data);
                ShopItemButton tmpbtn = new ShopItemButton((int)tmpItem.type);
                tmpbtn.item = tmpItem;
                tmpbtn.setSprite(tmpItem.type);
                tmpbtn.onClick += onInventoryItemClick;
                tmpbtn.x = 90 + (count % slotsInRow) * 200;
                tmpbtn.y = startY + 196 * (count / slotsInRow);
                _iCont.addChild(tmpbtn, false);
                tmpbtn.shop_hint = new ShopHint(tmpItem.name, tmpItem.description);

                TextField countField = TextFieldStack.getTextField();
                countField.size = 50;
                countField.fontStyle = FontStyle.Bold;
                countField.text = "x" + GameDataCeeper.you.inventory.items[(Item.Types)type].ToString();
                // The count badge sits at the button's bottom-right corner, 5 px in from the right
                // edge.
                countField.x = tmpbtn.x + tmpbtn.width - countField.width - 5;
                countField.y = tmpbtn.y + tmpbtn.height - countField.height;
                _iCont.addChild(countField);

                count++;
            }
            // Filler cells use type -1 and ignore the mouse, so the grid always shows at least 3
            // rows.
            for (; count < 12; count++)
            {
                ShopItemButton tmpbtn = new ShopItemButton(-1);
                tmpbtn.mouseEnabled = false;
                tmpbtn.x = 90 + (count % slotsInRow) * 200;
                tmpbtn.y = startY + 196 * (count / slotsInRow);
                _iCont.addChild(tmpbtn, false);
            }
        }

        /// <summary>
        /// Always builds six bag cells in 2 columns from (14, 205) with the same 200/196 spacing,
        /// so cell 3 lands at x 214, y 401. Cells below bag.count show the item at that index, and
        /// cells at or beyond bag.slots are disabled but still drawn.
        /// </summary>
        private void setBagBtns()
        {
            int startX = 14;
            int startY = 205;
            int slotsInRow = _bag_btnsInRow;

            _bCont.width = startX;

            for (int i = 0; i < 6; i++)
            {
                ShopItemButton tmpbtn = new ShopItemButton(-1);
                Item tmpi;
                if (i < GameDataCeeper.you.bag.count)
                {
                    tmpi = GameDataCeeper.you.bag.getItem(i);
                    tmpbtn.item = tmpi;
                    tmpbtn.setSprite(tmpi.type);
                    tmpbtn.shop_hint = new ShopHint(tmpi.name, tmpi.description);
                }

                // Empty cells get the handler too; for them onBagItemClick only changes the
                // selection, because their item is null.
                tmpbtn.onClick += onBagItemClick;
                tmpbtn.x = startX + (i % slotsInRow) * 200;
                tmpbtn.y = startY + 196 * (i / slotsInRow);
                if (i >= GameDataCeeper.you.bag.slots)
                {
                    tmpbtn.enable = false;
                }

                _bCont.addChild(tmpbtn);

                TextField countField = TextFieldStack.getTextField();
                countField.size = 50;
                countField.fontStyle = FontStyle.Bold;
                // The badge is shown only for stacks larger than one; otherwise the field stays in
                // place with empty text.
                if (tmpbtn.item != null && tmpbtn.item.count > 1)
                {
                    countField.text = "x" + tmpbtn.item.count;
                }
                else
                {
                    countField.text = String.Empty;
                }
                countField.x = tmpbtn.x + tmpbtn.width - countField.width - 10;
                countField.y = tmpbtn.y + tmpbtn.height - countField.height - 10;
                _bCont.addChild(countField);
            }
        }

        /// <summary>
        /// Redraws both grids from current data instead of editing single buttons, so each move
        /// shows at once; BattleBag is refreshed last so that it matches.
        /// </summary>
        public void updateState()
        {
            _bCont.removeAllChildren();
            setBagBtns();

            _iCont.removeAllChildren();
            setInventoryBtns();

            BattleBag.shared.updateState();
        }

        // < колбэки >
        public void onInventoryItemClick(object sender)
        {
            ShopItemButton btn = sender as ShopItemButton;
            // Deselecting the previous button first keeps at most one selection across both grids.
            if (_seleced_btn != null && _seleced_btn != btn)
            {
                _seleced_btn.deselect();
            }
            _seleced_btn = btn;
            _seleced_btn.select();

            // The move goes ahead only if the button reports isOn after select(); otherwise the
            // click ends here.
            if (!_seleced_btn.isOn)
            {
                return;
            }            

            if (btn.item != null)
            {
                // addItem reports whether the bag accepted the item; the stock loses it only on
                // success, and the grids are redrawn in both cases.
                bool added = GameDataCeeper.you.bag.addItem(btn.item);
                if (added)
                {
                    GameDataCeeper.you.inventory.removeItem(btn.item);
                    _seleced_btn.deselect();
                }
                updateState();
            }
        }

        public void onBagItemClick(object sender)
        {
            ShopItemButton btn = sender as ShopItemButton;
            if (_seleced_btn != null && _seleced_btn != btn)
            {
                _seleced_btn.deselect();
            }
            _seleced_btn = btn;
            _seleced_btn.select();

            if (!_seleced_btn.isOn)
            {
                return;
            }

            // The hint is hidden before updateState removes this button.
            if (btn.hint != null)
            {
                btn.hint.hide();
            }

            if (btn.item != null)
            {                
                // Each click moves one unit back to the inventory through addItem(item, 1).
                GameDataCeeper.you.bag.removeItem(btn.item);
                GameDataCeeper.you.inventory.addItem(btn.item, 1);

                updateState();
            }
        }

        public void onBackBtn(object sender)
        {
            Mainn.net.send_json();
            close();
        }

        /// <summary>
        /// Lowers the music, plays the start jingle and restores the kill counter, then starts the
        /// battle with troops and sends data before closing the party window and this one.
        /// </summary>
        public void onGoBtn(object sender)
        {
            MusicManager.minimizeVolumeOnTime(0.001f, 3000);
            SoundManager.playJingle("jingle_start");

            // Вернем отображение счетчика убийств врагов            
            GUIManager.root.addChild(DeadCount.shared);

            Battle.shared.startBattle(troops);
            Mainn.net.send_json();
            PartyWindow.shared.close();
            TopPanel.shared.visible = true;
            close();
        }

        // </ колбэки >

        public override void onClose()
        {
            // Clears the selection and reports index 1 to the tutorial as closed, matching the
            // windowOpen(1) call made in open.
            if (_seleced_btn != null)
            {
                _seleced_btn.deselect();
            }
            WindowTutorial.shared.windowClose(1);
        }

        public override void open()
        {
            base.open();
            updateState();            

            WindowTutorial.shared.windowOpen(1);
        }

        /// <summary>
        /// When opened from the left panel the start button is hidden and disabled, so only the bag
        /// can be managed; otherwise it is shown. Both paths then run the normal open, which
        /// rebuilds the grids.
        /// </summary>
        public void open(bool fromLeftPanel)
        {
            if (fromLeftPanel)
            {
                _go_btn.enable = false;
                _go_btn.visible = false;
                _back_btn.x = 90f;
            }
            else
            {
                _go_btn.enable = true;
                _go_btn.visible = true;
                _back_btn.x = 90f;
            }

            open();
        }
    }
}
