using System.Collections.Generic;

namespace net.Domain
{
	/// <summary>
	/// A star reward section of the map and the reward step the player has taken in it.
	/// </summary>
	public class StarAward
	{
		public int id;
		public int step;

		/// <summary>
		/// The sections the player has taken rewards in, from the pulled state.
		/// </summary>
		public static Dictionary<int, StarAward> GetStarAwards()
		{
			var awards = new Dictionary<int, StarAward>();
			foreach (var pair in NPlayer.Instance.AllData.starAwards)
			{
				awards[pair.Key] = new StarAward { id = pair.Key, step = pair.Value };
			}
			return awards;
		}
	}
}
