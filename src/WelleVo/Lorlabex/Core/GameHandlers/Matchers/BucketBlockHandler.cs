/*
 * Clears every block of a bucket's colour and reports collections, goals, score and animations to
 * the board. HandleGame is the entry point. It starts CollectToBucket either after a tapped
 * bucket's emoticon events finish or at once for a booster's target space. CollectToBucket asks
 * PopulateEffectedBlockSpacesFromBucket for the spaces to clear, and that method uses CanExplode
 * to match colours. It then removes those blocks and fires the board's collect, waffle, score and
 * bucket events. In combo mode, animations are kept in a queue per space; otherwise events are
 * sent as batches.
 */
using System;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
using UnityEngine;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
	/// <summary>
	/// For a bucket block, it triggers an explode of the all blocks that have the same color as the bucket block
	/// </summary>
	public class BucketBlockHandler : GameHandler
	{
		/// <summary>
		/// Always returns true, whether or not a bucket or booster was found.
		/// </summary>
		public override bool HandleGame (Board board, TurnSessionContext context)
		{
            // A tap on a bucket block takes precedence over a recorded booster target; the booster
            // branch runs only when this check fails.
            BlockSpace selectedBlockSpace = context [TurnSessionContextKeys.SelectedBlockSpace] as BlockSpace;

            // Direct bucket click
            if (selectedBlockSpace != null
                && selectedBlockSpace.HasBlock()
                && selectedBlockSpace.CurrentBlock is BucketBlock
                && selectedBlockSpace.CurrentBlock.CanBeTappedToDestroy())
            {
                // The board is marked moving before the emoticon animation, and it is stopped
                // again inside the callback, just before the collection runs.
                board.CurrentLevel.CurrentBoard.CurrentGameState.BoardMoving();
                // CollectToBucket is deferred to the callback, so no blocks are removed until the
                // emoticon events invoke it.
                board.TriggerCollectEmoticonEvents(selectedBlockSpace, () =>
                {
                    LevelManager.Instance.CurrentLevel.CurrentBoard.CurrentGameState.BoardStop();
                    CollectToBucket(selectedBlockSpace, board, context, false);
                });
            }
            else
            {
                // Block that clears via bucket
                BlockSpace bucketBoosterUsedBlockSpace = context[TurnSessionContextKeys.BucketBoosterUsedAt] as BlockSpace;
                // Any block type can be cleared this way, because isBooster=true bypasses the
                // tappable check in CollectToBucket.
                if (bucketBoosterUsedBlockSpace != null)
                {
                    board.CurrentLevel.CurrentBoard.CurrentGameState.BoardMoving();
                    // Sets the wait used for booster feedback; the tapped-bucket path leaves this
                    // value unchanged.
                    context.FeedbackWaitDuration = 0.8f;
                    CollectToBucket(bucketBoosterUsedBlockSpace, board, context, true);
                }
            }
			
			return true;
		}

		/// <summary>
		/// isBooster skips the tappable check and the move count, and it sends collect items with a
		/// null block space. triggeredByAnotherItem only suppresses the move count. bucketCombo
		/// widens what can be cleared and switches animations to per-space queues.
		/// </summary>
		public static void CollectToBucket(BlockSpace blockSpace, Board board, TurnSessionContext context, bool isBooster, bool triggeredByAnotherItem = false, bool bucketCombo = false, Queue<AnimationItem> currentQueue = null)
		{
            if (blockSpace == null || !blockSpace.HasBlock())
            {
                return;
            }

            // Only magic hats, toasts, buckets and blocks that behave like normal blocks can start
            // a collection, unless this is a bucket combo.
            if (!(blockSpace.CurrentBlock is MagicHatBlock ||
                blockSpace.CurrentBlock is ToastBlock ||
                blockSpace.CurrentBlock is BucketBlock ||
                blockSpace.CurrentBlock.DoesBehaveLikeNormalBlock() ||
                bucketCombo))
            {
                return;
            }

            // A booster may clear a block that cannot normally be tapped; a normal tap may not.
            if (!blockSpace.CurrentBlock.CanBeTappedToDestroy() && !isBooster)
            {
                return;
            }

            // A move is counted only for a direct player action, not for a booster or a chain
            // started by another item.
            if (!triggeredByAnotherItem && !isBooster)
            {
                board.TriggerMoveIncrease();
            }

            BlockType collectedBlockGoalBlockType;
            
            // The origin space is always the first entry, so it is processed with the BucketTapped
            // reason below.
            List<BlockSpace> effectedBlockSpace = PopulateEffectedBlockSpacesFromBucket(blockSpace, board.CurrentBlockSpaceGrid, board, isBooster, bucketCombo, context);

            List<CollectItem> collectList = new List<CollectItem>(effectedBlockSpace.Count);
            
            List<BlockSpace> collectedBlockSpaces = new List<BlockSpace>(effectedBlockSpace.Count);
            List<BlockSpace> freeBubbleBlockSpaces = new List<BlockSpace>();
            List<BlockSpace> bucketSpecials = new List<BlockSpace>();
            List<CollectItem> toastList = new List<CollectItem>();
            // Stays null outside combo mode; every later use of it is inside a bucketCombo branch.
            Dictionary<BlockSpace, Queue<AnimationItem>> blockSpaceAnimationItems = null;

            if (bucketCombo)
            {
                blockSpaceAnimationItems = new Dictionary<BlockSpace, Queue<AnimationItem>>();
            }

            for (int i = 0, length = effectedBlockSpace.Count; i < length; i++)
            {
                BlockSpace bs = effectedBlockSpace[i];
                // The goal and type are read before RemoveBlock, so they still describe the block
                // being cleared.
                CollectGoal blockSpaceItemGoal = bs.CurrentBlock.AsCollectGoal();
                collectedBlockGoalBlockType = bs.CurrentBlock.AsBlockType();
                bool isMagicHat = bs.CurrentBlock is MagicHatBlock;
                bool isToast = bs.CurrentBlock is ToastBlock;

                // Cinnamonned blocks and magic hats are not removed here. They are handled after
                // the main loop, in the combo or non-combo branch.
                if (bs.HasBlock() && (bs.CurrentBlock.IsCinnamonned() || isMagicHat))
                {
                    bucketSpecials.Add(bs);
                    continue;
                }

                Queue<AnimationItem> currentQueueBlockSpace = bucketCombo ? new Queue<AnimationItem>() : null;

                // The waffle condition is checked before removal, while the block is still in the
                // space.
                bool removeWaffle = bs.WaffleLayerCount > 0 && bs.CurrentBlock.CanExplodeFreeBubble();

                List<BlockSpace> jackpotBlockSpaces = null;
                {
                    BowlingBlock bowlingBlock = bs.CurrentBlock as BowlingBlock;
                    if (bowlingBlock != null)
                    {
                        // A bowling block stands for all of its manager's spaces, so a collected
                        // bowling block counts every one of them toward the score.
                        jackpotBlockSpaces = bowlingBlock.manager.BlockSpaces;
                    }
                }

                // Only the origin space gets ExplodeReason.BucketTapped; every other space gets
                // ExplodeReason.Bucket.
                bool isCollected = bs.HasBlock() && bs.CurrentBlock.RemoveBlock(
                    context,
                    board.CurrentBlockSpaceGrid,
                    board,
                    bs == blockSpace ? ExplodeReason.BucketTapped : ExplodeReason.Bucket,
                    currentQueueBlockSpace);

                if (isCollected)
                {
                    if (jackpotBlockSpaces != null)
                    {
                        collectedBlockSpaces.AddRange(jackpotBlockSpaces);
                    }
                    else
                    {
                        collectedBlockSpaces.Add(bs);
                    }

                    // The origin space is excluded from waffle removal, even when it has waffle
                    // layers.
                    if (removeWaffle && bs != blockSpace)
                    {
                        freeBubbleBlockSpaces.Add(bs);
                    }
                }

                if (isCollected || isToast)
                {
                    // Toasts add a toast item even when RemoveBlock reports nothing collected. In
                    // booster mode the item carries no block space.
                    toastList.Add(new CollectItem(CollectGoal.None, isBooster ? null : bs, 0, 0, collectedBlockGoalBlockType));
                }

                if (isCollected || isToast || jackpotBlockSpaces != null)
                {
                    // A collect-goal item is added only for blocks whose goal is not None; a
                    // bowling block's goal is added even if removal returned false.
                    if (blockSpaceItemGoal != CollectGoal.None)
                    {
                        collectList.Add(new CollectItem(blockSpaceItemGoal, isBooster ? null : bs, 0, 0, collectedBlockGoalBlockType));
                    }
                }

                // Only non-empty queues are stored, so a space with no animations has no
                // dictionary entry yet.
                if (currentQueueBlockSpace != null && currentQueueBlockSpace.Count > 0)
                {
                    blockSpaceAnimationItems.Add(bs, currentQueueBlockSpace);
                }
            }

            // The score depends only on the number of collected spaces. For example, a bowling
            // block with four managed spaces plus two coloured blocks gives a count of six.
            int score = ScoreCalculator.Calculate(collectedBlockSpaces.Count);
            Queue<AnimationItem> bucketQueue = new Queue<AnimationItem>();

            if (context != null)
            {
                // Marks that this turn produced its own animation queue.
                context[TurnSessionContextKeys.SubQueueGenerated] = true;
            }
            
            if (bucketCombo)
            {
                // In combo mode, the waffle animation is appended to the space's existing queue,
                // or to a new queue registered for that space.
                for (int i = 0; i < freeBubbleBlockSpaces.Count; i++)
                {
                    BlockSpace waffedBs = freeBubbleBlockSpaces[i];
                    Queue<AnimationItem> currentQueueWaffleBlockSpace;
                    // A space whose block's removal already queued animations gets the waffle's
                    // after them in that queue.
                    if (!blockSpaceAnimationItems.TryGetValue(waffedBs, out currentQueueWaffleBlockSpace))
                    {
                        currentQueueWaffleBlockSpace = new Queue<AnimationItem>();
                        blockSpaceAnimationItems.Add(waffedBs, currentQueueWaffleBlockSpace);
                    }
                    board.TriggerRemoveWaffle(context, waffedBs, 0, 0, currentQueueWaffleBlockSpace);
                }

                List<CollectItem> bucketSpecialToastCollectList = new List<CollectItem>();
                // Specials are removed only after the main loop, and each gets its own queue.
                // Magic hats also report their collect goal here.
                for (int i = 0; i < bucketSpecials.Count; i++)
                {
                    BlockSpace bs = bucketSpecials[i];
                    bool isMagicHat = bs.CurrentBlock is MagicHatBlock;
                    Block block = bs.CurrentBlock;
                    if (bs.HasBlock() && (block.IsCinnamonned() || isMagicHat))
                    {
                        Queue<AnimationItem> currentQueueBlockSpace = new Queue<AnimationItem>();
                        if (isMagicHat)
                        {
                            collectedBlockGoalBlockType = block.AsBlockType();
                            bucketSpecialToastCollectList.Add(new CollectItem(block.AsCollectGoal(), isBooster ? null : bs, 0, 0, collectedBlockGoalBlockType));
                        }
                        bs.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.Bucket, currentQueueBlockSpace);
                        // The special spaces skipped the main loop, so they have no entry yet, and
                        // Add does not collide with an existing one.
                        blockSpaceAnimationItems.Add(bs, currentQueueBlockSpace);
                    }
                }
                if (bucketSpecialToastCollectList.Count > 0)
                {
                    board.TriggerCollectEvents(context, bucketSpecialToastCollectList, false, overrideAnimationQueues: null, disableDynamicCollect: false);
                }
            }
            
            if (bucketCombo)
            {
                // Each collect item is sent alone, with its space's queue as the override. A queue
                // is created for any space that has none, so every item animates in its space's
                // sequence.
                for (int i = 0; i < collectList.Count; i++)
                {
                    var item = collectList[i];
                    Queue<AnimationItem> currentQueueBlockSpace = null;
                    blockSpaceAnimationItems.TryGetValue(item.BlockSpace, out currentQueueBlockSpace);
                    if (currentQueueBlockSpace == null)
                    {
                        currentQueueBlockSpace = new Queue<AnimationItem>();
                        blockSpaceAnimationItems[item.BlockSpace] = currentQueueBlockSpace;
                    }
                    board.TriggerCollectEvents(context, new List<CollectItem>() {item}, true, overrideAnimationQueues: currentQueueBlockSpace, disableDynamicCollect: !isBooster);
                }
            }
            
            // The bucket event gets the per-space queue map, which is null outside combo mode,
            // along with the caller's queue and a fresh bucket queue.
            board.TriggerCollectByBucketEvents(collectedBlockSpaces, isBooster, score, bucketSpecials, bucketCombo, currentQueue, bucketQueue, bucketCombo, blockSpaceAnimationItems);
            
            // The score is shown at the origin space, even when the cleared blocks lie elsewhere.
            board.TriggerAddScore(score, new BlockSpacePoint(blockSpace, board.CurrentBlockSpaceGrid));

            // Outside combo mode, all collect goals go in one batch, with toastList as the
            // animation items.
            if (!bucketCombo && collectList.Count > 0)
            {
                board.TriggerCollectEvents(context, collectList, true, overrideAnimationQueues: null, disableDynamicCollect: !isBooster, forceShowToast: false, animationItems: toastList);
            }

            // Outside combo mode, waffles and specials are handled after the bucket event, without
            // queues.
            if (!bucketCombo)
            {
                foreach (BlockSpace waffedBs in freeBubbleBlockSpaces)
                {
                    board.TriggerRemoveWaffle(context, waffedBs, 0, 0, null);
                }

                List<CollectItem> bucketSpecialCollectList = new List<CollectItem>();
                for (int i = 0; i < bucketSpecials.Count; i++)
                {
                    BlockSpace bs = bucketSpecials[i];
                    Block block = bs.CurrentBlock;
                    bool isMagicHat = bs.CurrentBlock is MagicHatBlock;
                    // The block is captured before RemoveBlock, so its type and goal can still be
                    // read afterwards for the magic hat item.
                    if (block.IsCinnamonned() || isMagicHat)
                    {
                        if (bs.HasBlock())
                            bs.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.Bucket);
                        if (isMagicHat)
                        {
                            collectedBlockGoalBlockType = block.AsBlockType();
                            bucketSpecialCollectList.Add(new CollectItem(block.AsCollectGoal(), isBooster ? null : bs, 0, 0, collectedBlockGoalBlockType));
                        }
                    }
                }
                if (bucketSpecialCollectList.Count > 0)
                {
                    board.TriggerCollectEvents(context, bucketSpecialCollectList, true);
                }
            }
            
            // Leaves the fall-down-and-left handler disabled after every collection that gets past
            // the early returns.
            board.CurrentLevel.CurrentFallDownAndLeftHandler.Enabled = false;
        }

        /// <summary>
        /// Returns the origin first, followed by matches in column-major grid order, with no
        /// duplicates. The set makes membership checks fast and keeps the origin from being added
        /// twice.
        /// </summary>
        public static List<BlockSpace> PopulateEffectedBlockSpacesFromBucket(BlockSpace selectedBlockSpace, BlockSpaceGrid currentBlockSpaceGrid, Board board, bool isBooster, bool bucketCombo, TurnSessionContext context)
        {
            List<BlockSpace> blockSpaces = new List<BlockSpace>() { selectedBlockSpace };
            HashSet<BlockSpace> blockSpaceSet = new HashSet<BlockSpace>() { selectedBlockSpace };
            // The bucket's own type is the colour reference for the cinnamonned check below.
            BlockType colorBlockType = selectedBlockSpace.CurrentBlock.BlockType;

            for (int x = 0; x < currentBlockSpaceGrid.XLength; x++)
            {
                for (int y = 0; y < currentBlockSpaceGrid.YLength; y++)
                {

                    BlockSpace bs = currentBlockSpaceGrid[x, y];

                    if (bs.HasBlock())
                    {
                        // Only in combo mode does CanBeDestroyedByDoubleBucket widen the targets,
                        // and it also bypasses the tappable check.
                        bool doubleBucket = bucketCombo && bs.CurrentBlock.CanBeDestroyedByDoubleBucket();
                        
                        if (bs.CurrentBlock.CanBeDestroyedByBucket() || doubleBucket)
                        {
                            // Outside combo mode, the block matches only if its solid colour
                            // matches the bucket's colour; see CanExplode.
                            if (CanExplode(selectedBlockSpace.CurrentBlock, bs.CurrentBlock, isBooster, bucketCombo))
                            {
                                if (bs.CurrentBlock.CanBeTappedToDestroy() || doubleBucket)
                                {
                                    if (!blockSpaceSet.Contains(bs))
                                    {
                                        blockSpaces.Add(bs);
                                        blockSpaceSet.Add(bs);
                                    }
                                    // A matched block skips the cinnamonned check, so it is never
                                    // considered twice.
                                    continue;
                                }
                            }
                        }

                        // Blocks that fail the colour test can still be added if they are
                        // cinnamonned.
                        if (bs.CurrentBlock.IsCinnamonned())
                        {
                            // In combo mode every cinnamonned block qualifies. Otherwise the block
                            // must have the bucket's solid colour and must not be a bucket itself.
                            if (bucketCombo
                                || (bs.CurrentBlock.BlockType.AsSolidColor() == colorBlockType.AsSolidColor()
                                && !(bs.CurrentBlock is BucketBlock)))
                            {
                                if (!blockSpaceSet.Contains(bs))
                                {
                                    blockSpaces.Add(bs);
                                    blockSpaceSet.Add(bs);
                                }
                            }
                            continue;
                        }
                    }
                }
            }
            return blockSpaces;
        }

        private static bool CanExplode(Block bucketBlock, Block targetBlock, bool isBooster, bool bucketCombo)
        {
            // In a combo, every block that passed the destroyability checks explodes, whatever its
            // colour.
            if (bucketCombo)
                return true;

            BlockType bucketBlockType = bucketBlock.BlockType.AsBucketColor();
            BlockType targetBlockType = targetBlock.BlockType.AsSolidColor();

            // Each bucket colour maps to one solid colour. For example, a Bucket3 clears a target
            // whose AsSolidColor() is SolidColor3, and nothing else.
            switch (bucketBlockType)
            {
                case BlockType.Bucket1:
                    return targetBlockType == BlockType.SolidColor1;

                case BlockType.Bucket2:
                    return targetBlockType == BlockType.SolidColor2;

                case BlockType.Bucket3:
                    return targetBlockType == BlockType.SolidColor3;

                case BlockType.Bucket4:
                    return targetBlockType == BlockType.SolidColor4;

                case BlockType.Bucket5:
                    return targetBlockType == BlockType.SolidColor5;

                case BlockType.Bucket6:
                    return targetBlockType == BlockType.SolidColor6;
            }

            // Bucket types outside the six listed cases match nothing.
            return false;
        }
    }
}
