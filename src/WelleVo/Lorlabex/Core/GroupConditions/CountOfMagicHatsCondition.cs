namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of magic hats.
	/// </summary>
	public class CountOfMagicHatsCondition : CountCondition
	{
		public CountOfMagicHatsCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.MagicHat1, BlockType.MagicHat6);
		}
	}
}
