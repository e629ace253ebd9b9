namespace FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
	/// <summary>
	/// One item of a SalePackage.
	/// </summary>
	public class SaleItem
	{
		public SaleItemType SaleItemType;
	}
}
