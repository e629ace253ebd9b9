using System;
using System.Collections.Generic;

namespace net.Domain
{
	/// <summary>
	/// One played level as logged for the server: the level, stars and best score, the moves
	/// allowed with and without bought ones, the boosters spent (prop id to count) and the coins
	/// and stamina awarded. A watched ad's life is logged as stamina awarded with no level.
	/// </summary>
	[Serializable]
	public class LevelOperation
	{
		public int id;
		public int star;
		public int highestScore;
		public int step;
		public int levelStep;
		public Dictionary<int, int> consumPropDatas;
		public int awardCoin;
		public int awardStamina;
	}
}
