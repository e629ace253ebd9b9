namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The moves counter's state: once the level is won, the moves left are no longer counted
	/// down but turned into pieces.
	/// </summary>
	public static class MovesLeft
	{
		public static bool IsGameWon { get; private set; }

		public static void GameWon()
		{
			IsGameWon = true;
		}

		public static void Reset()
		{
			IsGameWon = false;
		}
	}
}
