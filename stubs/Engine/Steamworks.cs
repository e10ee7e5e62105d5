// Stand-in for Steamworks.NET and its SteamManager glue (a "running" Steam client that keeps achievements in memory), plus the Play OBB downloader plugin.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public enum EResult { k_EResultOK = 1 }

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct CGameID
	{
		public ulong m_GameID;
		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
		public static explicit operator ulong(CGameID id) { return id.m_GameID; }
	}

	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; public uint m_nCurProgress, m_nMaxProgress; }
	public struct GameOverlayActivated_t { public byte m_bActive; }
	public struct NumberOfCurrentPlayers_t { public byte m_bSuccess; public int m_cPlayers; }

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		DispatchDelegate func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			var c = new Callback<T> { func = func };
			SteamAPI.handlers.Add(o => { if (o is T) c.func((T)o); });
			return c;
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
	}

	public static class SteamAPI
	{
		internal static List<Action<object>> handlers = new List<Action<object>>();
		internal static Queue<object> queue = new Queue<object>();

		public static void RunCallbacks()
		{
			int n = queue.Count;
			while (n-- > 0) {
				object o = queue.Dequeue();
				foreach (Action<object> h in handlers.ToArray()) h(o);
			}
		}
	}

	public static class SteamUtils
	{
		/// <summary>
		/// Always app id 1, not the running game's own id.
		/// </summary>
		public static AppId_t GetAppID() { return new AppId_t(1); }
	}

	public static class SteamFriends
	{
		/// <summary>
		/// Gives the operating system's user name instead of the Steam persona name.
		/// </summary>
		public static string GetPersonaName() { return Environment.UserName; }
	}

	public static class SteamUserStats
	{
		static HashSet<string> achieved = new HashSet<string>();
		static List<string> unstored = new List<string>();

		static ulong GameID { get { return (ulong)new CGameID(SteamUtils.GetAppID()); } }

		public static bool RequestCurrentStats()
		{
			SteamAPI.queue.Enqueue(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (achieved.Add(pchName)) unstored.Add(pchName);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = achieved.Contains(pchName);
			return true;
		}

		/// <summary>
		/// Gives back the API name for "name" and empty text otherwise, not the app's display
		/// strings.
		/// </summary>
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey) { return pchKey == "name" ? pchName : ""; }

		public static bool StoreStats()
		{
			foreach (string name in unstored) {
				SteamAPI.queue.Enqueue(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
				Console.Out.WriteLine("[steam] achievement unlocked: " + name);
			}
			unstored.Clear();
			return true;
		}

		/// <summary>
		/// Clears achievements even when bAchievementsToo is false, which Steam would leave alone.
		/// </summary>
		public static bool ResetAllStats(bool bAchievementsToo)
		{
			achieved.Clear();
			unstored.Clear();
			Console.Out.WriteLine("[steam] achievements reset");
			return true;
		}
	}
}

public class SteamManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Always true, with no Steam client behind it.
	/// </summary>
	public static bool Initialized { get { return true; } }
}

// The app does not run on Android here.
public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return false; }
	public static string GetExpansionFilePath() { return null; }
	public static string GetMainOBBPath(string expansionFilePath) { return null; }
	public static string GetPatchOBBPath(string expansionFilePath) { return null; }
	public static void FetchOBB() { }
}
