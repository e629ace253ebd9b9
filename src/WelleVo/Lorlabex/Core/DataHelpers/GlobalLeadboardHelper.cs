using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The global leaderboard as the server last sent it: the player's own row and the ranked
	/// rows in order.
	/// </summary>
	public static class GlobalLeadboardHelper
	{
		private static readonly List<GlobalLeaderboardCell> _cells = new List<GlobalLeaderboardCell>();
		private static GlobalLeaderboardCell _myCell;

		/// <summary>
		/// Forgets the rows, before a new leaderboard is read.
		/// </summary>
		public static void Init()
		{
			_cells.Clear();
			_myCell = null;
		}

		public static void setMyCell(GlobalLeaderboardCell cell)
		{
			_myCell = cell;
		}

		public static void Push(GlobalLeaderboardCell cell)
		{
			_cells.Add(cell);
		}
	}
}
