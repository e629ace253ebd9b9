namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// An opened gift: the next blast next to it exposes the gift.
	/// </summary>
	public class GiftOpenedBlock : Block
	{
		public GiftOpenedBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
