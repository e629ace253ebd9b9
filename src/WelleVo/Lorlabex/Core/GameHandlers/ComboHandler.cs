/*
 * Handles taps on TntBlock, RotorBlock or BucketBlock items that touch other such items, turning
 * the group into one combo, and drains the queue of blocks a bucket combo creates. Each HandleGame
 * call first explodes at most one queued block, runs falls and sets the board moving or stopped,
 * and ends there when it did. Otherwise it reads the tapped cell from the context, gathers the
 * connected special items and passes them to ComboAction. ComboAction disables interaction and
 * picks one combo by item counts; when a bucket combo queues blocks, interactionWasDisabled
 * carries the touch re-enable until the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelleVo.Lorlabex.Core.GameHandlers.Matchers;
using WelleVo.Lorlabex.Core.GameHandlers.Moves;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts;
using UnityEngine;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;


namespace WelleVo.Lorlabex.Core.GameHandlers
{
    public class ComboHandler : GameHandler
    {
        /// <summary>
        /// HandleGame calls its HandleFalls after each queued block, so it must be set before
        /// queued blocks are processed.
        /// </summary>
        public FallDownAndLeftHandler CurrentFallDownHandler;
        /// <summary>
        /// Set when a bucket combo deferred the touch re-enable. The first HandleGame call that
        /// finds the queue empty clears it and fires the re-enable events.
        /// </summary>
        private bool interactionWasDisabled;

        public ComboHandler() : base()
        {
        }

        public override bool HandleGame(Board board, TurnSessionContext context)
        {
            if (board.BucketComboItemsQueue.Count > 0)
            {
                // The cell is looked up at dequeue time; if it is null, the call falls through to
                // the tap handling below.
                BlockSpace bs = ((Block)board.BucketComboItemsQueue.Dequeue()).CurrentBlockSpace;

                if (bs != null)
                {
                    // The type test is made on whatever the cell holds now. If that is neither
                    // rotor nor TNT, nothing explodes, but falls still run.
                    if (bs.HasBlock() && bs.CurrentBlock is RotorBlock)
                    {
                        RotorHandler.ExplodeRotorNonRecursive(bs, board, context, false, true);
                    }
                    else if (bs.HasBlock() && bs.CurrentBlock is TntBlock)
                    {
                        List<BlockSpace> explosionList = new List<BlockSpace>();
                        explosionList.Add(bs);
                        TntBlockHandler.ExplodeTntBlockSpace(explosionList, board, context, false, true, true);
                    }

                    if (this.CurrentFallDownHandler.HandleFalls(board, context, true))
                    {
                        board.CurrentGameState.BoardMoving();
                    }
                    else
                    {
                        board.CurrentGameState.BoardStop();
                    }

                    // Re-enables touch and hints after the last queued block. If
                    // interactionWasDisabled is set, the next call fires these events once more.
                    if (board.BucketComboItemsQueue.Count == 0)
                    {
                        board.TriggerTouchEnableAnimationEvents();
                        board.TriggerComboHintEnableAnimationEvents();
                        board.TriggerSpecialItemHintEnableAnimationEvents();
                    }

                    return true;
                }
            }
            else if (interactionWasDisabled)
            {
                interactionWasDisabled = false;
                board.TriggerTouchEnableAnimationEvents();
                board.TriggerComboHintEnableAnimationEvents();
                board.TriggerSpecialItemHintEnableAnimationEvents();
            }

            // A null or non-BlockSpace value ends the call.
            if (!(context[TurnSessionContextKeys.SelectedBlockSpace] is BlockSpace tappedBlockSpace))
            {
                return true;
            }

            if (!IsTappableSpecialItem(tappedBlockSpace, board))
            {
                return true;
            }

            List<BlockSpace> nearBlockSpaces = new List<BlockSpace>(10);

            FruitEffects.Instance.InitRackSpringShakeDrag(new Vector2(tappedBlockSpace.X, tappedBlockSpace.Y), 0.77f, 0.4f);

            board.TriggerOnClockRemove(tappedBlockSpace);

            // Example: tapping TNT A beside rotor B makes the search add B. Recursion from B then
            // finds A not yet listed and adds it, giving [B, A].
            PopulateSpecialItems(tappedBlockSpace, nearBlockSpaces, board, context);
            // Drops the tapped cell picked up on the way back. With no neighbours left there is no
            // combo, and the selection stays in the context.
            nearBlockSpaces.Remove(tappedBlockSpace);

            if (nearBlockSpaces.Count < 1)
            {
                return true;
            }

            ComboAction(tappedBlockSpace, nearBlockSpaces, board, context);


            return true;
        }

        /// <summary>
        /// Recurses depth-first through right, bottom, left and up steps, adding each tappable
        /// special item not yet in effectedSet. The start cell is not added first, so it joins the
        /// list when a neighbour leads back to it.
        /// </summary>
        public static void PopulateSpecialItems(BlockSpace selectedBlockSpace, List<BlockSpace> effectedSet, Board board, TurnSessionContext context)
        {
            BlockSpacePoint blockSpacePoint = new BlockSpacePoint(selectedBlockSpace, board.CurrentBlockSpaceGrid);
            if (blockSpacePoint.MoveRight())
            {
                if (!effectedSet.Contains(board.CurrentBlockSpaceGrid[blockSpacePoint]) && IsTappableSpecialItem(board.CurrentBlockSpaceGrid[blockSpacePoint], board))
                {
                    effectedSet.Add(board.CurrentBlockSpaceGrid[blockSpacePoint]);
                    PopulateSpecialItems(board.CurrentBlockSpaceGrid[blockSpacePoint], effectedSet, board, context);
                }
            }

            blockSpacePoint = new BlockSpacePoint(selectedBlockSpace, board.CurrentBlockSpaceGrid);
            if (blockSpacePoint.MoveBottom())
            {
                if (!effectedSet.Contains(board.CurrentBlockSpaceGrid[blockSpacePoint]) && IsTappableSpecialItem(board.CurrentBlockSpaceGrid[blockSpacePoint], board))
                {
                    effectedSet.Add(board.CurrentBlockSpaceGrid[blockSpacePoint]);
                    PopulateSpecialItems(board.CurrentBlockSpaceGrid[blockSpacePoint], effectedSet, board, context);
                }
            }

            blockSpacePoint = new BlockSpacePoint(selectedBlockSpace, board.CurrentBlockSpaceGrid);
            if (blockSpacePoint.MoveLeft())
            {
                if (!effectedSet.Contains(board.CurrentBlockSpaceGrid[blockSpacePoint]) && IsTappableSpecialItem(board.CurrentBlockSpaceGrid[blockSpacePoint], board))
                {
                    effectedSet.Add(board.CurrentBlockSpaceGrid[blockSpacePoint]);
                    PopulateSpecialItems(board.CurrentBlockSpaceGrid[blockSpacePoint], effectedSet, board, context);
                }
            }

            blockSpacePoint = new BlockSpacePoint(selectedBlockSpace, board.CurrentBlockSpaceGrid);
            if (blockSpacePoint.MoveUp())
            {
                if (!effectedSet.Contains(board.CurrentBlockSpaceGrid[blockSpacePoint]) && IsTappableSpecialItem(board.CurrentBlockSpaceGrid[blockSpacePoint], board))
                {
                    effectedSet.Add(board.CurrentBlockSpaceGrid[blockSpacePoint]);
                    PopulateSpecialItems(board.CurrentBlockSpaceGrid[blockSpacePoint], effectedSet, board, context);
                }
            }


        }

        /// <summary>
        /// Only a TntBlock, RotorBlock or BucketBlock whose CanBeTappedToDestroy is true qualifies;
        /// null or empty cells give false.
        /// </summary>
        public static bool IsTappableSpecialItem(BlockSpace bs, Board board)
        {
            return bs != null && bs.HasBlock() && (bs.CurrentBlock is TntBlock || bs.CurrentBlock is RotorBlock || bs.CurrentBlock is BucketBlock) && bs.CurrentBlock.CanBeTappedToDestroy();
        }

        /// <summary>
        /// Counts include the tapped block, and branches run in priority order: two buckets, bucket
        /// with TNT, bucket with rotor, two TNT, TNT with rotor, two rotors. Example: a tapped TNT
        /// touching a rotor and a bucket counts 1, 1, 1 and takes the bucket-with-TNT branch.
        /// </summary>
        private void ComboAction(BlockSpace tappedBlockSpace, List<BlockSpace> nearBlockSpaces, Board board, TurnSessionContext context)
        {
            bool blockHandled = false;
            // The touch re-enable events fire at the end of this method. If a bucket combo queued
            // blocks, they fire instead from HandleGame once the queue drains.
            board.IsUserInteractionEnabled = false;
            int tntCount = (tappedBlockSpace.CurrentBlock is TntBlock) ? 1 : 0;
            int rotorCount = (tappedBlockSpace.CurrentBlock is RotorBlock) ? 1 : 0;
            int bucketCount = (tappedBlockSpace.CurrentBlock is BucketBlock) ? 1 : 0;

            for (int i = 0; i < nearBlockSpaces.Count; i++)
            {
                BlockSpace bs = nearBlockSpaces[i];
                if (bs.CurrentBlock is RotorBlock)
                {
                    ++rotorCount;
                }
                if (bs.CurrentBlock is TntBlock)
                {
                    ++tntCount;
                }
                if (bs.CurrentBlock is BucketBlock)
                {
                    ++bucketCount;
                }
            }

            bool emitInteractionReenableEvents = true;
            try
            {
                if (bucketCount >= 2)
                {
                    // Each branch bumps its own counter on CurrentKontagentData before acting.
                    board.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI33++;
                    RemoveNearPositiveItems(tappedBlockSpace, nearBlockSpaces, board, context);
                    BucketBlockHandler.CollectToBucket(tappedBlockSpace, board, context, false, false, true);
                    blockHandled = true;
                }
                else if (bucketCount >= 1 && tntCount >= 1)
                {
                    board.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI23++;
                    // BucketCombo returns true when affected cells remained, and the re-enable is
                    // then deferred to HandleGame.
                    var instantInteractionReenable = BucketCombo(tappedBlockSpace, nearBlockSpaces, board, context, false);
                    blockHandled = true;
                    emitInteractionReenableEvents = !instantInteractionReenable;
                }
                else if (bucketCount >= 1 && rotorCount >= 1)
                {
                    board.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI13++;
                    var instantInteractionReenable = BucketCombo(tappedBlockSpace, nearBlockSpaces, board, context, true);
                    blockHandled = true;
                    emitInteractionReenableEvents = !instantInteractionReenable;
                }
                else if (tntCount >= 2)
                {
                    board.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI22++;
                    RemoveNearPositiveItems(tappedBlockSpace, nearBlockSpaces, board, context);
                    List<BlockSpace> explosionList = new List<BlockSpace>();
                    explosionList.Add(tappedBlockSpace);
                    TntBlockHandler.ExplodeTntBlockSpace(explosionList, board, context, false, true, false, false, true);
                    blockHandled = true;
                }
                else if (tntCount >= 1 && rotorCount >= 1)
                {
                    board.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI12++;
                    // Neighbours are removed without particles and the combo start is forced to
                    // TntBlock; the tapped cell then explodes as a rotor.
                    RemoveNearPositiveItems(tappedBlockSpace, nearBlockSpaces, board, context, false, null, BlockType.TntBlock);
                    RotorHandler.ExplodeRotor(tappedBlockSpace, board, context, false, false, false, true, false);
                    blockHandled = true;
                }
                else if (rotorCount >= 2)
                {
                    board.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI11++;
                    // Works like the branch above, but with particles and the combo start forced
                    // to Rotor.
                    RemoveNearPositiveItems(tappedBlockSpace, nearBlockSpaces, board, context, true, null, BlockType.Rotor);
                    RotorHandler.ExplodeRotor(tappedBlockSpace, board, context, false, false, true, false, false);
                    blockHandled = true;
                }
            }
            catch (Exception e)
            {

                // Each branch sets its flags only after its calls return, so after an exception
                // the selection stays and touch is re-enabled.
                Debug.Log("An error occured:" + e.StackTrace);
            }

            if (blockHandled)
            {
                // Clearing the selection keeps the next HandleGame call from handling the same tap
                // again.
                context[TurnSessionContextKeys.SelectedBlockSpace] = null;
            }

            if (emitInteractionReenableEvents)
            {
                board.TriggerTouchEnableAnimationEvents();
            }
            else
            {
                this.interactionWasDisabled = true;
            }
        }

        /// <summary>
        /// Each entry must hold a block, since its goal and type are read before the HasBlock
        /// check. Reading them before RemoveBlock makes them describe the removed block. The
        /// combo-start event fires once after all removals.
        /// </summary>
        private void RemoveNearPositiveItems(BlockSpace targetBs, List<BlockSpace> nearBlockSpaces, Board board, TurnSessionContext context, bool playParticle = true, Queue<AnimationQueue.AnimationItem> subQueue = null, BlockType forceBlockType = BlockType.Empty)
        {
            for (int i = 0; i < nearBlockSpaces.Count; i++)
            {
                BlockSpace bs = nearBlockSpaces[i];
                var collectGoal = bs.CurrentBlock.AsCollectGoal();
                var blockType = bs.CurrentBlock.AsBlockType();
                if (bs.HasBlock())
                {
                    bs.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.ComboNear, subQueue);
                }

                if (collectGoal != CollectGoal.None)
                {
                    List<CollectItem> nearCollectItems = new List<CollectItem>(2);
                    //Always collect from combo-ed items
                    nearCollectItems.Add(new CollectItem(collectGoal, bs, 0, 0, blockType));
                    board.TriggerCollectEvents(context, nearCollectItems, true, null);
                }
            }
            board.TriggerCreateComboStartEvents(targetBs, nearBlockSpaces, playParticle, forceBlockType);
        }

        /// <summary>
        /// Uses the one bucket in the combo, takes the cells it affects minus the combo cells, and
        /// removes the combo blocks. It then replaces each affected non-cinnamonned cell with a new
        /// rotor or TNT queued for HandleGame. Returns true when any affected cell remained, even
        /// if all of them were cinnamonned and none was queued.
        /// </summary>
        private bool BucketCombo(BlockSpace tappedBlockSpace, List<BlockSpace> nearBlockSpaces, Board board, TurnSessionContext context, bool rotor)
        {
            // All removal, repaint, collect and explode events below go through this one queue.
            Queue<AnimationQueue.AnimationItem> subQueue = new Queue<AnimationQueue.AnimationItem>();
            BlockSpace currentBucketBlockSpace = null;
            // Stays Empty when the tapped cell is the bucket; otherwise it takes the neighbouring
            // bucket's type and is passed to the repaint event.
            BlockType cinnamonConvertBlockType = BlockType.Empty;

            if (tappedBlockSpace.CurrentBlock is BucketBlock)
            {
                currentBucketBlockSpace = tappedBlockSpace;
            }
            else
            {
                // Only one bucket exists here, since two or more take the bucket-pair branch, so
                // exactly one neighbour matches.
                for (int i = 0; i < nearBlockSpaces.Count; i++)
                {
                    BlockSpace bs = nearBlockSpaces[i];
                    if (bs.CurrentBlock is BucketBlock)
                    {
                        currentBucketBlockSpace = bs;
                        cinnamonConvertBlockType = currentBucketBlockSpace.CurrentBlock.BlockType;
                    }
                }
            }

            // The neighbours and the tapped cell are dropped from this list because they are
            // cleared separately below.
            List<BlockSpace> spaces = BucketBlockHandler.PopulateEffectedBlockSpacesFromBucket(currentBucketBlockSpace, board.CurrentBlockSpaceGrid, board, false, false, context);

            for (int i = 0; i < nearBlockSpaces.Count; i++)
            {
                BlockSpace bs = nearBlockSpaces[i];
                if (spaces.Contains(bs))
                {
                    spaces.Remove(bs);
                }
            }

            if (spaces.Contains(tappedBlockSpace))
            {
                spaces.Remove(tappedBlockSpace);
            }
            RemoveNearPositiveItems(tappedBlockSpace, nearBlockSpaces, board, context, true, subQueue);

            var collectGoal = tappedBlockSpace.CurrentBlock.AsCollectGoal();
            var blockType = tappedBlockSpace.CurrentBlock.AsBlockType();

            if (tappedBlockSpace.HasBlock())
            {
                tappedBlockSpace.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.BucketSelf, subQueue);
            }

            if (collectGoal != CollectGoal.None)
            {
                var tappedCollectItems = new List<CollectItem>(2);
                //Always collect from bucket
                tappedCollectItems.Add(new CollectItem(collectGoal, tappedBlockSpace, 0, 0, blockType));
                board.TriggerCollectEvents(context, tappedCollectItems, true, null);
            }

            List<CollectItem> nearCollectItems = new List<CollectItem>(10);

            // Sorts highest Y first, then lowest X, which is also the order in which HandleGame
            // explodes the queued blocks.
            spaces.Sort(BucketComboItemComparator);

            List<BlockSpace> changedBlockSpaces = new List<BlockSpace>();
            List<BlockSpace> changedBlocksIfEmpty = new List<BlockSpace>();

            for (int i = 0; i < spaces.Count; i++)
            {
                BlockSpace bs = spaces[i];
                var targetCollectGoal = bs.CurrentBlock.AsCollectGoal();
                var targetBlockType = bs.CurrentBlock.AsBlockType();

                // A MagicHatBlock counts as cinnamonned but is still collected; other cinnamonned
                // blocks are not. Both flags are read before removal.
                var isMagicHat = bs.CurrentBlock is MagicHatBlock;
                var isCinnamoned = isMagicHat || bs.CurrentBlock.IsCinnamonned();

                if (bs.HasBlock())
                {
                    bs.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.Combo, subQueue);
                }

                if (targetCollectGoal != CollectGoal.None && (!isCinnamoned || isMagicHat))
                {
                    {
                        // Unlike the other collects, these items carry no cell.
                        nearCollectItems.Add(new CollectItem(targetCollectGoal, null, 0, 0, targetBlockType));
                    }
                }

                // Cinnamonned cells get no new block and go to the repaint event's
                // changedBlocksIfEmpty list.
                if (!isCinnamoned)
                {
                    changedBlockSpaces.Add(bs);
                }
                else
                {
                    changedBlocksIfEmpty.Add(bs);
                }

                if (!isCinnamoned)
                {
                    if (rotor)
                    {
                        // Rotor mode picks Rotor or RotorVertical at random for each cell, and the
                        // switch covers results 0 and 1.
                        switch (Statistics.Next(2))
                        {
                            case 0:
                                LevelFactory.InitBlockSpace(board, BlockType.Rotor, bs);
                                break;
                            case 1:
                                LevelFactory.InitBlockSpace(board, BlockType.RotorVertical, bs);
                                break;
                        }

                    }
                    else
                    {
                        LevelFactory.InitBlockSpace(board, BlockType.TntBlock, bs);
                    }

                    // HandleGame explodes one queued block per call.
                    board.BucketComboItemsQueue.Enqueue(bs.CurrentBlock);
                }

            }

            // The list still includes cinnamonned cells, so hints fire even if nothing was
            // replaced.
            if (spaces.Count > 0)
            {
                board.TriggerComboHintEvents(null);
            }

            board.TriggerRePaintBlockUiEvents(tappedBlockSpace, changedBlockSpaces, cinnamonConvertBlockType, changedBlocksIfEmpty, subQueue);

            if (nearCollectItems.Count > 0)
            {
                board.TriggerCollectEvents(context, nearCollectItems, true, subQueue);
            }

            // The tapped cell's explosion is raised after repaint and collects, on the same
            // subQueue.
            board.TriggerExplodeEvents(new List<BlockSpace>() { tappedBlockSpace }, true, subQueue);
            board.TriggerMoveIncrease();
            return spaces.Count > 0;
        }

        /// <summary>
        /// Orders by Y descending, then X ascending: (2,5) precedes (1,3) since 5 &gt; 3, and (1,3)
        /// precedes (4,3) since 1 &lt; 4. Equal coordinates give 0.
        /// </summary>
        private static int BucketComboItemComparator(BlockSpace first, BlockSpace second)
        {
            if (first.Y > second.Y)
                return -1;
            if (first.Y < second.Y)
                return 1;

            if (first.X < second.X)
                return -1;
            if (first.X > second.X)
                return 1;

            return 0;
        }


    }
}
