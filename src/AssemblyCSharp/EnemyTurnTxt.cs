/*
 * Shows a centered "wait for your turn" label that removes itself after 4000 ms. The text is a
 * localized string from Strings.getString. The constructor stores the newest instance in shared
 * and attaches it to the GUI root. Each update counts elapsed down by Mainn.delta and fades the
 * label during its last 1500 ms. All instances share one static material, so a new label resets
 * the alpha of every live label to 1.
 */
namespace AssemblyCSharp
{
  using UnityEngine;
  using UnityEngine.UI;

  public class EnemyTurnTxt : TextField
  {
    private static Material mat;

    public int elapsed;

    public static EnemyTurnTxt shared;



    public EnemyTurnTxt()
    {
      shared = this;
      this.size = 72;
      this.width = 268.0F;
      this.height = 28.0F;
      this.text = Strings.getString("ДОЖДИСЬ СВОЕГО ХОДА");
      this.x = ((float)1920 - this.width) * 0.5F;
      this.y = ((float)Mainn.CUR_HEIGHT - this.height) * 0.5F;
      // Milliseconds until removal. Fading starts once this drops below 1500, at about one unit of
      // alpha per 1000 ms of delta.
      this.elapsed = 4000;
      if (EnemyTurnTxt.mat == null)
        EnemyTurnTxt.mat = new Material(this.uitext.material);
      this.uitext.material = EnemyTurnTxt.mat;
      Color c = EnemyTurnTxt.mat.color;
      c.a = 1.0F;
      EnemyTurnTxt.mat.color = c;
      GUIManager.root.addChild(this, false);
    }

    public override void update()
    {
      base.update();
      if (this.elapsed > 0)
      {
        this.elapsed -= Mainn.delta;
        if (this.elapsed <= 0)
        {
          shared = null;
          this.destroy();
        }
        else if (this.elapsed < 1500)
        {
          Color c = EnemyTurnTxt.mat.color;
          c.a -= Mainn.delta * 0.001F;
          EnemyTurnTxt.mat.color = c;
        }
      }
    }

    public override void initObject()
    {
      this.gameobject = Mainn.shared.addGameObject("ui/enemyturn");
      this.uitext = this.gameobject.GetComponent(typeof(Text)) as Text;
    }
  }
}
