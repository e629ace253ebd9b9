namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// TNT blows up the cells around it.
	/// </summary>
	public class TntBlock : Block
	{
		public TntBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
