namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A bubble generator: it fills up over its stages and then throws items onto the board.
	/// </summary>
	public class GeneratorBlock : Block
	{
		public int CurrentStageCount;
		public bool ShouldThrowItems;

		public GeneratorBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
