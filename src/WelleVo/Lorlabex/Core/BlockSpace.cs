namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// One cell of the board at (X, Y), Y growing upward. It may hold a block, a portal and
	/// waffle layers under the block.
	/// </summary>
	public class BlockSpace
	{
		public int X;
		public int Y;
		public BlockSpaceType Type;
		public int WaffleLayerCount;
		public Block CurrentBlock;
		public readonly TeleportData TeleportData = new TeleportData();
		public readonly BlockSpaceGrid CurrentBlockSpaceGrid;

		public BlockSpace(int x, int y, BlockSpaceGrid grid)
		{
			X = x;
			Y = y;
			CurrentBlockSpaceGrid = grid;
		}

		public bool HasBlock()
		{
			return CurrentBlock != null;
		}

		/// <summary>
		/// A board cell without a block, so a block can fall into it.
		/// </summary>
		public bool IsEmpty()
		{
			return Type == BlockSpaceType.Normal && CurrentBlock == null;
		}

		/// <summary>
		/// The matching component of the cell: 1-6 for a block that matches by colour, 0 for
		/// anything else, so equal numbers above 0 mean blocks that match.
		/// </summary>
		public int ComponentNo()
		{
			if (CurrentBlock == null || !CurrentBlock.CanBeMatchedWithSameColor())
			{
				return 0;
			}
			BlockType color = CurrentBlock.BlockType.AsSolidColor();
			return color - BlockType.SolidColor1 + 1;
		}
	}
}
