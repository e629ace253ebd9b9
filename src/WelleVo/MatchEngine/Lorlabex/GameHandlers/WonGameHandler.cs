/*
 * Ends a level once both the toy and collect goals are met. It disables input and clears hints,
 * and on move-goal or timed levels it turns leftover moves into AI-marked special blocks. While
 * AiHelper still returns an item, each call only flags the end-game AI phase. When none is left,
 * it finishes the win: it adds the spare-move bonus, awards stamina by stars, logs a level
 * operation, saves the merged level record with gold and diamonds, and fills sync data when a
 * connection is available. The board flag AIItemsGenerated makes item generation happen once
 * across calls.
 */
using System.Collections.Generic;
using System;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
using WelleVo.Utils;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Lorlabex.Core;
using net.Domain;
using net;
using WelleVo.Lorlabex.Core.NetUtils.Backend;
using WelleVo.Lorlabex.CoreUI.Scripts;
using FendeNor.Lorlabex.Core.BoosterOperations;

namespace WelleVo.MatchEngine.Lorlabex.GameHandlers
{
    public class WonGameHandler : GameHandler
    {
        /// <summary>
        /// Set true once AI items are generated and false when the win is finalized; IsAIRunning
        /// exposes it read-only.
        /// </summary>
        public bool _isAIRunning;
        public AiMoveHandler CurrentAiMoveHandler;
        private ToyGoalHelper toyGoalHelper;
        private CollectGoalHelper goalHelper;

        /// <summary>
        /// Both goal helpers are bound to the board given here, so goal checks in HandleGame read
        /// this board rather than the board passed to that method.
        /// </summary>
        public WonGameHandler(Board currentBoard)
        {
            toyGoalHelper = new ToyGoalHelper(currentBoard);
            goalHelper = new CollectGoalHelper(currentBoard);
        }

        public bool IsAIRunning
        {
            get { return _isAIRunning; }
        }

        /// <summary>
        /// Both helpers are evaluated before the result is combined, so the collect check runs even
        /// when toy goals are not reached.
        /// </summary>
        public bool AllGoalsDone()
        {
            var isToyGoalReached = toyGoalHelper.IsToyGoalsReached();
            var isCollectGoalReached = goalHelper.IsCollectGoalsReached();
            return isToyGoalReached && isCollectGoalReached;
        }

