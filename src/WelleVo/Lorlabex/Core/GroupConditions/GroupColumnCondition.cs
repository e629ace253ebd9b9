using System;

namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Lets a group drop only into the listed columns (0-based).
	/// </summary>
	public class GroupColumnCondition : IGroupCondition
	{
		private readonly int[] _columns;

		public GroupColumnCondition(int[] columns)
		{
			_columns = columns;
		}

		public bool CanFallFromColumn(Board board, int colNo)
		{
			return Array.IndexOf(_columns, colNo) >= 0;
		}
	}
}
