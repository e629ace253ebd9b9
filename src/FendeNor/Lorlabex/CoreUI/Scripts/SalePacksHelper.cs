using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;

namespace FendeNor.Lorlabex.CoreUI.Scripts
{
	public static class SalePacksHelper
	{
		/// <summary>
		/// The booster a sale item is, or null when it is none (currencies, extra moves and time).
		/// </summary>
		public static BoosterType? GetBoosterType(SaleItemType saleItemType)
		{
			BoosterType boosterType = CommonUtils.SaleTypeToBoosterType(saleItemType);
			return boosterType == BoosterType.Null ? (BoosterType?)null : boosterType;
		}
	}
}
