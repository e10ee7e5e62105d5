/*
 * Singleton one-line text input, centered on screen, placed on the top GUI layer by showChat and
 * removed by hideChat. While visible, update watches for Return being released. The first release
 * sends the text and hides the chat, and _enterpressed blocks repeats until a frame without a
 * release. sendMessage logs the text and runs it through useCheat. It then sends the text to the
 * lobby through Mainn.net with the player's id. useCheat maps "orel "-prefixed commands to changes
 * in battle state, player data, the tutorial or achievements.
 */
namespace AssemblyCSharp
{
  using System;
  using UnityEngine;
  using UnityEngine.UI;

  public class LobbyChat : BaseGUiContainer
  {
    private static LobbyChat _instance;

    private bool _enterpressed;

    /// <summary>
    /// Guards showChat so the container is not added to the top layer twice.
    /// </summary>
    private bool _chatShowed;

    private bool _firstupdate;

    private InputText _chat_field;

    private LobbyChat()
    : base(string.Empty)
    {
      this.mouseEnabled = true;
      this.visible = false;
      this._chatShowed = false;
      this._chat_field = new InputText();
      this._chat_field.mouseEnabled = true;
      this._chat_field.color = UnityEngine.Color.white;
      this._chat_field.height = 32.0F;
      this._chat_field.width = 200.0F;
      this._chat_field.x = 0.0F;
      this._chat_field.y = 0.0F;
      this._chat_field.input.name = "chat_field_uiinput";
      this._chat_field.name = "chat_field";
      this._chat_field.text = string.Empty;
      this.addChild(this._chat_field, false);
      this.width = this._chat_field.width;
      this.height = this._chat_field.height;
      this.x = (1920.0F - this.width) * 0.5F;
      this.y = (GameDataCeeper.default_height - this.height) * 0.5F;
      this.name = "chat";
      // Clicking anywhere on the container focuses the input field, if it is active.
      this.onClick += this.onChatClick;
    }

    public static LobbyChat shared
    {
      get
      {
        if (_instance == null)
        {
          _instance = new LobbyChat();
        }

        return _instance;
      }
    }

    public void onChatClick(object sender)
    {
      if (this._chat_field.input.isActiveAndEnabled)
      {
        this._chat_field.input.Select();
      }
    }

    public override void update()
    {
      if (this.visible)
      {
        if (Input.GetKeyUp(KeyCode.Return))
        {
          if (!this._enterpressed)
          {
            this._enterpressed = true;
            this.sendMessage();
            this.hideChat();
          }
        }
        else
        {
          this._enterpressed = false;
        }

        // Children update only while the chat is visible.
        base.update();
        if (this._firstupdate)
        {
          this._firstupdate = false;
        }
      }
    }

    public void showChat()
    {
      if (this._chatShowed)
      {
        return;
      }

      Loger.shared.addString("GAME: chat try to be showed");
      this._firstupdate = true;
      this._enterpressed = false;
      this.visible = true;
      this._chatShowed = true;
      GUIManager.topLayer.addChild(this, false);
    }

    public void useCheat(string cheat)
    {
      {
        string finalcheat = string.Empty;
        // Text without "orel " leaves finalcheat empty and falls to default. Replace removes every
        // occurrence, so "orel win" becomes "win", but "x orel win" becomes "x win" and matches
        // nothing.
        if (cheat.Contains("orel "))
          finalcheat = cheat.Replace("orel ", string.Empty);
        switch (finalcheat)
        
        {
          case "lose":
            Battle.shared.gameOver();
            break;
          case "win":
            Battle.shared.levelComplete();
            break;
          case "kill2":
            // Indexes troops 0 and 1 directly, so this needs at least two troops; "kill" needs
            // one.
            Battle.shared.troops[0].health = 0;
            Battle.shared.troops[1].health = 0;
            break;
          case "kill":
            Battle.shared.troops[0].health = 0;
            break;
          case "tutor":
            Tutorial.shared.resetTutor();
            break;
          case "undo":
            Battle.shared.undo();
            break;
          case "ekill":
            // Walks back from the last slot past null entries. For [a, b, null] it stops at 1 and
            // zeroes b's health. An empty or all-null list leaves -1 and changes nothing.
            int index = Battle.shared.enemies.Count - 1;
            for (; index > -1 && Battle.shared.enemies[index] == null; index--)
            {
            }
            
            if (index > -1 && Battle.shared.enemies[index] != null)
            {
              Battle.shared.enemies[index].health = 0;
            }
            
            break;
          case "gold":
            GameDataCeeper.goldCount += 1000;
            break;
          case "heal":
            for (int a = 0; a < Battle.shared.troops.Count; a++)
            {
              Battle.shared.troops[a].health = Battle.shared.troops[a].max_health;
            }
            
            break;
          case "stars":
            GameDataCeeper.you.stars += 10;
            GameDataCeeper.you.starsTotal += 10;
            break;
          case "bag":
            GameDataCeeper.you.bag.slots = 5;
            // One Item instance is re-initialized for each of the four types and added six times,
            // one unit per call.
            Item item = new Item();
            item.init(Item.Types.undo, "undo", "undo", 5, 0, 0, 0);
            for (int i = 0; i < 6; i++)
            {
              GameDataCeeper.you.inventory.addItem(item, 1);
            }
            
            item.init(Item.Types.refresh, "refresh", "refresh", 5, 0, 0, 0);
            for (int j = 0; j < 6; j++)
            {
              GameDataCeeper.you.inventory.addItem(item, 1);
            }
            
            item.init(Item.Types.restart, "restart", "restart", 5, 0, 0, 0);
            for (int k = 0; k < 6; k++)
            {
              GameDataCeeper.you.inventory.addItem(item, 1);
            }
            
            item.init(Item.Types.resurrection, "resurrection", "resurrection", 5, 0, 0, 0);
            for (int l = 0; l < 6; l++)
            {
              GameDataCeeper.you.inventory.addItem(item, 1);
            }
            
            break;
          case "auto":
            GameDataCeeper.automove = !GameDataCeeper.automove;
            break;
          case "mifril":
            GameDataCeeper.you.mifril += 10000;
            // Refreshes PartyWindow so it reflects the new mifril total.
            PartyWindow.shared.updateState();
            break;
          case "achievements":
            SteamAchievements.shared.resetAllAchievements();
            break;
          default:
            break;
        }
      }
    }

    public void sendMessage()
    {
      Loger.shared.addString("GAME: chat try to send message");
      // Empty text sends nothing. Non-empty text goes to useCheat and is then sent to the lobby,
      // cheat or not.
      if (this._chat_field.text.Length > 0)
      {
        Loger.shared.addString("GAME: chat message = " + this._chat_field.text);
        this.useCheat(this._chat_field.text);
        Mainn.net.sendLobbyMessage(this._chat_field.text, GameDataCeeper.you.id);
      }
    }

    public void hideChat()
    {
      Loger.shared.addString("GAME: chat try to hide itself");
      // Cleared so the next showChat starts with an empty field.
      this._chat_field.text = string.Empty;
      this.visible = false;
      this._chatShowed = false;
      GUIManager.topLayer.removeChild(this);
    }
  }
}
