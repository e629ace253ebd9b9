namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// One row of the global leaderboard: the player's name, id, avatar, rank and stars.
	/// </summary>
	public class GlobalLeaderboardCell
	{
		public readonly string Name;
		public readonly string Id;
		public readonly string ImageUrl;
		public readonly int Rank;
		public readonly string Star;

		public GlobalLeaderboardCell(string name, string id, string imageUrl, int rank, string star)
		{
			Name = name;
			Id = id;
			ImageUrl = imageUrl;
			Rank = rank;
			Star = star;
		}
	}
}
