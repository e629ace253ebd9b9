/*
 * Settles the board after blocks are removed. Existing blocks fall, bottom-row blocks that can be
 * destroyed on ground touch are collected or marked, and new blocks drop in. Blocks that can slide
 * left into an empty cell then do so until none can. HandleFalls repeats the fall and ground-touch
 * passes while ground touches keep removing blocks, and each step raises board events for the
 * animations. _blocksThatAreRemoved is shared: ExecuteGroundTouches fills it and the loop in
 * HandleFalls reads it. The result switches the board state between moving and stopped.
 */
using System.Collections.Generic;
using WelleVo.MatchEngine.Lorlabex.GameHandlers;
using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.GameHandlers.Moves
{
    public class FallDownAndLeftHandler : GameHandler
    {
        readonly FallDownCalculator _faller = new FallDownCalculator();
        readonly List<BlockSpace> _blocksThatAreRemoved = new List<BlockSpace>();
        /// <summary>
        /// While false, the next HandleGame call only arms reEnableFlag and returns. The call after
        /// that re-enables the handler, marks the context as edited with a fake user move, and then
        /// runs the falls.
        /// </summary>
        public bool Enabled = true; //Dirty fix- if the previous level block remained and current level too fast.

        private bool reEnableFlag;
        private readonly bool _hasTeleport;
        private readonly WonGameHandler currentWonGameHandler;

        public FallDownAndLeftHandler(bool hasTeleport, WonGameHandler wonGameHandler)
        {
            _hasTeleport = hasTeleport;
            currentWonGameHandler = wonGameHandler;
        }

        public override bool HandleGame(Board board, TurnSessionContext context)
        {
            if (!Enabled)
            {
                if (reEnableFlag)
                {
                    board.TriggerAddDynamicBlockingAnimationEvents();
                    if (context != null)
                    {
                        context[TurnSessionContextKeys.BoardEdited] = true;
                        context[TurnSessionContextKeys.UserMakedAMove] = true;
                        context[TurnSessionContextKeys.FakeUserMove] = true;
                    }

                    reEnableFlag = false;
                    Enabled = true;
                }
                else
                {
                    reEnableFlag = true;
                    return true;
                }
            }

            if (HandleFalls(board, context))
            {
                board.CurrentGameState.BoardMoving();
            }
            else
            {
                board.CurrentGameState.BoardStop();
            }

            return true;
        }

        public bool HandleFalls(Board board, TurnSessionContext context, bool bucketCombo = false)
        {
            // When a sub-queue was generated this turn, a dynamic blocking animation event is
            // raised before any fall events.
            if (context != null && (bool?)context[TurnSessionContextKeys.SubQueueGenerated] == true)
            {
                board.TriggerAddDynamicBlockingAnimationEvents();
            }

            bool anyFalls = false;
            bool forceWait = false;
            // Only the first DoFall skips the wait. Each round falls and collects; while
            // collections happen it falls and collects again; if any did, it waits, spawns new
            // blocks and runs another round. For example, a toy landing on row 0 is removed, the
            // column falls again, and once a ground touch collects nothing, new blocks spawn and
            // one more round runs. That round ends when its first ground touch collects nothing.
            for (bool continueLookUp = true; continueLookUp;)
            {
                anyFalls = DoFall(board, bucketCombo, forceWait) || anyFalls;
                forceWait = true;

                ExecuteGroundTouches(board, context);
                continueLookUp = false;
                // The field is tested rather than ExecuteGroundTouches' return value, which is
                // null when nothing was collected.
                while (_blocksThatAreRemoved != null && _blocksThatAreRemoved.Count > 0)
                {
                    continueLookUp = true;
                    anyFalls = DoFall(board, bucketCombo, true) || anyFalls;
                    ExecuteGroundTouches(board, context);
                }

                if (continueLookUp)
                {
                    board.TriggerWaitAllFallDown();
                    anyFalls = DoNewFalls(board, context, bucketCombo) || anyFalls;
                }
            }

            // New blocks spawn once more after the loop. isNewFall is true if any fall or spawn
            // happened in any pass.
            bool isNewFall = DoNewFalls(board, context, bucketCombo) || anyFalls;
            // Blocks resting beside a cell that nothing falls into (under a wall or a hole) slide
            // left into it once the falls have played, and the board falls and refills again.
            while (!IsAllSpaceMovedown())
            {
                board.TriggerWaitAllFallDown();
                DoMoveLeft(board);
                DoFall(board, bucketCombo, true);
                DoNewFalls(board, context, bucketCombo);
                isNewFall = true;
            }
            if (isNewFall)
            {
                context[TurnSessionContextKeys.BoardEdited] = true;
            }

            if (_hasTeleport)
            {
                // With teleports on the board, bucket combos and AI runs add one more wait after
                // any fall.
                if (bucketCombo || currentWonGameHandler.IsAIRunning)
                {
                    if (isNewFall)
                    {
                        board.TriggerWaitAllFallDown();
                    }
                }
            }

            return isNewFall;
        }

        private bool DoFall(Board board, bool bucketCombo = false, bool wait = false)
        {
            List<BlockSpaceRouteMove> blockSpaceRouteMoves = _faller.DoFallDowns(board.CurrentBlockSpaceGrid, null);
            if (blockSpaceRouteMoves.Count != 0)
            {
                // Bucket combos send 0.65 to the event and other falls send 0. An empty route list
                // raises no event.
                board.TriggerMoveBlocksDownEvents(blockSpaceRouteMoves, bucketCombo ? 0.65f : 0, wait);
            }

            return blockSpaceRouteMoves.Count > 0;
        }

        private void DoMoveLeft(Board board)
        {
            BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
            List<BlockSpaceMove> moves = new List<BlockSpaceMove>();
            // Scans every column from x 0 and every row from y 0, listing each block that
            // IsWaitingToMoveLeftBlock accepts against the grid as it stands.
            for (int x = 0; x < grid.XLength; x++)
            {
                for (int y = 0; y < grid.YLength; y++)
                {
                    if (IsWaitingToMoveLeftBlock(x, y, grid))
                    {
                        moves.Add(new BlockSpaceMove { From = new BlockSpacePoint(x, y, grid), To = new BlockSpacePoint(x - 1, y, grid) });
                    }
                }
            }

            // Only the blocks found on the board as it stood slide, one cell each, so a cell one
            // of them empties waits for the next fall.
            foreach (BlockSpaceMove move in moves)
            {
                Block block = grid[move.From].CurrentBlock;
                grid[move.From].CurrentBlock = null;
                grid[move.To].CurrentBlock = block;
                // The block's own cell reference is updated as well, so the block and its new cell
                // point to each other.
                block.CurrentBlockSpace = grid[move.To];
            }

            board.TriggerMoveBlocksLeftEvents(moves);
        }

        private bool DoNewFalls(Board board, TurnSessionContext context, bool bucketCombo = false)
        {
            // A null result and an empty list both count as no spawn, but a non-null empty list
            // still raises a new-blocks event.
            List<BlockSpaceRouteMove> newBlockSpaceRouteMoves = _faller.DoNewFallDowns(board, context);

            if (newBlockSpaceRouteMoves != null)
            {
                board.TriggerNewBlocksEvents(newBlockSpaceRouteMoves, bucketCombo ? 0.65f : 0);
            }

            return newBlockSpaceRouteMoves != null && newBlockSpaceRouteMoves.Count > 0;
        }

        protected List<BlockSpace> ExecuteGroundTouches(Board board, TurnSessionContext context)
        {
            // Clearing first makes the list hold only this pass's collections, which HandleFalls
            // reads to decide whether to fall again.
            _blocksThatAreRemoved.Clear();
            BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
            for (int i = 0; i < grid.XLength; i++)
            {
                var blockSpace = grid[i, 0];
                // A bottom-row block over a teleport entrance is skipped. For a ghost cell on row
                // 0, the column is scanned from row 0 to its first normal cell, stopping at a
                // teleport entrance or before the top row, and that cell is checked instead. For
                // example, ghost cells at rows 0 and 1 and a normal cell at row 2 send row 2 to be
                // checked.
                if (blockSpace.HasBlock() && blockSpace.CurrentBlock.CanBeDestroyedOnGroundTouch() && !blockSpace.TeleportData.HasIn)
                {
                    CheckBlockSpaceForCollect(blockSpace, board, context);
                }
                else if (blockSpace.Type == BlockSpaceType.Ghost)
                {
                    for (int j = 0; j < grid.YLength - 1; j++)
                    {
                        var colGhostBlockspace = grid[i, j];
                        if (colGhostBlockspace.TeleportData.HasIn)
                        {
                            break;
                        }

                        if (colGhostBlockspace.Type == BlockSpaceType.Normal)
                        {
                            if (colGhostBlockspace.HasBlock() && colGhostBlockspace.CurrentBlock.CanBeDestroyedOnGroundTouch())
                            {
                                CheckBlockSpaceForCollect(colGhostBlockspace, board, context);
                            }

                            break;
                        }
                    }
                }
            }

            if (_blocksThatAreRemoved.Count == 0)
            {
                return null;
            }

            return _blocksThatAreRemoved;
        }

        private void CheckBlockSpaceForCollect(BlockSpace blockSpace, Board board, TurnSessionContext context)
        {
            BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
            // A collectable block is scored, reported as rescued, removed and added to the list,
            // and MarkedToyCount drops by one. A block that can't be collected yet is marked only
            // once, which raises MarkedToyCount and adds 5 to the feedback count.
            if (blockSpace.CurrentBlock.CanBeCollected())
            {
                _blocksThatAreRemoved.Add(blockSpace);
                BlockSpacePoint blockSpacePoint = new BlockSpacePoint(blockSpace.X, blockSpace.Y, grid);
                board.TriggerAddScore(ScoreCalculator.ToyScore, blockSpacePoint, true);
                board.TriggerToyRescued(blockSpacePoint, blockSpace.CurrentBlock.AsToyGoal());
                context[TurnSessionContextKeys.ToyRescued] = true;
                blockSpace.CurrentBlock.RemoveBlock(context, grid, board, ExplodeReason.GroundTouch);
                board.MarkedToyCount--;
            }
            else
            {
                if (blockSpace.CurrentBlock.IsMarked())
                {
                    return;
                }

                board.MarkedToyCount++;
                blockSpace.CurrentBlock.MarkToCollect();
                context.IncreaseFeedbackCount(5);
            }
        }

        /// <summary>
        /// A block slides left when it is moveable and above the action floor, MoveLeft succeeds,
        /// and the left cell is empty. The left cell must also sit above the action floor or have
        /// an empty cell below it after MoveBottom succeeds. point is moved in place, so each later
        /// check reads the left cell and then the cell below it.
        /// </summary>
        public static bool IsWaitingToMoveLeftBlock(int x, int y, BlockSpaceGrid grid)
        {
            BlockSpacePoint point = new BlockSpacePoint(x, y, grid);
            var sourceBlockSpace = grid[point];
            return sourceBlockSpace.HasBlock()
                   && sourceBlockSpace.CurrentBlock.IsMoveable()
                   && IsAboveActionFloor(sourceBlockSpace, grid)
                   && point.MoveLeft()
                   && grid[point].IsEmpty()
                   && (IsAboveActionFloor(grid[point], grid) || (point.MoveBottom() && grid[point].IsEmpty()));
        }

        /// <summary>
        /// Reads the current level's grid through LevelManager.Instance rather than a parameter. It
        /// returns false as soon as one block can still slide left.
        /// </summary>
        public static bool IsAllSpaceMovedown()
        {
            var grid = LevelManager.Instance.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid;
            for (int x = 0; x < grid.XLength; x++)
            {
                for (int y = 0; y < grid.YLength; y++)
                {
                    if (IsWaitingToMoveLeftBlock(x, y, grid))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
