/*
 * Shows a two-page help screen through a singleton that is created on first use. Each page has two
 * pictures whose sprite names are a language prefix plus a page index: 0 and 1 on the first page,
 * 2 and 3 on the second. The forward button moves to the second page and reveals the back and
 * close buttons, and the back button returns to the first page. Opening pauses the battle through
 * its gamestop flag and detaches the shared kill counter from the GUI root, and closing reattaches
 * the counter and resumes the battle.
 */
using System;

namespace AssemblyCSharp
{
    public class HelpWindow: BaseWindow
    {
        private static HelpWindow _instance;

        /// <summary>
        /// Created on the first access; afterwards every caller gets the same instance, so its page
        /// state carries over between openings.
        /// </summary>
        public static HelpWindow shared
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HelpWindow();
                }
                return _instance;
            }
        }

        private ImageSprite _firstPic;
        private ImageSprite _secondPic;

        private HoveringTextButton _close;
        private HoveringTextButton _forward;
        private HoveringTextButton _backward;

        /// <summary>
        /// Sprite-name prefix: "en_" for English, "de_" for German, empty for Russian;
        /// updateLanguage keeps the previous value for any other language name.
        /// </summary>
        private string _lang;

        private bool _first_close;

        public HelpWindow()
        {
            string lang = String.Empty;
            // Only three language names are matched; any other value leaves the prefix empty,
            // which selects the sprites with no prefix.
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
            _lang = lang;
            _background = ImageSpriteStack.getImageSprite("help_window_bg");
            _background.mouseEnabled = false;
            _background.width = 865;
            _background.height = 1020;
            addChild(_background);

            width = _background.width;
            height = _background.height;

            // The pictures use the prefix read at construction. Page switches later use _lang,
            // which updateLanguage renews when the language changes.
            _firstPic = ImageSpriteStack.getImageSprite(lang + "help_window_0");
            _firstPic.x = 80;
            _firstPic.y = 38;
            _firstPic.scale = 1.5f;
            addChild(_firstPic);
            _secondPic = ImageSpriteStack.getImageSprite(lang + "help_window_1");
            _secondPic.x = 80;
            _secondPic.y = 443;
            _secondPic.scale = 1.5f;
            addChild(_secondPic);

            _close = new HoveringTextButton(String.Empty, "start_btn");
            _close.label.size = 32;
            _close.setText(Strings.getString("В БОЙ"));
            _close.staticsize = true;
            _close.image.type = UnityEngine.UI.Image.Type.Sliced;
            _close.x = 365;
            _close.y = 840;
            _close.width = 427;
            _close.height = 127;
            _close.onClick += onCloseBtn;
            // Hidden on the first page; setFirstPage hides it again on every open, and only
            // onForwardBtn shows it.
            _close.visible = false;
            addChild(_close);

            _forward = new HoveringTextButton(String.Empty, "start_btn");
            _forward.label.size = 32;
            _forward.setText(Strings.getString("ДАЛЕЕ"));
            _forward.staticsize = true;
            _forward.image.type = UnityEngine.UI.Image.Type.Sliced;
            // Centered with _close's width, which is 427, the same as _forward's own width: (865 -
            // 427) / 2 = 219.
            _forward.x = (_background.width - _close.width) / 2;
            _forward.y = 840;
            _forward.width = 427;
            _forward.height = 127;
            _forward.onClick += onForwardBtn;
            _forward.visible = true;
            addChild(_forward);

            _backward = new HoveringTextButton(String.Empty, "start_btn");
            _backward.label.size = 32;
            _backward.setText(Strings.getString("НАЗАД"));
            _backward.staticsize = true;
            _backward.image.type = UnityEngine.UI.Image.Type.Sliced;
            // Centered within the left half of the background using the button's own width, which
            // is never assigned here.
            _backward.x = (_background.width / 2 - _backward.width) / 2;
            _backward.y = 840;
            _backward.height = 127;
            _backward.onClick += onBackwardBtn;
            _backward.visible = false;
            addChild(_backward);

            _first_close = true;
        }

        /// <summary>
        /// Recomputes the prefix and retranslates the three button labels, then reapplies their x
        /// positions after the text changes; the pictures already on screen keep their sprites
        /// until the next page switch or open.
        /// </summary>
        public void updateLanguage()
        {
            switch (Strings.language)
            {
                case "english":
                    _lang = "en_";
                    break;
                case "german":
                    _lang = "de_";
                    break;
                case "russian":
                    _lang = string.Empty;
                    break;
            }
            _close.setText(Strings.getString("В БОЙ"));
            _close.x = 365;
            _forward.setText(Strings.getString("ДАЛЕЕ"));
            _forward.x = (_background.width - _close.width) / 2;
            _backward.setText(Strings.getString("НАЗАД"));
            _backward.x = (_background.width / 2 - _backward.width) / 2;
        }

        private void onCloseBtn(object sender)
        {
            close();
        }

        private void onForwardBtn(object sender)
        {
            // The second page uses indexes 2 and 3 with the current prefix, so it follows any
            // language change made through updateLanguage.
            _firstPic.setSprite(_lang + "help_window_2");
            _secondPic.setSprite(_lang + "help_window_3");

            _backward.visible = true;
            _close.visible = true;
            _forward.visible = false;
        }

        private void onBackwardBtn(object sender)
        {
            setFirstPage();
        }

        private void setFirstPage()
        {
            _firstPic.setSprite(_lang + "help_window_0");
            _secondPic.setSprite(_lang + "help_window_1");

            _backward.visible = false;
            _close.visible = false;
            _forward.visible = true;
        }

        /// <summary>
        /// The battle is paused before the window shows, and setFirstPage resets the view so every
        /// opening starts on page one wherever the last viewing ended.
        /// </summary>
        public override void open()
        {
            Battle.shared.gamestop = true;

            GUIManager.root.removeChild(DeadCount.shared);
            setFirstPage();
            base.open();
        }

        public override void close()
        {
            // The order is the reverse of open: the window closes first, then the counter returns
            // and the battle resumes.
            base.close();

            GUIManager.root.addChild(DeadCount.shared);
            Battle.shared.gamestop = false;
        }
    }
}
