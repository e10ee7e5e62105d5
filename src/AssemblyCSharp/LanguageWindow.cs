/*
 * Lets the player choose one of three interface languages in a singleton window. The window has a
 * title and three buttons at fixed positions. A click sets Strings.language, selects that button
 * and deselects the others, then applyLanguage refreshes this window, the config and the other
 * shared windows before the choice is saved through the server. updateLanguage ends by closing
 * this window, so a choice both applies the language and dismisses the picker.
 */
using System;

namespace AssemblyCSharp
{
    public class LanguageWindow : BaseWindow
    {
        private static LanguageWindow _instance;
        public static LanguageWindow shared
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LanguageWindow();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The array order is fixed at 0 Russian, 1 English, 2 German, and onLang maps a button to
        /// a language by this position.
        /// </summary>
        private HoveringTextButton[] _langs;
        private HoveringTextButton _langRu;
        private HoveringTextButton _langEn;
        private HoveringTextButton _langDe;
        private TextField _title;
        private int _langsCount = 3;


        private const int _btnWidth = 550;
        private const int _btnHeight = 185;

        /// <summary>
        /// Private, so the only instance comes from shared; the close cross is hidden and disabled,
        /// so the window closes through a language choice or onBack.
        /// </summary>
        private LanguageWindow()
        {
            _cross.visible = false;
            _cross.enable = false;
            width = 1920;
            height = 1080;
            _title = TextFieldStack.getTextField();
            _title.text = Strings.getString("ЯЗЫК");
            _title.size = 64;
            _title.x = (width - _title.width) / 2;
            _title.y = 20;
            _title.color = TextField.WHITE;
            addChild(_title);

            // Считаем расположение
            _langs = new HoveringTextButton[_langsCount];
            int currentBtn = 0;
            float gap = ((186 - (_btnHeight * _langsCount)) / (_langsCount - 1));

            _langRu = new HoveringTextButton(Strings.getString("РУССКИЙ"), "bigbtn1");            
            _langRu.label.size = 62;
            _langRu.onClick += onLang;
            _langRu.image.type = UnityEngine.UI.Image.Type.Sliced;
            _langRu.width = _btnWidth;
            _langRu.height = _btnHeight;           
            _langRu.x = 1200;
            _langRu.y = 212;
            // Centers the label inside the 550 by 185 button; the same centering is repeated for
            // every button and again in updateLanguage.
            _langRu.label.x = (int)(_langRu.width - _langRu.label.width) / 2;
            _langRu.label.y = (int)(_langRu.height - _langRu.label.height) / 2;
            _langs[currentBtn] = _langRu;
            addChild(_langRu);
            currentBtn++;
            
            _langEn = new HoveringTextButton(Strings.getString("АНГЛИЙСКИЙ"), "bigbtn1");            
            _langEn.label.size = 62;
            _langEn.onClick += onLang;
            _langEn.image.type = UnityEngine.UI.Image.Type.Sliced;
            _langEn.width = _btnWidth;
            _langEn.height = _btnHeight;
            _langEn.x = 1200;
            _langEn.y = 440;
            _langEn.label.x = (int)(_langEn.width - _langEn.label.width) / 2;
            _langEn.label.y = (int)(_langEn.height - _langEn.label.height) / 2;
            _langs[currentBtn] = _langEn;
            addChild(_langEn);
            currentBtn++;

            _langDe = new HoveringTextButton(Strings.getString("НЕМЕЦКИЙ"), "bigbtn1");            
            _langDe.label.size = 62;
            _langDe.onClick += onLang;
            _langDe.image.type = UnityEngine.UI.Image.Type.Sliced;
            _langDe.width = _btnWidth;
            _langDe.height = _btnHeight;
            _langDe.x = 1200;
            _langDe.y = 673;
            _langDe.label.x = (int)(_langDe.width - _langDe.label.width) / 2;
            _langDe.label.y = (int)(_langDe.height - _langDe.label.height) / 2;
            _langs[currentBtn] = _langDe;
            addChild(_langDe);
            currentBtn++;
        }

        public void onBack(object sender)
        {
            close();
        }

        /// <summary>
        /// Retranslates the title and the three labels, centers them again, and then calls onBack,
        /// which closes the window.
        /// </summary>
        public void updateLanguage()
        {
            const int _btnHeight = 57;
            float gap = (int)((height - (_btnHeight) * (_langsCount + 1)) / (_langsCount + 2));
            int currentBtn = 0;

            _title.text = Strings.getString("ЯЗЫК");
            _title.x = (width - _title.width) / 2;
                
            _langRu.setText(Strings.getString("РУССКИЙ"));
            _langRu.width = _btnWidth;
            _langRu.label.x = (int)(_langRu.width - _langRu.label.width) / 2;
            _langRu.label.y = (int)(_langRu.height - _langDe.label.height) / 2;

            _langEn.setText(Strings.getString("АНГЛИЙСКИЙ"));
            _langEn.width = _btnWidth;
            _langEn.label.x = (int)(_langEn.width - _langEn.label.width) / 2;
            _langEn.label.y = (int)(_langEn.height - _langDe.label.height) / 2;
           
            _langDe.setText(Strings.getString("НЕМЕЦКИЙ"));
            _langDe.width = _btnWidth;
            _langDe.label.x = (int)(_langDe.width - _langDe.label.width) / 2;
            _langDe.label.y = (int)(_langDe.height - _langDe.label.height) / 2;

            onBack(null);
        }

        /// <summary>
        /// Clicking the button that is already on returns early, so nothing is applied or saved a
        /// second time.
        /// </summary>
        public void onLang(object sender)
        {
            HoveringTextButton btn = sender as HoveringTextButton;

            if (btn.isOn)
            {
                return;
            }
            // Buttons are matched against array positions, not against the named fields, so the
            // array order decides which language is set.
            if (btn.Equals(_langs[0]))
            {
                Strings.language = "russian";
            }
            if (btn.Equals(_langs[1]))
            {
                Strings.language = "english";
            }
            if (btn.Equals(_langs[2]))
            {
                Strings.language = "german";
            }

            btn.select();
            for (int i = 0; i < _langs.Length; i++)
            {
                if (_langs[i].Equals(btn))
                {
                    continue;
                }
                _langs[i].deselect();
            }

            // The language is applied to every window first and only then saved through the
            // server.
            applyLanguage();
            Server.shared.saveLanguage();
        }

        /// <summary>
        /// updateLanguage runs first and closes this window, then the config and each listed window
        /// are refreshed. HelpWindow and InventoryWindow are created here if they do not exist yet,
        /// because their shared getters create them on first access.
        /// </summary>
        public void applyLanguage()
        {
            updateLanguage();
            Config.shared.updateLanguage();
            PartyWindow.shared.updateLanguage();
            InventoryWindow.shared.updateLanguage();
            ShopWindow.shared.updateLanguage();
            SkillWindow.shared.updateLanguage();
            StartWindow.shared.updateLanguage();
            QuestWindow.shared.updateLanguage();
            HelpWindow.shared.updateLanguage();
            MenuWindow.shared.updateLanguage();
        }
    }
}
