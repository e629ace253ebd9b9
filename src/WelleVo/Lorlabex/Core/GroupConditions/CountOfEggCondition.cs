namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of eggs.
	/// </summary>
	public class CountOfEggCondition : CountCondition
	{
		public CountOfEggCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.EasterEgg, BlockType.EasterEgg);
		}
	}
}
