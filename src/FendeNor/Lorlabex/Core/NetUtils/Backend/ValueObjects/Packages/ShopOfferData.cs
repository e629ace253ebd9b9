using System.Collections.Generic;

namespace FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
	/// <summary>
	/// One offer of the shop table: its id and kind, what it sells (SaleItemType and Props), its
	/// price in diamonds, for a diamond pack the diamonds it gives (Count, plus Free as a bonus),
	/// and how many times a player may buy it.
	/// </summary>
	public class ShopOfferData
	{
		public enum ShopDataType
		{
			Shop,
			InGame
		}

		public string Id;
		public ShopDataType Type;
		public SaleItemType SaleItemType;
		public int CurPrice;
		public int Count;
		public int Free;
		public int Limit;
		public List<Prop> Props = new List<Prop>();
	}
}
