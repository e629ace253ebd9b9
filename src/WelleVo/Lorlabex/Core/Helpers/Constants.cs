using UnityEngine;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.Helpers
{
	/// <summary>
	/// Game settings and the server endpoints. Every endpoint is built from ServerUrl, the one
	/// server address setting, so pointing it at another host moves all of them.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The game server's base address; every HTTP endpoint below starts with it.
		/// </summary>
		public static string ServerUrl = "http://api.game-platform.example/game_api/";

		public const string ClientVersion = "1.0.0";
		public const string ServerVersion = "1";
		public const string ResourcesUtc = "0";
		public const string Platform = "android";
		public const string Channel = "default";
		public const bool ALRELIX_TLK = false;

		public const int MaximumLives = 5;
		public const int TimeInSecondsForLive = 1800;

		/// <summary>
		/// The highest level on the map. The server sets it through the game config ("mapnum",
		/// at least 200); until then it is 200.
		/// </summary>
		public static int MaxLevel
		{
			get { return PlayerPrefs.GetInt(IDSPlayerPrefs.MaxLevelKey, 200); }
		}

		/// <summary>
		/// The device's id, used as the player's name for the developer login.
		/// </summary>
		public static string UUID
		{
			get { return SystemInfo.deviceUniqueIdentifier; }
		}

		public static string UpdateUrl { get { return ServerUrl + "version/"; } }
		public static string IdentityUri { get { return ServerUrl + "identity"; } }
		public static string OnKeyLogin { get { return ServerUrl + "login"; } }
		public static string ServerList { get { return ServerUrl + "servers"; } }
		public static string Notice { get { return ServerUrl + "notice"; } }
		public static string Announcement { get { return ServerUrl + "announcement"; } }
		public static string About { get { return ServerUrl + "about"; } }
		public static string Cdkey { get { return ServerUrl + "cdkey"; } }
		public static string PayUri { get { return ServerUrl + "pay"; } }
		public static string NotifyOrder { get { return ServerUrl + "notify"; } }
		public static string NewTask { get { return ServerUrl + "newtask"; } }
		public static string EntityUrl { get { return ServerUrl + "hotupdate/"; } }
		public static string DownLoadUrl { get { return ServerUrl + "levels/level"; } }
		public static string BackendUrl { get { return ServerUrl + "backend"; } }

		/// <summary>
		/// Clears the saved progress and settings on this device, for testing from the settings
		/// dialog.
		/// </summary>
		public static void resetTest()
		{
			Services.GetDataService().RemoveAllData();
			PlayerPrefs.DeleteAll();
		}
	}
}
