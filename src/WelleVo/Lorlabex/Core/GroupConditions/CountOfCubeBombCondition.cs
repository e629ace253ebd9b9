namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of cubes with a move bomb.
	/// </summary>
	public class CountOfCubeBombCondition : CountCondition
	{
		public CountOfCubeBombCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.TempMoveBombBlock1, BlockType.TempMoveBombBlock6);
		}
	}
}
