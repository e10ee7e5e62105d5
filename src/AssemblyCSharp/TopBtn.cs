/*
 * A toggle button with six sprite slots: slots 0 and 2 are the on art for rest and hover, and
 * slots 3 and 5 the off art. Clicking flips isOn and raises onFunction or offFunction. Hovering
 * shows the hint and the matching hover frame. setAnim or setAnim2 must be called before the
 * button gets mouse events, because every handler reads the array.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class TopBtn:ImageSprite
	{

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



		public TopBtn():base()
		{
			isOn = false;
			mouseEnabled = true;
		}

		public virtual void setAnim(string state1)
		{
			// With setAnim, the on and off rest frames both use "_1" and every hover frame uses
			// "_2".
			sprites = new Sprite[6];
			sprites[0] = ResMan.getSprite(state1+"_1");
			sprites[1] = ResMan.getSprite(state1+"_2");
			sprites[2] = ResMan.getSprite(state1+"_2");
			sprites[3] = ResMan.getSprite(state1+"_1");
			sprites[4] = ResMan.getSprite(state1+"_2");
			sprites[5] = ResMan.getSprite(state1+"_2");
			setTexture(sprites[0]);
		}
		public virtual void setAnim2(string state1)
		{
			
			sprites = new Sprite[6];
			// setAnim2 differs only in the on rest frame, which comes from "_0", so the on and off
			// states look different.
			sprites[0] = ResMan.getSprite(state1+"_0");
			sprites[1] = ResMan.getSprite(state1+"_2");
			sprites[2] = ResMan.getSprite(state1+"_2");
			sprites[3] = ResMan.getSprite(state1+"_1");
			sprites[4] = ResMan.getSprite(state1+"_2");
			sprites[5] = ResMan.getSprite(state1+"_2");
			setTexture(sprites[0]);
		}
		protected override void mouseOver ()
		{
			if (isOn)
				setTexture(sprites[2]);
			else
				setTexture(sprites[5]);

			if (hint!=null)
				hint.show();
		}
		protected override void mouseOut ()
		{
			if (isOn)
				setTexture(sprites[0]);
			else
				setTexture(sprites[3]);
			if (hint != null)
				hint.hide();
		}

		protected override void mousenClick ()
		{
			base.mousenClick ();
			if (!isOn) {
				setOn ();
				if (onFunction != null)
					onFunction (this);
			} else {
				setOff();
				if (offFunction != null)
					offFunction (this);

			}
		}

        public void setOn()
        {
            isOn = true;
            setTexture(sprites[0]);
        }

        public void setOff()
        {
            isOn = false;
            setTexture(sprites[3]);
        }
        public override void remove()
		{
            // Hides the hint before removal so it doesn't stay on screen after the button goes.
            if (hint != null)
                hint.hide();
			base.remove ();
		}
	}
}
