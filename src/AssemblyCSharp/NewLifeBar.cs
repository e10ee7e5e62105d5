/*
 * Health bar drawn as a background pane plus one tiled cell sprite whose width follows life. Each
 * cell stands for cellVolume (20) health points, with dividers between cells. The health
 * constructor doubles cell width, height and divider to 16, 8 and 4. setMaxLife sizes the
 * background and the container for the maximum and then calls updateCells. updateCells picks a
 * color frame from the life ratio and sets the bar width. setCells is the entry point for a new
 * life value.
 */
namespace AssemblyCSharp
{
  using System;
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.UI;

  public class NewLifeBar : BaseGUiContainer
  {
    public int life;

    protected int _maxLife;

    protected float _total_width;

    protected ImagePane _bg;

    protected ImageSprite _bar;

    protected int cellVolume = 20;

    protected float cellWidth = 8;

    protected float cellHeight = 4;

    protected float cellDivider = 2;

    protected string cell_sprite;

    protected List<ImageSprite> _barCells = new List<ImageSprite>();

    public NewLifeBar()
    : base(string.Empty)
    {
    }

    public NewLifeBar(int health)
    : base(string.Empty)
    {
      this.cellWidth *= 2;
      this.cellHeight *= 2;
      this.cellDivider *= 2;
      this.life = health;
      this._maxLife = health;
      this._bg = new ImagePane();
      this._bg.init("life_bg");
      this._bg.x = 0.0F;
      this._bg.y = 0.0F;
      this.addChild(this._bg, false);
      this.cell_sprite = "cell";
      // Tiled, so a wider bar repeats the cell pattern instead of stretching one cell.
      this._bar = ImageSpriteStack.getImageSprite(this.cell_sprite + "_" + "0");
      this._bar.image.type = Image.Type.Tiled;
      this._bar.x = this.cellDivider;
      this._bar.y = this.cellDivider;
      this._bar.isStatic = true;
      this._bar.height = this.cellHeight;
      this.addChild(this._bar, false);
      this.setMaxLife(this._maxLife);
    }

    public void setBackground()
    {
    }

    public virtual void setMaxLife(int val)
    {
      this._maxLife = val;
      // Example with the doubled sizes: max 50 gives 2 full cells and 10 left over, so the part is
      // 8 wide and the background is 2*16 + 8 + 4*4 = 56. Max 40 takes the else branch: 4 +
      // 2*(16+4) = 44.
      int fullCells = Mathf.FloorToInt((float)this._maxLife / this.cellVolume);
      int restLife = this._maxLife - this.cellVolume * fullCells;
      if (restLife > 0)
      {
        float partWidth = restLife / (float)this.cellVolume * this.cellWidth;
        this._bg.width = (fullCells * this.cellWidth) + partWidth + ((fullCells + 2) * this.cellDivider);
      }
      else
      {
        this._bg.width = this.cellDivider + (fullCells * (this.cellWidth + this.cellDivider));
      }

      // One divider of border above and below: 8 + 2*4 = 16.
      this._bg.height = this.cellHeight + (this.cellDivider * 2);
      this.width = this._bg.width;
      this.height = this._bg.height;
      this._total_width = this._bg.width - this.cellDivider * 2;
      this.updateCells();
    }

    public virtual void updateCells()
    {
      int frame = 0;
      float ratio = this.life / (float)this._maxLife;
      // Frame 2 covers ratios in (0, 0.33] and frame 1 covers (0.33, 0.66]. Ratios above 0.66, and
      // any ratio not above 0, use frame 0.
      if (ratio > 0.0F && ratio <= 0.33F)
      {
        frame = 2;
      }
      else if (ratio > 0.33F && ratio <= 0.66F)
      {
        frame = 1;
      }
      else
      {
        frame = 0;
      }

      string spriteName = this.cell_sprite + "_" + frame;
      // Calls setSprite only when the frame name differs from the current sprite.
      if (this._bar.image.sprite == null || spriteName != this._bar.image.sprite.name)
      {
        this._bar.setSprite(spriteName);
      }

      // Example: life 30 gives 1 full cell plus 10, so the width is 1*(16+4) + 8 = 28. Life 40
      // gives 2*(16+4) - 4 = 36, because the trailing divider is dropped.
      int fullCells = Mathf.FloorToInt((float)this.life / this.cellVolume);
      int restLife = this.life - this.cellVolume * fullCells;
      float width;
      if (restLife > 0)
      {
        float partWidth = restLife / (float)this.cellVolume * this.cellWidth;
        width = (fullCells * (this.cellWidth + this.cellDivider)) + partWidth;
      }
      else
      {
        width = (fullCells * (this.cellWidth + this.cellDivider)) - this.cellDivider;
      }

      this._bar.width = width;
    }

    public void setCells(int health)
    {
      this.life = health;
      this.updateCells();
    }
  }
}
