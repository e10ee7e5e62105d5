/*
 * Singleton corner label that shows a version string 3 pixels in from the bottom-right of the
 * current screen size. Its x and y are set only in the constructor, show and updatePos, so a later
 * change in screen size needs updatePos again. show sets the text, resizes the container to the
 * text, repositions it and adds it to the GUI root.
 */
namespace AssemblyCSharp
{
  using UnityEngine;

  public class GameInfo : BaseGUiContainer
  {
    private static GameInfo _instance;

    private TextField _version;

    private TextField _session;

    private TextField _referrer;

    private const int _margin = 3;

    private GameInfo()
    : base(string.Empty)
    {
      this._version = TextFieldStack.getTextField();
      this._version.text = "v";
      this._version.color = TextField.WHITE;
      this._version.size = 12;
      this._version.x = 0.0F;
      this._version.y = 0.0F;
      this.addChild(this._version, false);
      this.name = "GameInfo";
      this.width = this._version.width;
      this.height = this._version.height;
      this.name = "GameInfo";
      this.width = this._version.width;
      this.height = this._version.height;
      // Right and bottom edges sit _margin from the screen edge. For example, a width of 1920 and
      // a label 40 wide give x = 1920 - 3 - 40 = 1877.
      this.x = (GameDataCeeper.current_width - _margin - this.width);
      this.y = (GameDataCeeper.current_height - _margin - this.height);
    }

    public static GameInfo shared
    {
      get
      {
        if (_instance == null)
        {
          _instance = new GameInfo();
        }

        return _instance;
      }
    }

    public void updateSession(int session)
    {
    }

    public void updatePos()
    {
      this.x = (GameDataCeeper.current_width - _margin - this.width);
      this.y = (GameDataCeeper.current_height - _margin - this.height);
    }

    public void show()
    {
      // Produces "v1.14". The size is copied after the text changes, so updatePos uses the new
      // text width.
      this._version.text = "v" + 1.14f.ToString("0.00");
      this.width = this._version.width;
      this.height = this._version.height;
      this.updatePos();
      this.visible = true;
      GUIManager.root.addChild(this, false);
    }

    public void hide()
    {
    }
  }
}
