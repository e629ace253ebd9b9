/*
 * Supplies CountCondition with the board's gift count by passing CountBlocks the block types
 * GiftClosedBlock and GiftExposedBlock as its two bounds.
 */
namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of gifts.
	/// </summary>
	public class CountOfGiftsCondition : CountCondition
	{
		public CountOfGiftsCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.GiftClosedBlock, BlockType.GiftExposedBlock);
		}
	}
}
