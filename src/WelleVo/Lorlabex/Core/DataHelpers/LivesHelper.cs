using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The player's lives, kept in the store under Lives.
	/// </summary>
	public static class LivesHelper
	{
		public static UserLivesData GetLives()
		{
			object lives = Services.GetDataService().GetValue(DataStoreKey.Lives);
			return lives is UserLivesData ? (UserLivesData)lives : new UserLivesData { NumberOfLives = Helpers.Constants.MaximumLives };
		}

		/// <summary>
		/// Adds lives; with capAtMaximum the count stops at Constants.MaximumLives, else a reward
		/// may take it above.
		/// </summary>
		public static void IncreaseNum(bool capAtMaximum, int count)
		{
			UserLivesData lives = GetLives();
			lives.NumberOfLives += count;
			if (capAtMaximum && lives.NumberOfLives > Helpers.Constants.MaximumLives)
			{
				lives.NumberOfLives = Helpers.Constants.MaximumLives;
			}
			Services.GetDataService().SetValue(DataStoreKey.Lives, lives);
		}
	}
}
