using UnityEngine;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The game's settings in PlayerPrefs: the server's feature switches, the login type and the
	/// stars rewards, under the names of IDSPlayerPrefsKeys, and the map's view and size.
	/// </summary>
	public static class IDSPlayerPrefs
	{
		public const string MapViewKey = "MapView";
		public const string MaxLevelKey = "MaxLevel";

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		public static void SetMapView(int view)
		{
			PlayerPrefs.SetInt(MapViewKey, view);
		}

		/// <summary>
		/// The highest level on the map, read back as Constants.MaxLevel.
		/// </summary>
		public static void SetMaxLevel(int level)
		{
			PlayerPrefs.SetInt(MaxLevelKey, level);
		}

		/// <summary>
		/// The server's switch for the new player's tasks.
		/// </summary>
		public static bool canShowNewbieTask()
		{
			return PlayerPrefs.GetInt("ShowNewbieTask") == 1;
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
