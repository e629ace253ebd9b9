using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The player's diamonds (CoinService's balance) as purchases and rewards change them; each
	/// change is saved.
	/// </summary>
	public static class BalanceHelper
	{
		public static int GetBalance()
		{
			return CoinService.GetCurrencyBalance();
		}

		/// <summary>
		/// Adds diamonds, or with a negative amount spends them.
		/// </summary>
		public static void EditBalance(int amount)
		{
			CoinService.AddBalance(amount);
			Services.GetDataService().Save();
		}

		/// <summary>
		/// Takes the balance from the server; save writes the store at once.
		/// </summary>
		public static void SetBalance(int balance, bool save)
		{
			CoinService.ForceBalance(balance);
			if (save)
			{
				Services.GetDataService().Save();
			}
		}
	}
}
