/*
 * Asks the player, after a run ends, whether to continue in survival mode, using two large buttons
 * on a 1300 by 715 panel. Yes starts an endless battle through Battle.shared and closes. No counts
 * a new session, triggers session-based bonuses, quests and promos, sends the data over the
 * network and reloads the first map.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace AssemblyCSharp
{
	public class EndlessGameWindow : BaseWindow
	{
		private static EndlessGameWindow _instance;

		public EndlessGameWindow ()
		{
			ImageSprite bg = ImageSpriteStack.getImageSprite ("endless_bg");
			bg.image.type = Image.Type.Sliced;
			bg.width = 1300f;
			bg.height = 715f;
			bg.x = 0;
			bg.y = 0;
			addChild(bg);

			this.width = bg.width;
			this.height = bg.height;

			HoveringTextButton startBtn = new HoveringTextButton (Strings.getString ("Да"), "start_btn");
			startBtn.onClick += onOk;
			startBtn.image.type = Image.Type.Sliced;
			startBtn.width = 390f;
			startBtn.height = 195f;
			startBtn.label.size = 64;
			// Each button is centred on a quarter mark: with width 1300 the 390-wide yes button
			// lands at 325 - 195 = 130, and the no button at 975 - 195 = 780.
			startBtn.x = (int)(width/4f - startBtn.width/2);
			startBtn.y = 421f;
			startBtn.label.x = (int)((startBtn.width - startBtn.label.width)/2);
			startBtn.label.y = (int)((startBtn.height - startBtn.label.height)/2);
			addChild(startBtn);

			HoveringTextButton quitBtn = new HoveringTextButton (Strings.getString ("Нет"), "start_btn");
			quitBtn.onClick += onCancel;
			quitBtn.image.type = Image.Type.Sliced;
			quitBtn.width = 390f;
			quitBtn.height = 195f;
			quitBtn.x = (int)(width/2 + width/4 - startBtn.width/2);
			quitBtn.y = startBtn.y;
			quitBtn.label.size = 64;
			quitBtn.label.x = (int)((quitBtn.width - quitBtn.label.width)/2);
			quitBtn.label.y = (int)((quitBtn.height - quitBtn.label.height)/2);
			addChild(quitBtn);

			TextField text = TextFieldStack.getTextField ();
			text.width = 1150;
			text.multiline = true;
			text.uitext.alignment = TextAnchor.UpperCenter;
			text.font = TextField.htButtonFont;
			text.size = 64;
			text.text = Strings.getString ("Продолжить игру в режиме выживания?");
			text.x = (int)((width - text.width)/2);
			text.y = 130;
			text.height = 400;

			addChild (text);

			// The close cross is hidden and disabled, so the player leaves through one of the two
			// answers.
			_cross.visible = false;
			_cross.enable = false;
		}
			
		public static EndlessGameWindow shared
		{
			get
			{
				if (_instance == null)
					_instance = new EndlessGameWindow();
				return _instance;
			}
		}

		public void onOk(System.Object sender)
		{
			Battle.shared.startEndlessBattle ();
			close ();
		}

		public void onCancel(System.Object sender)
		{
			// The session counter rises on every decline; once it passes 3 a bonus starts, and if
			// the party window is not open it is flagged through needActionWindow.
			GameDataCeeper.session ++;

			if (GameDataCeeper.session > 3) {
				ActionManager.shared.startBonus ();
				if (!PartyWindow.shared.opened) {
					PartyWindow.shared.needActionWindow = true;
				}
			}

			QuestManager.shared.activateQuests (GameDataCeeper.session);
			QuestManager.shared.eventOccured (Quest.Types.session, GameDataCeeper.session);
			PromoManager.shared.newSession (GameDataCeeper.session);

			Mainn.net.send_json ();

			// Closing comes before the first map is queued and gamestop is cleared.
			close ();
			Mainn.shared.addGameObject ("loadfirstmap");

			Battle.shared.gamestop = false;
		}
	}
}
