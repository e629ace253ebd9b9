namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A quarter of a bowling ball; the four quarters share one manager.
	/// </summary>
	public class BowlingBlock : Block
	{
		public BowlingBlockManager manager;

		public BowlingBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
