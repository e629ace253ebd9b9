namespace WelleVo.Lorlabex.Core.SimpleTypes
{
	/// <summary>
	/// A position on a grid. It is a value: a copy moves on its own. The Move methods step one
	/// cell and report false, without moving, at the grid's edge.
	/// </summary>
	public struct BlockSpacePoint
	{
		public int X;
		public int Y;
		private readonly BlockSpaceGrid _grid;

		public BlockSpacePoint(int x, int y, BlockSpaceGrid grid)
		{
			X = x;
			Y = y;
			_grid = grid;
		}

		public BlockSpacePoint(BlockSpace blockSpace, BlockSpaceGrid grid) : this(blockSpace.X, blockSpace.Y, grid)
		{
		}

		public UnmutableBlockSpacePoint AsUnmutable()
		{
			return new UnmutableBlockSpacePoint(X, Y);
		}

		public bool MoveLeft()
		{
			return Move(-1, 0);
		}

		public bool MoveRight()
		{
			return Move(1, 0);
		}

		public bool MoveUp()
		{
			return Move(0, 1);
		}

		public bool MoveBottom()
		{
			return Move(0, -1);
		}

		private bool Move(int dx, int dy)
		{
			int x = X + dx;
			int y = Y + dy;
			if (x < 0 || y < 0 || x >= _grid.XLength || y >= _grid.YLength)
			{
				return false;
			}
			X = x;
			Y = y;
			return true;
		}
	}
}
