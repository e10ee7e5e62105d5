/*
 * Difficulty picker with three stacked mode buttons and a back button. Each mode handler sets
 * you.difficult to 0, 1 or 2 and Battle.shared.BOSS_HEALTH_DELTA to 250, 400 or 600, then closes.
 * onClose sends JSON state through Mainn.net and then opens the inventory, unless back was
 * pressed, in which case onBack opens the party window instead. onOpen re-reads which modes are
 * unlocked and marks completed modes from a field with one decimal digit per mode.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
	public class DifficultWindow : BaseWindow
	{
		CheckableTextButton _normal, _nightmare, _hell;
		/// <summary>
		/// Set only by onBack, so that onClose can skip opening the inventory.
		/// </summary>
		bool _back;

		public DifficultWindow() : base()
		{
			ImageSprite bg = ImageSpriteStack.getImageSprite("endless_bg");
			bg.image.type = UnityEngine.UI.Image.Type.Sliced;
			bg.x = 0;
			bg.y = 0;
			addChild(bg, false);

            TextField title = TextFieldStack.getTextField();
            title.text = Strings.getString("ВЫБЕРИТЕ РЕЖИМ");
            title.size = 62;
			title.y = 25;
			addChild(title, false);

			// The background is fixed at 800x600 so the title can be centred; the height is
			// recomputed after the buttons are laid out.
			bg.width = 800;
			bg.height = 600;
			width = bg.width;
			height = bg.height;

			title.x = (width - title.width) / 2;

			_normal = new CheckableTextButton(string.Empty, "start_btn");
			_normal.staticsize = true;
			_normal.image.type = UnityEngine.UI.Image.Type.Sliced;
			_normal.label.size = 60;
			_normal.width = 512;
			_normal.height = 100;
            _normal.setText(Strings.getString("НОРМА"));
            _normal.label.x = (_normal.width - _normal.label.width) / 2;
			_normal.onClick += onNormal;
			addChild(_normal, false);


			_nightmare = new CheckableTextButton(string.Empty, "start_btn");
			_nightmare.staticsize = true;
			_nightmare.image.type = UnityEngine.UI.Image.Type.Sliced;
			_nightmare.label.size = 60;
			_nightmare.width = 512;
			_nightmare.height = 100;
            _nightmare.setText(Strings.getString("КОШМАР"));
			_nightmare.label.x = (_nightmare.width - _nightmare.label.width) / 2;
			_nightmare.onClick += onNightmare;
			// openDifficult counts modes unlocked past normal: 1 unlocks nightmare, and 2 or more
			// also unlocks hell.
			if (GameDataCeeper.openDifficult > 0)
				_nightmare.enable = true;
			else
				_nightmare.enable = false;
			addChild(_nightmare, false);


			_hell = new CheckableTextButton(string.Empty, "start_btn");
			_hell.staticsize = true;
			_hell.image.type = UnityEngine.UI.Image.Type.Sliced;
			_hell.label.size = 60;
			_hell.width = 512;
			_hell.height = 100;
            _hell.setText(Strings.getString("АД"));
			_hell.label.x = (_hell.width - _hell.label.width) / 2;
			_hell.onClick += onHell;
			if (GameDataCeeper.openDifficult > 1)
				_hell.enable = true;
			else
				_hell.enable = false;
			addChild(_hell, false);

			HoveringTextButton back = new HoveringTextButton(string.Empty, "start_btn");
			back.staticsize = true;
			back.stretched = true;
			back.label.size = 60;
			back.width = 512;
			back.height = 100;
            back.setText(Strings.getString("НАЗАД"));
			back.onClick += onBack;
			addChild(back, false);

			float gap = (width - (_normal.width + _nightmare.width + _hell.width)) / 4;

			// Buttons are centred horizontally and stacked: 80 px below the title, 25 px between
			// modes, and 80 px before back.
			_normal.x = (bg.width - _normal.width) / 2;
			_normal.y = title.y + title.height + 80;
			_nightmare.x = (bg.width - _nightmare.width) / 2;
			_nightmare.y = _normal.y + _normal.height + 25;
			_hell.x = (bg.width - _hell.width) / 2;
			_hell.y = _nightmare.y + _nightmare.height + 25;
			back.x = (bg.width - back.width) / 2;
			back.y = _hell.y + _hell.height + 80;
			// The bottom margin equals the title's top offset of 25 px.
			bg.height = back.y + back.height + title.y;
			height = bg.height;

			_cross.visible = false;
			_cross.enable = false;
		}

		public void onNormal(object sender)
		{
			GameDataCeeper.you.difficult = 0;
			// The boss health delta is written to the shared battle before close, so it is already
			// set when onClose moves on.
			Battle.shared.BOSS_HEALTH_DELTA = 250;
			close();
		}

		public void onNightmare(object sender)
		{
			GameDataCeeper.you.difficult = 1;
			Battle.shared.BOSS_HEALTH_DELTA = 400;
			close();
		}

		public void onHell(object sender)
		{
			GameDataCeeper.you.difficult = 2;
			Battle.shared.BOSS_HEALTH_DELTA = 600;
			close();
		}

		public void onBack(object sender)
		{
            // Must be set before close(), because onClose reads it.
            _back = true;
            close();
            PartyWindow.shared.open();
		}

		protected override void onOpen()
		{
			// Unlock state is refreshed on every open, because openDifficult can change after
			// construction.
			if (GameDataCeeper.openDifficult > 0)
				_nightmare.enable = true;
			else
				_nightmare.enable = false;
			if (GameDataCeeper.openDifficult > 1)
				_hell.enable = true;
			else
				_hell.enable = false;
			if (GameDataCeeper.completedDifficult > 0)
			{
				// One decimal digit per mode: units for normal, tens for nightmare, hundreds for
				// hell. For example, 110 gives normal 0, nightmare 1 and hell 1, so nightmare and
				// hell are selected.
				int normal = GameDataCeeper.completedDifficult % 10;
				int nightmare = (GameDataCeeper.completedDifficult / 10) % 10;
				int hell = (GameDataCeeper.completedDifficult / 100) % 10;
				if (normal > 0)
					_normal.select();
				if (nightmare > 0)
					_nightmare.select();
				if (hell > 0)
					_hell.select();
			}
		}

		public override void onClose()
		{
            // Sends the JSON state, then opens the inventory window unless back returns to the
            // party.
            Mainn.net.send_json();
			if (!_back)
				InventoryWindow.shared.open(false);
		}
	}
}
