namespace net.Domain
{
	/// <summary>
	/// A level the server knows the player has played: stars, best score and when (ms).
	/// </summary>
	public class LevelData
	{
		public int id;
		public int highestScore;
		public int star;
		public long firstThroughTime;
		public long highestScoreTime;
	}
}
