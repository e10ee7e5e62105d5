using UnityEngine;
using System;
using Steamworks;
using System.Json;

namespace AssemblyCSharp
{
	/// <summary>
	/// Keeps the achievements list in step with Steam user stats and sends unlocks to Steam.
	/// </summary>
	public class SteamAchievements : MonoBehaviour {

		private CGameID _gameID;

		private bool _requestedStats;
		private bool _statsValid;
		private bool _storeStats;

		protected Callback<UserStatsReceived_t> m_UserStatsReceived;
		protected Callback<UserStatsStored_t> m_UserStatsStored;
		protected Callback<UserAchievementStored_t> m_UserAchievementStored;
		private static SteamAchievements _instance;

		/// <summary>
		/// The name field here is only a label. Once stats arrive it is replaced by Steam's display
		/// name, while Steam calls use the enum member name.
		/// </summary>
		private Achievement[] achievements = new Achievement[] {
			new Achievement(Achievement.Types.ACH_WIN_NORMAL, "WIN_NORMAL"),
			new Achievement(Achievement.Types.ACH_WIN_NIGHTMARE, "WIN_NIGHTMARE"),
			new Achievement(Achievement.Types.ACH_WIN_HELL, "WIN_HELL"),
			new Achievement(Achievement.Types.ACH_WIN_WITH_NOOBS, "WIN_WITH_NOOBS"),
			new Achievement(Achievement.Types.ACH_OPEN_ALL_ITEMS, "OPEN_ALL_ITEMS"),
			new Achievement(Achievement.Types.ACH_OPEN_ALL_SKILLS, "OPEN_ALL_SKILLS"),
			new Achievement(Achievement.Types.ACH_OPEN_ALL_HEROES, "OPEN_ALL_HEROES"),
			new Achievement(Achievement.Types.ACH_ONE_KILL_THREE, "KILL_THREE"),
			new Achievement(Achievement.Types.ACH_ONE_KILL_FIVE, "KILL_FIVE"),
			new Achievement(Achievement.Types.ACH_GET_777_MIFRIL, "GET_777_MIFRIL"),
			new Achievement(Achievement.Types.ACH_KILL_100, "KILL_100"),
			new Achievement(Achievement.Types.ACH_KILL_200, "KILL_200"),
			new Achievement(Achievement.Types.ACH_KILL_300, "KILL_300"),
			new Achievement(Achievement.Types.ACH_KILL_HOG, "KILL_HOG"),
			new Achievement(Achievement.Types.ACH_DAMAGE250_FOR_TURN, "DAMAGE250_FOR_TURN")
		};
		
		private SteamAchievements(){
		}

		/// <summary>
		/// Callbacks are registered only when Steam is initialized. Otherwise this component never
		/// receives stats.
		/// </summary>
		private void OnEnable() {
			if(!SteamManager.Initialized) {
				return;
			}
			
			_gameID = new CGameID(SteamUtils.GetAppID());
			
			m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
			m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
			
			// These need to be reset to get the stats upon an Assembly reload in the editor.
			_requestedStats = false;
			_statsValid = false;
		}

		/// <summary>
		/// No-op without Steam. An achievement already flagged as achieved is not sent again.
		/// </summary>
		public void setAchievement(Achievement.Types type) {
			if(SteamManager.Initialized){
				foreach(Achievement achievement in achievements) {
					if(achievement.achievementID == type) {
						if(!achievement.achieved) {
							UnlockAchievement(achievement);
						}
					}
				}
			}
		}

		// Update is called once per frame
		void Update ()
		{
			
			if(!SteamManager.Initialized) {
				return;
			}
			
			// RequestCurrentStats is retried every frame until it returns true.
			if(!_requestedStats){
				// Is Steam Loaded? if no, can't get stats, done
				if(!SteamManager.Initialized) {
					
					_requestedStats = true;
					return;                      
				}
				
				// If yes, request our stats
				bool bSuccess = SteamUserStats.RequestCurrentStats();
				
				// This function should only return false if we weren't logged in, and we already checked that.
				// But handle it being false again anyway, just ask again later.
				_requestedStats = bSuccess;
			}
			
			if(!_statsValid) {
				return;
			}
			
			if(_storeStats) {
				_storeStats = !SteamUserStats.StoreStats();
			}
		}
		
		/// <summary>
		/// The local flag is set first, so setAchievement skips this achievement from then on.
		/// </summary>
		private void UnlockAchievement(Achievement achievement) {
			achievement.achieved = true;
			
			// mark it down
			SteamUserStats.SetAchievement(achievement.achievementID.ToString());
			
			// Store stats end of frame
			_storeStats = true;
		}
		
		//-----------------------------------------------------------------------------
		// Purpose: We have stats data from Steam. It is authoritative, so update
		//			our data with those results now.
		//-----------------------------------------------------------------------------
		private void OnUserStatsReceived(UserStatsReceived_t pCallback) {

			if(!SteamManager.Initialized) {
				return;
			}
			
			// we may get callbacks for other games' stats arriving, ignore them
			if((ulong)_gameID == pCallback.m_nGameID) {
				if(EResult.k_EResultOK == pCallback.m_eResult) {
					Loger.shared.addString("Received stats and achievements from Steam\n");
					_statsValid = true;
					
					// load achievements
					foreach(Achievement ach in achievements) {
						// GetAchievement writes the unlocked state straight into ach.achieved
						// through the out parameter.
						bool ret = SteamUserStats.GetAchievement(ach.achievementID.ToString(), out ach.achieved);
						if(ret) {
							ach.name = SteamUserStats.GetAchievementDisplayAttribute(ach.achievementID.ToString(), "name");
							ach.description = SteamUserStats.GetAchievementDisplayAttribute(ach.achievementID.ToString(), "desc");
						}
						else {
							UnityEngine.Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.achievementID + "(" + ach.name + ")\nIs it registered in the Steam Partner site?");
						}
					}
				}
				else {
					Loger.shared.addString("RequestStats - failed, " + pCallback.m_eResult);
				}
			}
		}	
		
		//-----------------------------------------------------------------------------
		// Purpose: An achievement was stored
		//-----------------------------------------------------------------------------
		private void OnAchievementStored(UserAchievementStored_t pCallback) {
			// we may get callbacks for other games' stats arriving, ignore them
			if((ulong)_gameID == pCallback.m_nGameID) {
				// A max progress of 0 means a full unlock rather than a progress update.
				if(0 == pCallback.m_nMaxProgress){
					Loger.shared.addString("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
					for(int i = 0; i < achievements.Length;i++){
						if(achievements[i].name.Equals(pCallback.m_rgchAchievementName)){
							achievements[i].achieved = true;
						}
					}
				} else {
					Loger.shared.addString("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" +
					                       pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
				}
			}
		}

		/// <summary>
		/// Resets Steam stats including achievements, and clears the local flags in this list.
		/// Achievements' static flags are not touched.
		/// </summary>
		public void resetAllAchievements(){
			SteamUserStats.ResetAllStats(true);
			foreach(Achievement ach in achievements) {
				ach.achieved = false;
			}
		}

		public static SteamAchievements shared {
			get {
				if(_instance == null){
					_instance = new GameObject("SteamAchievements").AddComponent<SteamAchievements>();
				}
				return _instance;
			}
		}
	}
}
