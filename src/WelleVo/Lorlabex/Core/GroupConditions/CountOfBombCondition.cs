namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of TNT.
	/// </summary>
	public class CountOfBombCondition : CountCondition
	{
		public CountOfBombCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.TntBlock, BlockType.TntBlock);
		}
	}
}
