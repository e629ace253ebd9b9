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

		public void Add(BlockGroupObject blockGroupObject)
		{
			_objects.Add(blockGroupObject);
		}

		public void PushDropCondition(IGroupCondition condition)
		{
			_conditions.Add(condition);
		}

		/// <summary>
		/// Picks one of the group's blocks at random, weighted by their ratios; null for an
		/// empty group.
		/// </summary>
		public BlockGroupObject PickObject()
		{
			int total = 0;
			foreach (BlockGroupObject item in _objects)
			{
				total += item.Ratio;
			}
			int roll = UnityEngine.Random.Range(0, total);
			foreach (BlockGroupObject item in _objects)
			{
				roll -= item.Ratio;
				if (roll < 0)
				{
					return item;
				}
			}
			return _objects.Count > 0 ? _objects[0] : null;
		}
	}
}
