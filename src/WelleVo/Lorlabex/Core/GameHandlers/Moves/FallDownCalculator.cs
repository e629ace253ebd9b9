using System.Collections.Generic;
using WelleVo.Lorlabex.Core.SimpleTypes;

namespace WelleVo.Lorlabex.Core.GameHandlers.Moves
{
	/// <summary>
	/// Gravity and refill. Blocks fall straight down into empty cells, never through a hole or a
	/// fixed block, and a block on a portal's entry passes to its exit when that is empty. New
	/// blocks come in at the top of each column from the level's drop groups.
	/// </summary>
	public class FallDownCalculator
	{
		/// <summary>
		/// Lets every block that can fall come to rest, in the given columns (all when null), and
		/// returns the moves made, one a block: from where it stood to where it rests, as the
		/// views move all at once.
		/// </summary>
		public List<BlockSpaceRouteMove> DoFallDowns(BlockSpaceGrid grid, IList<int> columns = null)
		{
			var moves = new List<BlockSpaceRouteMove>();
			for (bool moved = true; moved; )
			{
				moved = false;
				for (int x = 0; x < grid.XLength; x++)
				{
					if (columns != null && !columns.Contains(x))
					{
						continue;
					}
					for (int y = 1; y < grid.YLength; y++)
					{
						BlockSpace from = grid[x, y];
						if (!from.HasBlock() || !from.CurrentBlock.IsMoveable())
						{
							continue;
						}
						BlockSpace to = LowestFreeBelow(grid, from);
						if (to != from)
						{
							Fall(moves, grid, from, to);
							moved = true;
						}
					}
					for (int y = 0; y < grid.YLength; y++)
					{
						BlockSpace entry = grid[x, y];
						BlockSpace exit = entry.TeleportData.HasIn ? entry.TeleportData.Port : null;
						if (exit != null && entry.HasBlock() && entry.CurrentBlock.IsMoveable() && exit.IsEmpty())
						{
							Fall(moves, grid, entry, exit);
							moved = true;
						}
					}
				}
			}
			return moves;
		}

		/// <summary>
		/// Fills the empty cells open to the top of each column with new blocks from the level's
		/// drop groups; null when nothing was dropped.
		/// </summary>
		public List<BlockSpaceRouteMove> DoNewFallDowns(Board board, TurnSessionContext context)
		{
			BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
			BlockGroups groups = board.CurrentLevel.BlockGroups;
			var moves = new List<BlockSpaceRouteMove>();
			for (int x = 0; x < grid.XLength && groups != null; x++)
			{
				int top = grid.YLength - 1;
				while (top >= 0 && grid[x, top].Type == BlockSpaceType.Ghost)
				{
					top--;
				}
				while (top >= 0 && grid[x, top].IsEmpty())
				{
					BlockGroupObject item = groups.PickDrop(board, x);
					if (item == null)
					{
						break;
					}
					BlockSpace spawn = grid[x, top];
					LevelFactory.InitBlockSpace(board, item.BlockType, spawn, null, item.TimeToAdd, item.MovesLeftToLost, item.Stage, item.ThrowCount);
					BlockSpace to = spawn.CurrentBlock != null && spawn.CurrentBlock.IsMoveable() ? LowestFreeBelow(grid, spawn) : spawn;
					moves.Add(to == spawn ? Route(grid, spawn, spawn) : Move(grid, spawn, to));
				}
			}
			return moves.Count > 0 ? moves : null;
		}

		private static BlockSpace LowestFreeBelow(BlockSpaceGrid grid, BlockSpace from)
		{
			int y = from.Y;
			while (y > 0 && grid[from.X, y - 1].IsEmpty())
			{
				y--;
			}
			return grid[from.X, y];
		}

		/// <summary>
		/// Moves the block and adds its move, or carries on the move that brought it to its cell
		/// (a fall, then the portal, then a fall beyond), so that a block has one move.
		/// </summary>
		private static void Fall(List<BlockSpaceRouteMove> moves, BlockSpaceGrid grid, BlockSpace from, BlockSpace to)
		{
			BlockSpaceRouteMove earlier = moves.Find(m => m.To.X == from.X && m.To.Y == from.Y);
			BlockSpaceRouteMove move = Move(grid, from, to);
			if (earlier == null)
			{
				moves.Add(move);
			}
			else
			{
				earlier.To = move.To;
			}
		}

		private static BlockSpaceRouteMove Move(BlockSpaceGrid grid, BlockSpace from, BlockSpace to)
		{
			Block block = from.CurrentBlock;
			from.CurrentBlock = null;
			to.CurrentBlock = block;
			block.CurrentBlockSpace = to;
			return Route(grid, from, to);
		}

		private static BlockSpaceRouteMove Route(BlockSpaceGrid grid, BlockSpace from, BlockSpace to)
		{
			return new BlockSpaceRouteMove { From = new BlockSpacePoint(from, grid), To = new BlockSpacePoint(to, grid) };
		}
	}
}
