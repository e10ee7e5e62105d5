/*
 * Singleton stats panel for a unit, built from three parts: a portrait (TroopButton), a health and
 * attack box with the unit name, and a description box. init fills the texts. The Unit overload
 * also picks the portrait and attaches the upgrade hint to the description background for troops.
 * Both overloads end in setStatsPos, which lays the parts out left to right from x 310, anchored
 * to the current screen height. show and hide add or remove the panel from the GUI root. They also
 * adjust tutorial message positions and bubble visibility.
 */
namespace AssemblyCSharp
{
  using System;
  using UnityEngine;
  using UnityEngine.UI;

  public class StatBar : BaseGUiContainer
  {
    private static StatBar _instance;

    private ImageSprite _h_bg;

    private ImageSprite _a_bg;

    private ImageSprite _s_bg;

    private RewardPic _d_bg;

    private ImageSprite _d_pic;

    private UpgradeHint _hint;

    private TextField _health;

    private TextField _attack;

    private TextField _hname;

    private TextField _description;

    private TroopButton _descrImage;

    public BaseGUiContainer _h_Container;

    public BaseGUiContainer _d_Container;

    /// <summary>
    /// Stores setVisibleDescription's choice, so init(Unit) re-shows the description box only when
    /// it is allowed.
    /// </summary>
    private bool _showDescription = true;

    public StatBar()
    : base(string.Empty)
    {
      this._h_Container = new BaseGUiContainer(string.Empty);
      this._h_bg = ImageSpriteStack.getImageSprite("stat_bg");
      this._h_bg.mouseEnabled = true;
      this._h_bg.x = 0.0F;
      this._h_bg.y = 0.0F;
      this._h_bg.image.type = Image.Type.Sliced;
      this._h_bg.width = 430.0F;
      this._h_bg.height = 170.0F;
      this._h_Container.addChild(this._h_bg, false);
      // Attached to the description background only for troops, in init(Unit).
      this._hint = new UpgradeHint(Strings.getString("Чтобы применить способность, переместите героя с задней клетки вперед!"));
      this._health = TextFieldStack.getTextField();
      this._health.text = string.Empty;
      this._health.color = TextField.WHITE;
      this._health.size = 46;
      this._health.x = 106.0F;
      this._health.y = 100.0F;
      this._h_Container.addChild(this._health, false);
      this._attack = TextFieldStack.getTextField();
      this._attack.text = string.Empty;
      this._attack.color = TextField.WHITE;
      this._attack.size = 46;
      this._attack.x = 330.0F;
      this._attack.y = 100.0F;
      this._h_Container.addChild(this._attack, false);
      this._hname = TextFieldStack.getTextField();
      this._hname.text = string.Empty;
      this._hname.color = TextField.WHITE;
      this._hname.size = 46;
      this._hname.x = 0.0F;
      this._hname.y = 16.0F;
      this._h_Container.addChild(this._hname, false);
      this._h_Container.width = this._h_bg.width;
      this._h_Container.height = this._h_bg.height;
      this._h_Container.x = 400.0F;
      this._h_Container.y = 18.0F;
      this.addChild(this._h_Container, false);
      // Display only, with mouse input turned off.
      this._descrImage = new TroopButton(0);
      this._descrImage.enable = true;
      this._descrImage.mouseEnabled = false;
      this._descrImage.x = 0.0F;
      this._descrImage.y = 0.0F;
      this.addChild(this._descrImage, false);
      this._d_Container = new BaseGUiContainer(string.Empty);
      this._d_bg = new RewardPic();
      this._d_bg.setSprite("descr1_bg");
      this._d_bg.image.type = Image.Type.Sliced;
      this._d_bg.width = 615.0F;
      this._d_bg.height = 170.0F;
      this._d_bg.mouseEnabled = true;
      this._d_bg.x = 0.0F;
      this._d_bg.y = 0.0F;
      this._d_Container.addChild(this._d_bg, false);
      this._d_Container.width = this._d_bg.width;
      this._d_Container.height = this._d_bg.height;
      this._description = TextFieldStack.getTextField();
      this._description.text = string.Empty;
      this._description.color = TextField.WHITE;
      this._description.size = 31;
      this._description.x = 137.0F;
      this._description.y = 5.0F;
      this._description.multiline = true;
      this._description.width = 460.0F;
      this._description.uitext.alignment = TextAnchor.MiddleLeft;
      this._d_Container.addChild(this._description, false);
      this.addChild(this._d_Container, false);
      this.y = 0.0F;
    }

    public static StatBar shared
    {
      get
      {
        if (_instance == null)
        {
          _instance = new StatBar();
        }

        return _instance;
      }
    }

