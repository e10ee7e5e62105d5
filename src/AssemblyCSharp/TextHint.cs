/*
 * A hint box made of a text field over a sliced background. setText sets the text, sizes the
 * background to the text plus 30 by 5 of padding and copies that size to the hint. The width
 * property, which hides the base one, resizes the text (25 narrower), the background and the hit
 * rect together, then refreshes the screen rect.
 */
namespace AssemblyCSharp
{
  using System;
  using UnityEngine;
  using UnityEngine.UI;

  public class TextHint : BaseHint
  {
    protected TextField _text;

    protected ImageSprite _bg;

    public TextHint(string text)
    {
      this._bg = ImageSpriteStack.getImageSprite("hint1");
      this._bg.image.type = Image.Type.Sliced;
      this._bg.width = 220.0F;
      this._bg.height = height;
      this.addChild(this._bg, false);
      this._text = TextFieldStack.getTextField();
      this._text.width = 200.0F;
      this.addChild(this._text, false);
      this._text.x = 12.0F;
      this._text.y = 3.0F;
      this.setText(text);
    }

    public virtual void setText(string text)
    {
      this._text.text = text;
      // Example: text 200 wide gives a background of 230. The width setter then sets the text to
      // 230 - 25 = 205.
      this._bg.width = this._text.width + 30.0F;
      this._bg.height = this._text.height + 5.0F;
      this.width = this._bg.width;
      this.height = this._bg.height;
    }

    public new virtual float width
    {
      get
      {
        return this._width;
      }
      
      set
      {
        this._width = value;
        this._text.width = value - 25.0F;
        this._bg.width = value;
        this._rect.width = value;
        this.updateScreenRect();
      }
    }
  }
}
