using System;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;

namespace FendeNor.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// Conversions between the shop's props and the boosters.
	/// </summary>
	public static class CommonUtils
	{
		/// <summary>
		/// The booster a prop gives: the one of the same name, as the numbers differ from Swap on.
		/// Null for the currencies and extras, which are no boosters.
		/// </summary>
		public static BoosterType SaleTypeToBoosterType(SaleItemType saleItemType)
		{
			BoosterType boosterType;
			return Enum.TryParse(Enum.GetName(typeof(SaleItemType), saleItemType), out boosterType) ? boosterType : BoosterType.Null;
		}

		/// <summary>
		/// Whether the booster is a timed one (a Time* type), which lasts only until its limit time.
		/// </summary>
		public static bool IsPropLimit(BoosterType boosterType)
		{
			return boosterType.ToString().StartsWith("Time", StringComparison.Ordinal);
		}
	}
}
