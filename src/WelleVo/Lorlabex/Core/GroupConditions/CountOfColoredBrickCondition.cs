namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of coloured bricks.
	/// </summary>
	public class CountOfColoredBrickCondition : CountCondition
	{
		public CountOfColoredBrickCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.YellowLegoBlock, BlockType.OrangeLegoBlock5);
		}
	}
}
