using System.Collections;
using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A level's drop groups, by layer name.
	/// </summary>
	public class BlockGroups
	{
		private readonly IDictionary _groups;

		public BlockGroups(IDictionary groups)
		{
			_groups = groups;
		}

		/// <summary>
		/// Picks a new block to drop into the column: a group that may drop there, chosen by the
		/// groups' drop ratios, then one of its blocks. Null when no group may drop.
		/// </summary>
		public BlockGroupObject PickDrop(Board board, int column)
		{
			var open = new List<BlockGroup>();
			int total = 0;
			foreach (BlockGroup group in _groups.Values)
			{
				if (group.CanDropInto(board, column))
				{
					open.Add(group);
					total += group.DropRatio;
				}
			}
			int roll = UnityEngine.Random.Range(0, total);
			foreach (BlockGroup group in open)
			{
				roll -= group.DropRatio;
				if (roll < 0 || group == open[open.Count - 1])
				{
					BlockGroupObject item = group.PickObject();
					if (item != null)
					{
						group.Dropped(item);
					}
					return item;
				}
			}
			return null;
		}

		public void ResetTurnData()
		{
			foreach (BlockGroup group in _groups.Values)
			{
				group.ResetTurnData();
			}
		}
	}
}
