namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of moves left.
	/// </summary>
	public class CountOfMovesLeftCondition : CountCondition
	{
		public CountOfMovesLeftCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return board.CurrentLevel.MoveGoal + board.MovesBought - board.MovesPerformed;
		}
	}
}
