/*
 * Builds and runs the shop screen. The left panel shows the player's bag as a 3-by-4 grid, a
 * scrolling middle column lists goods, and the right panel shows the selected item with its buy
 * buttons. Clicking a shop or bag button goes through a shared last-selected reference into
 * setInfo, which fills the info panel and, for shop goods only, adds buy buttons. A buy goes to
 * Shop.shared, then updateState rebuilds both lists and clears the info panel, and the player is
 * sent over the network. The window is a lazily created singleton that is refreshed on every open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Json;

namespace AssemblyCSharp
{
	/// <summary>
	/// Singleton window. The constructor is private and the shared property creates the one
	/// instance on first access.
	/// </summary>
	public class ShopWindow : BaseWindow {
		private static ShopWindow _instance;
		/// <summary>
		/// _shop_btns holds every button made by createShopItemContainer, so a bag click can
		/// deselect all of them.
		/// </summary>
		private CustomButton _go_btn;
        private List<ShopItemButton> _shop_btns;
		/// <summary>
		/// _inventoryPart is centered from its width right after setInventoryBtns runs, and
		/// updateState empties it before each rebuild.
		/// </summary>
		BaseGUiContainer _inventoryPart;
		List<ShopItemButton> _inventory_btns;
		BaseGUiContainer _infoPart;
		ImageSprite _itemIcon;
		TextField _itemName;
		TextField _itemDescription;
        /// <summary>
        /// _mBtn and _vBtn are the buy buttons that currently sit in the info panel. setInfo and
        /// updateState remove them through these references, so they must point at what was last
        /// added.
        /// </summary>
        BuyButton _mifrilButton;
        BuyButton _vkButton;
        BuyButton _mBtn;
        BuyButton _vBtn;
        HoveringTextButton _back;
        TextField _title;
        TextField _inv_title;
		TextField _infoTitle;
		TextField _inventoryTitle;
		 
        /// <summary>
        /// The item whose info is shown after a shop click. onBuyBtn buys this item.
        /// </summary>
        Item _selectedItem;
        const int _btnsInRow = 1;
        /// <summary>
        /// Scrolling column of shop rows. setShopBtns sets its height to fit the rows, replacing
        /// the 2000 given here.
        /// </summary>
        ScrollContainer _container;
        ImageSprite _bg3;
        TextField _mifril_count;
        int _mifril;
        List<BaseGUiContainer> _btns;
        ImageSprite bg1;

        /// <summary>
        /// Builds the fixed layout in absolute pixels for a 1920-wide screen: two sliced
        /// backgrounds, the scroll column, titles, back button, bag grid, info panel, divider lines
        /// and mifril counter. Shop rows are not built here. open calls updateState, which builds
        /// them.
        /// </summary>
        private ShopWindow() : base() {
            _shop_btns = new List<ShopItemButton>();
            _inventory_btns = new List<ShopItemButton>();

			// bg1 is kept in a field because setInventoryBtns uses its position to line up
			// owned-item buttons with the empty slots placed inside it.
			bg1 = ImageSpriteStack.getImageSprite("endless_bg");
            bg1.image.type = Image.Type.Sliced;
			bg1.width = 680f;
			bg1.height = 1032f;
			bg1.x = 24f;
			bg1.y = 24f;
			addChild(bg1, false);

			var bg2 = ImageSpriteStack.getImageSprite("endless_bg");
			bg2.image.type = Image.Type.Sliced;
			bg2.width = 660f;
			bg2.height = 1032f;
			bg2.x = 1240f;
			bg2.y = 24f;
			addChild(bg2, false);

            _container = new ScrollContainer();
            _container.x = 722f;
            _container.setSize(505, Mainn.CUR_HEIGHT);
            _container.scroll_rect.horizontal = false;
            _container.setContainerSize(505, 2000);
            addChild(_container, false);

            // _bg3 is the scroll content's background. setShopBtns removes all children of the
            // container, adds this sprite back first so it stays under the rows, and resizes it.
            _bg3 = ImageSpriteStack.getImageSprite("endless_bg");
            _bg3.image.type = Image.Type.Sliced;
            _bg3.width = 505;
            _bg3.height = Mainn.CUR_HEIGHT;
            _container.addChild(_bg3, false);

			width = 1920f;
            height = Mainn.CUR_HEIGHT;
			name = "shopWindow";
			x = 0;
			y = 0;

            _title = TextFieldStack.getTextField();
            _title.text = Strings.getString("МАГАЗИН");
            _title.size = 62;
            // Centers the title on x = 1585: the left edge is the center minus half the text
            // width, so the width has to be read after the text is set.
            _title.x = 1585 - _title.width / 2;
            _title.y = 76;
            addChild(_title, false);

            _inv_title = TextFieldStack.getTextField();
            _inv_title.text = Strings.getString("СУМКА");
            _inv_title.size = 62;
            _inv_title.x = 360 - _inv_title.width / 2;
            _inv_title.y = 76;
            addChild(_inv_title, false);

			_infoTitle = TextFieldStack.getTextField();
			_infoTitle.text = Strings.getString("ИНФО");
			_infoTitle.size = 32;
			// Centers the text inside a 180-wide slot that starts at 745. For example, a text 100
			// wide gets x = 745 + 40 = 785.
			_infoTitle.x = 745 + (180 - _infoTitle.width) / 2;
			_infoTitle.y = 14;

			_inventoryTitle = TextFieldStack.getTextField();
			_inventoryTitle.text = Strings.getString("СКЛАД");
			_inventoryTitle.size = 32;
			_inventoryTitle.x = 146 + (400 - _inventoryTitle.width) / 2;
			_inventoryTitle.y = 430;

            _back = new HoveringTextButton(Strings.getString("НАЗАД"), "start_btn");
            _back.image.type = Image.Type.Sliced;
            _back.label.size = 36;
            _back.width = 235;
            _back.height = 104;
            _back.setText(Strings.getString("НАЗАД"));
            _back.x = 1608;
            _back.y = 892;
            _back.onClick += onGoBtn;
            addChild(_back, false);

			_inventoryPart = new BaseGUiContainer("");
			_inventoryPart.name = "inventoryPart";
			// Fills the bag grid now, so _inventoryPart.width is read after the grid is built.
			setInventoryBtns();
			_inventoryPart.x = (720 - _inventoryPart.width) / 2;
			_inventoryPart.y = 480;
			addChild(_inventoryPart, false);

			_infoPart = new BaseGUiContainer("");
			_infoPart.name = "infoPart";
			_infoPart.width = 212;
			_infoPart.height = 437;

			_itemIcon = ImageSpriteStack.getImageSprite();

			// Centers the icon in the 212-wide panel for now. setInfo places it again once a
			// sprite is set.
			_itemIcon.x = (_infoPart.width - _itemIcon.width) / 2;
			_itemIcon.y = 10;
			_itemIcon.visible = false;
			_infoPart.addChild(_itemIcon, false);

			_itemName = TextFieldStack.getTextField();
			_itemName.multiline = true;
			_itemName.width = 300;
			_itemName.size = 33;
            _itemName.fontStyle = FontStyle.Bold;

			_infoPart.addChild(_itemName, false);

			_itemDescription = TextFieldStack.getTextField();
			_itemDescription.multiline = true;
			_itemDescription.width = 490;
			_itemDescription.uitext.alignment = TextAnchor.MiddleCenter;
			_itemDescription.size = 36;
            _itemDescription.fontStyle = FontStyle.Bold;
			_itemDescription.text = Strings.getString("Выберите предмет, чтобы увидеть его описание");
			_itemDescription.x = 85;
			_itemDescription.y = 360;
			_infoPart.addChild(_itemDescription, false);

			_infoPart.x = 1240;
			_infoPart.y = 24;
			addChild(_infoPart, false);

            var bgh = ImageSpriteStack.getImageSprite("hor_line");
            bgh.image.type = Image.Type.Sliced;
            bgh.width = 577;
            bgh.x = 62;
            bgh.y = 128;
            // The divider lines are children of the backgrounds, so their x and y are relative to
            // bg1 or bg2 and not to the window.
            bg1.addChild(bgh, false);

			bgh = ImageSpriteStack.getImageSprite("hor_line");
            bgh.image.type = Image.Type.Sliced;
            bgh.width = 577;
            bgh.x = 62;
            bgh.y = 128;
            bg2.addChild(bgh, false);

			bgh = ImageSpriteStack.getImageSprite("hor_line");
            bgh.image.type = Image.Type.Sliced;
            bgh.width = 577;
            bgh.x = 62;
            bgh.y = 816;
            bg2.addChild(bgh, false);

            ImageSprite bg = ImageSpriteStack.getImageSprite("mifril_count_bg");
            bg.x = 1300f;
            bg.y = 900f;
            bg.image.type = Image.Type.Sliced;
            bg.width = 200;
            addChild(bg, false);

            _mifril_count = TextFieldStack.getTextField();
            _mifril_count.size = 38;
            _mifril_count.x = 1390;
            _mifril_count.y = 930;
            addChild(_mifril_count, false);

            // Cached balance, compared in update against the player's current mifril. No balance
            // is -1, so the first update writes the label, even for a balance of 0.
            _mifril = -1;

		}

        /// <summary>
        /// Runs every frame. The label is rewritten only when the player's mifril balance differs
        /// from the cached value, so the text is not rebuilt every frame.
        /// </summary>
        public override void update() {
            if (_mifril != GameDataCeeper.you.mifril) {
                _mifril = GameDataCeeper.you.mifril;
                _mifril_count.text = _mifril.ToString();
            }
            base.update();
        }

        /// <summary>
        /// Sets the localized texts again after a language change and re-centers each title,
        /// because the centering depends on the width of the new text.
        /// </summary>
        public void updateLanguage() {
            _title.text = Strings.getString("МАГАЗИН");
            _title.size = 62;
            _title.x = 1585 - _title.width / 2;
            _inv_title.text = Strings.getString("СУМКА");
            _inv_title.x = 362 - _inv_title.width / 2;

            _infoTitle.text = Strings.getString("ИНФО");
			_infoTitle.size = 32;
			_infoTitle.x = 745 + (180 - _infoTitle.width) / 2;
			_infoTitle.y = 14;

			_inventoryTitle.text = Strings.getString("СКЛАД");
			_inventoryTitle.size = 32;
			_inventoryTitle.x = 146 + (400 - _inventoryTitle.width) / 2;
			_inventoryTitle.y = 430;

			_back.setText(Strings.getString("НАЗАД"));
			_back.x = 1608;
            _back.y = 892;

			 _itemDescription.text = Strings.getString("Выберите предмет, чтобы увидеть его описание");
            
        }

		/// <summary>
		/// Rebuilds the shop column. Goods on sale come first, in Shop.shared order, as enabled
		/// rows. After them come the item types 0 to 11 that are not on sale but have data, as
		/// disabled rows without a price.
		/// </summary>
		private void setShopBtns() {
            _container.removeAllChildren();
            _shop_btns.Clear();
            // removeAllChildren also removed _bg3, so it is put back before the rows to stay
            // behind them.
            _container.addChild(_bg3, false);
            int padding = 10;
            int vertical_offset = 16;
			int i = 0;
			const int delta_y = 250;

            List<int> onSaleTypes = new List<int>();

			for (i = 0; i < Shop.shared.count; i++) {
				var item = Shop.shared.getItem(i);
                var cont = createShopItemContainer(item, true);
                onSaleTypes.Add((int)item.type);
                cont.name += "" + i;
                // Single column: i % 1 is 0, so every container sits at x = padding and only y
                // grows, by 250 per row. Row 3 sits at y = 16 + 750 = 766.
                cont.x = padding + i % 1 * (cont.width + padding);
                cont.y = vertical_offset + delta_y*i;
                _container.addChild(cont, false);
			}

            // The count is of goods on sale, so twelve goods unlock the achievement whether or not
            // their types repeat.
            if (onSaleTypes.Count >= 12) {
                SteamAchievements.shared.setAchievement(Achievement.Types.ACH_OPEN_ALL_ITEMS);
            }
            // Disabled rows go on after the last row on sale, so numbering continues from the
            // number of goods.
            int rowCount = Shop.shared.count;

            var other_items = new List<Item>();
            // Checks types 0 to 11 against the types on sale. A missing type gets a row only if
            // GameDataCeeper.getItem returns data for it.
            for (int t = 0; t < 12; t++) {
                bool is_exist = false;
                for (int j = 0; j < onSaleTypes.Count; j++) {
                    if (t == onSaleTypes[j]) {
                        is_exist = true;
                    }
                }
                if (!is_exist) {
                    var temp_res = GameDataCeeper.getItem(t);
                    if (temp_res != null) {
                        var it = new Item(temp_res);
                        other_items.Add(it);
                    }
                }
            }
            // Orders the disabled rows: items with a mifril price first, by rising mifril cost,
            // then the others by rising vkCost. For example, mifril 50 and mifril 20 go before vk
            // 5, as 20, 50, 5.
            other_items.Sort((Item x, Item y) => {
                int res = 0;
                if (x.mifrilCost > 0 && y.mifrilCost > 0) {
                    res = x.mifrilCost.CompareTo(y.mifrilCost);
                } else if (x.mifrilCost <= 0 && y.mifrilCost <= 0) {
                    res = x.vkCost.CompareTo(y.vkCost);
                } else if (x.mifrilCost <= 0 && y.mifrilCost > 0) {
                    res = 1;
                } else if (y.mifrilCost <= 0 && x.mifrilCost > 0) {
                    res = -1;
                }
                return res;
            });
            foreach (var it in other_items) {
                var cont = createShopItemContainer(it, false);
                cont.name += "" + rowCount;
                cont.x = padding + rowCount % 1 * (cont.width + padding);
                cont.y = vertical_offset + delta_y * rowCount;
                _container.addChild(cont, false);
                rowCount++;
            }
            // The scroll area and its background grow to fit the rows. For example, 5 goods on
            // sale plus 7 others give rowCount = 12, so the height is 16 + 250 * 12 = 3016.
            _container.setContainerSize(505, vertical_offset + delta_y*rowCount);
            _bg3.height = vertical_offset + delta_y * rowCount;
		}

        /// <summary>
        /// Builds one shop row: a ShopItemButton on the left and the name and price to its right at
        /// x = 245. enable false shows a locked row without price or currency icon. Each button is
        /// added to _shop_btns.
        /// </summary>
        BaseGUiContainer createShopItemContainer(Item item, bool enable) {
            int padding = 20;
            var cont = new BaseGUiContainer("");
            cont.name = "item_btn_container";
            // -1 gives an empty button, and setSprite then picks the image from the item type. A
            // null item leaves the row blank.
            var btn = new ShopItemButton(-1);
            if (item != null) {
                btn.setSprite(item.type); 
            }
            btn._iconSprite.isStatic = true;
            // Scales the icon to 128 pixels high and keeps its aspect ratio. A 256-high icon gets
            // c = 0.5 and becomes 128 high, half as wide.
            float c = 128f / btn._iconSprite.height;
            btn._iconSprite.width *= c;
            btn._iconSprite.height *= c;

            // Centers the scaled icon over a 200-pixel-wide area in the button.
            btn._iconSprite.x = (200 - btn._iconSprite.width) / 2;
            btn._iconSprite.y = 36f;

            btn.item = item;
            btn.onClick += onShopItemClick;

            btn.x = 0;
            btn.y = 0;
            btn.enable = enable;
            cont.addChild(btn, false);
            _shop_btns.Add(btn);

            var label = TextFieldStack.getTextField();
            label.color = TextField.WHITE;
            label.fontStyle = FontStyle.Bold;
            label.size = 34;
            label.multiline = true;
            if (item != null) {
                label.text = item.name.Trim();
            } else {
                label.text = "";
            }
            label.width = 225;
            label.height = 80;
            label.y = 15f;
            cont.addChild(label, false);

            ImageSprite mifIcon = ImageSpriteStack.getImageSprite();
            var count = TextFieldStack.getTextField();
            count.color = TextField.WHITE;
            count.fontStyle = FontStyle.Bold;
            count.size = 36;
            if (item != null) {
                // A positive mifril price shows mifril with its icon. Otherwise the row shows
                // vkCost with the social-network icon from GameDataCeeper.
                if (item.mifrilCost > 0) {
                    count.text = "" + item.mifrilCost;
                    mifIcon.setSprite("icm_mifril");
                } else {
                    int cost = 0;
                    cost = item.vkCost;
                    count.text = "" + cost;
                    mifIcon.setSprite(GameDataCeeper.socIcoSmall);
                }
            } else {
                count.text = "";
            }
            count.y = label.y + label.height + padding;
            cont.addChild(count, false);
            // The icon's scale is divided by Mainn.ratio, so its on-screen height is height *
            // scale. That is the value used to center it on the price text.
            mifIcon.scale = 1 / Mainn.ratio;
            mifIcon.y = count.y + (count.height - mifIcon.height * mifIcon.scale) / 2;
            cont.addChild(mifIcon, false);
            count.visible = enable;
            mifIcon.visible = enable;

            // c_maxWidth is the widest of button, label and price-plus-icon. It only decides the
            // button's x, which is 0 when the button is the widest.
            float c_maxWidth = btn.width;
            if (c_maxWidth < label.width) c_maxWidth = label.width;
            if (c_maxWidth < count.width + padding + mifIcon.width * mifIcon.scale) c_maxWidth = count.width + padding + mifIcon.width * mifIcon.scale;

            btn.x = (c_maxWidth - btn.width) / 2;
            label.x = 245;
            count.x = 245;
            mifIcon.x = count.x + count.width + padding;

            return cont;
        }

		/// <summary>
		/// Rebuilds the bag grid: one button and one "x count" label for each item type with a
		/// positive count, then empty inactive slots until there are 12 cells in 3 columns.
		/// </summary>
		private void setInventoryBtns() {
            int vert = 175;
            int i = 0;

            // _btns holds both the buttons and the count labels from the last build, so removing
            // every entry clears the old grid before the new one is made.
            if (_btns != null) {
                for (i = 0; i < _btns.Count; i++) {
                    _btns[i].remove();
                }
            }
            i = 0;
            _btns = new List<BaseGUiContainer>();
            foreach (Item.Types key in GameDataCeeper.you.inventory.items.Keys) {
                // Skips types with a count of zero or less, so used-up items leave no gap in the
                // grid.
                if (GameDataCeeper.you.inventory.items[key] <= 0) continue;
                var res = GameDataCeeper.getItem((int)key);
                var item = new Item(res);

                ShopItemButton btn = new ShopItemButton((int)item.type);
                btn.item = item;
                btn.setSprite(item.type);
                btn.onClick += onInventoryItemClick;
                // Owned buttons are added to the window, so bg1's offset is added by hand. Cell 4
                // (column 1, row 1) lands at x = 40 + 200 + 24 = 264, y = 175 + 210 + 24 = 409.
                btn.x = 40 + (i % 3) * 200 + bg1.x;
                btn.y = vert + 210 * (i / 3) + bg1.y;
                _btns.Add(btn);
                addChild(btn, false);

                var label = TextFieldStack.getTextField();
                label.size = 50;
                label.fontStyle = FontStyle.Bold;
                label.text = "x" + GameDataCeeper.you.inventory.items[key].ToString();
                // Puts the count in the button's lower-right corner, 24 pixels in from its right
                // edge.
                label.x = btn.x + btn.width - label.width - 24;
                label.y = btn.y + btn.height - label.height;
                addChild(label, false);
                _btns.Add(label);

                i++;
			}

            // Goes on from the number of owned items up to 12 cells. These slots are children of
            // bg1 and use local coordinates, so they line up with the owned buttons above. If more
            // than 12 items are owned, no slots are added.
            for (; i < 12; i++) {
                ShopItemButton btn = new ShopItemButton(-1);
                btn.mouseEnabled = false;
                btn.x = 40 + (i % 3) * 200;
                btn.y = vert + 210 * (i / 3);
                bg1.addChild(btn, false);
                _btns.Add(btn);
            }
        }

        /// <summary>
        /// Fills the info panel for an item. inShop decides whether buy buttons are made. Any
        /// earlier buy buttons are always removed first, so a bag item never shows the buttons of
        /// an earlier shop item.
        /// </summary>
        private void setInfo(Item item, bool inShop) {
            float padding = 10;
            // An empty icon name falls back to the sprite named after the item's type.
            if (item.icon != "") {
                _itemIcon.setSprite(item.icon);
            } else {
                _itemIcon.setSprite(Enum.GetName(typeof(Item.Types), item.type));
            }
            _itemIcon.visible = true;

			// Sets the icon 128 high: a 64-high sprite gets scale 2 and is centered on x = 200.
			float scale = 128f / _itemIcon.height;
			_itemIcon.width = _itemIcon.width * scale;
			_itemIcon.height = _itemIcon.height * scale;
			_itemIcon.x = 200 - (_itemIcon.width / 2);
			_itemIcon.y = 195;

			_itemName.visible = true;
			_itemName.text = item.name;
            // Centers the name vertically on the icon's middle and puts it to the right of the
            // icon.
            _itemName.y = _itemIcon.y + _itemIcon.height / 2 - _itemName.height / 2;
			_itemName.x = 300;
            _itemDescription.text = item.description;

            if (_infoPart.haveChild(_mBtn)) {
                _infoPart.removeChild(_mBtn);
            }
            if (_infoPart.haveChild(_vBtn)) {
                _infoPart.removeChild(_vBtn);
            }
            _mBtn = null;
            _vBtn = null;

            if (inShop) {
                // Each price makes its own button: a positive mifril cost gives a mifril button,
                // and a positive vkCost gives a social-currency button. An item can get both, one
                // or none.
                if (item.mifrilCost > 0) {
                    _mBtn = new BuyButton(Strings.getString("Купить  "), item.mifrilCost, true, "start_btn");
                    _mBtn.staticsize = true;
                    _mBtn.width = 285;
                    _mBtn.height = 112;
                    _mBtn.label.fontStyle = FontStyle.Bold;
                    _mBtn.label.size = 38;
                    _mBtn.label.y = 11;
                    _mBtn.label.x = 27;
                    _mBtn.label.visible = true;
                    _mBtn.label.width = 150f;
                    _mBtn.label.height = 80f;
                    _mBtn._type.x = 197;
                    // Scales the currency icon in the mifril button to 70 pixels high and keeps
                    // its aspect ratio.
                    scale = 70f / _mBtn._type.height;
			        _mBtn._type.width = _mBtn._type.width * scale;
			        _mBtn._type.height = _mBtn._type.height * scale;
                    _mBtn.x = 187;
                    _mBtn.y = 650;
					_mBtn.onClick += onBuyBtn;
				}
				if (item.vkCost > 0) {
                    int cost = 0;
                    cost = item.vkCost;
					_vBtn = new BuyButton(Strings.getString("Купить  "), cost, false, "buy_btn");
                    _vBtn.x = (_infoPart.width - _vBtn.width) / 2;
					_vBtn.onClick += onBuyBtn;
				}
				// The vk button goes at the panel's bottom: y = 437 - 10 - its height. The mifril
				// button is enabled only when the player's balance covers the price, checked once
				// here.
				if (_mBtn != null && _vBtn != null) {
                    _vBtn.y = _infoPart.height - padding - _vBtn.height;
                    if (GameDataCeeper.you.mifril < item.mifrilCost) {
						_mBtn.enable = false;
					} else {
						_mBtn.enable = true;
					}
					_infoPart.addChild(_mBtn, false);
					_infoPart.addChild(_vBtn, false);
				} else if (_mBtn != null) {
                    if (GameDataCeeper.you.mifril < item.mifrilCost) {
                        _mBtn.enable = false;
                    } else {
                        _mBtn.enable = true;
                    }
					_infoPart.addChild(_mBtn, false);
				} else if (_vBtn != null) {
                    _vBtn.y = _infoPart.height - padding - _vBtn.height;
					_infoPart.addChild(_vBtn, false);
				}
			}
		}

		/// <summary>
		/// Shop click. It returns early if the same button is clicked again, deselects the button
		/// chosen before and remembers this one, then shows its info with buy buttons and stores it
		/// for onBuyBtn.
		/// </summary>
		public void onShopItemClick(object sender) {
            var btn = sender as ShopItemButton;

            if (btn == _last_selected_item) {
                return;
            }
            if (_last_selected_item != null) {
                _last_selected_item.deselect();
            }
            _last_selected_item = btn;

            // The remembered button is updated before this check, so a button that is already on
            // still becomes the last selection, but its info is not shown again.
            if (btn.isOn) return;            
			btn.select();
            setInfo(btn.item, true);
            _selectedItem = btn.item;
		}

        /// <summary>
        /// Shared by both click handlers, so only one button is selected at a time across the shop
        /// column and the bag grid.
        /// </summary>
        private ShopItemButton _last_selected_item;

		/// <summary>
		/// Bag click. It follows the same selection steps as a shop click, but shows the info
		/// without buy buttons and deselects every shop button.
		/// </summary>
		public void onInventoryItemClick(object sender) {
            var btn = sender as ShopItemButton;

            if (btn == _last_selected_item) { 
                return;             
            }
            if (_last_selected_item != null) {
                _last_selected_item.deselect();
            }   
            _last_selected_item = btn;

            if (btn.isOn) return;
            btn.select();
			// _selectedItem is not changed here, so it still holds the last shop item clicked.
			setInfo(btn.item, false);
			for (int i = 0; i < _inventory_btns.Count; i++) {
                if (!_inventory_btns[i].Equals(btn)) {
					_inventory_btns[i].deselect();
				}
			}
            for (int j = 0; j < _shop_btns.Count; j++) {
                _shop_btns[j].deselect();
                _shop_btns[j].enable = !_shop_btns[j].enable;
                _shop_btns[j].enable = !_shop_btns[j].enable;               
            }
			
		}

        /// <summary>
        /// Full refresh: rebuilds both lists from the current shop and inventory, hides the icon
        /// and name, puts back the hint text and removes any buy buttons. It is called on open and
        /// after every purchase.
        /// </summary>
        public void updateState() {
            _inventoryPart.removeAllChildren();
            setShopBtns();
			setInventoryBtns();
            _itemIcon.visible = false;
            _itemName.visible = false;
            _itemDescription.text = Strings.getString("Выберите предмет, чтобы увидеть его описание");
            if (_mBtn != null) {
                _infoPart.removeChild(_mBtn);
            }
            if (_vBtn != null) {
                _infoPart.removeChild(_vBtn);
            }
        }

        /// <summary>
        /// Buy handler. The currency comes from the clicked button's is_mifril flag and the item
        /// from _selectedItem. After the purchase the window is rebuilt and the player data is
        /// sent.
        /// </summary>
        public void onBuyBtn(object sender) {
            SoundManager.playSound("buy_mifril");

            var btn = sender as BuyButton;
            if (btn.is_mifril) {
                SoundManager.playSound("buy_gold");
            } else {
                SoundManager.playSound("buy_mifril");
            }
            Shop.shared.buyItem(_selectedItem, btn.is_mifril);
            // Rebuilding before sending makes the bag, prices and disabled rows show the state
            // after the purchase.
            updateState();
            Mainn.net.send_player(GameDataCeeper.you);
            Mainn.net.send_json();            
        }

        /// <summary>
        /// Back button: closes the window, refreshes PartyWindow with the current state and sends
        /// the player over the network.
        /// </summary>
        public void onGoBtn(object sender) {   
            Mainn.net.send_json();            
            close();
            PartyWindow.shared.updateState();
            Mainn.net.send_player(GameDataCeeper.you);
            Mainn.net.send_json();
        }

		/// <summary>
		/// Every open rebuilds the lists, so changes to the shop or inventory made elsewhere show
		/// up.
		/// </summary>
		public override void open() {
			base.open();
            updateState();         
		}

        public static ShopWindow shared {
            get {
                if (_instance == null) {
                    _instance = new ShopWindow();
                }
                return _instance;
            }
        }
	}

}
