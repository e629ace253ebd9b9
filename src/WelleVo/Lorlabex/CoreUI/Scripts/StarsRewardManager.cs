using System.Collections.Generic;
using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The map's star reward sections and the reward step taken in each.
	/// </summary>
	public static class StarsRewardManager
	{
		/// <summary>
		/// The map's star reward sections: as many as the server keeps steps for (1 to 26).
		/// </summary>
		public const int Sections = 26;

		public static List<int> GetMapRewardsInfos()
		{
			var sections = new List<int>();
			for (int i = 1; i <= Sections; i++)
			{
				sections.Add(i);
			}
			return sections;
		}

		/// <summary>
		/// Keeps the steps taken (section to step) in the store.
		/// </summary>
		public static void SaveToLocal(Dictionary<int, int> starAwards)
		{
			Services.GetDataService().SetValue(DataStoreKey.StarAwardNet, new Dictionary<int, int>(starAwards));
			Services.GetDataService().Save();
		}
	}
}
