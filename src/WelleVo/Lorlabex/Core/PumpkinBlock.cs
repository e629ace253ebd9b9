namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A pumpkin: each blast breaks off a piece, and it goes with the last.
	/// </summary>
	public class PumpkinBlock : Block
	{
		public int PieceCount = 3;

		public PumpkinBlock(BlockType blockType) : base(blockType)
		{
		}
	}
}
