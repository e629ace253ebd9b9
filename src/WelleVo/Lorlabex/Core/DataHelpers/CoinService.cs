using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The player's two currencies in the store: gold (NewGold) and diamonds, the balance
	/// (NewBalance).
	/// </summary>
	public static class CoinService
	{
		public static void AddGold(int amount)
		{
			Add(DataStoreKey.NewGold, amount);
		}

		public static void AddBalance(int amount)
		{
			Add(DataStoreKey.NewBalance, amount);
		}

		private static void Add(DataStoreKey key, int amount)
		{
			object current = Services.GetDataService().GetValue(key);
			Services.GetDataService().SetValue(key, (current is int ? (int)current : 0) + amount);
		}
	}
}
