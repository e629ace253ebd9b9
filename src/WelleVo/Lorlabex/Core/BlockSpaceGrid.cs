using System.Collections.Generic;
using WelleVo.Lorlabex.Core.SimpleTypes;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// The board's cells, XLength wide and YLength high; (0, 0) is the bottom left.
	/// </summary>
	public class BlockSpaceGrid
	{
		private readonly BlockSpace[,] _spaces;

		public readonly Board CurrentBoard;

		public BlockSpaceGrid(Board board, int width, int height)
		{
			CurrentBoard = board;
			_spaces = new BlockSpace[width, height];
		}

		public int XLength
		{
			get { return _spaces.GetLength(0); }
		}

		public int YLength
		{
			get { return _spaces.GetLength(1); }
		}

		public BlockSpace this[int x, int y]
		{
			get { return _spaces[x, y]; }
			set { _spaces[x, y] = value; }
		}

		public BlockSpace this[BlockSpacePoint point]
		{
			get { return _spaces[point.X, point.Y]; }
		}

		/// <summary>
		/// The cells within radius steps of the point in both directions (a square), the point's
		/// own cell left out.
		/// </summary>
		public IEnumerable<BlockSpace> Around(BlockSpacePoint point, int radius)
		{
			for (int x = point.X - radius; x <= point.X + radius; x++)
			{
				for (int y = point.Y - radius; y <= point.Y + radius; y++)
				{
					if ((x != point.X || y != point.Y) && Contains(x, y))
					{
						yield return _spaces[x, y];
					}
				}
			}
		}

		/// <summary>
		/// The cells left, right, above and below the point.
		/// </summary>
		public IEnumerable<BlockSpace> AroundWithoutCorners(BlockSpacePoint point)
		{
			int[,] steps = { { -1, 0 }, { 1, 0 }, { 0, 1 }, { 0, -1 } };
			for (int i = 0; i < 4; i++)
			{
				int x = point.X + steps[i, 0];
				int y = point.Y + steps[i, 1];
				if (Contains(x, y))
				{
					yield return _spaces[x, y];
				}
			}
		}

		private bool Contains(int x, int y)
		{
			return x >= 0 && y >= 0 && x < XLength && y < YLength;
		}
	}
}
