using System.Collections.Generic;

namespace FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
	/// <summary>
	/// A package sold for money through the payment SDK: its items and its price.
	/// </summary>
	public class SalePackage
	{
		public int Price;
		public List<SaleItem> Items = new List<SaleItem>();
	}
}
