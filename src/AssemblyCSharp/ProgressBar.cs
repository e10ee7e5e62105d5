/*
 * A labelled bar showing value/maxvalue as text centred over an ImageBar, whose fill fraction is
 * value divided by maxvalue, capped at 1.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class ProgressBar : BaseGUiContainer
	{
        TextField _text;
		
		public float persent;
		float _value = 1;
		float _maxvalue = 1; // чтобы инициализированный небыл 0
		
		ImageBar _bar;

		public ProgressBar (string anim, float max, float val) : base(string.Empty)
		{
			_text = TextFieldStack.getTextField();
			_text.size = 12;
			_text.color = Color.white;
			_text.fontStyle = FontStyle.Bold;
			
			_bar = new ImageBar();
			_bar.init( anim );
			height = _bar.height;
			// maxvalue is assigned before value. Only the value setter also centres the text
			// vertically, so a later maxvalue change keeps the old y.
			maxvalue = max;
			value = val;
			
			addChild(_bar);
			addChild(_text);
			
		}
		
		public float value
		{
			get {
				return _value;
			}
			set {
				_value = value;
				persent = _value / _maxvalue;
				// The fraction is capped only from above. For example, 150 of 100 fills the bar to
				// 1 while the text still reads "150/100".
				if(persent > 1) persent = 1;
				_bar.persent = persent;
				_text.text = value + "/" + _maxvalue;
				// Centring uses the container width. setWidth does not re-centre the text, so it
				// moves only on the next value or maxvalue assignment.
				_text.x = (width - _text.width) / 2;
				_text.y = (height - _text.height) / 2;
			}
		}
		
		public float maxvalue
		{
			get {
				return _maxvalue;
			}
			set {
				_maxvalue = value;
				// This is float division, so a zero maximum with a positive value gives infinity,
				// which the cap turns into a full bar.
				persent = _value / _maxvalue;
				if(persent > 1) persent = 1;
				_bar.persent = persent;
				_text.text = _value + "/" + _maxvalue;
				_text.x = (width - _text.width) / 2;
			}
		}
		
		public void setWidth(float val)
		{
			// The container and the bar are resized together so the fill spans the new width.
			width = val;
			_bar.width = val;
		}
    }
}
