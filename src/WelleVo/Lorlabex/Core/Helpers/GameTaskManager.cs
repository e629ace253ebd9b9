using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;

namespace WelleVo.Lorlabex.Core.Helpers
{
	/// <summary>
	/// The daily tasks' progress: the special pieces the player has made and the money spent on
	/// purchases.
	/// </summary>
	public class GameTaskManager
	{
		private static GameTaskManager _instance;

		private readonly Dictionary<BoosterType, int> _collected = new Dictionary<BoosterType, int>();
		private float _recharged;

		public static GameTaskManager getInstace()
		{
			return _instance ?? (_instance = new GameTaskManager());
		}

		public void CollectBlock(BoosterType type)
		{
			int count;
			_collected.TryGetValue(type, out count);
			_collected[type] = count + 1;
		}

		/// <summary>
		/// Counts a paid purchase of the given price towards the recharge task.
		/// </summary>
		public void rechargeReport(float price)
		{
			_recharged += price;
		}
	}
}
