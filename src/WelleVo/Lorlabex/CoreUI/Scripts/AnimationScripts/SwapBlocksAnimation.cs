/*
 * Animates the exchange of two blocks. SwapBlocks swaps the two block views in the UI grid at once
 * and returns three queue items in order: a blocking item, the move of the from block, and the
 * move of the to block, each move taking 0.3 s. OnSwapBlocks stops all board animations, hooks the
 * re-enabling of user interaction onto the first move, and queues the three items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Touches;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
	public class SwapBlocksAnimation
	{
		public LevelManager CurrentLevelManager;

		public SwapBlocksAnimation(LevelManager levelManager)
		{
			CurrentLevelManager = levelManager;
		}

		public List<AnimationItem> SwapBlocks(BlockSpaceMove move)
		{
			BlockSpaceUiGrid blockSpaceUiGrid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
			List<AnimationItem> result = new List<AnimationItem>();

			BlockSpaceUi fromBlockSpaceUi = blockSpaceUiGrid[move.From];
			BlockSpaceUi toBlockSpaceUi = blockSpaceUiGrid[move.To];

			// Both views are removed before either is placed, so neither assignment overwrites the
			// other.
			BlockUi fromBlockUi = fromBlockSpaceUi.RemoveCurrentBlockUi();
			BlockUi toBlockUi = toBlockSpaceUi.RemoveCurrentBlockUi();

			toBlockSpaceUi.CurrentBlockUi = fromBlockUi;
			fromBlockSpaceUi.CurrentBlockUi = toBlockUi;

			// Read after the exchange: toPos is where the from block travels, fromPos where the to
			// block travels.
			Vector3 toPos = toBlockSpaceUi.gameObject.transform.localPosition;
			Vector3 fromPos = fromBlockSpaceUi.gameObject.transform.localPosition;

			fromBlockUi.PlayBeforeSwapAnimation();
			toBlockUi.PlayBeforeSwapAnimation();

			UnityEngine.Object.Destroy(CurrentLevelManager.CurrentBoardUi.CurrentSwapHighlightDustPrefab);

			result.Add(AnimationItemFactory.CreateBlockingAnimation(1));

			AnimationItem firstSwapAnimationItem = AnimationItemFactory.CreateStopBasedAnimationWithType(
				fromBlockUi.gameObject.name, fromBlockUi.gameObject.transform.MoveTo(toPos, 0.3f, EaseType.SineOut),
				AnimationItemType.Swap);

			// When the first move ends, touch returns to Normal and both blocks take the sorting
			// band of their new rows. Moving from row 2 to row 3 gives the from block glow and
			// sprite 30, hint 31 and front 33, and the to block 20, 20, 21 and 23.
			firstSwapAnimationItem.OnAnimationEnded += () =>
			{
				CurrentLevelManager.CurrentTouchManager.SwitchBooster(TouchManager.TouchState.Normal);
				fromBlockUi.PlayAfterSwapAnimation();
				toBlockUi.PlayAfterSwapAnimation();
				fromBlockUi.GlowBlockSprite.sortingOrder = move.To.Y * 10;
				fromBlockUi.BlockSprite.sortingOrder = move.To.Y * 10;
				fromBlockUi.FrontBlockDecor.sortingOrder = move.To.Y * 10 + 3;
				fromBlockUi.HintDecor.sortingOrder = move.To.Y * 10 + 1;
                    
				toBlockUi.GlowBlockSprite.sortingOrder = move.From.Y * 10;
				toBlockUi.BlockSprite.sortingOrder = move.From.Y * 10;
				toBlockUi.FrontBlockDecor.sortingOrder = move.From.Y * 10 + 3;
				toBlockUi.HintDecor.sortingOrder = move.From.Y * 10 + 1;
				fromBlockUi.SyncExtras();
				toBlockUi.SyncExtras();
			};

			result.Add(firstSwapAnimationItem);

			AnimationItem secondSwapAnimationItem = AnimationItemFactory.CreateStopBasedAnimationWithType(
				toBlockUi.gameObject.name, toBlockUi.gameObject.transform.MoveTo(fromPos, 0.3f, EaseType.SineOut),
				AnimationItemType.Swap);

			result.Add(secondSwapAnimationItem);

			return result;
		}

		public void OnSwapBlocks(BlockSpaceMove blocksToBeSwaped)
		{
			CurrentLevelManager.CurrentBoardUi.StopAllAnimation();
			List<AnimationItem> animationItems = SwapBlocks(blocksToBeSwaped);
			// Index 1 is the first move item; changing the order of the list SwapBlocks returns
			// changes which item re-enables interaction.
			animationItems[1].OnAnimationEnded += () =>
			{
				CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = true;
			};
			for (int i = 0; i < animationItems.Count; i++)
			{
				CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItems[i]);
			}
		}
	}
}