        public override bool HandleGame(Board board, TurnSessionContext context)
        {
            // While bucket combos are still queued, nothing about the win is evaluated; the method
            // returns the same true it returns at the end.
            if (board.BucketComboItemsQueue.Count > 0)
                return true;

            var lorlabexLevel = board.CurrentLevel;

            // The && short-circuits, so collect goals are only checked once toy goals are reached.
            if (toyGoalHelper.IsToyGoalsReached() && goalHelper.IsCollectGoalsReached())
            {
                if (!board.InWinState)
                {
                    board.InWinState = true;
                }

                MovesLeft.GameWon();
                board.IsUserInteractionEnabled = false;

                context[TurnSessionContextKeys.SelectedBlockSpace] = null;
                board.TriggerShowSpecialItemEvents(null);
                board.TriggerComboHintEvents(null);

                // Only levels with a positive move goal or a time limit convert leftovers, and the
                // AIItemsGenerated flag keeps that to the first winning call.
                if ((int)board.CurrentLevel.MoveGoal > 0 || board.CurrentLevel.IsThereTimeLimit)
                {
                    if (!board.AIItemsGenerated)
                    {
                        if (!board.CurrentLevel.CurrentFallDownAndLeftHandler.Enabled)
                        {
                            // When the fall handler is not enabled, its HandleGame is run once
                            // directly before the board is scanned for items.
                            board.CurrentLevel.CurrentFallDownAndLeftHandler.HandleGame(board, context);
                        }
                        GenerateAndMarkPositiveItems(board);
                        board.AIItemsGenerated = true;
                        _isAIRunning = true;
                    }
                }

                // The two following branches test opposite conditions, so each call either
                // continues the AI phase or finalizes the win, never both.
                var nextAiItem = AiHelper.GetAiItem(board);

                if (nextAiItem != null)
                {
                    context[TurnSessionContextKeys.GameEndAi] = true;
                    board.OnEndGameAi();
                }
                
                if (nextAiItem == null)
                {                    
                    context[TurnSessionContextKeys.GameWon] = true;
                    board.CurrentGameState.GameEnded();
                    
                    _isAIRunning = false;
                    context[TurnSessionContextKeys.SubQueueGenerated] = true;
                    // The HandleFalls result chooses whether the game state is set to moving or
                    // stopped.
                    if (board.CurrentLevel.CurrentFallDownAndLeftHandler.HandleFalls(board, context, false))
                    {
                        board.CurrentGameState.BoardMoving();
                    }
                    else
                    {
                        board.CurrentGameState.BoardStop();
                    }

                    var remainingMoves = 0;

                    if ((int)board.CurrentLevel.MoveGoal > 0)
                    {
                        // Bought moves offset performed ones, e.g. goal 20, performed 18, bought 3
                        // gives 20 - 15 = 5 moves, adding 5 × ExtraMovesScore; zero or negative
                        // adds no bonus but is still passed to the won event.
                        remainingMoves = (int)board.CurrentLevel.MoveGoal - (board.MovesPerformed - board.MovesBought);
                        if (remainingMoves > 0)
                            board.TriggerAddScore(ScoreCalculator.ExtraMovesScore * remainingMoves);
                    }

                    if (ToysCabinetManager.Instance != null)
                        ToysCabinetManager.Instance.OnGameEnd();
                    board.TriggerShowFireworksHandlerEvents(true);
                    board.TriggerGameWonEvents(remainingMoves);

                    var addStaminaNumber = 0;
                    // Read before WonGame overwrites the stored record, so the star comparisons
                    // below use the previous best.
                    UserLevelData levelData = UserLevelDataHelper.GetDataOfLevel((int)lorlabexLevel.LevelNo);

                    // Kiem tra so luong sao de xem xem co cho them duoc stamina hay khong             
                    if ((int)lorlabexLevel.LevelNo <= 100)
                    {
                        // Levels up to 100 give 5 stamina only the first time any star is earned.
                        if (board.StarsWon > 0 && levelData.StarsWon == 0)
                            addStaminaNumber = 5;
                    }
                    else
                    {
                        // Later levels tier on stars: previous best under 2 now 2 gives 2,
                        // previous under 2 now 3 or more gives 5, previous exactly 2 now 3 or more
                        // gives 3; a previous best of 3 gives nothing.
                        if (board.StarsWon == 2 && levelData.StarsWon < 2)
                            addStaminaNumber = 2;
                        else if (board.StarsWon >= 3 && levelData.StarsWon < 2)
                            addStaminaNumber = 5;
                        else if (board.StarsWon >= 3 && levelData.StarsWon == 2)
                            addStaminaNumber = 3;
                    }

                    // Cong them stamina
                    if (addStaminaNumber > 0) LivesHelper.IncreaseNum(false, addStaminaNumber);
   
                    // The award is recorded on the board even when it is zero.
                    board.AddHeart = addStaminaNumber;
                    // Level, stars and score go into sync data as strings; the power entry is
                    // added only when stamina was awarded.
                    var syncData = new SyncData
                    {
                        level_id = board.CurrentLevel.LevelNo.ToString(),
                        star = board.StarsWon.ToString(),
                        score = board.Score.ToString()
                    };
                    if (addStaminaNumber > 0)
                        syncData.props["power"] = addStaminaNumber.ToString();

                    //ghi log nguoi choi
                    var operation = new LevelOperation();
                    operation.id = (int)board.CurrentLevel.LevelNo;
                    operation.star = board.StarsWon;
                    operation.highestScore = board.Score;
                    // step counts the base move goal plus bought moves, while levelStep keeps only
                    // the base goal.
                    operation.step = (int)board.CurrentLevel.MoveGoal + board.MovesBought;
                    operation.levelStep = (int)board.CurrentLevel.MoveGoal;
                    operation.consumPropDatas = LevelManager.Instance.GetPropDatas();
                    // Gold is computed from the previous best stars, matching what WonGame
                    // credits.
                    operation.awardCoin = board.GetGold(levelData.StarsWon);
                    operation.awardStamina = addStaminaNumber;
                    SyncHelper.SaveOperation(operation);

                    // Online, WonGame saves the record as not offline and the sync data gains
                    // diamonds, gold and booster usage; offline, the record is flagged offline and
                    // the store is marked dirty.
                    if (NetworkHelper.CanConnect())
                    {
                        WonGame(board, context, lorlabexLevel, false);
                        // DiamondWon is read after WonGame has credited it and before the reset
                        // below clears it.
                        syncData.props["Diamond"] = board.DiamondWon;
                        syncData.props["Gold"] = board.GetGold(levelData.StarsWon);
                        SubBooster(syncData, board);
                    }
                    else
                    {
                        WonGame(board, context, lorlabexLevel, true);
                        DataService.GetInstance().SetValue(DataStoreKey.IsDataDirty, 1);
                    }
                    // Diamonds are reset once WonGame and the sync data have them.
                    board.DiamondWon = 0;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes each in-game booster usage into the sync props as a negated count, then clears
        /// the usage map in finally so it is emptied even if writing fails; errors are logged, not
        /// rethrown.
        /// </summary>
        private void SubBooster(SyncData data, Board board)
        {
            try
            {
                try
                {
                    foreach (var usage in board.UesBootserInGame)
                    {
                        // A usage value of 2 becomes the string "-2" under the booster key.
                        data.props[usage.Key.ToString()] = "" + -usage.Value;
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError("SubBooster : " + ex.StackTrace);
                }
            }
            finally
            {
                try
                {
                    board.UesBootserInGame.Clear();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e.StackTrace);
                }
            }
        }
        
        /// <summary>
        /// Merges this result with the stored record by taking the maximum score and stars, credits
        /// gold and diamonds, stores the record with a timestamp, unlocks the next level and saves
        /// the data service.
        /// </summary>
        private void WonGame(Board board, TurnSessionContext context, Level lorlabexLevel, bool isOffLine)
        {
            var levelData = UserLevelDataHelper.GetDataOfLevel((int)lorlabexLevel.LevelNo);

            // Luu diem va so sao lon nhat
            var maxScore = Math.Max(levelData.Score, board.Score);
            var maxStar = Math.Max(levelData.StarsWon, board.StarsWon);

            // Cong so vang nhan duoc
            var maxGold = Math.Max(0, board.GetGold(levelData.StarsWon));
            var maxDiamond = Math.Max(0, board.DiamondWon);
            CoinService.AddGold(maxGold);
            CoinService.AddBalance(maxDiamond);

            // Seconds since 1 January 1970 taken as local time, truncated to int and used for both
            // timestamp fields.
            var span = DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            var currentSeconds = (int)span.TotalSeconds;
            // Because the maxima are stored, a weaker replay never lowers the saved score or
            // stars.
            UserLevelDataHelper.SetDataOfLevel((int)lorlabexLevel.LevelNo, new UserLevelData((int)lorlabexLevel.LevelNo, maxStar, maxScore, true, true, currentSeconds, currentSeconds, isOffLine), false);
            // Unlocks the next level number, LevelNo + 1.
            UserLevelDataHelper.UnlockLevel((int)lorlabexLevel.LevelNo + 1, false);
            Libs.DataStore.Services.GetDataService().Save();
        }

        /// <summary>
        /// Returns how many blocks were converted into AI items; existing tappable special items
        /// are also flagged but not counted.
        /// </summary>
        private int GenerateAndMarkPositiveItems(Board board)
        {
            try
            {
                // Usage counts for rotor, TNT and bucket blocks are recorded; any failure is only
                // logged and generation continues.
                board.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI01 = board.CurrentBoardItemCounter.GetUsedItemsCount(BoardItemKeys.RotorBlock);
                board.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI02 = board.CurrentBoardItemCounter.GetUsedItemsCount(BoardItemKeys.TntBlock);
                board.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI03 = board.CurrentBoardItemCounter.GetUsedItemsCount(BoardItemKeys.BucketBlock);
            }
            catch
            {
                LogManager.Debug(LogTags.LEVEL, "WonGameHandler > Can not record calvitec api data");
            }

            var blockSpaceGrid = board.CurrentBlockSpaceGrid;
            var blockSpacesToShuffle = new List<BlockSpace>();
            int itemsToCreate = 0;
            if ((int)board.CurrentLevel.MoveGoal > 0)
            {
                // Leftover moves, e.g. goal 20 + bought 3 - performed 18 = 5 conversions; exactly
                // zero returns before any block is flagged.
                int numberOfItems = (int)board.CurrentLevel.MoveGoal + board.MovesBought - board.MovesPerformed;
                // On timed levels with no move goal this stays 0, and the loop converts no space.
                itemsToCreate = numberOfItems;
                if (numberOfItems == 0)
                    return 0;
            }

            // Scans from the top index row down to 0; shuffleable normal blocks become candidates,
            // and tappable special items already on the board are flagged as AI items.
            for (var y = blockSpaceGrid.YLength - 1; y >= 0; y--)
            {
                for (var x = 0; x < blockSpaceGrid.XLength; x++)
                {
                    var blockSpace = blockSpaceGrid[x, y];
                    if (blockSpace.HasBlock() && !blockSpace.CurrentBlock.IsPositiveItem() && blockSpace.CurrentBlock.CanBeShuffled())
                        blockSpacesToShuffle.Add(blockSpace);
                    if (blockSpace.HasBlock() && blockSpace.CurrentBlock.IsPositiveItem() && blockSpace.CurrentBlock.CanBeTappedToDestroy())
                        blockSpace.CurrentBlock.IsAIItem = true;
                }
            }

            // Candidates are passed to Statistics.Shuffle inside a one-element list and read back
            // from its first entry, which sets the order conversions take.
            var shuffled = new List<Array> { blockSpacesToShuffle.ToArray() };
            Statistics.Shuffle(shuffled);
            Array firstArray = shuffled[0];

            var totalIndex = 0;
            var spacesOperated = new List<BlockSpace>();
            // One draw per call picks TNT for every conversion or rotors for all; with rotors each
            // block draws horizontal or vertical separately.
            var makeRotors = Statistics.Next(2) == 1;
            foreach (BlockSpace blockSpace in firstArray)
            {
                // Stops at itemsToCreate, or earlier when candidates run out, so the count can be
                // below the leftover moves.
                if (totalIndex >= itemsToCreate)
                    break;
                BlockType pieceType = BlockType.TntBlock;
                if (makeRotors)
                {
                    switch (Statistics.Next(2))
                    {
                        case 0:
                            pieceType = BlockType.Rotor;
                            break;
                        case 1:
                            pieceType = BlockType.RotorVertical;
                            break;
                    }
                }
                LevelFactory.InitBlockSpace(board, pieceType, blockSpace, null, -1, -1, -1, -1);
                blockSpace.CurrentBlock.IsAIItem = true;
                totalIndex++;
                spacesOperated.Add(blockSpace);
            }
            board.TriggerShowSpecialItemEvents(null);
            // Only the spaces converted here are passed to the AI item event.
            board.TriggerCreateAIItemEvents(spacesOperated); // AI item must be created
            return totalIndex;
        }
    }
}
