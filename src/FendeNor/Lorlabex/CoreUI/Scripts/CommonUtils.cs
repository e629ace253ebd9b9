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
		/// The booster a prop gives: the one of the same number, since a booster's prop id is its
		/// number. Null for the currencies and extras, which are no boosters.
		/// </summary>
		public static BoosterType SaleTypeToBoosterType(SaleItemType saleItemType)
		{
			return Enum.IsDefined(typeof(BoosterType), (int)saleItemType) ? (BoosterType)(int)saleItemType : BoosterType.Null;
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
