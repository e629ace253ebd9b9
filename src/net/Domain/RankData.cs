namespace net.Domain
{
	/// <summary>
	/// A player's place on the ranking, with the stars, score and levels it rests on.
	/// </summary>
	public class RankData
	{
		public long playerId;
		public long allScore;
		public long uid;
		public int allStar;
		public int levelNum;
		public int rankIndex;
	}
}
