using System.Collections.Generic;
using WelleVo.Lorlabex.Core.GroupConditions;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A drop group from a level's "group" layer: the blocks it can make, by ratio, and the
	/// conditions under which it may drop new blocks into a column (all of them when
	/// ConditionAndIsUsed, else any).
	/// </summary>
	public class BlockGroup
	{
		public string Name;
		public int DropRatio;
		public bool CanBeUsedForDrops;
		public bool ConditionAndIsUsed;
		public int GeneratePerTurn;
		public string Colors;
		public bool HasMinValue;

		private readonly List<BlockGroupObject> _objects = new List<BlockGroupObject>();
		private readonly List<IGroupCondition> _conditions = new List<IGroupCondition>();
		private readonly Dictionary<BlockGroupObject, int> _dropped = new Dictionary<BlockGroupObject, int>();
		private int _droppedThisTurn;

		public void Add(BlockGroupObject blockGroupObject)
		{
			_objects.Add(blockGroupObject);
		}

		public void PushDropCondition(IGroupCondition condition)
		{
			_conditions.Add(condition);
		}

		/// <summary>
		/// Picks one of the group's blocks at random, weighted by their ratios, leaving out those
		/// that have made their most; null when none is left.
		/// </summary>
		public BlockGroupObject PickObject()
		{
			var open = _objects.FindAll(item => DroppedOf(item) < item.MaxDrops);
			int total = 0;
			foreach (BlockGroupObject item in open)
			{
				total += item.Ratio;
			}
			int roll = UnityEngine.Random.Range(0, total);
			foreach (BlockGroupObject item in open)
			{
				roll -= item.Ratio;
				if (roll < 0)
				{
					return item;
				}
			}
			return open.Count > 0 ? open[0] : null;
		}

		/// <summary>
		/// Whether the group may drop a new block into the column now: it is used for drops, has
		/// not made its blocks for this turn, and its conditions hold.
		/// </summary>
		public bool CanDropInto(Board board, int column)
		{
			if (!CanBeUsedForDrops || (GeneratePerTurn > 0 && _droppedThisTurn >= GeneratePerTurn))
			{
				return false;
			}
			if (_conditions.Count == 0)
			{
				return true;
			}
			bool any = false;
			foreach (IGroupCondition condition in _conditions)
			{
				bool holds = condition.CanFallFromColumn(board, column);
				if (ConditionAndIsUsed && !holds)
				{
					return false;
				}
				any |= holds;
			}
			return any;
		}

		/// <summary>
		/// Counts a block the group dropped.
		/// </summary>
		public void Dropped(BlockGroupObject item)
		{
			_dropped[item] = DroppedOf(item) + 1;
			_droppedThisTurn++;
		}

		public void ResetTurnData()
		{
			_droppedThisTurn = 0;
		}

		private int DroppedOf(BlockGroupObject item)
		{
			int count;
			return _dropped.TryGetValue(item, out count) ? count : 0;
		}
	}
}
