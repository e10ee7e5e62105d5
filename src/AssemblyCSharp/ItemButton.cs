/*
 * A 124 by 124 button showing an item's icon, scaled to 100 and centered, with the item count in
 * the bottom-right corner. The textures stand for states: frame1 is normal, frame2 is hovered or
 * selected, frame3 is the pointer leaving a selected button, and frame4 is disabled. Disabling
 * also swaps the icon to the item's "_na" sprite. isOn records selection so that mouseOut and
 * deselect can pick the right texture.
 */
namespace AssemblyCSharp
{
  using UnityEngine;
  using UnityEngine.UI;

  public class ItemButton : CustomButton
  {
    private Item _item;

    public bool isOn;

    public ImageSprite icon;

    private TextField _count;

    public ItemButton()
    {
      this.isStatic = true;
      this.width = 124.0F;
      this.height = 124.0F;
      this.icon = ImageSpriteStack.getImageSprite();
      this.icon.visible = false;
      this.addChild(this.icon, false);
      this._count = TextFieldStack.getTextField();
      this._count.text = "0";
      this._count.size = 16;
      this._count.fontStyle = FontStyle.Bold;
      this._count.x = this.width - this._count.width - 5.0F;
      this._count.y = this.height - this._count.height - 5.0F;
      this.addChild(this._count, false);
    }

    public Item item
    {
      get
      {
        return this._item;
      }

      // Updates the icon and the count label. A count of 1 or less shows no text. The label is
      // re-anchored after the text changes because its width follows the text.
      set
      {
        this._item = value;
        this.icon.setSprite(this.item.icon);
        this.icon.setToSize(100);
        this.icon.x = (this.width - this.icon.width) * 0.5F;
        this.icon.y = (this.height - this.icon.height) * 0.5F;
        this.icon.visible = true;
        if (this._item.count > 1)
        {
          this._count.text = "x" + this._item.count;
        }
        else
        {
          this._count.text = string.Empty;
        }

        this._count.x = this.width - this._count.width - 5.0F;
        this._count.y = this.height - this._count.height - 5.0F;
      }
    }

    public override bool enable
    {
      get
      {
        return this.mouseEnabled;
      }

      // Acts only on a real change, so assigning the same value leaves the textures alone. It
      // reads item.icon, so an item must be assigned before toggling.
      set
      {
        if (this.mouseEnabled != value)
        {
          this.mouseEnabled = value;
          if (value)
          {
            this.setTexture(this.frame1);
            this.icon.setSprite(this.item.icon);
          }
          else
          {
            this.setTexture(this.frame4);
            this.icon.setSprite(this.item.icon + "_na");
          }
        }
      }
    }

    public void select()
    {
      this.isOn = true;
      this.setTexture(this.frame2);
    }

    public void deselect()
    {
      this.isOn = false;
      if (this.enable)
      {
        this.setTexture(this.frame1);
      }
      else
      {
        this.setTexture(this.frame4);
      }
    }

    /// <summary>
    /// Uses frame2 whatever isOn or enable hold.
    /// </summary>
    protected override void mouseOver()
    {
      this.setTexture(this.frame2);
    }

    protected override void mouseOut()
    {
      if (this.isOn)
      {
        this.setTexture(this.frame3);
      }
      else
      {
        this.setTexture(this.frame1);
      }
    }
  }
}
