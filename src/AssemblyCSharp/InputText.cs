/*
 * Makes a TextField backed by an InputField prefab. The text getter reads straight from the
 * InputField, so it returns what the user typed. The setter writes into the InputField and grows
 * the height to fit the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class InputText: TextField
	{
		public InputField input;
		public InputText():base()
		{

		}

		override public void initObject()
		{
			gameobject = Mainn.shared.addGameObject("ui/uiinput");
            uitext = (gameobject.GetComponentInChildren (typeof(Text))) as Text;
            input = (gameobject.GetComponent (typeof(InputField))) as InputField;
			gameobject.transform.localPosition = new Vector3 (0, 0, 0);
		}

		override public string text
		{
			get{
				return input.text;
			}
			set
			{
				// The comparison uses the last value set in code, not the live input text, so
				// after the user edits, setting that same earlier value again is skipped.
				if(value == _text)
					return;
				this._text = value;
				input.text = _text;
				// Adds 16 of padding to the text's preferred height; a preferred height of 20
				// gives 36.
				height = uitext.preferredHeight + 16;
				updateScreenRect();
			}
		}
	
		override public float width
		{
			get
			{
				return this._width;
			}
			set
			{
				this._width = value;
				this._rect.width = value;
				updateScreenRect();
                ((RectTransform)this.gameobject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rect.width);
			}
		}

		override public float height
		{
			get
			{
				return this._height;
			}
			set
			{
				this._height = value;
				this._rect.height = value;

				((RectTransform)this.gameobject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _rect.height);
				updateScreenRect();
			}
		}
	}
}
