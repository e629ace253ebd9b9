namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// Finds the next piece the end-game play sets off.
	/// </summary>
	public static class AiHelper
	{
		/// <summary>
		/// The cell of the first end-game piece still on the board, from the top row down; null
		/// when none is left.
		/// </summary>
		public static BlockSpace GetAiItem(Board board)
		{
			BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
			for (int y = grid.YLength - 1; y >= 0; y--)
			{
				for (int x = 0; x < grid.XLength; x++)
				{
					Block block = grid[x, y].CurrentBlock;
					if (block != null && block.IsAIItem && block.CanBeTappedToDestroy())
					{
						return grid[x, y];
					}
				}
			}
			return null;
		}
	}
}
