/*
 * Counts the cells holding DoublePiggyBlock, for a count condition built from the condition text.
 */
namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of piggies.
	/// </summary>
	public class CountOfPiggiesCondition : CountCondition
	{
		public CountOfPiggiesCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.DoublePiggyBlock, BlockType.DoublePiggyBlock);
		}
	}
}
