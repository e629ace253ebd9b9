namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of pumpkins.
	/// </summary>
	public class CountOfPumpkinCondition : CountCondition
	{
		public CountOfPumpkinCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.Pumpkin, BlockType.Pumpkin);
		}
	}
}
