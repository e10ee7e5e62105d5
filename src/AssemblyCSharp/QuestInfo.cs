/*
 * Singleton quest button in the bottom-left corner with a 64 by 64 badge in its lower-right
 * corner. qnew shows the badge with the quest_n sprite, unless completion is already flagged.
 * qcomplete shows it with skill_get. Each setter sets the badge's visibility to its own value, so
 * the last one assigned wins. While the badge is visible, updateIndicator pulses its alpha on a
 * 2000 ms cycle driven by frame delta. Clicking the button opens QuestWindow. show removes and
 * re-adds the container to the GUI root, notifies the tutorial and enables the button.
 */
namespace AssemblyCSharp
{
  using UnityEngine;

  public class QuestInfo : BaseGUiContainer
  {
    private static QuestInfo _instance;

    private ImageSprite _info;

    private ImageButton _questBtn;

    private bool _new;

    private bool _complete;

    /// <summary>
    /// Milliseconds left in the current 2000 ms pulse.
    /// </summary>
    private int _time = 2000;

    private const int SEC = 1000;

    private Color _infoColor;

    private QuestInfo()
    : base(string.Empty)
    {
      this._questBtn = new ImageButton("quest_info", "qi_pic");
      this._questBtn.x = 0.0F;
      this._questBtn.y = 0.0F;
      this._questBtn.staticsize = true;
      this._questBtn.width = 163.0F;
      this._questBtn.height = 164.0F;
      this._questBtn.onClick += this.onBtn;
      this.addChild(this._questBtn, false);
      this._info = ImageSpriteStack.getImageSprite("quest_c");
      this._info.staticsize = true;
      this._info.width = 64.0F;
      this._info.height = 64.0F;
      this._info.x = this._questBtn.width - this._info.width;
      this._info.y = this._questBtn.height - this._info.height;
      this.addChild(this._info, false);
      // Both flags start false, which hides the badge.
      this.qnew = false;
      this.qcomplete = false;
      // Only the RGB is used later; updateIndicator computes the alpha itself.
      this._infoColor = new Color(this._info.image.color.r, this._info.image.color.g, this._info.image.color.b, this._info.image.color.a);
      width = this._questBtn.width;
      height = this._questBtn.height;
      this.x = 40.0F;
      this.y = GameDataCeeper.current_height - this.height - 40.0F;
      this.visible = false;
    }

    public bool qnew
    {
      get
      {
        return this._new;
      }

      set
      {
        this._new = value;
        if (this._new)
        {
          if (!this._complete)
          {
            this._info.setSprite("quest_n");
          }

          this._infoColor = new Color(this._info.image.color.r, this._info.image.color.g, this._info.image.color.b, 1f);
        }

        this._info.visible = value;
      }
    }

    public bool qcomplete
    {
      get
      {
        return this._complete;
      }
      
      set
      {
        this._complete = value;
        if (this._complete)
        {
          this._info.setSprite("skill_get");
          this._info.isStatic = true;
          this._info.width = 64.0F;
          this._info.height = 64.0F;
          // Relies on the container size, which the constructor sets to the button's 163 by 164.
          this._info.x = this.width - this._info.width;
          this._info.y = this.height - this._info.height;
          this._infoColor = new Color(this._info.image.color.r, this._info.image.color.g, this._info.image.color.b, 1f);
        }

        this._info.visible = value;
      }
    }

    public bool haveInfo
    {
      get{ return this._info.visible; }
    }

    private void onBtn(object sender)
    {
      QuestWindow.shared.open(true);
    }

    public static QuestInfo shared
    {
      get
      {
        if (_instance == null)
        {
          _instance = new QuestInfo();
        }

        return _instance;
      }
    }

    public bool enable
    {
      get
      {
        return this._questBtn.enable;
      }
      set
      {
        this._questBtn.enable = value;
      }
    }

    public void show()
    {
      if (GUIManager.root.haveChild(this))
      {
        GUIManager.root.removeChild(this);
      }

      GUIManager.root.addChild(this, false);
      this.visible = true;
      Tutorial.shared.questInfoShow();
      this.enable = true;
    }

    public void hide()
    {
      GUIManager.root.removeChild(this);
      this.visible = false;
    }

    public void updateIndicator(int delta)
    {
      if (this._info.visible)
      {
        // From 2000, (time - 1000) / 1000 takes alpha from 1 down to 0 at 1000 ms. Then 1 -
        // time/1000 brings it back up, so 1500 gives 0.5 and 400 gives 0.6.
        this._time = this._time - delta;
        if (this._time <= 0)
        {
          // Adding keeps the overshoot, so -16 becomes 1984.
          this._time += 2000;
          float alpha = 1f;
          this._info.image.color = new Color(this._infoColor.r, this._infoColor.g, this._infoColor.b, alpha);
        }
        else if (this._time <= SEC)
        {
          float alpha = 1f - (this._time / (float)SEC);
          this._info.image.color = new Color(this._infoColor.r, this._infoColor.g, this._infoColor.b, alpha);
        }
        else if (this._time > SEC)
        {
          float alpha = (this._time - SEC) / (float)SEC;
          this._info.image.color = new Color(this._infoColor.r, this._infoColor.g, this._infoColor.b, alpha);
        }
      }
    }
  }
}
