/*
 * Offers a restart for a price. The buy button shows the price from GameDataCeeper.getPrice(2) and
 * a social-network icon, and a back button closes the window. Pressing buy plays a sound and calls
 * the browser function "order" with 5 through Application.ExternalCall. When onLifeBuyed is
 * called, it notifies the game-over window and closes this one.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
    public class LifeBuyWindow : BaseWindow
    {
        private static LifeBuyWindow _instance;
        public static LifeBuyWindow shared
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LifeBuyWindow();
                }
                return _instance;
            }
        }

        private TextField _m_count;
        private TextField _time_text;
        private TextField post_text;
        private TextField _deadCount;
        private TextField _level;

        public HoveringTextButton _go_btn;

        public ImageSprite _mifril_container;
        private bool _need_wall_post;

        public LifeBuyWindow()
        {
            // Registers itself as the singleton, so a direct construction also replaces the
            // instance returned by shared.
            _instance = this;

            _background = ImageSpriteStack.getImageSprite("lifebuybg");

            _background.mouseEnabled = true;            
            width = _background.width;
            height = _background.height;
            addChild(_background);


            CustomButton buy = new CustomButton();
            buy.init("bluebtnbg", String.Empty);
            buy.onClick += onLifeButton;

            buy.image.type = UnityEngine.UI.Image.Type.Sliced;
            buy.width = 330;            

            TextField label = TextFieldStack.getTextField();
            label.font = TextField.ratingFontBold;
            label.size = 22;
            label.color = TextField.GREY;
            label.fontStyle = FontStyle.Bold;
            // The label text and price are fixed when the window is built; nothing here updates
            // them on a later language change.
            label.text = Strings.getString("НАЧАТЬ ЗАНОВО") + " " + Strings.getString("ЗА") + " " + GameDataCeeper.getPrice(2);
            buy.addChild(label);
            label.y = (buy.height - label.height) / 2;
            label.x = 23;

            ImageSprite sic = ImageSpriteStack.getImageSprite(GameDataCeeper.socIcoBig);
            sic.x = 280;
            sic.y = 11;
            buy.addChild(sic);

            buy.x = (_background.width - buy.width) / 2;
            buy.y = 95;
            addChild(buy);

            HoveringTextButton back = new HoveringTextButton(Strings.getString("НАЗАД"), "start_btn");
            back.image.type = UnityEngine.UI.Image.Type.Sliced;
            back.x = (int)(width - back.width) / 2;
            back.y = 175;
            back.onClick += onCloseButton;
            addChild(back);

            _cross.visible = false;
            _cross.enable = false;
        }

        public void onCloseButton(object sender)
        {
            close();
        }

        /// <summary>
        /// Only starts the purchase; no game state changes here, and the window stays open until
        /// onLifeBuyed runs or the back button is pressed.
        /// </summary>
        public void onLifeButton(object sender)
        {
            SoundManager.playSound("buy_mifril");
            Application.ExternalCall("order", 5);
        }

        public void onLifeBuyed(int count)
        {
            // The game-over window is notified before this window closes.
            GameOverWindow.shared.onLifeByed();
            close();
        }

        public override void open()
        {
            base.open();
        }
    }
}
