namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// One rule of play. The turn runner calls every handler in its order on each pass, with the
	/// turn's context; a handler acts when the context holds what it handles (a tap on its kind
	/// of block, a booster, a finished move).
	/// </summary>
	public abstract class GameHandler
	{
		public abstract bool HandleGame(Board board, TurnSessionContext context);

		/// <summary>
		/// True when a block was already removed from the cell in this turn, so a second blast
		/// does not hit it again.
		/// </summary>
		public static bool IsBlockspaceAlreadyEffected(BlockSpace blockSpace, TurnSessionContext context)
		{
			return context != null && context.EffectedBlockSpaces.Contains(blockSpace);
		}

		/// <summary>
		/// True when nothing can fall below the cell: it is on the bottom row, or the cell below
		/// is a hole or holds a block.
		/// </summary>
		public static bool IsAboveActionFloor(BlockSpace blockSpace, BlockSpaceGrid grid)
		{
			return blockSpace.Y == 0 || !grid[blockSpace.X, blockSpace.Y - 1].IsEmpty();
		}
	}
}
