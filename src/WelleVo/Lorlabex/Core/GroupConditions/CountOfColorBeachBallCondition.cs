namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of candy jars ("countofcandyjar").
	/// </summary>
	public class CountOfColorBeachBallCondition : CountCondition
	{
		public CountOfColorBeachBallCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.YellowCandyJarBlock, BlockType.OrangeCandyJarBlock);
		}
	}
}
