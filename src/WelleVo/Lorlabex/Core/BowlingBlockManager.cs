using System.Collections.Generic;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// The cells of one bowling ball, which fills 2x2 cells.
	/// </summary>
	public class BowlingBlockManager
	{
		public readonly List<BlockSpace> BlockSpaces = new List<BlockSpace>();

		private bool _collected;

		/// <summary>
		/// Counts the ball for its goal once, however many of its cells a blast reached.
		/// </summary>
		public void HandleTriggerCollectEventsForBowling(TurnSessionContext context, Board board, ExplodeReason reason, CollectGoal goal, BlockSpace blockSpace,
			BlockSpace selected = null, BlockType blockType = BlockType.BowlingBlock1, Queue<AnimationItem> queue = null)
		{
			if (_collected)
			{
				return;
			}
			_collected = true;
			board.TriggerCollectEvents(context, new List<CollectItem> { new CollectItem(goal, blockSpace, 0, 0, blockType) }, true, queue);
		}
	}
}
