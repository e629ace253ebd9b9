namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of plain cubes.
	/// </summary>
	public class CountOfCubeCondition : CountCondition
	{
		public CountOfCubeCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.SolidColor1, BlockType.SolidColor6);
		}
	}
}
