using Calvitec.MatchEngine.Libs.SimpleJSON;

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

		/// <summary>
		/// Adds the player's id, highest map level, balance and lives to an analytics event's data.
		/// </summary>
		public static void PopulateWithUserData(JSONClass node)
		{
			node["player_id"] = getPlayerID();
			node["max_level"].AsInt = UserLevelDataHelper.GetMaxReachedCoreLevel();
			node["balance"].AsInt = BalanceHelper.GetBalance();
			node["lives"].AsInt = LivesHelper.GetLives().NumberOfLives;
		}

		/// <summary>
		/// True for a newcomer, a player who has not yet cleared the first level.
		/// </summary>
		public static bool NewComerOrReturningAsBoolean()
		{
			return UserLevelDataHelper.GetMaxReachedCoreLevel() <= 1;
		}
	}
}
