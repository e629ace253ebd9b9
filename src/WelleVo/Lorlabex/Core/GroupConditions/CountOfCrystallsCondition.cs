namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of crystals (ice).
	/// </summary>
	public class CountOfCrystallsCondition : CountCondition
	{
		public CountOfCrystallsCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.Ice, BlockType.Ice);
		}
	}
}
