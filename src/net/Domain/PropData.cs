namespace net.Domain
{
	/// <summary>
	/// A prop (booster) the player holds: its id, how many, and for a timed prop its end times as
	/// a comma list.
	/// </summary>
	public class PropData
	{
		public int id;
		public int number;
		public string limitTime;
	}
}
