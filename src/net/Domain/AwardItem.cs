namespace net.Domain
{
	/// <summary>
	/// A reward of a notice or mail: an amount of one prop, by its id (a SaleItemType).
	/// </summary>
	public class AwardItem
	{
		public int PropId;
		public int PropNum;
	}
}
