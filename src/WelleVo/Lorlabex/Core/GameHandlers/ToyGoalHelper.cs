namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// Tells whether every toy a level asks for has been rescued.
	/// </summary>
	public class ToyGoalHelper
	{
		private readonly Board _board;

		public ToyGoalHelper(Board board)
		{
			_board = board;
		}

		public bool IsToyGoalsReached()
		{
			foreach (int left in _board.CurrentLevel.ToyGoals.Values)
			{
				if (left > 0)
				{
					return false;
				}
			}
			return true;
		}
	}
}
