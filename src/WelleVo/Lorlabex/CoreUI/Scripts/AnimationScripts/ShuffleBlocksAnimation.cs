/*
 * Replays a board shuffle on the UI grid and queues one move animation per moved block on the
 * level's animation queue. Every block view is first lifted out of its source space, and only then
 * placed into its destination space. Lifting all of them first lets a move target a space that
 * another move empties without losing a block. A coroutine started when each move begins updates
 * sorting orders for the block's new row. ResumeGame is hooked both to the end of the last move
 * and to the start of a final touch-enable item.
 */
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
	public class ShuffleBlocksAnimation
	{
		public LevelManager CurrentLevelManager;

		public ShuffleBlocksAnimation(LevelManager levelManager)
		{
			CurrentLevelManager = levelManager;
		}

		public virtual void OnShuffleEvents(List<BlockSpaceMove> blocksToBeMoved, bool withoutAnimation)
		{
			// Each move runs 0.9 s; withoutAnimation sets 0 so blocks land at once but still go
			// through the queue.
			float time = 0.9f;
		
			if (withoutAnimation)
			{
				time = 0f;
			}

			BlockSpaceUiGrid blockSpaceUiGrid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
			// Keyed by the source point; Add throws if two moves share the same From.
			Dictionary<UnmutableBlockSpacePoint, BlockUi> liftedBlockUis = new Dictionary<UnmutableBlockSpacePoint, BlockUi>();

			for (int i = 0; i < blocksToBeMoved.Count; i++)
			{
				BlockSpaceMove moveItem = blocksToBeMoved[i];

				BlockSpaceUi fromBlockSpaceUi = blockSpaceUiGrid[moveItem.From];
				liftedBlockUis.Add(moveItem.From.AsUnmutable(), fromBlockSpaceUi.RemoveCurrentBlockUi());
			}

			for (int i = 0; i < blocksToBeMoved.Count; i++)
			{
				BlockSpaceMove blockSpaceMove = blocksToBeMoved[i];

				BlockSpaceUi blockSpaceUi = blockSpaceUiGrid[blockSpaceMove.To];

				BlockUi blockUi = liftedBlockUis[blockSpaceMove.From.AsUnmutable()];
				blockSpaceUi.CurrentBlockUi = blockUi;

				Vector3 targetPosition = blockSpaceUi.gameObject.transform.localPosition;
				AnimationItem animationItem = AnimationItemFactory.CreateStopBasedAnimationWithType(blockUi.gameObject.name, blockUi.gameObject.transform.MoveTo(targetPosition, time, EaseType.BackInOut), AnimationItemType.Swap);
				// Only the first move gets WaitAll priority; the rest keep the factory default.
				if (i == 0)
				{
					animationItem.Priority = AnimationItem.AnimationItemPriority.WaitAll;
				}

				animationItem.OnAnimationStarted += ()=>
				{
					CurrentLevelManager.StartCoroutine(ChangeSortingOrder(blockUi, blockSpaceMove));
				};

				if (i == blocksToBeMoved.Count - 1)
				{
					animationItem.OnAnimationEnded += ()=>
					{
						CurrentLevelManager.CurrentLevel.CurrentBoard.CurrentGameState.ResumeGame();
					};
				}

				CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItem);
			}

			AnimationItem lastAnimationItem = AnimationItemFactory.CreateTouchEnableAnimation(CurrentLevelManager);
			lastAnimationItem.OnAnimationStarted += () =>
			{
				CurrentLevelManager.CurrentLevel.CurrentBoard.CurrentGameState.ResumeGame();
			};
			CurrentLevelManager.CurrentAnimationQueueManager.Queue(lastAnimationItem);
		}

		/// <summary>
		/// Waits 0.5 s into the 0.9 s move, then uses the destination row as a band of ten orders:
		/// for To.Y = 3, glow is 29, block 30, hint 31 and front decor 33.
		/// </summary>
		private IEnumerator ChangeSortingOrder(BlockUi fromBlockUi, BlockSpaceMove shuffleMove)
		{
			yield return new WaitForSeconds(0.5f);
			fromBlockUi.GlowBlockSprite.sortingOrder = shuffleMove.To.Y * 10 - 1;
			fromBlockUi.BlockSprite.sortingOrder = shuffleMove.To.Y * 10;
			fromBlockUi.SyncExtras();
			fromBlockUi.FrontBlockDecor.sortingOrder = shuffleMove.To.Y * 10 + 3;
			fromBlockUi.HintDecor.sortingOrder = shuffleMove.To.Y * 10 + 1;
		}
	}
}
