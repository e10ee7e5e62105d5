/*
 * Shows one sprite as an image sized to that sprite, and switches to the sprite named with an
 * "_na" suffix while disabled.
 */
namespace AssemblyCSharp
{
    public class ActionImage : BaseGUiContainer
    {
         protected string _spriteName;
        protected ImageSprite _bg;
        protected bool _enable;

        public ActionImage(string sprite)
            : base(string.Empty)
        {
        _spriteName = sprite;
            _bg = ImageSpriteStack.getImageSprite(sprite);
            _bg.x = 0;
            _bg.y = 0;
            addChild(_bg);

            width = _bg.width;
            height = _bg.height;

        }

        

        public bool enable
        {
            get
            {
                return _enable;
            }
            set
            {
                _enable = value;
                // True restores the base sprite and false loads the "_na" variant; _enable starts
                // false, yet the base sprite shows until enable is first assigned.
                if (enable)
                {
                    _bg.setSprite(_spriteName);
                   
                }
                else
                {
                    _bg.setSprite(_spriteName +"_na");
                }
            }
        }
    }
}
