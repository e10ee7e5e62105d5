/*
 * A full-screen black overlay with centered loading text that delays work by one frame. onOpen
 * retranslates the text and sets a one-frame counter. The next update brings the counter to zero,
 * raises OnShowLoading while the overlay is already on screen, and closes the window if autoclose
 * is set. close resets autoclose to true, so a caller that clears it must close the window itself,
 * and only for that one showing.
 */
namespace AssemblyCSharp
{
    public class LoadingWindow : BaseWindow
    {
        public static LoadingWindow shared;

        public bool autoclose;
        private TextField _text;

        private int frames = 0;

        public LoadingWindow()
        {
            autoclose = true;
            _background = ImageSpriteStack.getImageSprite();
            _background.setSprite("blacksprite");
            _background.width = 1920;
            _background.height = Mainn.CUR_HEIGHT;
            addChild(_background);
            shared = this;
            width = _background.width;
            height = _background.height;

            _text = TextFieldStack.getTextField();
            _text.size = 64;
            _text.text = "Loading...";
            _text.x = (1920 - _text.width)/ 2;
            _text.y = (Mainn.CUR_HEIGHT - _text.height) / 2;
            addChild(_text);
        }

        public event MethodContainer OnShowLoading;

        public override void update()
        {
            base.update();

            // The counter stays at zero while idle, so the event fires once per opening.
            if (frames > 0)
            {
                frames--;
            }
            else
            {
                return;
            }
            if (frames <= 0)
            {
                if (OnShowLoading != null)
                {
                    OnShowLoading(this);
                }
                if (autoclose)
                {
                    close();
                }
            }
        }

        public override void open()
        {
            base.open();            
        }

        public override void close()
        {
            autoclose = true;
			base.close();
        }

        protected override void onOpen()
        {
            _text.text = Strings.getString("ЗАГРУЗКА...");
            _text.x = (1920 - _text.width)/ 2;

            frames = 1;
        }
    }

}
