/*
 * Starts the hint animation on each suggested block's view. It does nothing for a null or empty
 * list, or when touch input is not in the Normal state. Each listed space must hold a block view
 * whose parent animator carries a BlockAnimationController.
 */
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Touches;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
	public class SuggestMoveBlocksAnimation
	{
		public LevelManager CurrentLevelManager;

		public SuggestMoveBlocksAnimation(LevelManager levelManager)
		{
			CurrentLevelManager = levelManager;
		}

		public virtual void OnSuggestMoveBlocks(List<BlockSpace> blocksToBeSuggested)
		{
			if (blocksToBeSuggested == null || blocksToBeSuggested.Count == 0 ||
			    CurrentLevelManager.CurrentTouchManager.CurrentTouchState != TouchManager.TouchState.Normal)
				return;
			BlockSpaceUiGrid blockSpaceUiGrid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
			for (int i = 0; i < blocksToBeSuggested.Count; i++)
			{
				BlockSpace blockSpace = blocksToBeSuggested[i];
				BlockSpaceUi blockSpaceUi = blockSpaceUiGrid[blockSpace.X, blockSpace.Y];
				blockSpaceUi.CurrentBlockUi.ParentAnimator.GetComponent<BlockAnimationController>()
					.StartHintAnimation();
			}
		}
	}
}
