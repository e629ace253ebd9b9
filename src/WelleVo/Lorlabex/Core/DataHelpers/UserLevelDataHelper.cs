using System.Collections.Generic;
using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The player's level records, kept in the store under UserLevelData, by level number. A
	/// level without a record reads as not passed, with no stars. Where a method takes save, true
	/// saves the store at once.
	/// </summary>
	public static class UserLevelDataHelper
	{
		public static Dictionary<int, UserLevelData> GetAllLevelsData()
		{
			var levels = Services.GetDataService().GetValue(DataStoreKey.UserLevelData) as Dictionary<int, UserLevelData>;
			if (levels == null)
			{
				levels = new Dictionary<int, UserLevelData>();
				Services.GetDataService().SetValue(DataStoreKey.UserLevelData, levels);
			}
			return levels;
		}

		public static UserLevelData GetDataOfLevel(int levelNo)
		{
			UserLevelData data;
			return GetAllLevelsData().TryGetValue(levelNo, out data) ? data : new UserLevelData(levelNo, 0, 0, false, levelNo == 1);
		}

		public static void SetDataOfLevel(int levelNo, UserLevelData data, bool save)
		{
			GetAllLevelsData()[levelNo] = data;
			Save(save);
		}

		/// <summary>
		/// Opens the level on the map, and raises the highest level reached to it.
		/// </summary>
		public static void UnlockLevel(int levelNo, bool save)
		{
			UserLevelData data = GetDataOfLevel(levelNo);
			data.IsUnlocked = true;
			GetAllLevelsData()[levelNo] = data;
			if (levelNo > GetMaxReachedCoreLevel())
			{
				Services.GetDataService().SetValue(DataStoreKey.MaxMapLevel, levelNo);
			}
			Save(save);
		}

		/// <summary>
		/// The highest level the player has opened, 1 at the start.
		/// </summary>
		public static int GetMaxReachedCoreLevel()
		{
			object max = Services.GetDataService().GetValue(DataStoreKey.MaxMapLevel);
			return max is int ? (int)max : 1;
		}

		/// <summary>
		/// Makes level 1 the highest level reached again, as before the server's progress is
		/// read in.
		/// </summary>
		public static void ResetMaxReached()
		{
			Services.GetDataService().SetValue(DataStoreKey.MaxMapLevel, 1);
		}

		private static void Save(bool save)
		{
			if (save)
			{
				Services.GetDataService().Save();
			}
		}
	}
}
