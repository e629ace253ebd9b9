using System;
using System.Collections.Generic;

namespace net.Domain
{
	/// <summary>
	/// What the player has done since the last sync, as the sync route takes it: the levels
	/// played, then what the device holds: coin and gold as the server names them, the props by
	/// id and the end of the unlimited lives (ms since 1970 UTC, 0 for none).
	/// </summary>
	[Serializable]
	public class AllOperation
	{
		public List<LevelOperation> levelOperations;
		public int coin;
		public int gold;
		public Dictionary<int, int> propDatas;
		public long unlimitedLives;
	}
}
