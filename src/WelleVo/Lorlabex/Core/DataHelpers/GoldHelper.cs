using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The player's gold (CoinService's gold) as purchases and rewards change it; each change is
	/// saved.
	/// </summary>
	public static class GoldHelper
	{
		/// <summary>
		/// Adds gold, or with a negative amount spends it.
		/// </summary>
		public static void EditGold(int amount)
		{
			CoinService.AddGold(amount);
			Services.GetDataService().Save();
		}
	}
}
