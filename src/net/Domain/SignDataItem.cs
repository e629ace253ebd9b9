namespace net.Domain
{
	/// <summary>
	/// A prop and its amount given on a sign-in day.
	/// </summary>
	public class SignDataItem
	{
		public int propId;
		public int propNum;
	}
}
