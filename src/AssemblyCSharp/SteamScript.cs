/*
 * When Steam is initialized, logs the player's Steam persona name on Start and, from OnEnable,
 * registers a callback that logs each opening and closing of the Steam overlay. Without Steam,
 * nothing is logged or registered.
 */
using UnityEngine;

using Steamworks;

namespace AssemblyCSharp
{
	public class SteamScript : MonoBehaviour
	{
		protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
		
	    void Start()
		{
	        if (SteamManager.Initialized)
			{
	            string name = SteamFriends.GetPersonaName();
				Loger.shared.addString(name);
	        }
	    }

		private void OnEnable()
		{
			if (SteamManager.Initialized)
			{
				m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
			}
		}
		
		private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
		{
			if (pCallback.m_bActive != 0)
			{
				Loger.shared.addString("Steam Overlay has been activated");
			}
			else
			{
				Loger.shared.addString("Steam Overlay has been closed");
			}
		}
	}
}
