using System.Collections.Generic;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A pinwheel with 4, 5 or 6 leaves, each filled in by a match of its colour.
	/// </summary>
	public class PinWheelBlock : Block
	{
		/// <summary>
		/// The leaf count of the last pinwheel made, for its goal icon.
		/// </summary>
		public static bool LatestCreatePinWheelBlockHasSixLeaves;
		public static bool LatestCreatePinWheelBlockHasFiveLeaves;

		public readonly bool[] FilledData;

		public PinWheelBlock(BlockType blockType) : base(blockType)
		{
			FilledData = new bool[4 + (blockType - BlockType.PinWheelBlock4)];
			LatestCreatePinWheelBlockHasSixLeaves = FilledData.Length == 6;
			LatestCreatePinWheelBlockHasFiveLeaves = FilledData.Length == 5;
		}

		/// <summary>
		/// A match beside the pinwheel fills the leaf of its colour (0-5); the pinwheel counts for
		/// its goal when its last leaf is filled.
		/// </summary>
		public void FillLeaf(TurnSessionContext context, Board board, int colorNo, Queue<AnimationItem> queue)
		{
			if (colorNo < 0 || colorNo >= FilledData.Length || FilledData[colorNo])
			{
				return;
			}
			FilledData[colorNo] = true;
			bool allColored = System.Array.TrueForAll(FilledData, filled => filled);
			board.TriggerPinWheelColorChangeEvents(CurrentBlockSpace, allColored, queue);
			if (allColored)
			{
				board.TriggerCollectEvents(context, new List<CollectItem> { new CollectItem(CollectGoal.PinWheel, CurrentBlockSpace, 0, 0, BlockType) }, true, queue);
			}
		}
	}
}
