namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A magic hat: each blast that reaches it counts for the hat goal, and it stays in its cell.
	/// </summary>
	public class MagicHatBlock : Block
	{
		public MagicHatBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
