namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A cell's portal: an entry (HasIn) sends falling blocks to the exit (HasOut) with the same
	/// id, and Port links the two cells both ways.
	/// </summary>
	public class TeleportData
	{
		public bool HasIn;
		public bool HasOut;
		public int InId;
		public int OutId;
		public BlockSpace Port;
	}
}
