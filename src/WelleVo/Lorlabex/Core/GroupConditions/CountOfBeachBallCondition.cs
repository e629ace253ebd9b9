namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of beach balls.
	/// </summary>
	public class CountOfBeachBallCondition : CountCondition
	{
		public CountOfBeachBallCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.BeachBall, BlockType.BeachBall);
		}
	}
}
