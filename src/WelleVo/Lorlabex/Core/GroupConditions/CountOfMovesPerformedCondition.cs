namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of moves made.
	/// </summary>
	public class CountOfMovesPerformedCondition : CountCondition
	{
		public CountOfMovesPerformedCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return board.MovesPerformed;
		}
	}
}
