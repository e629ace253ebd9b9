namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A toast, collected when a blast reaches it.
	/// </summary>
	public class ToastBlock : Block
	{
		public ToastBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
