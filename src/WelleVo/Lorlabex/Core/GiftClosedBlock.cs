namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A closed gift: a blast next to it opens it.
	/// </summary>
	public class GiftClosedBlock : Block
	{
		public GiftClosedBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
