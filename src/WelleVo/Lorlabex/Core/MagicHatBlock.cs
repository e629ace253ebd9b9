namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A magic hat, collected when a blast reaches it.
	/// </summary>
	public class MagicHatBlock : Block
	{
		public MagicHatBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
