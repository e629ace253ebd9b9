using System;
using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The player's two currencies in the store: gold (NewGold) and diamonds, the balance
	/// (NewBalance). Neither goes below zero.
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

		public static int GetGold()
		{
			return Get(DataStoreKey.NewGold);
		}

		public static int GetCurrencyBalance()
		{
			return Get(DataStoreKey.NewBalance);
		}

		/// <summary>
		/// Sets the balance to the server's figure.
		/// </summary>
		public static void ForceBalance(int balance)
		{
			Services.GetDataService().SetValue(DataStoreKey.NewBalance, Math.Max(0, balance));
		}

		/// <summary>
		/// Sets the gold to the server's figure.
		/// </summary>
		public static void ForceGold(int gold)
		{
			Services.GetDataService().SetValue(DataStoreKey.NewGold, Math.Max(0, gold));
		}

		private static int Get(DataStoreKey key)
		{
			object current = Services.GetDataService().GetValue(key);
			return current is int ? (int)current : 0;
		}

		private static void Add(DataStoreKey key, int amount)
		{
			Services.GetDataService().SetValue(key, Math.Max(0, Get(key) + amount));
		}
	}
}
