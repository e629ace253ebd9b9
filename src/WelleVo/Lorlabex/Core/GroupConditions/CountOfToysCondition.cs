namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of toys on the board.
	/// </summary>
	public class CountOfToysCondition : CountCondition
	{
		public CountOfToysCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.Toy1, BlockType.Toy8);
		}
	}
}
