using System;

namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// A drop condition written as a count, a comparison and a number, e.g. "countoftnt&lt;2"
	/// (at most one TNT on the board) or "countofmovesleft&gt;=5". The comparison is one of
	/// &lt;, &lt;=, &gt;, &gt;=, = and !=. It holds for every column alike.
	/// </summary>
	public abstract class CountCondition : IGroupCondition
	{
		private readonly string _comparison;
		private readonly int _value;

		protected CountCondition(string conditionText)
		{
			int start = conditionText.IndexOfAny(new[] { '<', '>', '=', '!' });
			if (start < 0)
			{
				throw new FormatException("No comparison in condition: " + conditionText);
			}
			int end = start;
			while (end < conditionText.Length && "<>=!".IndexOf(conditionText[end]) >= 0)
			{
				end++;
			}
			_comparison = conditionText.Substring(start, end - start);
			_value = int.Parse(conditionText.Substring(end).Trim());
		}

		public bool CanFallFromColumn(Board board, int colNo)
		{
			int count = Count(board);
			switch (_comparison)
			{
				case "<": return count < _value;
				case "<=": return count <= _value;
				case ">": return count > _value;
				case ">=": return count >= _value;
				case "!=": return count != _value;
				default: return count == _value;
			}
		}

		/// <summary>
		/// The number the condition compares.
		/// </summary>
		protected abstract int Count(Board board);

		/// <summary>
		/// How many blocks on the board are of a type from first to last in BlockType's order.
		/// </summary>
		protected static int CountBlocks(Board board, BlockType first, BlockType last)
		{
			int count = 0;
			BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
			for (int x = 0; x < grid.XLength; x++)
			{
				for (int y = 0; y < grid.YLength; y++)
				{
					Block block = grid[x, y].CurrentBlock;
					if (block != null && block.BlockType >= first && block.BlockType <= last)
					{
						count++;
					}
				}
			}
			return count;
		}
	}
}
