using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The player's record of one level: stars and best score, whether it was passed and is
	/// unlocked, when it was first passed and when the best score was made, and whether that
	/// happened offline.
	/// </summary>
	[Serializable]
	public class UserLevelData
	{
		public int LevelNo;
		public int StarsWon;
		public int Score;
		public bool IsPassed;
		public bool IsUnlocked;
		public long FirstPassTime;
		public long BestTime;
		public bool IsOffline;

		public UserLevelData(int levelNo, int starsWon, int score, bool isPassed, bool isUnlocked, long firstPassTime = 0, long bestTime = 0, bool isOffline = false)
		{
			LevelNo = levelNo;
			StarsWon = starsWon;
			Score = score;
			IsPassed = isPassed;
			IsUnlocked = isUnlocked;
			FirstPassTime = firstPassTime;
			BestTime = bestTime;
			IsOffline = isOffline;
		}
	}
}
