/*
 * Ten-second countdown overlay shown before the game-over window. show resets the count to 10 and
 * adds the overlay to the GUI root. It also pauses music, loops a heartbeat sound, stops the
 * battle and makes every troop unclickable. update(delta) adds up milliseconds. On each full
 * second it decrements the counter and restores the background to its default alpha, and in
 * between it fades the background linearly. At zero it calls hide, which reverses show's sound,
 * music, gamestop and clickability changes. It then stops the battle again, opens GameOverWindow
 * and hides BattleBag.
 */
namespace AssemblyCSharp
{
  using UnityEngine;
  using UnityEngine.UI;

  public class GameOverBag : BaseGUiContainer
  {
    public bool hidden;

    private static GameOverBag _instance;

    private ImageSprite _bg;

    private TextField _counter;

    private Material _mat;

    private Color _defColor;

    /// <summary>
    /// Fade timer in ms. Alpha is _alfa / 1000, so 1000 is opaque and 0 is transparent.
    /// </summary>
    private float _alfa = 1000f;

    private int _count;

    /// <summary>
    /// Milliseconds accumulated toward the next tick of the counter.
    /// </summary>
    private int _second;

    public GameOverBag()
    : base(string.Empty)
    {
      this._count = 10;
      this.width = 1920.0F;
      this.height = GameDataCeeper.default_height;
      this._bg = ImageSpriteStack.getImageSprite("gow");
      this._bg.width = 1920.0F;
      this._bg.height = Mainn.CUR_HEIGHT;
      this.addChild(this._bg, false);
      this._counter = TextFieldStack.getTextField();
      this._counter.size = 100;
      this._counter.fontStyle = FontStyle.Bold;
      this._counter.text = "10";
      this._counter.color = new Color(255.0F, 0.0F, 0.0F);
      this._counter.x = (this.width - this._counter.width) * 0.5F;
      this._counter.y = (this.height - this._counter.height) * 0.5F;
      this.addChild(this._counter, false);
      // Own copy of the material, so alpha changes reach only this background. _defColor keeps the
      // original color for resets.
      this._mat = new Material(this._bg.image.material);
      this._defColor = this._mat.color;
      hidden = true;
    }

    public static GameOverBag shared
    {
      get
      {
        if (_instance == null)
        {
          _instance = new GameOverBag();
        }

        return _instance;
      }
    }

    public void update(int delta)
    {
      if (!hidden)
      {
        this._second += delta;
        if (this._second >= 1000)
        {
          // Subtracting instead of zeroing keeps the overshoot. A total of 1016 leaves 16 for the
          // next second, so ticks stay in step with real time.
          this._second -= 1000;
          this._alfa = 1000f;
          this._mat.color = new Color(this._defColor.r, this._defColor.g, this._defColor.b, this._defColor.a);
          this._bg.image.material = this._mat;
          this._count--;
          this._counter.text = string.Empty + this._count;
          this._counter.x = (this.width - this._counter.width) * 0.5F;
          this._counter.y = (this.height - this._counter.height) * 0.5F;
          if (this._count <= 0)
          {
            this.hide();
            // hide just cleared gamestop, so it is set again here before the game-over window
            // opens.
            Battle.shared.gamestop = true;
            GameOverWindow.shared.open();
            BattleBag.shared.hide();
          }
        }
        else
        {
          // With 16 ms frames the alpha goes 1.0, 0.984, 0.968 and so on, clamped at 0 until the
          // next second resets it.
          this._alfa -= delta;
          if (this._alfa < 0f)
          {
            this._alfa = 0f;
          }

          this._mat.color = new Color(this._defColor.r, this._defColor.g, this._defColor.b, this._alfa / 1000f);
          this._bg.image.material = this._mat;
        }
      }
    }

    public void show()
    {
      this._count = 10;
      this._counter.text = string.Empty + this._count;
      this._second = 0;
      this._alfa = 1000f;
      this.hidden = false;
      this.width = this._bg.width;
      this.height = this._bg.height;
      this._counter.x = (this.width - this._counter.width) * 0.5F;
      this._counter.y = (this.height - this._counter.height) * 0.5F;
      if (!GUIManager.root.haveChild(this))
        GUIManager.root.addChild(this, false);
      // BattleBag and its closer are shown only when a session number above 0 is set.
      if (GameDataCeeper.session > 0)
      {
        BattleBag.shared.show();
        BattleBag.shared.showCloser();
      }

      MusicManager.pause();
      SoundManager.playSound("heartbeat_loop");
      Battle.shared.gamestop = true;
      for (int n = 0; n < Battle.shared.troops.Count; n++)
      {
        Battle.shared.troops[n].clicable = false;
      }
    }

    public void hide()
    {
      SoundManager.stopSound("heartbeat_loop");
      MusicManager.unpause();
      this._count = 10;
      this._counter.text = string.Empty + this._count;
      this.hidden = true;
      GUIManager.root.removeChild(this);
      Battle.shared.gamestop = false;
      for (int n = 0; n < Battle.shared.troops.Count; n++)
      {
        Battle.shared.troops[n].clicable = true;
      }
    }

    public void onFullScreen()
    {
    }

    public void onNormalScreen()
    {
    }
  }
}
