using System.Collections.Generic;

namespace net.Domain
{
	/// <summary>
	/// The player's whole game state as the server pulls it: levels and props by id, star and buy
	/// award steps, activity flags, shop purchase counts and the day's ad views ("count@time").
	/// </summary>
	public class AllData
	{
		public Dictionary<int, LevelData> levelDatas;
		public Dictionary<int, PropData> propDatas;
		public Dictionary<int, int> starAwards;
		public Dictionary<int, int> buyAwards;
		public Dictionary<int, int> shopDatas;
		public Dictionary<string, int> activities;
		public Dictionary<int, string> adDatas;
	}
}
