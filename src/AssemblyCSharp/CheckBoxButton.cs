/*
 * Two toggle-style GUI containers whose background sprite switches between a base name and that
 * name with "_na" appended as enable changes. CheckBoxButton sizes itself to the background
 * sprite. CheckBoxTextButton builds the same background through the protected parameterless
 * constructor, then adds a centred uppercase label and a hidden marker sprite at the right edge.
 * Enabling it recolours the label and shows the marker. Neither constructor sets enable, so
 * _enable starts false while the base-name sprite is shown.
 */
using System;

namespace AssemblyCSharp
{
    public class CheckBoxButton:BaseGUiContainer
    {
        protected bool _enable;
        protected ImageSprite _bg;
        protected string _spriteName;

        /// <summary>
        /// Leaves _bg and _spriteName unset, so a subclass must assign both before enable is set,
        /// or the setter dereferences null.
        /// </summary>
        protected CheckBoxButton():base(string.Empty){
        }

        public CheckBoxButton(string sprite):base(string.Empty)
        {
            _spriteName = sprite;
            _bg =  ImageSpriteStack.getImageSprite (sprite);
            _bg.x = 0;
            _bg.y = 0;
            addChild (_bg, false);
            // The container takes the background sprite's size, which later children use for their
            // positions.
            width = _bg.width;
            height = _bg.height;
        }

        virtual public bool enable{
            get{return _enable;}
            set{
                _enable = value;
                if (value) {
                    _bg.setSprite (_spriteName);
                }
                else {
                    // The disabled look needs a sprite named base + "_na", e.g. "skill_btn"
                    // becomes "skill_btn_na".
                    _bg.setSprite (_spriteName+"_na");
                }
            }
        }
    }

    public class CheckBoxTextButton:CheckBoxButton
    {
        protected ImageSprite _get;
        protected string _text;
        public TextField txtField;

        public CheckBoxTextButton(string sprite):this(sprite, string.Empty)
        {
        }


        public CheckBoxTextButton(string sprite, string text)
        {
            _spriteName = sprite;
            _bg =  ImageSpriteStack.getImageSprite (sprite);
            _bg.x = 0;
            _bg.y = 0;
            addChild (_bg, false);
            width = _bg.width;
            height = _bg.height;

            _text = text;
            txtField = TextFieldStack.getTextField ();
            // Calls ToUpper on text, so a null text throws here.
            txtField.text = text.ToUpper();
            txtField.size = 18;
            txtField.x = (_bg.width - txtField.width)/2;
            // Divides the label height by 1.1 before centring; a background of 60 and a label of
            // 22 give y = (60 - 20) / 2 = 20.
            txtField.y = (_bg.height - txtField.height/1.1f)/2;
            addChild (txtField, false);


            _get =  ImageSpriteStack.getImageSprite ("skill_get");
            // Right-aligns the marker with a 10-unit margin; a background of 300 and a marker of
            // 30 give x = 260.
            _get.x = _bg.width - _get.width - 10;
            _get.y = (_bg.height - _get.height)/2;
            _get.visible = false;
            addChild (_get, false);
        }

        /// <summary>
        /// Adds to the base toggle by setting the label white and showing the marker when enabled,
        /// or black and hidden when disabled.
        /// </summary>
        public override bool enable{
            get{return _enable;}
            set{
                _enable = value;
                if (value) {
                    _bg.setSprite (_spriteName);
                    txtField.color = TextField.WHITE;
                    _get.visible = true;
                }
                else {
                    _bg.setSprite (_spriteName+"_na");
                    txtField.color = TextField.BLACK;
                    _get.visible = false;
                }
            }
        }
    }
}
