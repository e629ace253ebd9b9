namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The player as the backend knows them.
	/// </summary>
	public static class CalvitecApiHelper
	{
		/// <summary>
		/// The server's id of the logged-in player; empty before login.
		/// </summary>
		public static string getPlayerID()
		{
			return NPlayer.Instance.PlayerId > 0 ? NPlayer.Instance.PlayerId.ToString() : string.Empty;
		}
	}
}
