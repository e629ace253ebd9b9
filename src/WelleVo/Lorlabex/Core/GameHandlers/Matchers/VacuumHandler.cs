/*
 * Applies the vacuum booster to the column whose index the context holds under
 * VacuumBoosterUsedAt. Each cell of that column is examined for y from 0. Buckets, TNTs and rotors
 * are set aside. Other blocks the vacuum can remove are removed and queued for collection, and
 * cinnamonned blocks it can't remove get a RemoveBlock call. Score, collect and vacuum-explode
 * events follow. The set-aside special blocks are then chained, with all TNTs passed in one call
 * to TntBlockHandler. User interaction is switched off when any cell was cleared.
 */
using System.Collections.Generic;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
    public class VacuumHandler : GameHandler
    {
        public VacuumHandler()
        {
        }

        public override bool HandleGame(Board board, TurnSessionContext context)
        {
            object boosterUsed = context[TurnSessionContextKeys.VacuumBoosterUsedAt];
            if (boosterUsed != null)
            {
                // The context value is unboxed to int, so it must have been stored as a boxed int
                // column index.
                HandleVacuum(board, context, (int)boosterUsed, true);
            }

            return true;
        }

        private bool HandleVacuum(Board board, TurnSessionContext context, int vacuumUsedAt, bool isBooster)
        {
            bool vacuumEffected = false;
            // A negative column does nothing and returns false.
            if (vacuumUsedAt >= 0)
            {
                List<BlockSpacePoint> cellList = new List<BlockSpacePoint>();
                List<BlockSpace> specialBlockSpaceList = new List<BlockSpace>();
                List<CollectItem> toyCollectItemList = new List<CollectItem>(10), cookieCollectItemList = new List<CollectItem>(10);
                BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
                for (int y = 0; y < grid.YLength; y++)
                {
                    // The indexer takes x first, so vacuumUsedAt fixes the column and y walks its
                    // rows.
                    BlockSpace blockSpace = grid[vacuumUsedAt, y];
                    if (blockSpace.HasBlock() && blockSpace.CurrentBlock.CanBeRemovedByVacuum())
                    {
                        if (blockSpace.CurrentBlock is BucketBlock || blockSpace.CurrentBlock is TntBlock || blockSpace.CurrentBlock is RotorBlock)
                        {
                            // Special blocks stay in place until the column's ordinary blocks have
                            // been removed and their events raised.
                            specialBlockSpaceList.Add(blockSpace);
                        }
                        else
                        {
                            CollectGoal collectGoal = blockSpace.CurrentBlock.AsCollectGoal();
                            BlockType blockType = blockSpace.CurrentBlock.AsBlockType();

                            List<BlockSpace> bowlingBlockSpaces = null;
                            BowlingBlock bowlingBlock = blockSpace.CurrentBlock as BowlingBlock;
                            if (bowlingBlock != null)
                            {
                                // The cell list is read before removal. A removed bowling block
                                // adds all its cells, so a four-cell bowling block plus two single
                                // blocks gives six cells and Calculate(6).
                                bowlingBlockSpaces = bowlingBlock.manager.BlockSpaces;
                            }

                            bool needCollectAnimation = blockSpace.CurrentBlock is MagicHatBlock;
                            bool needToastParticle = blockSpace.CurrentBlock is ToastBlock;
                            bool isRemoved = blockSpace.HasBlock() && blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Vacuum);
                            if (isRemoved)
                            {
                                if (bowlingBlockSpaces != null)
                                {
                                    for (int i = 0; i < bowlingBlockSpaces.Count; i++)
                                    {
                                        BlockSpace explodedBombBlockSpace = bowlingBlockSpaces[i];
                                        cellList.Add(new BlockSpacePoint(explodedBombBlockSpace.X, explodedBombBlockSpace.Y, grid));
                                    }
                                }
                                else
                                {
                                    cellList.Add(new BlockSpacePoint(blockSpace.X, blockSpace.Y, grid));
                                }
                            }

                            // A magic hat, a toast or a bowling block is still collected when
                            // RemoveBlock returned false.
                            if (isRemoved || needCollectAnimation || needToastParticle || bowlingBlockSpaces != null)
                            {
                                if (collectGoal != CollectGoal.None)
                                {
                                    // Toast collects keep their cell and are raised before the
                                    // vacuum animation. Every other goal is queued with a null
                                    // cell and raised after it.
                                    if (needToastParticle)
                                    {
                                        toyCollectItemList.Add(new CollectItem(collectGoal, blockSpace, 0, 0, blockType));
                                    }
                                    else
                                    {
                                        cookieCollectItemList.Add(new CollectItem(collectGoal, null, 0, 0, blockType));
                                    }
                                }
                            }
                        }
                    }
                    else if (blockSpace.HasBlock() && blockSpace.CurrentBlock.IsCinnamonned())
                    {
                        blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Vacuum);
                    }
                }

                // The score is anchored at row 0 of the column and counts only removed cells.
                // Set-aside special blocks add nothing.
                board.TriggerAddScore(Algorithms.ScoreCalculator.Calculate(cellList.Count), new BlockSpacePoint(vacuumUsedAt, 0, board.CurrentBlockSpaceGrid), true);

                if (toyCollectItemList.Count > 0)
                {
                    board.TriggerCollectEvents(context, toyCollectItemList, true);
                }

                board.TriggerVacuumExplodeEvents(cellList);

                if (cookieCollectItemList.Count > 0)
                {
                    board.TriggerCollectEvents(context, cookieCollectItemList, true);
                }

                List<BlockSpace> tntBlockSpaces = new List<BlockSpace>();

                for (int i = 0; i < specialBlockSpaceList.Count; i++)
                {
                    BlockSpace specialBlockSpace = specialBlockSpaceList[i];
                    if (specialBlockSpace.CurrentBlock is BucketBlock)
                    {
                        BucketBlockHandler.CollectToBucket(specialBlockSpace, board, context, false, true);
                    }
                    else if (specialBlockSpace.CurrentBlock is TntBlock)
                    {
                        tntBlockSpaces.Add(specialBlockSpace);
                    }
                    else if (specialBlockSpace.CurrentBlock is RotorBlock)
                    {
                        // Rotors here use ExplodeRotor, whereas the TNT chain uses
                        // ExplodeRotorNonRecursive.
                        RotorHandler.ExplodeRotor(specialBlockSpace, board, context, false, true);
                    }
                }

                // This call runs even when the list is empty. With triggeredByAnotherItem true it
                // adds no move increase, and an empty list then does nothing.
                TntBlockHandler.ExplodeTntBlockSpace(tntBlockSpaces, board, context, false, true, true);

                // The result reflects only removed cells, so a column holding only special blocks
                // returns false and leaves interaction on.
                if (cellList.Count > 0)
                {
                    vacuumEffected = true;
                    board.IsUserInteractionEnabled = false;
                }
            }

            return vacuumEffected;
        }
    }
}
