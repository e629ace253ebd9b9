/*
 * Handles a tap on an ordinary colored block by finding the same-colored group connected to it,
 * rejecting taps that cannot start a match, and running the removal as a coroutine. HandleGame
 * does the checks synchronously and pauses the turn context, and HandleRemove later removes the
 * group, scores it and fires explode or collect events. It then turns the tapped cell into a gift
 * stage or a booster sized by the group, clears cinnamonned neighbours of the same color, and
 * resumes the context. Wrong moves share InvokeWrongMove, which fires the event, shakes the cell
 * and always returns false.
 */
namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
	using WelleVo.Lorlabex.Core.Helpers;
	using WelleVo.Lorlabex.Core.SimpleTypes;
	using WelleVo.Lorlabex.CoreUI.Scripts;
	using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;
	using UnityEngine;
	using ActivitiesDialogScript = FendeNor.Lorlabex.CoreUI.Scripts.ActivitiesDialogScript;
	using BoosterType = FendeNor.Lorlabex.Core.BoosterOperations.BoosterType;

	public class NormalBlockHandler : GameHandler
	{
		private readonly MatchCalculator _matcher;
		/// <summary>
		/// Set while HandleRemove waits for the removal animation, so a second coroutine started in
		/// that window exits at once; it is cleared right after the wait.
		/// </summary>
		private bool _handleRemoving;

		public NormalBlockHandler(MatchCalculator matcher)
		{
			_matcher = matcher;
		}

		/// <summary>
		/// Returns false only for a wrong move; true means the tap was handled, ignored, or queued
		/// for removal.
		/// </summary>
		public override bool HandleGame(Board board, TurnSessionContext context)
		{
			var selectedBlockSpace = context[TurnSessionContextKeys.SelectedBlockSpace] as BlockSpace;
			if (selectedBlockSpace != null && selectedBlockSpace.Y < 0)
			{
				return InvokeWrongMove(board, selectedBlockSpace, context);
			}

			if (
				selectedBlockSpace == null ||
				!selectedBlockSpace.HasBlock() ||
				!selectedBlockSpace.CurrentBlock.IsValidToTouch())
			{
				// An empty selection or empty cell returns true with no effect; a block that
				// cannot be touched falls through to InvokeWrongMove and returns false.
				return selectedBlockSpace == null || !selectedBlockSpace.HasBlock() || selectedBlockSpace.CurrentBlock.IsValidToTouch() ||
					   InvokeWrongMove(board, selectedBlockSpace, context);
			}

			// Blocks that do not match by color are accepted silently rather than treated as a
			// wrong move.
			if (!selectedBlockSpace.CurrentBlock.CanBeMatchedWithSameColor())
			{
				return true;
			}

			var touchingList = _matcher.FindTouchingBlockSpaces(
				selectedBlockSpace,
				board.CurrentBlockSpaceGrid
			);

			var hasClockRemove = false;
			// The loop runs only when the group has at least two cells, so a lone block leaves
			// hasClockRemove false and counts as a wrong move.
			for (var index = 0; index < touchingList.Count && touchingList != null && touchingList.Count > 1; index++)
			{
				board.TriggerOnClockRemove(touchingList[index]);
				hasClockRemove = true;
			}

			if (!hasClockRemove)
			{
				return InvokeWrongMove(board, selectedBlockSpace, context);
			}

			// Input stays paused until the ResumeBlock call at the end of HandleRemove.
			context.PauseBlock();
			LevelManager.Instance.StartCoroutine(HandleRemove(touchingList, selectedBlockSpace, board, context));
			return true;
		}

		private IEnumerator HandleRemove(List<BlockSpace> list, BlockSpace blockSpace, Board board, TurnSessionContext context)
		{
			if (_handleRemoving) yield break;
			_handleRemoving = true;
			var curBlock = blockSpace.CurrentBlock;

			if (!(curBlock is RotorBlock) && !(curBlock is TntBlock) && !(curBlock is BucketBlock))
				FruitEffects.Instance.InitRackSpringShakeDrag(new Vector2(blockSpace.X, blockSpace.Y), 0, 0);
			var maxNumber = FruitEffects.Instance.ShineRemove(list, blockSpace);

			// The delay grows with the value ShineRemove returns; for example 4 gives 0.4 + 4 ×
			// 0.075 = 0.7 seconds.
			yield return new WaitForSeconds(0.4f + (maxNumber * 0.075f));
			_handleRemoving = false;

			// Count is the group size found at tap time and chooses the outcome below, while the
			// score uses only the cells actually removed.
			var count = list.Count;
			var removedBlockSpaces = new List<BlockSpace>(count * 2);
			var goalCollectItems = new List<CollectItem>(5);
			var allCollectItems = new List<CollectItem>();
			// The tapped cell may have lost its block during the wait; then nothing is removed and
			// only the selection is cleared.
			if (blockSpace.CurrentBlock != null)
			{
				var tappedBlockType = blockSpace.CurrentBlock.BlockType;
				board.TriggerMoveIncrease();
				// 99 works as an upper bound only while grid coordinates stay below it; rootY and
				// rootX become the top-left corner used for each block's relative offset.
				var rootY = 99;
				var rootX = 99;
				foreach (var current in list)
				{
					rootY = Math.Min(rootY, current.Y);
					rootX = Math.Min(rootX, current.X);
				}

				var cinnamonnedBlockSpaces = new List<BlockSpace>();
				foreach (var current in list)
				{
					// Goal and type are read before RemoveBlock, since the block may no longer be
					// there afterwards.
					var collectGoal = current.CurrentBlock.AsCollectGoal();
					var blockType = current.CurrentBlock.AsBlockType();
					var removed = current.HasBlock() &&
							   current.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.Match, null, current.X - rootX, current.Y - rootY);
					if (removed)
					{
						allCollectItems.Add(new CollectItem(collectGoal, current, 0, 0, blockType));
						removedBlockSpaces.Add(current);
						if (collectGoal != CollectGoal.None)
						{
							goalCollectItems.Add(new CollectItem(collectGoal, current, 0, 0, blockType));
						}

						foreach (var aroundBlockSpace in board.CurrentBlockSpaceGrid.AroundWithoutCorners(new BlockSpacePoint(current, board.CurrentBlockSpaceGrid)))
						{
							if (!aroundBlockSpace.HasBlock())
							{
								continue;
							}

							var currentBlock = aroundBlockSpace.CurrentBlock;
							if (!currentBlock.IsCinnamonned() ||
								currentBlock.BlockType.AsSolidColor() != blockType.AsSolidColor() ||
								!currentBlock.CanBeUncinnamonnedWithSameColor())
							{
								continue;
							}

							// A neighbour shared by two removed cells is added twice; the HasBlock
							// check in the later loop skips the second pass.
							cinnamonnedBlockSpaces.Add(aroundBlockSpace);
						}
					}
				}

				list = removedBlockSpaces;
				board.TriggerAddScore(ScoreCalculator.Calculate(list.Count), new BlockSpacePoint(blockSpace, board.CurrentBlockSpaceGrid), true, false);
				board.TriggerPlaySoundEffects(AnimationQueue.ShortAudioEffectType.ClickWrongClip);
				// A gift tap advances the gift instead of exploding the group or creating a
				// booster, whatever the group size.
				if (tappedBlockType == BlockType.GiftClosedBlock || tappedBlockType == BlockType.GiftOpenedBlock)
				{
					HandleGiftItem(context, list, blockSpace, board, tappedBlockType);
				}
				else if (count < 5)
				{
					board.TriggerExplodeEvents(list, false, null);

					if (goalCollectItems.Count > 0)
					{
						board.TriggerCollectEvents(context, goalCollectItems, true, null, false, false, false, default(Vector3), allCollectItems);
					}
				}
				else
				{
					// Groups of five or more become a booster, so their collect events carry no
					// full item list and are not flagged like the plain explosion's.
					CreateSpecialItem(list, blockSpace, board, tappedBlockType, count);
					if (goalCollectItems.Count > 0)
					{
						board.TriggerCollectEvents(context, goalCollectItems, false, null, false, false, false, default(Vector3), null);
					}
				}

				// Cinnamonned neighbours are removed only after the explosion or booster events
				// have fired for the main group.
				foreach (var cinnamonnedBlockSpace in cinnamonnedBlockSpaces)
				{
					if (!cinnamonnedBlockSpace.HasBlock())
					{
						continue;
					}

					cinnamonnedBlockSpace.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.Match, null, cinnamonnedBlockSpace.X - rootX,
						cinnamonnedBlockSpace.Y - rootY);
				}
			}

			context[TurnSessionContextKeys.SelectedBlockSpace] = null;
			context.ResumeBlock();
		}

		/// <summary>
		/// Tiers by group size: 9 or more gives a bucket in the tapped color, 7 or 8 a TNT block, 5
		/// or 6 a rotor; a group of 8 yields TNT.
		/// </summary>
		private void CreateSpecialItem(List<BlockSpace> blockSpacesExploded, BlockSpace blockSpaceTapped, Board board, BlockType tappedBlockType, int count)
		{
			if (count < 5)
			{
				return;
			}

			var blockSpacePoint = new BlockSpacePoint(blockSpaceTapped, board.CurrentBlockSpaceGrid);
			var blockSpace = board.CurrentBlockSpaceGrid[blockSpacePoint];

			if (count >= 9)
			{
				var bucketColor = tappedBlockType.AsBucketColor();
				LevelFactory.InitBlockSpace(board, bucketColor, blockSpace);
				// The puzzle cube task counts only in levels without a time limit, while TNT and
				// rotor always count.
				if (!board.CurrentLevel.IsThereTimeLimit)
				{
					GameTaskManager.getInstace().CollectBlock(BoosterType.PuzzleCube);
				}
				SetActivities(BlockType.Bucket1);
			}
			else if (count >= 7)
			{
				LevelFactory.InitBlockSpace(board, BlockType.TntBlock, blockSpace);
				GameTaskManager.getInstace().CollectBlock(BoosterType.Tnt);
				SetActivities(BlockType.TntBlock);
			}
			else if (count >= 5)
			{
				var blockType = BlockType.Rotor;
				// Picks horizontal or vertical rotor orientation at random with a value of 0 or 1.
				switch (Statistics.Next(2))
				{
					case 0:
						blockType = BlockType.Rotor;
						break;

					case 1:
						blockType = BlockType.RotorVertical;
						break;
				}

				LevelFactory.InitBlockSpace(board, blockType, blockSpace);
				GameTaskManager.getInstace().CollectBlock(BoosterType.RotorItem);
				SetActivities(BlockType.Rotor);
			}

			// Interaction is disabled here and left for the special item events to handle.
			board.IsUserInteractionEnabled = false;
			board.TriggerCreateSpecialItemEvents(blockSpace, blockSpacesExploded, true, true);
		}
		
		private void SetActivities(BlockType type)
		{
			if (ActivitiesDialogScript.activity != null)
			{
				var curActivityCollectList = ActivitiesDialogScript.activity.activity.activityCollectList;
				for (int i = 0; i < curActivityCollectList.Count; i++)
				{
					// Compares the collect type's text, parsed as an integer, with the block
					// type's numeric value; every matching entry is incremented and the dialog is
					// refreshed once per match.
					if (int.Parse(curActivityCollectList[i].collectType.ToString()) == (int)type)
					{
						curActivityCollectList[i].collectNumberIndex++;
						ActivitiesDialogScript.SetActivities(null, 0, false);
					}
				}
			}
		}
		/// <summary>
		/// A closed gift becomes an opened one; an opened gift becomes exposed and is then removed
		/// at once with the gift explode reason, offset 0, 0.
		/// </summary>
		private void HandleGiftItem(TurnSessionContext context,  List<BlockSpace> blockSpacesExploded, BlockSpace blockSpaceTapped, Board board, BlockType tappedBlockType)
		{
			var blockSpacePoint = new BlockSpacePoint(blockSpaceTapped, board.CurrentBlockSpaceGrid);
			var blockSpace = board.CurrentBlockSpaceGrid[blockSpacePoint];

			if (tappedBlockType == BlockType.GiftClosedBlock)
			{
				LevelFactory.InitBlockSpace(board, BlockType.GiftOpenedBlock, blockSpace);
			}
			else if (tappedBlockType == BlockType.GiftOpenedBlock)
			{
				LevelFactory.InitBlockSpace(board, BlockType.GiftExposedBlock, blockSpace);
			}

			board.IsUserInteractionEnabled = false;
			board.TriggerCreateSpecialItemEvents(blockSpace, blockSpacesExploded, true, true);

			if (tappedBlockType == BlockType.GiftOpenedBlock && blockSpace.HasBlock())
			{
				blockSpace.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.GiftExplode, null, 0, 0);
			}
		}
		private static bool InvokeWrongMove(Board board, BlockSpace selectedBlockSpace, TurnSessionContext context)
		{
			board.TriggerWrongMovePerformedEvents(selectedBlockSpace);
			FruitEffects.Instance.InitRackSpringShakeDrag(new Vector2(selectedBlockSpace.X, selectedBlockSpace.Y), 0, 0);
			return false;
		}
	}
}
