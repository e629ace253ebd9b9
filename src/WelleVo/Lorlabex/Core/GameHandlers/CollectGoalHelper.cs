namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// Tells whether a level's collect goals are met: every goal count has come down to 0, and the
	/// score has reached the score goal when the level has one.
	/// </summary>
	public class CollectGoalHelper
	{
		private readonly Board _board;

		public CollectGoalHelper(Board board)
		{
			_board = board;
		}

		public bool IsCollectGoalsReached()
		{
			foreach (CollectGoal goal in _board.CurrentLevel.CollectGoals.Keys)
			{
				if (!IsCollectGoalReachedForGoal(_board, goal))
				{
					return false;
				}
			}
			return _board.Score >= _board.CurrentLevel.ScoreGoal;
		}

		public static bool IsCollectGoalReachedForGoal(Board board, CollectGoal goal)
		{
			int left;
			return !board.CurrentLevel.CollectGoals.TryGetValue(goal, out left) || left <= 0;
		}
	}
}
