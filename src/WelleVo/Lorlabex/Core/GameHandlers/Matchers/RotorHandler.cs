/*
 * Resolves rotor blocks on the board. A tapped rotor clears its row or column, a rotor booster
 * clears a whole row as a train, and combos with another rotor or with TNT widen the sweep into a
 * plus or a three-wide band. HandleGame is the entry point: it defers a tapped rotor to an
 * emoticon callback, which runs ExplodeRotorNonRecursive, and that method explodes any
 * perpendicular rotors the sweeps reach in waves rather than by recursion. ExplodeRotorHorizontal
 * and ExplodeRotorVertical list cells nearest first and destroy the rotor's own cell before
 * removing, chaining or collecting the rest, raising blocking, animation, collect and score events
 * on the board. Every sweep shares the turn context: it records swept cells in one hash set and
 * sets a flag when it uses its own animation sub-queue.
 */
using System;
using System.Collections.Generic;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using System.Linq;
using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
using System.Collections;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
    /// <summary>
    /// Has no fields and keeps no state of its own. HandleGame is the only instance member; every
    /// other helper is static and works only on the board, grid, context and queues passed to it.
    /// </summary>
    public class RotorHandler : GameHandler
    {
        public RotorHandler()
        {
        }

        /// <summary>
        /// Gathers the cells within one step of the selected cell, as the grid's Around returns
        /// them for radius 1, keeping only cells whose blocks allow collection on a TNT-rotor
        /// combo. It then hands them to the board as one gather animation aimed at the selected
        /// cell. It removes nothing itself; the two sweeps in ExplodeRotor's TNT branch do the
        /// removing afterwards.
        /// </summary>
        static void CollectAroundBlocks(BlockSpace selectedBlockSpace, Board board, TurnSessionContext context)
        {
            // Builds the point type that Around expects from the cell's coordinates, bound to the
            // current grid.
            var spacePoint = new WelleVo.Lorlabex.Core.SimpleTypes.BlockSpacePoint(selectedBlockSpace.X, selectedBlockSpace.Y, board.CurrentBlockSpaceGrid);

            var gatheredBlocks = new List<BlockSpace>();
            // Empty cells and blocks that refuse this kind of collection are left out, so the list
            // can end up empty.
            foreach (var blockSpace in board.CurrentBlockSpaceGrid.Around(spacePoint, 1))
            {
                if (blockSpace.HasBlock() && blockSpace.CurrentBlock.CanBeCollectedOnTntRotorCombo())
                {
                    gatheredBlocks.Add(blockSpace);
                }
            }

            // Raised unconditionally, so the gather event goes out once per TNT combo even when no
            // neighbour qualified.
            board.TriggerBigRotorGatherAnimationEvents(gatheredBlocks, selectedBlockSpace);
        }

        /// <summary>
        /// Chooses the sweep shape from the flags in a fixed order: rotorCombo wins over tntCombo,
        /// and only when neither is set does the rotor's own orientation matter. Combos call it,
        /// and so do sweeps that meet a perpendicular rotor without a chain queue, which makes it
        /// the recursive path. isBooster and triggeredByAnotherItem pass through to the sweeps, and
        /// either one keeps a sweep from raising a move increase.
        /// </summary>
        public static void ExplodeRotor(BlockSpace selectedBlockSpace, Board board,
            TurnSessionContext context,
            bool isBooster = false,
            bool triggeredByAnotherItem = false,
			bool rotorCombo = false,
            bool tntCombo = false,
            bool fastAnimation = false,
            Queue<AnimationItem> currentQueue = null)
        {
			// Two rotors combined. A horizontal sweep runs with plusShapedRotor set, and it starts
			// a vertical sweep from the same cell once that cell is destroyed, giving a plus.
			// triggeredByAnotherItem is passed as true, so neither arm raises a move increase
			// itself.
			if (rotorCombo)
			{				
                ExplodeRotorHorizontal(null, selectedBlockSpace, board, context, isBooster, true, false, fastAnimation, currentQueue, null, false, true);

                // The single move increase for a rotor-rotor combo. It is raised even when
                // isBooster is true, whereas the plain path skips it for boosters.
                board.TriggerMoveIncrease();
			}
            else if (tntCombo) 
            {
                // One fresh queue object for both arms. The horizontal sweep receives it as
                // rotorComboQueue and uses it as its row queue, and the vertical sweep receives it
                // as its current queue.
                var queue = new Queue<AnimationItem>();

                // Raised first, while the neighbouring blocks are still on the board. The two
                // three-wide bands below cover every cell within one step of the rotor and would
                // otherwise have cleared them.
                CollectAroundBlocks(selectedBlockSpace, board, context);

                // tntCombo is true here, so the row sweep covers rows Y-1, Y and Y+1 where the
                // grid has them. triggeredByAnotherItem is passed through unchanged, so a directly
                // made TNT-rotor combo raises its one move increase inside this call.
                ExplodeRotorHorizontal(null, selectedBlockSpace, board, context, 
                    isBooster, 
                    triggeredByAnotherItem, 
                    true,
                    fastAnimation, 
                    currentQueue,
                    queue);

                // Raised between the two arms with a fixed count of 10, after the row arm and
                // before the column arm.
                board.TriggerRotorBlockingEvents(10);

                // The column arm, also three wide (columns X-1 to X+1). It runs with
                // triggeredByAnotherItem true, so it adds no second move increase, and it makes
                // its own column queue.
                ExplodeRotorVertical(null, selectedBlockSpace, board, context, 
                    isBooster,
                    true,
                    true, 
                    fastAnimation,
                    queue);
            }
            else
            {
                // A rotor that can be tapped to destroy fires along its own orientation.
                if (selectedBlockSpace != null && selectedBlockSpace.HasBlock() && selectedBlockSpace.CurrentBlock is RotorBlock && selectedBlockSpace.CurrentBlock.CanBeTappedToDestroy())
                {
                    // Safe cast, because the condition above has already checked the block type.
                    RotorBlock rotorBlock = ((RotorBlock)selectedBlockSpace.CurrentBlock);
                    if (rotorBlock.IsVertical())
                    {
                        ExplodeRotorVertical(null, selectedBlockSpace, board, context, isBooster, triggeredByAnotherItem, false, fastAnimation, currentQueue);
                    }
                    else
                    {
                        ExplodeRotorHorizontal(null, selectedBlockSpace, board, context, isBooster, triggeredByAnotherItem, false, fastAnimation, currentQueue);
                    }
                }
                else
                {
                    // Any cell that does not hold a tappable rotor falls back to a horizontal
                    // sweep from that cell.
                    ExplodeRotorHorizontal(null, selectedBlockSpace, board, context, isBooster, triggeredByAnotherItem, false, fastAnimation, currentQueue);
                }
            }                        
        }

        /// <summary>
        /// Clears the rotor's row outward from the selected cell. It first lists the cells nearest
        /// first, then walks the list: it destroys the selected cell at index 0 and removes, chains
        /// or collects every other cell. When chainItems is null, a vertical rotor met on the row
        /// is exploded at once through ExplodeRotor; otherwise it is queued for the next wave of
        /// ExplodeRotorNonRecursive. rowQueue is non-null only when the sweep was triggered by
        /// another item or given rotorComboQueue; otherwise the board calls receive a null queue.
        /// </summary>
        static void ExplodeRotorHorizontal(Queue<ChainItem> chainItems, BlockSpace selectedBlockSpace, Board board,
            TurnSessionContext context,
            bool isBooster = false,
            bool triggeredByAnotherItem = false,
            bool tntCombo = false,
            bool fastAnimation = false,
            Queue<AnimationItem> currentQueue = null,
            Queue<AnimationItem> rotorComboQueue = null,
            bool startConsumingNewQueueOnEnd = false,
            bool plusShapedRotor = false)
        {                       
            // Cells whose blocks this sweep actually destroyed, with every cell of a bowling group
            // counting. Its size sets the score at the end.
            var blockSpaces = new List<BlockSpace>(30);            
            BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;            
            // Cells to visit, nearest first. Index 0 is always the selected cell itself, because
            // counter 0 adds grid[X, Y] first.
            List<BlockSpace> orderedByDistance = new List<BlockSpace>(30);

            int counter;
            // Worked order: X=2 on a 5-wide row gives counter 0 → 2, counter 1 → 3 then 1, counter
            // 2 → 4 then 0. Once one side passes the edge it simply adds nothing there, so the
            // loop runs the full row length to reach the far edge from any start.
            for (counter = 0; counter < grid.XLength; counter++)
            {
                if (selectedBlockSpace.X + counter < grid.XLength)
                {
                    orderedByDistance.Add(grid[selectedBlockSpace.X + counter, selectedBlockSpace.Y]);

                    ///if rotor tnt
                    if (tntCombo)
                    {                        
                        // With tntCombo, the rows just above and below join at the same distance,
                        // making a band three rows tall where the grid allows. Contains is needed
                        // because the left branch at counter 0 revisits the same column and would
                        // list those cells twice.
                        if (selectedBlockSpace.Y + 1 < grid.YLength && !orderedByDistance.Contains(grid[selectedBlockSpace.X + counter, selectedBlockSpace.Y + 1]))
                            orderedByDistance.Add(grid[selectedBlockSpace.X + counter, selectedBlockSpace.Y + 1]);

                        if (selectedBlockSpace.Y - 1 >= 0 && !orderedByDistance.Contains(grid[selectedBlockSpace.X + counter, selectedBlockSpace.Y - 1]))
                            orderedByDistance.Add(grid[selectedBlockSpace.X + counter, selectedBlockSpace.Y - 1]);
                    }
                }

                // Mirrors the right-hand step on the left side, at the same distance.
                if (selectedBlockSpace.X - counter >= 0)
                {
                    // At counter 0 the left and right cells are the same, so the centre is listed
                    // only once.
                    if (counter != 0)
                        orderedByDistance.Add(grid[selectedBlockSpace.X - counter, selectedBlockSpace.Y]);

                    if (tntCombo)
                    {
                        if (selectedBlockSpace.Y + 1 < grid.YLength && !orderedByDistance.Contains(grid[selectedBlockSpace.X - counter, selectedBlockSpace.Y + 1]))
                            orderedByDistance.Add(grid[selectedBlockSpace.X - counter, selectedBlockSpace.Y + 1]);

                        if (selectedBlockSpace.Y - 1 >= 0 && !orderedByDistance.Contains(grid[selectedBlockSpace.X - counter, selectedBlockSpace.Y - 1]))
                            orderedByDistance.Add(grid[selectedBlockSpace.X - counter, selectedBlockSpace.Y - 1]);
                    }
                }
            }

            // Distance in columns from the rotor of the last removable cell reached. It starts at
            // 0, the rotor's own column.
            int columnToRemove = 0;
            int firstX = selectedBlockSpace.X;

            // Stays null unless index 0 sets it. Every later board call in this sweep uses it.
            Queue<AnimationItem> rowQueue = null;

            for (int i = 0; i < orderedByDistance.Count; i++)
            {
                var blockSpace = orderedByDistance[i];
                // Index 0 is the rotor's own cell, handled before any other cell.
                if (i == 0)
                {
                    /* destroy selected */
                    if (triggeredByAnotherItem)
                    {
                        // A sweep started by another item gets its own queue, but a combo's
                        // rotorComboQueue takes precedence over it.
                        rowQueue = new Queue<AnimationItem>();
                    }
                    if (rotorComboQueue != null)
                    {
                        rowQueue = rotorComboQueue;
                    }
                        
                    // Tells the rest of the turn that animations went to a separate queue. This is
                    // skipped when there is no context.
                    if (rowQueue != null && context != null)
                        context[TurnSessionContextKeys.SubQueueGenerated] = true;

                    // Read before RemoveBlock, so the collect event still knows what the rotor was
                    // after the cell empties. The selected cell and blockSpace are the same grid
                    // cell at index 0.
                    var collectableGoal = selectedBlockSpace.CurrentBlock.AsCollectGoal();
                    var blockType = selectedBlockSpace.CurrentBlock.AsBlockType();

                    if (blockSpace.HasBlock())
                    {
                        // The rotor's own removal goes to the caller's current queue rather than
                        // rowQueue.
                        blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor, currentQueue);
                    }

                    // True when the cell is empty after removal. It is passed to the animation as
                    // its instant-destroy flag.
                    bool instantDestroy = blockSpace.CurrentBlock == null;

                    // For the rotor's own cell, Cinnamon is excluded as well as None. Later cells
                    // on the row exclude only None.
                    if (collectableGoal != CollectGoal.None && collectableGoal != CollectGoal.Cinnamon)
                    {
                        var collect = new List<CollectItem>();

                        collect.Add(new CollectItem(collectableGoal, blockSpace, 0, 0, blockType));

                        board.TriggerCollectEvents(context, collect, true, 
                            rowQueue);
                    }

                    // The second argument true marks this as the horizontal animation; the
                    // vertical sweep passes false at the same point.
                    board.TriggerPlayRotorAnimationEvents(blockSpace, true, tntCombo, fastAnimation, currentQueue, 
                        rowQueue, startConsumingNewQueueOnEnd, instantDestroy, false);
                    // Plus shape for a rotor-rotor combo. A column sweep starts from the same, now
                    // emptied, cell with rowQueue as its current queue and rotorRotorCombo set. It
                    // is told it was triggered by another item, so it makes its own column queue
                    // and adds no move increase.
                    if (plusShapedRotor)
                        ExplodeRotorVertical(null, blockSpace, board, context, false, true, false, fastAnimation, rowQueue, null, false, true);
                }
                else
                {
                    // One hash set per turn context, created on first use and shared by every row,
                    // column and train sweep on that context. Each visited cell after the first is
                    // added, whether or not anything is removed from it, and the set keeps a cell
                    // only once.
                    HashSet<BlockSpace> rotorRowBlockSpaces = (HashSet<BlockSpace>)context[TurnSessionContextKeys.OnExplodedRotorRowBlockspaces];
                    if(rotorRowBlockSpaces == null)
                    {
                        rotorRowBlockSpaces = new HashSet<BlockSpace>();
                        context[TurnSessionContextKeys.OnExplodedRotorRowBlockspaces] = rotorRowBlockSpaces;
                    }
                    rotorRowBlockSpaces.Add(blockSpace);

                    /* destroy effected */
                    if (blockSpace.HasBlock() && blockSpace.CurrentBlock.CanBeRemovedByRotor())
                    {
                        // Example: a rotor at X=2 meets removable cells at X=3, then X=1, then
                        // X=5, with X=4 and X=0 holding nothing removable. X=3 is distance 1,
                        // which raises blocking for 1 and sets columnToRemove to 1. X=1 is also
                        // distance 1, so nothing is raised. X=5 is distance 3, which raises 2. In
                        // a TNT band the three cells at one distance raise it once.
                        int orderedIndex = Math.Abs(blockSpace.X - firstX);
                        if (orderedIndex - columnToRemove > 0)
                        {
                            board.TriggerRotorBlockingEvents(orderedIndex - columnToRemove, fastAnimation, rowQueue);
                            columnToRemove = Math.Abs(blockSpace.X - firstX);
                        }                        

                        // Buckets and TNT each go to their own handler once per cell per turn, as
                        // judged by IsBlockspaceAlreadyEffected. A bucket or TNT that is already
                        // affected falls through to the generic branch at the end.
                        if (blockSpace.CurrentBlock is BucketBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context))
                        {
                            BucketBlockHandler.CollectToBucket(blockSpace, board, context, false, true, false, rowQueue);
                        }
                        else if (blockSpace.CurrentBlock is TntBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context))
                        {
                            List<BlockSpace> tntBlockSpaces = new List<BlockSpace>();
                            tntBlockSpaces.Add(blockSpace);

                            // The TNT goes off at once through its own handler, with no row queue
                            // argument.
                            TntBlockHandler.ExplodeTntBlockSpace(tntBlockSpaces, board, context, 
                                false, true,
                                true, false, false);
                        }
                        else if (blockSpace.CurrentBlock is RotorBlock)
                        {
                            // Only a vertical rotor chains from a row sweep. A horizontal one lies
                            // on the row already being cleared and is removed like an ordinary
                            // block.
                            RotorBlock rotor = ((RotorBlock)blockSpace.CurrentBlock);

                            if (rotor.IsVertical())
                            {
                                // Immediate recursion through ExplodeRotor with
                                // triggeredByAnotherItem true and rowQueue as its current queue.
                                // That call sweeps the rotor's column if it can be tapped to
                                // destroy, and its row otherwise.
                                if (chainItems == null)
                                {
                                    ExplodeRotor(blockSpace, board, context, false, true, false, false, false, rowQueue);
                                }
                                else
                                {
                                    // Deferred. The cell and this sweep's row queue are kept, so
                                    // the next wave can explode the rotor with that queue as its
                                    // current queue.
                                    ChainItem item = new ChainItem
                                    {
                                        SubQueue = rowQueue,
                                        BlockSpace = blockSpace
                                    };

                                    chainItems.Enqueue(item);
                                }
                            }
                            else
                            {
                                // Goal, type and kind are read before RemoveBlock, since removal
                                // can empty the cell.
                                CollectGoal collectableGoal = blockSpace.CurrentBlock.AsCollectGoal();
                                BlockType blockType = blockSpace.CurrentBlock.AsBlockType();
                                bool isMagicHat = blockSpace.CurrentBlock is MagicHatBlock;

                                // A toast not yet affected this turn is collected even when
                                // RemoveBlock reports it was not destroyed. The same holds for
                                // magic hats and for any bowling block.
                                bool isToast = blockSpace.CurrentBlock is ToastBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context);

                              
                                // A bowling block belongs to a group held by its manager. The
                                // group's cells are scored, animated and collected together.
                                BowlingBlockManager manager = null;
                                BowlingBlock bowlingBlock = blockSpace.CurrentBlock as BowlingBlock;
                                if (bowlingBlock != null)
                                {
                                    manager = bowlingBlock.manager;
                                }
                                // False when the cell is empty or when RemoveBlock reports that
                                // the block survived.
                                var destroyed = blockSpace.HasBlock() && blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor, rowQueue);

                               
                                if (destroyed)
                                {

                                    if (manager != null)
                                    {
                                        // The whole group counts toward the score, so a four-cell
                                        // group hit at any one of its cells adds 4.
                                        blockSpaces.AddRange(manager.BlockSpaces);
                                        for (int k = 0; k < manager.BlockSpaces.Count; k++)
                                        {
                                            BlockSpace otherBlockSpace = manager.BlockSpaces[k];
                                            board.TriggerPlayRotorBlockExplodeEvents(otherBlockSpace, rowQueue);
                                        }
                                    }
                                    else
                                    {
                                        blockSpaces.Add(blockSpace);
                                        board.TriggerPlayRotorBlockExplodeEvents(blockSpace, rowQueue);
                                    }
                                }

                                if (destroyed || isMagicHat || isToast || manager != null)
                                {
                                    // Cells outside a bowling group raise a collect event whenever
                                    // they carry a goal. Bowling groups are collected through
                                    // their manager instead.
                                    if (collectableGoal != CollectGoal.None && manager == null)
                                    {
                                        var collect = new List<CollectItem>();

                                        // Offset is the row difference from the rotor: 0 on the
                                        // swept row and ±1 on the TNT band rows. For example, a
                                        // cell at Y=5 beside a rotor at Y=4 gives 1.
                                        int offset = (blockSpace.Y - selectedBlockSpace.Y);                                        

                                        collect.Add(new CollectItem(collectableGoal, blockSpace, 0, offset, blockType));

                                        board.TriggerCollectEvents(context, collect, true, rowQueue);
                                    }
                                    else if(manager != null)
                                    {
                                        manager.HandleTriggerCollectEventsForBowling(context, board, ExplodeReason.Rotor, collectableGoal, blockSpace, selectedBlockSpace, blockType, rowQueue);                                        
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other removable block goes through the same destroy, score and
                            // collect steps as the horizontal-rotor case above.
                            CollectGoal collectableGoal = blockSpace.CurrentBlock.AsCollectGoal();
                            BlockType blockType = blockSpace.CurrentBlock.AsBlockType();
                            bool isMagicHat = blockSpace.CurrentBlock is MagicHatBlock;

                            bool isToast = blockSpace.CurrentBlock is ToastBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context);


                            BowlingBlockManager manager = null;
                            BowlingBlock bowlingBlock = blockSpace.CurrentBlock as BowlingBlock;
                            if (bowlingBlock != null)
                            {
                                manager = bowlingBlock.manager;
                            }
                            // A cell emptied earlier in this sweep, for example by a TNT going
                            // off, yields false without calling RemoveBlock.
                            var destroyed = blockSpace.HasBlock() && blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor, rowQueue);

                            
                            if (destroyed)
                            {

                                if (manager != null)
                                {
                                    blockSpaces.AddRange(manager.BlockSpaces);
                                    for (int k = 0; k < manager.BlockSpaces.Count; k++)
                                    {
                                        BlockSpace otherBlockSpace = manager.BlockSpaces[k];
                                        board.TriggerPlayRotorBlockExplodeEvents(otherBlockSpace, rowQueue);
                                    }
                                }
                                else
                                {
                                    blockSpaces.Add(blockSpace);
                                    board.TriggerPlayRotorBlockExplodeEvents(blockSpace, rowQueue);
                                }
                            }

                            // Collection still happens for a toast, magic hat or bowling block
                            // that survived removal.
                            if (destroyed || isMagicHat || isToast || manager != null)
                            {
                                if (collectableGoal != CollectGoal.None && manager == null)
                                {
                                    var collect = new List<CollectItem>();

                                    int offset = (blockSpace.Y - selectedBlockSpace.Y);

                                    collect.Add(new CollectItem(collectableGoal, blockSpace, 0, offset, blockType));

                                    board.TriggerCollectEvents(context, collect, true, rowQueue);
                                }
                                else if (manager != null)
                                {
                                    manager.HandleTriggerCollectEventsForBowling(context, board, ExplodeReason.Rotor, collectableGoal, blockSpace, selectedBlockSpace, blockType, rowQueue);
                                }
                            }
                        }

                      
                    }
                    else if (blockSpace.HasBlock() && blockSpace.CurrentBlock.IsCinnamonned())
                    {
                        int orderedIndex = Math.Abs(blockSpace.X - firstX);
                        if (orderedIndex - columnToRemove > 0)
                        {
                            board.TriggerRotorBlockingEvents(orderedIndex - columnToRemove, fastAnimation, rowQueue);
                            columnToRemove = Math.Abs(blockSpace.X - firstX);
                        }
                        blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor, rowQueue);
                    }
                }
            }

            // Scores the destroyed cells plus one for the rotor itself, placed at the rotor's
            // cell. A sweep that destroyed 6 cells scores Calculate(7).
            board.TriggerAddScore(ScoreCalculator.Calculate(blockSpaces.Count + 1), new WelleVo.Lorlabex.Core.SimpleTypes.BlockSpacePoint(selectedBlockSpace, board.CurrentBlockSpaceGrid), true);
            // Only a sweep the player started directly, not a booster or a chained sweep, counts a
            // move. Chained sweeps and combo arms pass triggeredByAnotherItem true, which keeps
            // the count at one per action.
            if (!triggeredByAnotherItem && !isBooster)
            {
                board.TriggerMoveIncrease();
            }
        }

        /// <summary>
        /// Explodes the tapped rotor, then every perpendicular rotor its sweeps reach, in waves
        /// instead of recursion. Each sweep enqueues the rotors it meets, and each wave explodes
        /// the previous wave's items while gathering the next. Nothing happens unless the selected
        /// cell holds a rotor that can be tapped to destroy.
        /// </summary>
        public static void ExplodeRotorNonRecursive(BlockSpace selectedBlockSpace, Board board,
            TurnSessionContext context,
            bool isBooster = false,
            bool triggeredByAnotherItem = false,
            bool rotorCombo = false,
            bool tntCombo = false,
            bool fastAnimation = false,
            Queue<AnimationItem> currentQueue = null)
        {
            // Filled by the initial sweep with the perpendicular rotors it met, each paired with
            // that sweep's animation queue.
            Queue<ChainItem> chainItems = new Queue<ChainItem>();

            /* explode initial rotor */
            if (selectedBlockSpace != null && 
                selectedBlockSpace.HasBlock() && 
                selectedBlockSpace.CurrentBlock is RotorBlock && 
                selectedBlockSpace.CurrentBlock.CanBeTappedToDestroy()
                )
            {
                RotorBlock rotorBlock = ((RotorBlock)selectedBlockSpace.CurrentBlock);
                if (rotorBlock.IsVertical())
                {
                    ExplodeRotorVertical(chainItems, selectedBlockSpace, board, context, 
                        isBooster, triggeredByAnotherItem, false, fastAnimation, 
                        currentQueue);
                }
                else
                {
                    ExplodeRotorHorizontal(chainItems, selectedBlockSpace, board, context,
                        isBooster, triggeredByAnotherItem, false, fastAnimation, 
                        currentQueue);
                }
            }

            /* explode rotors in effected */
            int iterateCount = 0;
            // Example of waves: a tapped horizontal rotor hits vertical rotor B (wave 1), B's
            // column hits horizontal rotor C (wave 2), and C's row hits vertical rotor D (wave 3),
            // so iterateCount ends at 3. Each chained sweep runs with isBooster and fastAnimation
            // false and triggeredByAnotherItem true, so none of them adds a move.
            while (chainItems.Count > 0)
            {
                // Rotors found during this wave are collected separately, so they wait for the
                // next wave instead of running in this one.
                Queue<ChainItem> nextItems = new Queue<ChainItem>();

                while (chainItems.Count > 0)
                {
                    var chainItem = chainItems.Dequeue();
                    // A rotor cleared by an earlier sweep leaves its cell empty and is skipped. A
                    // cell that still has a block is treated as the queued rotor.
                    if (chainItem.BlockSpace != null &&
                        chainItem.BlockSpace.HasBlock())
                    {
                        RotorBlock rotorBlock = ((RotorBlock)chainItem.BlockSpace.CurrentBlock);
                        if (rotorBlock.IsVertical())
                        {
                            // The item's SubQueue, which belongs to the sweep that found this
                            // rotor, becomes this sweep's current queue. Chained animations
                            // therefore go to that sweep's queue.
                            ExplodeRotorVertical(nextItems, 
                                chainItem.BlockSpace, board,
                                context, 
                                false, 
                                true, 
                                false, 
                                false, 
                                chainItem.SubQueue);
                        }
                        else
                        {
                            ExplodeRotorHorizontal(nextItems, 
                                chainItem.BlockSpace,
                                board, context,
                                false, 
                                true, 
                                false, 
                                false, 
                                chainItem.SubQueue);
                        }
                    }
                }

                // The next wave replaces the finished one. The loop stops once a wave finds no
                // further rotors.
                chainItems = nextItems;
                iterateCount++;
            }

            // A chain of three or more waves disables the level's fall-down-and-left handler.
            if(iterateCount >= 3)
            {
                board.CurrentLevel.CurrentFallDownAndLeftHandler.Enabled = false;
            }
        }

        /// <summary>
        /// Column counterpart of ExplodeRotorHorizontal, with the same ordering, queue, blocking
        /// and scoring steps taken along Y. It differs in what it chains and collects. Only
        /// horizontal rotors not yet affected this turn chain. Collect events are raised only for
        /// goals the current level has. Collect offsets are measured from the nearest collected
        /// cell on each side, not from the rotor.
        /// </summary>
        static void ExplodeRotorVertical(Queue<ChainItem> chainItems, BlockSpace selectedBlockSpace, Board board,
            TurnSessionContext context,
            bool isBooster = false,
            bool triggeredByAnotherItem = false,
            bool tntCombo = false,
            bool fastAnimation = false,
            Queue<AnimationItem> currentQueue = null,
            Queue<AnimationItem> rotorComboQueue = null,
            bool startConsumingNewQueueOnEnd = false,
            bool rotorRotorCombo = false)
        {
            // Cells whose blocks this sweep destroyed. Its size sets the score.
            List<BlockSpace> blockSpaces = new List<BlockSpace>();

            BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
            List<BlockSpace> orderedByDistance = new List<BlockSpace>();

            int counter;
            // Worked order: Y=1 in a 4-tall grid visits 1, 2, 0, 3. With tntCombo, columns X-1 and
            // X+1 join at each distance, making a band three columns wide, and Contains again
            // stops the counter-0 revisit from listing a cell twice.
            for (counter = 0; counter < grid.YLength; counter++)
            {
                if (selectedBlockSpace.Y + counter < grid.YLength)
                {
                    orderedByDistance.Add(grid[selectedBlockSpace.X, selectedBlockSpace.Y + counter]);


                    ///if rotor tnt
                    if (tntCombo)
                    {
                        if (selectedBlockSpace.X + 1 < grid.XLength && !orderedByDistance.Contains(grid[selectedBlockSpace.X + 1, selectedBlockSpace.Y + counter]))
                            orderedByDistance.Add(grid[selectedBlockSpace.X + 1, selectedBlockSpace.Y + counter]);

                        if (selectedBlockSpace.X - 1 >= 0 && !orderedByDistance.Contains(grid[selectedBlockSpace.X - 1, selectedBlockSpace.Y + counter]))
                            orderedByDistance.Add(grid[selectedBlockSpace.X - 1, selectedBlockSpace.Y + counter]);
                    }
                }

                if (selectedBlockSpace.Y - counter >= 0)
                {
                    // At counter 0 the up and down cells coincide, so the centre is listed once.
                    if (counter != 0)
                        orderedByDistance.Add(grid[selectedBlockSpace.X, selectedBlockSpace.Y - counter]);

                    if (tntCombo)
                    {
                        if (selectedBlockSpace.X + 1 < grid.XLength && !orderedByDistance.Contains(grid[selectedBlockSpace.X + 1, selectedBlockSpace.Y - counter]))
                            orderedByDistance.Add(grid[selectedBlockSpace.X + 1, selectedBlockSpace.Y - counter]);

                        if (selectedBlockSpace.X - 1 >= 0 && !orderedByDistance.Contains(grid[selectedBlockSpace.X - 1, selectedBlockSpace.Y - counter]))
                            orderedByDistance.Add(grid[selectedBlockSpace.X - 1, selectedBlockSpace.Y - counter]);
                    }
                }
            }


            // Distance in rows from the rotor of the last removable cell reached. It paces the
            // blocking events as in the row sweep.
            int columnToRemove = 0;
            int firstY = selectedBlockSpace.Y;

            // 99 marks that no cell on that side has been collected yet. maxY becomes the first
            // collected Y at or past the rotor's Y, and minY the first collected Y before it.
            int maxY = 99;
            int minY = 99;

            Queue<AnimationItem> columnQueue = null;

            for (int i = 0; i < orderedByDistance.Count; i++)
            {
                var blockSpace = orderedByDistance[i];
                if (i == 0)
                {


                    /* destroy selected */



                    if (triggeredByAnotherItem)
                    {
                        // Same queue rule as the row sweep: a fresh queue when triggered by
                        // another item, replaced by rotorComboQueue when one is given.
                        columnQueue = new Queue<AnimationItem>();
                    }
                    if (rotorComboQueue != null)
                    {
                        columnQueue = rotorComboQueue;
                    }

                    // Records the separate sub-queue for the rest of the turn when a context
                    // exists.
                    if (columnQueue != null && context != null)
                        context[TurnSessionContextKeys.SubQueueGenerated] = true;

                    // Unlike the horizontal sweep, goal and type are read from the cell being
                    // visited, which is the selected cell at index 0; as the vertical arm of a
                    // plus, the horizontal arm has already emptied it.
                    var collectableGoal = blockSpace.HasBlock() ? blockSpace.CurrentBlock.AsCollectGoal() : CollectGoal.None;
                    var blockType = blockSpace.HasBlock() ? blockSpace.CurrentBlock.AsBlockType() : BlockType.Empty;

                    if (blockSpace.HasBlock())
                    {
                        // The rotor's own removal goes to the current queue, which in a plus is
                        // the row sweep's queue.
                        blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor, currentQueue);
                    }

                    // Unlike the row sweep's own cell, Cinnamon is not excluded here; only None
                    // skips the collect.
                    if (collectableGoal != CollectGoal.None)
                    {
                        var collect = new List<CollectItem>();

                        collect.Add(new CollectItem(collectableGoal, blockSpace, 0, 0, blockType));

                        board.TriggerCollectEvents(context, collect, true,
                            columnQueue);
                    }

                    // false marks the vertical animation. The last argument tells the board this
                    // arm came from a rotor-rotor combo. The instant-destroy flag is read directly
                    // after removal.
                    board.TriggerPlayRotorAnimationEvents(blockSpace, false, tntCombo, 
                        fastAnimation, currentQueue, 
                        columnQueue, startConsumingNewQueueOnEnd, 
                        blockSpace.CurrentBlock == null,
                        rotorRotorCombo);
                }
                else
                {
                    // The same set the row sweeps use, so a cell crossed by both arms of a plus is
                    // recorded once.
                    HashSet<BlockSpace> rotorRowBlockSpaces = (HashSet<BlockSpace>)context[TurnSessionContextKeys.OnExplodedRotorRowBlockspaces];
                    if (rotorRowBlockSpaces == null)
                    {
                        rotorRowBlockSpaces = new HashSet<BlockSpace>();
                        context[TurnSessionContextKeys.OnExplodedRotorRowBlockspaces] = rotorRowBlockSpaces;
                    }
                    rotorRowBlockSpaces.Add(blockSpace);


                    /* destroy effected */
                    if (blockSpace.HasBlock() && blockSpace.CurrentBlock.CanBeRemovedByRotor())
                    {
                        // Same blocking pacing as the row sweep, counted in rows from the rotor.
                        // For example, removable cells at distances 1, 1 and 3 raise 1, nothing
                        // and 2.
                        int orderedIndex = Math.Abs(blockSpace.Y - firstY);
                        if (orderedIndex - columnToRemove > 0)
                        {
                            board.TriggerRotorBlockingEvents(orderedIndex - columnToRemove, fastAnimation, columnQueue);
                            columnToRemove = Math.Abs(blockSpace.Y - firstY);
                        }

                        // Buckets and TNT not yet affected this turn go to their own handlers.
                        // Already affected ones fall through to the generic branch.
                        if (blockSpace.CurrentBlock is BucketBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context))
                        {
                            BucketBlockHandler.CollectToBucket(blockSpace, board, context, 
                                false, true, false, columnQueue);
                        }
                        else if (blockSpace.CurrentBlock is TntBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context))
                        {
                            List<BlockSpace> tntBlockSpaces = new List<BlockSpace>();
                            tntBlockSpaces.Add(blockSpace);

                            TntBlockHandler.ExplodeTntBlockSpace(tntBlockSpaces, board, 
                                context,
                                false, true,
                                true, false, false);
                        }
                        else if (blockSpace.CurrentBlock is RotorBlock)
                        {
                            RotorBlock rotor = ((RotorBlock)blockSpace.CurrentBlock);

                            
                            // Only a horizontal rotor that is not yet affected chains from a
                            // column sweep. An affected horizontal rotor, or any vertical rotor,
                            // goes through the generic removal below.
                            if (!rotor.IsVertical() && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context))
                            {
                                if (chainItems == null)
                                {
                                    // Recursion with triggeredByAnotherItem true and columnQueue
                                    // as the current queue. ExplodeRotor then sweeps the rotor's
                                    // row if it can be tapped to destroy.
                                    ExplodeRotor(blockSpace, board, context,
                                        false, true, 
                                        false, false, 
                                        false, columnQueue);
                                }
                                else
                                {
                                    // Deferred to the next wave together with this column's queue.
                                    ChainItem item = new ChainItem
                                    {
                                        SubQueue = columnQueue,
                                        BlockSpace = blockSpace
                                    };

                                    chainItems.Enqueue(item);
                                }
                            }
                            else
                            {
                                CollectGoal collectableGoal = blockSpace.CurrentBlock.AsCollectGoal();
                                BlockType blockType = blockSpace.CurrentBlock.AsBlockType();
                                bool isMagicHat = blockSpace.CurrentBlock is MagicHatBlock;
                                bool isToast = blockSpace.CurrentBlock is ToastBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context);


                                BowlingBlockManager manager = null;
                                BowlingBlock bowlingBlock = blockSpace.CurrentBlock as BowlingBlock;
                                if (bowlingBlock != null)
                                {
                                    manager = bowlingBlock.manager;
                                }

                                // Yields false when the cell is already empty or the block
                                // survives removal.
                                var destroyed = blockSpace.HasBlock() && blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor, columnQueue);

                               

                                if (destroyed)
                                {
                                    if (manager != null)
                                    {
                                        blockSpaces.AddRange(manager.BlockSpaces);
                                        for (int k = 0; k < manager.BlockSpaces.Count; k++)
                                        {
                                            BlockSpace otherBlockSpace = manager.BlockSpaces[k];
                                            board.TriggerPlayRotorBlockExplodeEvents(otherBlockSpace, columnQueue);
                                        }
                                    }
                                    else
                                    {
                                        blockSpaces.Add(blockSpace);
                                        board.TriggerPlayRotorBlockExplodeEvents(blockSpace, columnQueue);
                                    }
                                }

                                if (destroyed || isMagicHat || isToast || manager != null)
                                {
                                    // Cells outside a bowling group raise a collect event only
                                    // when the goal is listed in the current level's CollectGoals.
                                    // The row sweep checks only for None.
                                    if (manager == null)
                                    {
                                        if (board.CurrentLevel.CollectGoals.ContainsKey(collectableGoal))
                                        {
                                            // Example: a rotor at Y=4 collects cells at Y=5, Y=3,
                                            // Y=6 and Y=1, in visiting order. Y=5 fixes maxY=5
                                            // (offset 0), Y=3 fixes minY=3 (offset 0), Y=6 gives
                                            // offset 1, and Y=1 gives offset 2. The first
                                            // collected cell on each side always has offset 0.
                                            if (blockSpace.Y >= selectedBlockSpace.Y)
                                            {
                                                if (maxY == 99)
                                                {
                                                    maxY = blockSpace.Y;
                                                }
                                                var collect = new List<CollectItem>();

                                                int offset = Math.Abs(blockSpace.Y - maxY);

                                                collect.Add(new CollectItem(collectableGoal, blockSpace, 0, offset, blockType));

                                                board.TriggerCollectEvents(context, collect, true, columnQueue);
                                            }
                                            else
                                            {
                                                if (minY == 99)
                                                {
                                                    minY = blockSpace.Y;
                                                }
                                                var collect = new List<CollectItem>();

                                                int offset = Math.Abs(blockSpace.Y - minY);
                                            
                                                collect.Add(new CollectItem(collectableGoal, blockSpace, 0, offset, blockType));

                                                board.TriggerCollectEvents(context, collect, true, columnQueue);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        manager.HandleTriggerCollectEventsForBowling(context, board, ExplodeReason.Rotor, collectableGoal, blockSpace, selectedBlockSpace, blockType);
                                    }
                                    
                                }
                            }
                        }                  
                        else
                        {
                            // Same destroy, score and collect steps as the rotor case above. It
                            // shares maxY and minY with that case, so offsets on one side run
                            // across both kinds of block.
                            CollectGoal collectableGoal = blockSpace.CurrentBlock.AsCollectGoal();
                            BlockType blockType = blockSpace.CurrentBlock.AsBlockType();
                            bool isMagicHat = blockSpace.CurrentBlock is MagicHatBlock;
                            bool isToast = blockSpace.CurrentBlock is ToastBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context);


                            BowlingBlockManager manager = null;
                            BowlingBlock bowlingBlock = blockSpace.CurrentBlock as BowlingBlock;
                            if (bowlingBlock != null)
                            {
                                manager = bowlingBlock.manager;
                            }

                            var destroyed = blockSpace.HasBlock() && blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor, columnQueue);

                            {

                                if (destroyed)
                                {
                                    if (manager != null)
                                    {
                                        blockSpaces.AddRange(manager.BlockSpaces);
                                        for (int k = 0; k < manager.BlockSpaces.Count; k++)
                                        {
                                            BlockSpace otherBlockSpace = manager.BlockSpaces[k];
                                            board.TriggerPlayRotorBlockExplodeEvents(otherBlockSpace, columnQueue);
                                        }
                                    }
                                    else
                                    {
                                        blockSpaces.Add(blockSpace);
                                        board.TriggerPlayRotorBlockExplodeEvents(blockSpace, columnQueue);
                                    }
                                }

                                // Surviving toasts, magic hats and bowling blocks still reach
                                // collection here.
                                if (destroyed || isMagicHat || isToast || manager != null)
                                {
                                    if (manager == null)
                                    {
                                        if (board.CurrentLevel.CollectGoals.ContainsKey(collectableGoal))
                                        {
                                            if (blockSpace.Y >= selectedBlockSpace.Y)
                                            {
                                                if (maxY == 99)
                                                {
                                                    maxY = blockSpace.Y;
                                                }
                                                var collect = new List<CollectItem>();

                                                int offset = Math.Abs(blockSpace.Y - maxY);
                                                collect.Add(new CollectItem(collectableGoal, blockSpace, 0, offset, blockType));

                                                board.TriggerCollectEvents(context, collect, true, columnQueue);
                                            }
                                            else
                                            {
                                                if (minY == 99)
                                                {
                                                    minY = blockSpace.Y;
                                                }
                                                var collect = new List<CollectItem>();

                                                int offset = Math.Abs(blockSpace.Y - minY);
                                                collect.Add(new CollectItem(collectableGoal, blockSpace, 0, offset, blockType));

                                                board.TriggerCollectEvents(context, collect, true, columnQueue);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        manager.HandleTriggerCollectEventsForBowling(context, board, ExplodeReason.Rotor, collectableGoal, blockSpace, selectedBlockSpace, blockType);
                                    }

                                }
                            }
                        }
                    }
                    else if (blockSpace.HasBlock() && blockSpace.CurrentBlock.IsCinnamonned())
                    {
                        int orderedIndex = Math.Abs(blockSpace.Y - firstY);
                        if (orderedIndex - columnToRemove > 0)
                        {
                            board.TriggerRotorBlockingEvents(orderedIndex - columnToRemove, fastAnimation, columnQueue);
                            columnToRemove = Math.Abs(blockSpace.Y - firstY);
                        }
                        blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor, columnQueue);
                    }
                }
            }

            // Same scoring as the row sweep: the destroyed cells plus one for the rotor.
            board.TriggerAddScore(ScoreCalculator.Calculate(blockSpaces.Count + 1), new WelleVo.Lorlabex.Core.SimpleTypes.BlockSpacePoint(selectedBlockSpace, board.CurrentBlockSpaceGrid), true);
            // Chained and combo sweeps pass triggeredByAnotherItem true, so only a direct,
            // non-booster sweep counts a move.
            if (!triggeredByAnotherItem && !isBooster)
            {
                board.TriggerMoveIncrease();
            }
        }

        /// <summary>
        /// Booster sweep of the whole row containing the chosen cell. It always runs from X=0 to
        /// the right edge, not outward from the chosen cell. Unlike the rotor sweeps, it has no
        /// selected-cell step and passes no animation queues. It passes over toasts once the
        /// level's toast goal is met, collects buckets only after the sweep, and raises no move
        /// increase.
        /// </summary>
        static void ExplodeTrain(BlockSpace selectedBlockSpace, Board board, TurnSessionContext context)
        {
            // Cells destroyed by the train. Its size alone sets the score.
            var blockSpaces = new List<BlockSpace>(30);
            BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
            // Buckets hit on the row. They are collected only after the sweep and the final
            // blocking step.
            HashSet<BlockSpace> bucketBlockSpaces = new HashSet<BlockSpace>();

            List<BlockSpace> orderedByDistance = new List<BlockSpace>(30);

            // Lists the row by X, so each cell's index equals its X.
            for (int i = 0; i < grid.XLength; i++)
            {
                orderedByDistance.Add(grid[i, selectedBlockSpace.Y]);
            }

            int columnToRemove = 0;
            int rotorWhooshCount = 0;

            for (int i = 0; i < orderedByDistance.Count; i++)
            {
                BlockSpace blockSpace = orderedByDistance[i];
                // The train animation plays once, on the row's first cell at X=0. That cell is
                // still processed like the rest below.
                if (i == 0)
                {
                    board.TriggerPlayTrainAnimationEvents(blockSpace);
                }

                // Shares the same per-context set of swept cells as the rotor sweeps. Every cell
                // of the row is added, the first one included.
                HashSet<BlockSpace> rotorRowBlockSpaces = (HashSet<BlockSpace>)context[TurnSessionContextKeys.OnExplodedRotorRowBlockspaces];
                if (rotorRowBlockSpaces == null)
                {
                    rotorRowBlockSpaces = new HashSet<BlockSpace>();
                    context[TurnSessionContextKeys.OnExplodedRotorRowBlockspaces] = rotorRowBlockSpaces;
                }
                rotorRowBlockSpaces.Add(blockSpace);

                /* destroy effected */
                if (blockSpace.HasBlock() && blockSpace.CurrentBlock.CanBeRemovedByRotor())
                {
                    // A toast is passed over entirely, with no blocking step, once the level has a
                    // toast goal and that goal is already reached. With no toast goal, or one not
                    // yet met, the toast is removed as usual.
                    if (blockSpace.CurrentBlock.AsBlockType() == BlockType.Toast && board.CurrentLevel.CollectGoals.ContainsKey(CollectGoal.Toast) &&
                        CollectGoalHelper.IsCollectGoalReachedForGoal(board, CollectGoal.Toast))
                    {
                        // skip
                    }
                    else
                    {
                        // Blocking counts the columns stepped since the last removable cell,
                        // starting from X=0. Removable cells at X=2 and then X=5 raise 2 and then
                        // 3. Unlike the rotor sweeps, a step of 0 is raised too, which happens
                        // when the first removable cell is at X=0.
                        int orderedIndex = blockSpace.X;
                        board.TriggerTrainBlockingEvents(orderedIndex - columnToRemove);
                        columnToRemove = blockSpace.X;

                        // Buckets only start their puzzle animation here. The collection itself
                        // waits until after the sweep.
                        if (blockSpace.CurrentBlock is BucketBlock)
                        {
                            bucketBlockSpaces.Add(blockSpace);
                            board.TriggerStartPuzzleAnimationEvents(blockSpace);
                        }
                        else if (blockSpace.CurrentBlock is TntBlock)
                        {
                            List<BlockSpace> tntBlockSpaces = new List<BlockSpace>();
                            tntBlockSpaces.Add(blockSpace);

                            // The TNT goes off at once through its own handler.
                            TntBlockHandler.ExplodeTntBlockSpace(tntBlockSpaces, board, context,
                                false, true, true, false, false);
                        }
                        else if (blockSpace.CurrentBlock is RotorBlock)
                        {
                            RotorBlock rotor = ((RotorBlock)blockSpace.CurrentBlock);


                            // Only vertical rotors fire from the train. Horizontal ones lie on the
                            // swept row and are removed like ordinary blocks.
                            if (rotor.IsVertical())
                            {
                                // Immediate recursion through ExplodeRotor with
                                // triggeredByAnotherItem true and no queue.
                                ExplodeRotor(blockSpace,board, context,
                                    false, true,
                                    false, false,
                                    false, null);
                            }
                            else
                            {
                                CollectGoal collectableGoal = blockSpace.CurrentBlock.AsCollectGoal();
                                BlockType blockType = blockSpace.CurrentBlock.AsBlockType();
                                bool isMagicHat = blockSpace.CurrentBlock is MagicHatBlock;

                                bool isToast = blockSpace.CurrentBlock is ToastBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context);



                                BowlingBlockManager manager = null;
                                BowlingBlock bowlingBlock = blockSpace.CurrentBlock as BowlingBlock;
                                if (bowlingBlock != null)
                                {
                                    manager = bowlingBlock.manager;
                                }

                                // Removed with no queue argument, as are all of the train's
                                // events.
                                var destroyed = blockSpace.HasBlock() && blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor);

                                if (destroyed)
                                {
                                    if (manager != null)
                                    {
                                        blockSpaces.AddRange(manager.BlockSpaces);
                                        for (int k = 0; k < manager.BlockSpaces.Count; k++)
                                        {
                                            BlockSpace otherBlockSpace = manager.BlockSpaces[k];
                                            board.TriggerPlayRotorBlockExplodeEvents(otherBlockSpace);
                                        }
                                    }
                                    else
                                    {
                                        blockSpaces.Add(blockSpace);
                                        board.TriggerPlayRotorBlockExplodeEvents(blockSpace);
                                    }
                                }

                                if (destroyed || isMagicHat || isToast || manager != null)
                                {
                                    // Offset is always 0 here, because every cell of the train
                                    // shares the chosen cell's row.
                                    if (collectableGoal != CollectGoal.None && manager == null)
                                    {
                                        var collect = new List<CollectItem>();

                                        int offset = (blockSpace.Y - selectedBlockSpace.Y);
                                        collect.Add(new CollectItem(collectableGoal, blockSpace, 0, offset, blockType));

                                        board.TriggerCollectEvents(context, collect, true);
                                    }
                                    else if (manager != null)
                                    {
                                        manager.HandleTriggerCollectEventsForBowling(context, board, ExplodeReason.Rotor, collectableGoal, blockSpace, selectedBlockSpace, blockType);
                                    }

                                    // The counter goes up once per cell that was destroyed or
                                    // collected: 0 for the first such cell, 1 for the second, and
                                    // so on.
                                    board.TriggerTrainUsedBlockClipEvents(rotorWhooshCount++);
                                }
                            }
                        }
                        else
                        {
                            CollectGoal collectableGoal = blockSpace.CurrentBlock.AsCollectGoal();
                            BlockType blockType = blockSpace.CurrentBlock.AsBlockType();
                            bool isMagicHat = blockSpace.CurrentBlock is MagicHatBlock;

                            bool isToast = blockSpace.CurrentBlock is ToastBlock && !GameHandler.IsBlockspaceAlreadyEffected(blockSpace, context);



                            BowlingBlockManager manager = null;
                            BowlingBlock bowlingBlock = blockSpace.CurrentBlock as BowlingBlock;
                            if (bowlingBlock != null)
                            {
                                manager = bowlingBlock.manager;
                            }

                            // Same destroy, score and collect steps as the horizontal-rotor case
                            // above.
                            var destroyed = blockSpace.HasBlock() && blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor);

                            if (destroyed)
                            {
                                if (manager != null)
                                {
                                    blockSpaces.AddRange(manager.BlockSpaces);
                                    for (int k = 0; k < manager.BlockSpaces.Count; k++)
                                    {
                                        BlockSpace otherBlockSpace = manager.BlockSpaces[k];
                                        board.TriggerPlayRotorBlockExplodeEvents(otherBlockSpace);
                                    }
                                }
                                else
                                {
                                    blockSpaces.Add(blockSpace);
                                    board.TriggerPlayRotorBlockExplodeEvents(blockSpace);
                                }
                            }

                            if (destroyed || isMagicHat || isToast || manager != null)
                            {
                                if (collectableGoal != CollectGoal.None && manager == null)
                                {
                                    var collect = new List<CollectItem>();

                                    int offset = (blockSpace.Y - selectedBlockSpace.Y);
                                    collect.Add(new CollectItem(collectableGoal, blockSpace, 0, offset, blockType));

                                    board.TriggerCollectEvents(context, collect, true);
                                }
                                else if (manager != null)
                                {
                                    manager.HandleTriggerCollectEventsForBowling(context, board, ExplodeReason.Rotor, collectableGoal, blockSpace, selectedBlockSpace, blockType);
                                }

                                // Uses the same counter as the rotor case, so the numbering runs
                                // across both kinds of cell.
                                board.TriggerTrainUsedBlockClipEvents(rotorWhooshCount++);
                            }
                        }
                    }
                }
                else if (blockSpace.HasBlock() && blockSpace.CurrentBlock.IsCinnamonned())
                {
                    int orderedIndex = blockSpace.X;
                    board.TriggerTrainBlockingEvents(orderedIndex - columnToRemove);
                    columnToRemove = blockSpace.X;
                    blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.Rotor);
                }
            }

            // A final blocking step of 3 after the whole row, before any bucket is collected.
            board.TriggerTrainBlockingEvents(3);

            // Each bucket hit on the row is collected once, because the set holds each cell once.
            foreach (var bucketBlockSpace in bucketBlockSpaces)
            {
                BucketBlockHandler.CollectToBucket(bucketBlockSpace, board, context, false, true, false, null);
            }

            // Unlike the rotor sweeps, no extra one is added: 5 destroyed cells score
            // Calculate(5), placed at the chosen cell.
            board.TriggerAddScore(ScoreCalculator.Calculate(blockSpaces.Count), new WelleVo.Lorlabex.Core.SimpleTypes.BlockSpacePoint(selectedBlockSpace, board.CurrentBlockSpaceGrid), true);
        }

        /// <summary>
        /// Runs the turn's rotor step from the context. It handles a tapped rotor at
        /// SelectedBlockSpace and, independently, a rotor booster at RotorBoosterUsedAt, so both
        /// can run in the same call. It always returns true.
        /// </summary>
        public override bool HandleGame(Board board, TurnSessionContext context)
        {
            // Null when nothing was selected this turn, in which case the tap path is skipped.
            BlockSpace selectedBlockSpace = (BlockSpace)context[TurnSessionContextKeys.SelectedBlockSpace];

            if (selectedBlockSpace != null && 
                selectedBlockSpace.HasBlock() && 
                selectedBlockSpace.CurrentBlock is RotorBlock && 
                selectedBlockSpace.CurrentBlock.CanBeTappedToDestroy()
                )
            {
                // The board is marked as moving before the emoticon event. BoardStop and the
                // explosion both wait inside the delegate, so nothing is removed until the board
                // invokes it.
                LevelManager.Instance.CurrentLevel.CurrentBoard.CurrentGameState.BoardMoving();

                board.TriggerRotorEmoticonEvents(selectedBlockSpace, delegate
                {
                    LevelManager.Instance.CurrentLevel.CurrentBoard.CurrentGameState.BoardStop();
                    // The tap path always uses the wave-based explosion with every flag false and
                    // no queue. Its first sweep therefore raises the turn's move increase.
                    ExplodeRotorNonRecursive(
                        selectedBlockSpace, board, context,
                        false, false, false, false, false, null);
                });
            }

            // Set when the rotor booster was used; it names the cell whose row the train clears.
            BlockSpace rotorBoosterUsedAt = (BlockSpace)context[TurnSessionContextKeys.RotorBoosterUsedAt];
            if(rotorBoosterUsedAt != null)
            {
                // Input is disabled before the train sweep starts.
                board.IsUserInteractionEnabled = false;
                ExplodeTrain(rotorBoosterUsedAt, board, context);
            }

            return true;
        }
    }
}