    /// <summary>
    /// Sets only the two numbers; the name, description and portrait keep their previous values.
    /// speed is read only to set an enemy flag, which is true for any value above -1.
    /// </summary>
    public void init(int health, int attack, int speed = -1)
    {
      this._health.text = health.ToString();
      this._attack.text = attack.ToString();
      bool enemy = false;
      if (speed > -1)
      {
        enemy = true;
      }

      this.setStatsPos(enemy);
    }

    public void init(Unit unit)
    {
      this._health.text = unit.health.ToString();
      this._attack.text = unit.a_points.ToString();
      this._hname.text = unit.name;
      if (this._showDescription)
      {
        this._d_Container.visible = true;
      }

      // Substitutes magicPoint for "%mp"; "Heals %mp" with 3 becomes "Heals 3".
      string message = unit.description.Replace("%mp", unit.magicPoint.ToString());
      this._description.text = message;
      this._description.uitext.alignment = TextAnchor.MiddleLeft;
      bool enemy = false;
      this._descrImage.x = -this._descrImage.width * this._descrImage.scale - 2;
      this._descrImage.y = (this._d_bg.height - this._descrImage.height * this._descrImage.scale) * 0.5F;
      // Exact type checks. A subclass of Enemy or Troop matches neither branch, so enemy stays
      // false and the previous hint remains.
      if (unit.GetType() == typeof(Enemy))
      {
        this._d_bg.hint = null;
        enemy = true;
      }

      if (unit.GetType() == typeof(Troop))
      {
        this._d_bg.hint = this._hint;
        enemy = false;
      }

      this._descrImage.setSprite(!enemy, unit.type);
      this.setStatsPos(enemy);
    }

    private void setStatsPos(bool enemy = false)
    {
      // Centers the description vertically in the 170-high background.
      this._description.y = (this._d_bg.height - this._description.height) * 0.5F;
      this._hname.x = (this._h_Container.width - this._hname.width) * 0.5F;
      float width = (this._descrImage.width * this._descrImage.scale) + this._d_Container.width + this._h_Container.width;
      this._descrImage.x = 310;
      this._descrImage.y = GameDataCeeper.current_height - 216.0F;
      // Example with a portrait 200 wide at scale 1: the health box sits at x 310 + 200 + 5 = 515
      // and the description at 515 + 430 + 5 = 950.
      this._h_Container.x = this._descrImage.x + this._descrImage.width * this._descrImage.scale + 5;
      this._h_Container.y = GameDataCeeper.current_height - 204.0F;
      this._d_Container.x = this._h_Container.x + this._h_Container.width + 5;
      this._d_Container.y = this._h_Container.y;
    }

    public void show()
    {
      this.visible = true;
      GUIManager.root.addChild(this, false);
      if (this._h_Container.visible && Tutorial.shared.enable)
      {
        Tutorial.shared.message1.hide();
        // message1 is hidden, but its y and height still place message2: 20 px below it, or at
        // MESSAGE2_Y, whichever is lower.
        if (Tutorial.shared.message1.y + Tutorial.shared.message1.height + 20 > Tutorial.MESSAGE2_Y)
        {
          Tutorial.shared.message2.y = Tutorial.shared.message1.y + Tutorial.shared.message1.height + 20;
        }
        else
        {
          Tutorial.shared.message2.y = Tutorial.MESSAGE2_Y;
        }
      }
    }

    /// <summary>
    /// The portrait is hidden together with the health box.
    /// </summary>
    public void setVisibleHealth(bool visible)
    {
      this._h_Container.visible = visible;
      this._descrImage.visible = visible;
    }

    /// <summary>
    /// The layout depends on current_height, so both screen modes recompute it.
    /// </summary>
    public void onFullScreen()
    {
      this.setStatsPos(false);
    }

    public void onNormalScreen()
    {
      this.setStatsPos(false);
    }

    public void setVisibleDescription(bool visible)
    {
      this._d_Container.visible = visible;
      this._showDescription = visible;
    }

    public void hide()
    {
      this.visible = false;
      GUIManager.root.removeChild(this);
      // Hides the tutorial bubble unless its type is snape, mind, blesssed or cursed.
      if (Tutorial.shared.enable && Tutorial.shared.bubble != null && Tutorial.shared.bubble.visible && Tutorial.shared.bubble.btype != TextBubble.Buble.snape && Tutorial.shared.bubble.btype != TextBubble.Buble.mind && Tutorial.shared.bubble.btype != TextBubble.Buble.blesssed && Tutorial.shared.bubble.btype != TextBubble.Buble.cursed)
      {
        Tutorial.shared.bubble.visible = false;
      }
    }
  }
}
