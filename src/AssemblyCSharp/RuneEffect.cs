/*
 * Singleton full-screen rune animation run in four timed phases. init sets the icon, start
 * position and type and arms the moving phase. show computes the screen center and per-millisecond
 * steps and adds the overlay. update(delta) first moves the black rune to the center over 833 ms.
 * It then brightens the rune over 1250 ms and fades in a white background over 1250 ms. Next it
 * calls Battle.onRuneEffectOff with the type and fades the background out over 1250 ms. Finally it
 * hides the overlay and clears runeOn.
 */
namespace AssemblyCSharp
{
  using System;
  using UnityEngine;
  using UnityEngine.UI;

  public class RuneEffect : BaseGUiContainer
  {
    private static RuneEffect _instance;

    private const int HALF = 2500;

    /// <summary>
    /// Phases compute level = 2*(SEC - time)/HALF. HALF is 2*SEC, so level runs from 0 at the start
    /// of a phase to 1 at its end; a time of 625 gives 0.5.
    /// </summary>
    private const int SEC = 1250;

    private ImageSprite _bg;

    private ImageSprite _rune;

    private Vector2 _cPos;

    private Vector2 _dPos;

    private int _time = 250;

    private bool _shining;

    private bool _moving = true;

    private bool _lighting;

    private bool _fading;

    public bool shown;

    private float _xStep;

    private float _yStep;

    private Item.Types _type;

    public bool runeOn;

    private Vector3 _pos;

    public RuneEffect()
    : base(string.Empty)
    {
      this._bg = ImageSpriteStack.getImageSprite("white");
      this._bg.image.type = Image.Type.Sliced;
      this._bg.width = 1920.0F;
      this._bg.height = Mainn.CUR_HEIGHT;
      this.addChild(this._bg, false);
      // The background starts fully transparent.
      this._bg.image.color = new Color(1f, 1f, 1f, 0f);
      this._rune = ImageSpriteStack.getImageSprite();
      this.addChild(this._rune, false);
      this.shown = false;
    }

    public static RuneEffect shared
    {
      get
      {
        if (_instance == null)
        {
          _instance = new RuneEffect();
        }

        return _instance;
      }
    }

    public void init(string icon, Item.Types type, Vector2 pos)
    {
      this._type = type;
      this._rune.setSprite(icon);
      this._rune.scale = 1.0F / Mainn.ratio;
      this._rune.x = pos.x;
      this._rune.y = pos.y;
      this._pos = (Vector3)pos;
      this._rune.image.color = new Color(0f, 0f, 0f);
      this._moving = true;
      this._shining = false;
      this._lighting = false;
    }

    public void show()
    {
      this.shown = true;
      this._bg.width = GameDataCeeper.current_width;
      this._bg.height = GameDataCeeper.current_height;
      this._cPos = new Vector2((GameDataCeeper.current_width - this._rune.width) * 0.5F, (GameDataCeeper.current_height - this._rune.height) * 0.5F);
      this._dPos = (Vector2)this._pos;
      this._time = 833;
      // Steps are pixels per millisecond. A distance of 833 px gives 1 px per ms, so a 16 ms frame
      // moves the rune 16 px.
      this._xStep = (this._cPos.x - this._dPos.x) / this._time;
      this._yStep = (this._cPos.y - this._dPos.y) / this._time;
      if (!GUIManager.root.haveChild(this))
      {
        GUIManager.root.addChild(this, false);
      }
    }

    public void hide()
    {
      this.shown = false;
      GUIManager.root.removeChild(this);
    }

    public void update(int delta)
    {
        if (this._time > 0)
        {
          this._time -= delta;
          if (this._moving)
          {
            this._rune.x += this._xStep * delta;
            this._rune.y += this._yStep * delta;
            this._rune.image.color = new Color(0f, 0f, 0f);
          }

          if (this._shining)
          {
            float level = SEC - this._time;
            if (level < 0f)
            {
              level = 0f;
            }

            level = 2 * level / HALF;
            this._rune.image.color = new Color(level, level, level);
          }

          if (this._lighting)
          {
            float level = SEC - this._time;
            if (level < 0f)
            {
              level = 0f;
            }

            level = 2 * level / HALF;
            this._bg.image.color = new Color(1f, 1f, 1f, level);
          }

          if (this._fading)
          {
            float level = SEC - this._time;
            if (level < 0f)
            {
              level = 0f;
            }

            // Inverse of lighting: the alpha goes from 1 down to 0 over the phase.
            level = 1f - ((2 * level) / HALF);
            this._bg.image.color = new Color(1f, 1f, 1f, level);
          }
        }
        else
        {
          // The checks run in reverse phase order, so a flag set by one branch is not seen by an
          // earlier branch in the same call. Each call therefore advances at most one phase.
          if (this._fading)
          {
            this._fading = false;
            this.hide();
            this.runeOn = false;
          }

          if (this._lighting)
          {
            this._moving = false;
            this._shining = false;
            this._lighting = false;
            this._fading = true;
            this._time = SEC;
            Battle.shared.onRuneEffectOff(this._type);
          }

          if (this._shining)
          {
            this._moving = false;
            this._shining = false;
            this._lighting = true;
            this._time = SEC;
          }

          if (this._moving)
          {
            this._moving = false;
            this._lighting = false;
            this._shining = true;
            this._time = SEC;
          }
        }
    }
  }
}
