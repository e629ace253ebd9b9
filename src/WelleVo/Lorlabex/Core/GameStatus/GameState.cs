namespace WelleVo.Lorlabex.Core.GameStatus
{
	/// <summary>
	/// Whether the board is still moving (falls, blasts and their effects under way) and whether
	/// the game has ended. Taps wait while the board moves.
	/// </summary>
	public class GameState
	{
		public bool IsBoardMoving { get; private set; }
		public bool IsGameEnded { get; private set; }

		public void BoardMoving()
		{
			IsBoardMoving = true;
		}

		public void BoardStop()
		{
			IsBoardMoving = false;
		}

		/// <summary>
		/// Holds the board while a dialog is up: taps wait as if it moved.
		/// </summary>
		public void PauseGame()
		{
			IsBoardMoving = true;
		}

		/// <summary>
		/// Lets a paused game go on: the board is no longer held.
		/// </summary>
		public void ResumeGame()
		{
			IsBoardMoving = false;
		}

		public void GameEnded()
		{
			IsGameEnded = true;
		}
	}
}
