// Stand-in for Steamworks.NET (the Steam client API): a plain local client that keeps the achievements the game unlocks.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Steamworks
{
	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0u);

		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}
	}

	public static class Packsize
	{
		public static bool Test()
		{
			return true;
		}
	}

	public static class DllCheck
	{
		public static bool Test()
		{
			return true;
		}
	}

	public static class SteamAPI
	{
		// True means "quit, Steam starts the game again". Nothing here is started by a Steam client: a real
		// app id would have to restart through Steam; the invalid id (the game's) asks for no check.
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
		{
			return unOwnAppID.m_AppId != AppId_t.Invalid.m_AppId;
		}

		public static bool Init()
		{
			return true;
		}

		public static void Shutdown()
		{
		}

		public static void RunCallbacks()
		{
		}
	}

	public static class SteamClient
	{
		static SteamAPIWarningMessageHook_t sWarningMessageHook;

		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
			sWarningMessageHook = pFunction;
		}
	}

	public static class SteamUserStats
	{
		static HashSet<string> sAchievements = new HashSet<string>();

		public static bool SetAchievement(string pchName)
		{
			if (sAchievements.Add(pchName))
				Engine.Report("achievement: " + pchName);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = sAchievements.Contains(pchName);
			return true;
		}

		public static bool ClearAchievement(string pchName)
		{
			sAchievements.Remove(pchName);
			return true;
		}

		public static bool StoreStats()
		{
			return true;
		}
	}
}
