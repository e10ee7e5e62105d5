/*
 * A toolbar button for music or sound volume that owns a SoundSlider. Hovering attaches the slider
 * under the button and shows the hint. Clicking toggles the matching manager on or off and moves
 * the slider to that volume or to zero. When the slider closes, the chosen volume is saved to
 * GameDataCeeper as a 0–100 integer, and the on/off art follows whether that volume is above zero.
 * setAnim must be called before setOn or setOff, because they read the sprite array.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class SoundBtn:ImageSprite
	{
 

		private Sprite _texture1;
		private Sprite _texture2;

		public SoundSlider slider;

		private float _shift_x;
		private float _shift_y;
		public bool isOn;

        protected Sprite[] sprites;
        public delegate void MethodContainer(object sender);
        public event MethodContainer onFunction;
        public event MethodContainer offFunction;
        public event MethodContainer onClick;
        public event MethodContainer onOut;
        public event MethodContainer onOver;
        public event MethodContainer onDown;

        public BaseHint hint;
        Sprite _texture;
        

        /// <summary>
        /// The music flag picks which manager the slider drives; setPosition here also writes the
        /// current volume back into that manager.
        /// </summary>
        public SoundBtn(bool music = true):base()
		{
			isOn = false;
			mouseEnabled = true;
			slider = new SoundSlider(music);
			slider.onClose+=onSliderClose;
			if (slider.music)
				slider.setPosition(MusicManager.volume);
			else
				slider.setPosition(SoundManager.volume);

		}

		void onSliderClose(object sender)
		{
			float val = 0;
			if (slider.music)
			{
				val = MusicManager.volume;
				// A volume of 0.35 is stored as 35; the cast truncates.
				GameDataCeeper.musicVolume = (int)(val*100);
			}
			else
			{
				val = SoundManager.volume;
				GameDataCeeper.soundVolume = (int)(val*100);
			}

			if (val>0)
				setOn();
			else
				setOff();
			// Re-applies the rest texture, replacing the hover texture set on mouse over.
			setTexture(_texture1);
		}

		public virtual void setAnim(string state1)
		{
	
            sprites = new Sprite[6];
            sprites[0] = ResMan.getSprite(state1 + "_1");
            sprites[1] = ResMan.getSprite(state1 + "_2");
            sprites[2] = ResMan.getSprite(state1 + "_3");
            // Index 1 is the on art, 2 the off art and 0 the hover art; only three of the six
            // slots are filled.
            _texture1 = sprites[1];
            _texture2 = sprites[0];

            setTexture(_texture1);
		}
		protected override void mouseOver ()
		{
			
			GUIManager.root.addChild(slider);
			// The music slider aligns to the button's left edge and the sound slider to its right
			// edge; onOpen then closes any other open slider.
			if (slider.music)
				slider.x= _screenRect.x;
			else
				slider.x = (_screenRect.x + _screenRect.width) -  slider.width;
			slider.y = 48;
			slider.onOpen();
			setTexture(_texture2);
			if (hint!=null)
				hint.show();
		}
		protected override void mouseOut ()
		{
			if (hint != null)
				hint.hide();
			// The hover texture stays while the slider is still attached, since closing the slider
			// resets the texture itself.
			if (slider.parent == null)
				setTexture (_texture1);
		}

		
		protected override void mousenClick ()
		{
			SoundManager.playSound("button_normal");
			if (!isOn) {
				setOn ();
                if (slider.music)
                {
                    MusicManager.musicOn();
                    slider.setPosition(MusicManager.volume);
                }
                else
                {
                    SoundManager.on();
                    slider.setPosition(SoundManager.volume);
                }

                if (onFunction != null)
					onFunction (this);
			} else {
				setOff();
                if (slider.music)
                {
                    MusicManager.musicOff();
                    slider.setPosition(0);
                }
                else
                {
                    SoundManager.off();
                    slider.setPosition(0);
                }

                if (offFunction != null)
					offFunction (this);

			}
		}

        public void setOn()
        {
            isOn = true;
            _texture1 = sprites[1];
            setTexture(_texture1);
        }

        public void setOff()
        {
            isOn = false;
            _texture1 = sprites[2];
            setTexture(_texture1);
        }
        public override void remove()
		{
            if (hint != null)
                hint.hide();
            base.remove();
		}
	}
}
