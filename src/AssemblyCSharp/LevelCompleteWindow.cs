/*
 * Shows a "level completed" banner for four seconds after a level is won. open starts a 4000 ms
 * countdown that update reduces by the frame delta. When 2000 ms or less remain, the upgrade
 * window opens once, and at zero the banner closes itself. The static shared field points to the
 * newest banner and is cleared on close, which lets MapWindow close a banner that is still on
 * screen.
 */
using System;

namespace AssemblyCSharp
{
    public class LevelCompleteWindow : BaseWindow
    {
        public static LevelCompleteWindow lastOpened;
        private TextField _title;
        private TextButton _go_btn;

        private int _elapsed;

        private bool _upgrade_window_showed;

        public static LevelCompleteWindow shared;
        
        /// <summary>
        /// Each new instance takes over both shared and lastOpened.
        /// </summary>
        public LevelCompleteWindow()
        {
			shared = this;
            needDestroy = true;
            needHide = false;
            _upgrade_window_showed = false;

            _background = ImageSpriteStack.getImageSprite("win_bg");
            _background.image.type = UnityEngine.UI.Image.Type.Sliced;
            _background.width = 620;
            _background.height = 120;
            _background.mouseEnabled = true;
            addChild(_background);

            width = _background.width * _background.scale;
            height = _background.height * _background.scale;

            _title = TextFieldStack.getTextField();
            _title.size = 60;
            _title.text = Strings.getString("УРОВЕНЬ ПРОЙДЕН");
            _title.x = (width - _title.width)/ 2;
            _title.y = 20;
            addChild(_title);
            lastOpened = this;
            _cross.visible = false;
            _cross.enable = false;
        }
        
        public override void update()
        {
            if (!visible)
            {
                return;
            }
            base.update();
            // Example: with a 16 ms delta, 4000 reaches 2000 after 125 frames, the next frame
            // opens the upgrade window, and the count reaches 0 at about frame 250, which closes
            // the banner.
            if (_elapsed > 0)
            {
                // The flag limits the upgrade window to one opening per showing, and open resets
                // the flag.
                if (_elapsed <= 2000 && !_upgrade_window_showed)
                {
                    _upgrade_window_showed = true;
                    UpgradeWindow.shared.open();
                }
                _elapsed -= Mainn.delta;
                if (_elapsed <= 0)
                {
                    close();
                }
            }
        }

        public override void open()
        {
            base.open();
            y = 45;
            _elapsed = 4000;
            _upgrade_window_showed = false;
            Battle.shared.deselectTroop();

            MusicManager.minimizeVolumeOnTime(0.05f, 4500);
            SoundManager.playJingle("jingle_level_win");
            
            _title.text = Strings.getString("УРОВЕНЬ ПРОЙДЕН");
            _title.x = (width - _title.width)/ 2;
            _title.y = 25;
        }

        public override void onClose()
        {
            // Clearing shared tells MapWindow.openPatch that no banner needs closing.
            shared = null;
        }

        private void onGoBtn(object sender)
        {
            close();
        }
    }
}
