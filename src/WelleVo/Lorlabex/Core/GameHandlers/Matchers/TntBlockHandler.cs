/*
 * Explodes TNT blocks, either one the player taps or one the TNT booster places, and chains into
 * other special blocks caught in the blast. HandleGame marks the board as moving while the TNT
 * emoticon event plays and runs the explosion in its completion callback; the booster path
 * explodes at once. ExplodeTntBlockSpace asks PopulateEffectedBlockSpacesFromTnt for each TNT's
 * reach, removes those blocks, and raises explode, collect and score events. It then sends buckets
 * and rotors hit by the blast to their handlers and recurses once on the TNTs the blast reached.
 * The context's AroundExplodedTntBlockspaces set grows with every cell inside any blast radius
 * during the turn.
 */
using System;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
    public class TntBlockHandler : GameHandler
    {
        public TntBlockHandler()
        {
        }

        public override bool HandleGame(Board board, TurnSessionContext context)
        {
            // Both the tapped cell and the booster cell are read from the context, so without one
            // the handler can do nothing and reports false.
            if (context == null)
            {
                return false;
            }

            BlockSpace selectedBlockSpace = context[TurnSessionContextKeys.SelectedBlockSpace] as BlockSpace;
            if (selectedBlockSpace != null && selectedBlockSpace.HasBlock() && selectedBlockSpace.CurrentBlock is TntBlock && selectedBlockSpace.CurrentBlock.CanBeTappedToDestroy())
            {
                // The state goes back to stopped only inside the callback, right before the
                // explosion runs, so the board stays marked as moving for the whole emoticon
                // event.
                board.CurrentLevel.CurrentBoard.CurrentGameState.BoardMoving();

                board.TriggerTntEmoticonEvents(selectedBlockSpace, () =>
                                                                   {
                                                                       board.CurrentLevel.CurrentBoard.CurrentGameState.BoardStop();
                                                                       List<BlockSpace> blockSpaces = new List<BlockSpace> { selectedBlockSpace };
                                                                       ExplodeTntBlockSpace(blockSpaces, board, context);
                                                                   });
            }

            // This is checked separately from the tap, so a context holding both a tapped TNT and
            // a booster cell explodes both.
            BlockSpace tntBoosterUsedAt = context[TurnSessionContextKeys.TntBoosterUsedAt] as BlockSpace;
            if (tntBoosterUsedAt != null)
            {
                List<BlockSpace> blockSpaces = new List<BlockSpace> { tntBoosterUsedAt };
                ExplodeTntBlockSpace(blockSpaces, board, context, true);
            }

            return true;
        }

        /// <summary>
        /// Explodes the listed TNT cells in order, each gathered against the board as the earlier
        /// ones left it. doubleTnt widens the reach from radius 1 to 3 and is also passed to the
        /// explode event. triggeredByAnotherItem skips the move increase, sends 1.5 instead of 1 to
        /// the explode event, and lets forceNoBlocking clear the last explosion's wait flag. Every
        /// TNT in the list shares checkedTntBlockSpaces, so a special block reached by two blasts
        /// is chained only once.
        /// </summary>
        public static void ExplodeTntBlockSpace(List<BlockSpace> tntBlockSpaces, Board board, TurnSessionContext context, bool isBooster = false, bool animate = true,
                                                bool triggeredByAnotherItem = false, bool forceNoBlocking = false, bool doubleTnt = false)
        {
            // The recursive call below and the vacuum both pass true, so a chain set off by one
            // tap or booster adds a single move increase.
            if (!triggeredByAnotherItem)
            {
                board.TriggerMoveIncrease();
            }

            // The set holds each listed TNT's own cell plus every bucket, TNT and rotor in reach.
            // Entries that are not in the input list are chained after the loop.
            HashSet<BlockSpace> checkedTntBlockSpaces = new HashSet<BlockSpace>(); //To Protect second too fast collect action
            for (int i = 0; i < tntBlockSpaces.Count; i++)
            {
                //blockSpacesThatWillBeExplode and unTiedBlockSpaces could not be changed after this method.
                BlockSpace tntBlockSpace = tntBlockSpaces[i];
                // These sets are new for each TNT, while the special set persists across the loop.
                HashSet<BlockSpace> blockSpacesThatWillBeExplode = new HashSet<BlockSpace>(), unTiedBlockSpaces = new HashSet<BlockSpace>();
                // Arguments go in parameter order, so checkedTntBlockSpaces fills the
                // specialItemSet parameter and the local unTiedBlockSpaces fills
                // blockSpacesThatWillBeUnTied.
                PopulateEffectedBlockSpacesFromTnt(blockSpacesThatWillBeExplode, checkedTntBlockSpaces, unTiedBlockSpaces, tntBlockSpace, board.CurrentBlockSpaceGrid,
                                                   board, context, doubleTnt);

                int scoreCount = 0;
                // Cells animated as exploded. A removed bowling block adds every cell of its
                // manager instead of only the hit cell.
                List<BlockSpace> allExplodedWithCinnomons = new List<BlockSpace>(5);
                List<CollectItem> toyCollectItemList = new List<CollectItem>(5), cookieCollectItemList = new List<CollectItem>(5);
                int minX = 99, minY = 99;
                // Animation items that RemoveBlock adds collect here and are handed to this TNT's
                // explode event.
                Queue<AnimationQueue.AnimationItem> subQueue = new Queue<AnimationQueue.AnimationItem>();
                Dictionary<BlockSpace, BowlingBlockManager> bombSpecialBlockSpaces = new Dictionary<BlockSpace, BowlingBlockManager>();
                foreach (BlockSpace blockSpace in blockSpacesThatWillBeExplode)
                {
                    // Every gathered cell counts toward the score, including the TNT cell and
                    // cells found empty. For example, the TNT cell plus four ordinary blocks gives
                    // ScoreCalculator.Calculate(5).
                    scoreCount++;
                    // A bowling ball leaves all its cells at its first hit cell, so its other
                    // cells are found empty here.
                    if (!blockSpace.HasBlock())
                    {
                        continue;
                    }
                    // Goal, type and the hat and toast flags are read before RemoveBlock, because
                    // removal may empty the cell.
                    var collectGoal = blockSpace.CurrentBlock.AsCollectGoal();
                    var blockType = blockSpace.CurrentBlock.AsBlockType();
                    bool needCollectAnimation = blockSpace.CurrentBlock is MagicHatBlock;
                    bool needCollectToastParticle = blockSpace.CurrentBlock is ToastBlock && !IsBlockspaceAlreadyEffected(blockSpace, context);
                    bool isRemoved = false;

                    BowlingBlockManager bowlingBlockManager = null;
                    BowlingBlock bowlingBlock = blockSpace.CurrentBlock as BowlingBlock;
                    if (bowlingBlock != null)
                    {
                        bowlingBlockManager = bowlingBlock.manager;
                    }

                    // Removal uses ExplodeReason.Tnt and this TNT's sub-queue; only a true result
                    // adds the cell or cells to the exploded list.
                    if (blockSpace.HasBlock() && blockSpace.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.Tnt, subQueue,
                                                                                     0, 0))
                    {
                        if (bowlingBlockManager != null)
                        {
                            allExplodedWithCinnomons.AddRange(bowlingBlockManager.BlockSpaces);
                        }
                        else
                        {
                            allExplodedWithCinnomons.Add(blockSpace);
                        }

                        isRemoved = true;
                    }

                    // A collect item is also made when RemoveBlock returned false, provided the
                    // block is a magic hat, a toast not already affected, or a bowling block.
                    if (needCollectAnimation || needCollectToastParticle || isRemoved || bowlingBlockManager != null)
                    {
                        // Only goals the level tracks are collected. Bowling goals go to their own
                        // list and are collected one at a time through their manager; all other
                        // goals are raised together as one collect event.
                        if (collectGoal != CollectGoal.None && board.CurrentLevel.CollectGoals.ContainsKey(collectGoal))
                        {
                            if (collectGoal != CollectGoal.Bowling)
                            {
                                toyCollectItemList.Add(new CollectItem(collectGoal, blockSpace, 0, 0, blockType));
                            }
                            else
                            {
                                cookieCollectItemList.Add(new CollectItem(collectGoal, blockSpace, 0, 0, blockType));
                            }

                            if (bowlingBlockManager != null)
                            {
                                // The manager is stored under the hit cell, so the bowling loop
                                // below can find it through the collect item's cell.
                                bombSpecialBlockSpaces[blockSpace] = bowlingBlockManager;
                            }

                            minX = Math.Min(minX, blockSpace.X);
                            minY = Math.Min(minY, blockSpace.Y);
                        }
                    }
                }

                // Chained explosions send 1.5 rather than 1 to the explode event. forceNoBlocking
                // removes the wait flag that the last TNT would otherwise pass.
                if (triggeredByAnotherItem)
                {
                    board.TriggerExplodeTntEvents(tntBlockSpace, allExplodedWithCinnomons, isBooster, animate, 1.5f,
                                                  !forceNoBlocking && (i == tntBlockSpaces.Count - 1), doubleTnt, i == tntBlockSpaces.Count - 1, subQueue);
                }
                else
                {
                    // Only the last TNT in the list passes true. For example, with three TNTs only
                    // index 2 adds the wait.
                    bool addWaitAllEvents = i == tntBlockSpaces.Count - 1;
                    board.TriggerExplodeTntEvents(tntBlockSpace, allExplodedWithCinnomons, isBooster, animate, 1f, addWaitAllEvents, doubleTnt,
                                                  i == tntBlockSpaces.Count - 1, subQueue);
                }

                if (toyCollectItemList.Count > 0)
                {
                    board.TriggerCollectEvents(context, toyCollectItemList, true);
                }

                if (cookieCollectItemList.Count > 0)
                {
                    for (int j = 0; j < cookieCollectItemList.Count; j++)
                    {
                        CollectItem ci = cookieCollectItemList[j];
                        // Each bowling collect goes to its block's manager along with the hit
                        // cell, instead of being raised as a board collect event.
                        var bowlingBlockManager = bombSpecialBlockSpaces[ci.BlockSpace];
                        bowlingBlockManager.HandleTriggerCollectEventsForBowling(context, board, ExplodeReason.Tnt, CollectGoal.Bowling, ci.BlockSpace);
                    }
                }

                // The score is computed from the gathered-cell count and placed at this TNT's
                // cell.
                board.TriggerAddScore(Algorithms.ScoreCalculator.Calculate(scoreCount), new BlockSpacePoint(tntBlockSpace, board.CurrentBlockSpaceGrid), true);

                // Cinnamonned blocks in reach were kept out of the explode set. Each one gets a
                // single RemoveBlock call here, after the blast's events.
                foreach (BlockSpace blockSpace in unTiedBlockSpaces)
                {
                    if (blockSpace.HasBlock() && blockSpace.CurrentBlock.IsCinnamonned())
                    {
                        blockSpace.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.Tnt);
                    }
                }
            }

            // Special blocks reached by any listed TNT are chained after all the listed TNTs have
            // exploded. Buckets are collected, rotors explode without recursion, and further TNTs
            // are gathered for a single recursive call.
            List<BlockSpace> specialBlockSpaceList = new List<BlockSpace>();
            foreach (BlockSpace checkedTntBlockSpace in checkedTntBlockSpaces)
            {
                // Each listed TNT put its own cell into the set while gathering, so this check
                // keeps it from exploding again.
                if (!tntBlockSpaces.Contains(checkedTntBlockSpace))
                {
                    // The block type is tested now, after all removals, so each cell is handled by
                    // the block it holds at this point.
                    if (checkedTntBlockSpace.CurrentBlock is BucketBlock)
                    {
                        BucketBlockHandler.CollectToBucket(checkedTntBlockSpace, board, context, false, true);
                    }
                    else if (checkedTntBlockSpace.CurrentBlock is TntBlock)
                    {
                        specialBlockSpaceList.Add(checkedTntBlockSpace);
                    }
                    else if (checkedTntBlockSpace.CurrentBlock is RotorBlock)
                    {
                        RotorHandler.ExplodeRotorNonRecursive(checkedTntBlockSpace, board, context, false, true);
                    }
                }
            }

            if (specialBlockSpaceList.Count > 0) //if there is a tnt, call collect method again.
            {
                // The recursive call passes triggeredByAnotherItem as true, so it adds no move
                // increase and uses the chained timing.
                ExplodeTntBlockSpace(specialBlockSpaceList, board, context, false, true, true);
            }
        }

        /// <summary>
        /// Gathers one TNT's blast. The TNT cell goes into both the explode set and the special
        /// set. Every cell within radius 1, or 3 for double TNT, is recorded in the context.
        /// Neighbours that TNT can destroy are sorted three ways: cinnamonned ones go to the untie
        /// set, buckets, TNTs and rotors go to the special set, and the rest go to the explode set.
        /// Cells that IsBlockspaceAlreadyEffected reports are dropped, except cinnamonned ones.
        /// </summary>
        public static void PopulateEffectedBlockSpacesFromTnt(HashSet<BlockSpace> blockSpacesThatWillBeExplode, HashSet<BlockSpace> specialItemSet,
                                                              HashSet<BlockSpace> blockSpacesThatWillBeUnTied, BlockSpace selectedBlockSpace,
                                                              BlockSpaceGrid currentBlockSpaceGrid, Board board, TurnSessionContext context, bool doubleTnt)
        {
            blockSpacesThatWillBeExplode.Add(selectedBlockSpace);
            specialItemSet.Add(selectedBlockSpace);
            BlockSpacePoint selectedPoint = new BlockSpacePoint(selectedBlockSpace.X, selectedBlockSpace.Y, currentBlockSpaceGrid);
            foreach (BlockSpace blockSpace in currentBlockSpaceGrid.Around(selectedPoint, doubleTnt ? 3 : 1))
            {
                if (context != null)
                {
                    // The set is created on first use and stored back into the context, so it
                    // keeps growing across calls that share the context. Every cell in range is
                    // added, breakable or not.
                    HashSet<BlockSpace> aroundExplodedTntBlockspaces =
                        (HashSet<BlockSpace>)context[TurnSessionContextKeys.AroundExplodedTntBlockspaces];

                    if (aroundExplodedTntBlockspaces == null)
                    {
                        aroundExplodedTntBlockspaces = new HashSet<BlockSpace>();
                        context[TurnSessionContextKeys.AroundExplodedTntBlockspaces] = aroundExplodedTntBlockspaces;
                    }

                    aroundExplodedTntBlockspaces.Add(blockSpace);
                }

                // Cells already in the explode set, such as the TNT's own cell or a cell gathered
                // earlier, are skipped.
                if (!blockSpacesThatWillBeExplode.Contains(blockSpace) && blockSpace.HasBlock() && blockSpace.CurrentBlock.CanBeDestroyedByTnt())
                {
                    if (blockSpace.CurrentBlock.IsCinnamonned())
                    {
                        blockSpacesThatWillBeUnTied.Add(blockSpace);
                    }
                    else
                    {
                        if (IsBlockspaceAlreadyEffected(blockSpace, context))
                        {
                            continue;
                        }

                        if (blockSpace.CurrentBlock is BucketBlock || blockSpace.CurrentBlock is TntBlock || blockSpace.CurrentBlock is RotorBlock)
                        {
                            if (!specialItemSet.Contains(blockSpace))
                            {
                                specialItemSet.Add(blockSpace); // must be second collections because of boom/boom combinations
                            }
                        }
                        else
                        {
                            blockSpacesThatWillBeExplode.Add(blockSpace);
                        }
                    }
                }
            }
        }
    }
}
