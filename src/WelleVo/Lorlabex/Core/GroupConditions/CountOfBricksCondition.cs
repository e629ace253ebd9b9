/*
 * Supplies CountCondition with the board's brick count by passing CountBlocks the block types
 * LegoBlock and LegoBlock5 as its two bounds.
 */
namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of bricks.
	/// </summary>
	public class CountOfBricksCondition : CountCondition
	{
		public CountOfBricksCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.LegoBlock, BlockType.LegoBlock5);
		}
	}
}
