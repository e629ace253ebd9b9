using System;
using WelleVo.MatchEngine.Libs.DataStore;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// The player's lives, kept in the store under Lives. Below Constants.MaximumLives one life
	/// comes back every Constants.TimeInSecondsForLive seconds, counted from Timer, the start of
	/// the refill under way. Unlimited lives (under UnlimitedLives) last until their end time;
	/// meanwhile no life is used.
	/// </summary>
	public static class LivesHelper
	{
		/// <summary>
		/// The lives now, with the ones refilled since last time. A player with no record has full
		/// lives.
		/// </summary>
		public static UserLivesData GetLives()
		{
			object stored = Services.GetDataService().GetValue(DataStoreKey.Lives);
			if (!(stored is UserLivesData))
			{
				return new UserLivesData { NumberOfLives = Helpers.Constants.MaximumLives };
			}
			var lives = (UserLivesData)stored;
			if (lives.NumberOfLives < Helpers.Constants.MaximumLives)
			{
				int refilled = (int)(Math.Max(0, (DateTime.Now - lives.Timer).TotalSeconds) / Helpers.Constants.TimeInSecondsForLive);
				if (refilled > 0)
				{
					lives.NumberOfLives = Math.Min(Helpers.Constants.MaximumLives, lives.NumberOfLives + refilled);
					lives.Timer = lives.Timer.AddSeconds(refilled * (double)Helpers.Constants.TimeInSecondsForLive);
					Services.GetDataService().SetValue(DataStoreKey.Lives, lives);
				}
			}
			return lives;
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

		public static void IncreaseOne(bool capAtMaximum)
		{
			IncreaseNum(capAtMaximum, 1);
			Services.GetDataService().Save();
		}

		/// <summary>
		/// Uses a life, as a lost level does, and saves. Leaving full lives starts the refill.
		/// With unlimited lives none is used; with no life left it fails and returns false.
		/// </summary>
		public static bool DecreaseOne()
		{
			if (HasUnlimitedLives())
			{
				return true;
			}
			UserLivesData lives = GetLives();
			if (lives.NumberOfLives <= 0)
			{
				return false;
			}
			if (lives.NumberOfLives >= Helpers.Constants.MaximumLives)
			{
				lives.Timer = DateTime.Now;
			}
			lives.NumberOfLives--;
			Services.GetDataService().SetValue(DataStoreKey.Lives, lives);
			Services.GetDataService().Save();
			return true;
		}

		/// <summary>
		/// Takes the lives the server sent. Its ConnetTimer, the start of the refill under way on
		/// the server, becomes the local Timer.
		/// </summary>
		public static void UpdateLives(UserLivesData lives, bool save)
		{
			if (lives.ConnetTimer != default(DateTime))
			{
				lives.Timer = lives.ConnetTimer;
			}
			Services.GetDataService().SetValue(DataStoreKey.Lives, lives);
			if (save)
			{
				Services.GetDataService().Save();
			}
		}

		/// <summary>
		/// Seconds until the next life comes back; 0 with full lives.
		/// </summary>
		public static int TimeLeftInSecondsForNextLive(UserLivesData lives)
		{
			if (lives.NumberOfLives >= Helpers.Constants.MaximumLives)
			{
				return 0;
			}
			double elapsed = Math.Max(0, (DateTime.Now - lives.Timer).TotalSeconds);
			return (int)Math.Ceiling(Helpers.Constants.TimeInSecondsForLive - elapsed % Helpers.Constants.TimeInSecondsForLive);
		}

		public static bool HasUnlimitedLives()
		{
			object unlimited = Services.GetDataService().GetValue(DataStoreKey.UnlimitedLives);
			return unlimited is UserUnlimitedLivesData && ((UserUnlimitedLivesData)unlimited).EndTime > DateTime.Now;
		}

		/// <summary>
		/// Gives unlimited lives for the seconds given, after those still running, and saves.
		/// </summary>
		public static void AddUnlimitedLives(int seconds)
		{
			object unlimited = Services.GetDataService().GetValue(DataStoreKey.UnlimitedLives);
			DateTime from = HasUnlimitedLives() ? ((UserUnlimitedLivesData)unlimited).EndTime : DateTime.Now;
			Services.GetDataService().SetValue(DataStoreKey.UnlimitedLives, new UserUnlimitedLivesData { EndTime = from.AddSeconds(seconds) });
			Services.GetDataService().Save();
		}
	}
}
