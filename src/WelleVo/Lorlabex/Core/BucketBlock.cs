namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A bucket clears every cube of its colour.
	/// </summary>
	public class BucketBlock : Block
	{
		public BucketBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
