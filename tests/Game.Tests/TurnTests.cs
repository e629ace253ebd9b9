/*
 * Plays whole turns of the match-three board through LevelManager and checks score, goals, moves
 * and the pieces left behind. Play copies a shipped level's JSON, writes the given rows over the
 * top of its grid layer, saves it where the game loads levels from, loads it, and lets the host
 * run until the board settles. Tap then selects a cell and waits for the cascade, while Count and
 * Full read the resulting grid. Rows are written top first, so on a seven-row board the first
 * string lands at y = 6 and x runs left to right.
 */
using System.Collections.Generic;
using System.Linq;
using net.Domain;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Goals;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Turns played through the level screen's handlers, on shipped levels whose cells are set
    /// up with the game's own LevelFactory.InitBlockSpace.
    /// </summary>
    public class TurnTests
    {
        /// <summary>
        /// Maps layout letters to block types for boards set up cell by cell with
        /// LevelFactory.InitBlockSpace; only the hint test uses it, and its letters match those of
        /// Tiles.
        /// </summary>
        private static readonly Dictionary<char, BlockType> Kinds = new Dictionary<char, BlockType>
        {
            { 'y', BlockType.SolidColor1 }, { 'r', BlockType.SolidColor2 }, { 'b', BlockType.SolidColor3 },
            { 'g', BlockType.SolidColor4 }, { 'p', BlockType.SolidColor5 }, { 'o', BlockType.SolidColor6 },
            { 'R', BlockType.Rotor }, { 'V', BlockType.RotorVertical }, { 'T', BlockType.TntBlock }, { 'B', BlockType.Bucket3 },
            { 'I', BlockType.Ice }, { 'G', BlockType.GiftClosedBlock }, { 'O', BlockType.GiftOpenedBlock }, { 'Y', BlockType.Toy1 },
            { '#', BlockType.Blocking }, { '.', BlockType.Empty }
        };

        /// <summary>
        /// Set by Play (or by the hint test) and replaced on every reload, so a test that calls
        /// Play again must read the board again through these fields.
        /// </summary>
        private LevelManager _manager;
        private Board _board;
        private BlockSpaceGrid _grid;

        /// <summary>
        /// Maps layout letters to the tile ids stored in a level file's grid data. 'L', 'W' and 'H'
        /// exist only here, so those pieces can be placed through a level file but not through
        /// Kinds.
        /// </summary>
        private static readonly Dictionary<char, int> Tiles = new Dictionary<char, int>
        {
            { 'y', 1 }, { 'r', 2 }, { 'b', 3 }, { 'g', 4 }, { 'p', 5 }, { 'o', 21 }, { 'R', 36 }, { 'V', 38 }, { 'T', 86 },
            { 'B', 43 }, { 'I', 56 }, { 'G', 17 }, { 'O', 18 }, { 'Y', 63 }, { 'L', 79 }, { 'W', 76 }, { 'H', 102 }, { '#', 110 }, { '.', 101 }
        };

        /// <summary>
        /// Plays a shipped level whose top rows are replaced by the given ones, handed to the game
        /// as a downloaded level file.
        /// </summary>
        private void Play(int levelNo, params string[] rowsFromTop)
        {
            // Runs before the file is read so that Application.persistentDataPath and
            // TestGame.Root can be used.
            TestGame.Start();
            var level = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(
                System.IO.Path.Combine(TestGame.Root, "src", "Resources", "Levels", "level_" + levelNo + ".json")));
            // First throws if the level has no layer named "grid".
            var grid = level["layers"].AsArray().First(layer => (string)layer["name"] == "grid");
            int width = (int)grid["width"];
            // Row-major by the layer's width, so row 1, x 2 overwrites data[width + 2]. A letter
            // missing from Tiles throws KeyNotFoundException, and with no rows the level is
            // written back unchanged.
            for (int row = 0; row < rowsFromTop.Length; row++)
                for (int x = 0; x < rowsFromTop[row].Length; x++)
                    grid["data"][row * width + x] = Tiles[rowsFromTop[row][x]];
            // Saved under the level's number as a .dat file, so the LoadLevel call below reads the
            // edited layout and not the shipped one.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "level_" + levelNo + ".dat"), level.ToJsonString());
            _manager = new GameObject("LevelManager").AddComponent<LevelManager>();
            _manager.LoadLevel(levelNo);
            _board = _manager.CurrentLevel.CurrentBoard;
            _grid = _board.CurrentBlockSpaceGrid;
            // Lets the initial layout settle, including falls into any '.' cells, before a test
            // looks at the grid.
            Host.RunUntilIdle(5f);
        }

        private void Tap(int x, int y)
        {
            // Fails the test if the manager refuses the selection. A lone block is still accepted
            // here; it only raises WrongMovePerformedEvents.
            Assert.True(_manager.SelectBlockSpace(_grid[x, y]));
            // Waits for removal, special pieces, falls and refills to finish, so the grid read
            // afterwards is the state after the whole turn.
            Host.RunUntilIdle(10f);
        }

        private int Count(BlockType type)
        {
            int count = 0;
            for (int x = 0; x < _grid.XLength; x++)
                for (int y = 0; y < _grid.YLength; y++)
                    count += _grid[x, y].HasBlock() && _grid[x, y].CurrentBlock.BlockType == type ? 1 : 0;
            return count;
        }

        private bool Full()
        {
            for (int x = 0; x < _grid.XLength; x++)
                for (int y = 0; y < _grid.YLength; y++)
                    if (_grid[x, y].IsEmpty()) return false;
            return true;
        }

        // A board with no group of two: every plain cell differs from its neighbours.
        private static readonly string[] Checkers =
        {
            "gpgpgpg", "pgpgpgp", "gpgpgpg", "pgpgpgp", "gpgpgpg", "pgpgpgp", "gpgpgpg"
        };

        /// <summary>
        /// Overwrites the start of each given row and keeps the checkerboard for the rest.
        /// With("bbb") turns "gpgpgpg" into "bbbpgpg", and an empty string keeps its row as it is.
        /// A row longer than seven characters makes Substring throw.
        /// </summary>
        private static string[] With(params string[] rowsFromTop)
        {
            var rows = (string[])Checkers.Clone();
            for (int i = 0; i < rowsFromTop.Length; i++)
                rows[i] = rowsFromTop[i] + rows[i].Substring(rowsFromTop[i].Length);
            return rows;
        }

        [Fact]
        public void TappingAGroupRemovesItScoresCountsTheGoalAndRefills()
        {
            // The row of three lies at (0..2, 6); taking three blue cubes off level 1's blue-cube
            // goal leaves 7.
            Play(1, With("bbb"));
            Tap(1, 6);

            Assert.Equal(ScoreCalculator.Calculate(3), _board.Score);
            Assert.Equal(7, _manager.CurrentLevel.CollectGoals[CollectGoal.BlueCube]);
            Assert.Equal(1, _board.MovesPerformed);
            Assert.True(Full());
        }

        [Fact]
        public void ALoneBlockIsAWrongMove()
        {
            // Every cell has a different colour from its neighbours, so (0, 6) stands alone and
            // the turn must not count.
            Play(1, Checkers);
            BlockSpace wrong = null;
            _board.WrongMovePerformedEvents += bs => wrong = bs;
            Tap(0, 6);

            Assert.Same(_grid[0, 6], wrong);
            Assert.Equal(0, _board.MovesPerformed);
            Assert.Equal(BlockType.SolidColor4, _grid[0, 6].CurrentBlock.BlockType);
        }

        [Fact]
        public void BigGroupsMakeARotorATntOrABucketWhereTapped()
        {
            // Five in a row makes a rotor of either direction, seven make a TNT, and seven plus
            // two below make a bucket. Each Play reloads the level, so the counts never mix.
            Play(1, With("bbbbb"));
            Tap(0, 6);
            Assert.Equal(1, Count(BlockType.Rotor) + Count(BlockType.RotorVertical));

            Play(1, With("bbbbbbb"));
            Tap(0, 6);
            Assert.Equal(1, Count(BlockType.TntBlock));

            Play(1, With("bbbbbbb", "bb"));
            Tap(0, 6);
            Assert.Equal(1, Count(BlockType.Bucket3));
        }

        [Fact]
        public void SpecialPiecesClearTheirRowTheirAreaOrTheirColourAndSetEachOtherOff()
        {
            // Row 3 is "bbRbbTp": tapping the rotor at (2, 3) clears its row, which takes the four
            // blue cubes and sets off the TNT at (5, 3).
            Play(1, With("", "", "", "bbRbbTp"));
            Tap(2, 3);
            Assert.Equal(0, Count(BlockType.TntBlock));
            Assert.Equal(1, _board.MovesPerformed);
            Assert.True(_manager.CurrentLevel.CollectGoals[CollectGoal.BlueCube] <= 6);
            Assert.True(Full());

            // A ring of eight blue cubes around the TNT at (1, 4): its blast takes all eight, so
            // the goal goes from 10 to 2.
            Play(1, With("", "bbb", "bTb", "bbb"));
            Tap(1, 4);
            Assert.Equal(2, _manager.CurrentLevel.CollectGoals[CollectGoal.BlueCube]);

            // Blue cubes at (0, 6), (0, 4) and (0, 2) and a bucket at (1, 2); tapping the bucket
            // clears all three of its colour, so 10 becomes 7.
            Play(1, With("b", "", "b", "", "bB"));
            Tap(1, 2);
            Assert.Equal(7, _manager.CurrentLevel.CollectGoals[CollectGoal.BlueCube]);
        }

        [Fact]
        public void TouchingSpecialPiecesCombine()
        {
            // The rotor at (1, 3) touches the TNT at (2, 3), so tapping it sets off one
            // combination. CurrentKontagentDataPI12 counts that combination, and the TNT is used
            // up within a single move.
            Play(1, With("", "", "", "pRTp"));
            Tap(1, 3);

            Assert.Equal(1, _manager.CurrentLevel.CurrentKontagentData.CurrentKontagentDataPI12);
            Assert.Equal(0, Count(BlockType.TntBlock));
            Assert.Equal(1, _board.MovesPerformed);

            // Two rotors make a plus: the row's two blue cubes and the column's three go.
            Play(1, With("gbg", "pbp", "gbg", "bRRb"));
            // The plus clears row 3 and column 1: two blue cubes in the row and three above the
            // rotors, so 10 - 5 = 5.
            Tap(1, 3);
            Assert.Equal(5, _manager.CurrentLevel.CollectGoals[CollectGoal.BlueCube]);
        }

        [Fact]
        public void ABucketComboFromEitherPieceSetsOffTheTntItMakesOneAtATimeWithFallsBetween()
        {
            // The bucket at (0, 0) and the TNT at (1, 0) are each tapped in turn; both must give
            // the same result.
            foreach (int tapped in new[] { 0, 1 })
            {
                // Three blue cubes at (0, 6), (0, 2) and (6, 2) become TNT pieces when the bucket
                // combination fires.
                Play(1, With("b", "", "", "", "bpgpgpb", "", "BT"));
                string order = "";
                // Each handler adds a letter in the order the board raises its events, so order
                // records blasts (T) and falls (F) as they happen.
                _board.ExplodeTntEvents += (tnt, spaces, booster, animate, delay, waitAll, doubleTnt, isLast, subQueue) => order += "T";
                _board.MoveBlocksDownEvents += (moves, delay, wait) => order += "F";
                Tap(tapped, 0);

                Assert.Equal(1, _board.MovesPerformed);
                Assert.Equal(3, order.Count(c => c == 'T'));
                // Three blasts with no "TT" means every TNT after the first goes off only after a
                // fall.
                Assert.DoesNotContain("TT", order);
            }
        }

        [Fact]
        public void ACagedCubeBesideAMatchOfItsColourIsFreedAndStays()
        {
            Play(1, With("bbb"));
            Block caged = _grid[2, 6].CurrentBlock;
            // Cages the third blue cube of the row, so the match at (0, 6) covers only the first
            // two.
            caged.SetCinnamonned();
            Tap(0, 6);

            Assert.Same(caged, _grid[2, 6].CurrentBlock);
            Assert.False(caged.IsCinnamonned());
            // Only the two free cubes count, so 10 - 2 = 8, and the freed cube is the same Block
            // object as before.
            Assert.Equal(8, _manager.CurrentLevel.CollectGoals[CollectGoal.BlueCube]);
        }

        [Fact]
        public void ATntBesideABowlingBallClearsItsSquareAndCountsTheBallOnce()
        {
            // Four 'L' tiles fill (0..1, 0..1) beside the TNT at (2, 0); the goal is set to 2 so
            // that counting the ball once leaves exactly 1.
            Play(1, With("", "", "", "", "", "LL", "LLT"));
            _manager.CurrentLevel.CollectGoals[CollectGoal.Bowling] = 2;
            Tap(2, 0);

            Assert.Equal(1, _manager.CurrentLevel.CollectGoals[CollectGoal.Bowling]);
            Assert.Equal(0, Count(BlockType.BowlingBlock1));
            Assert.True(Full());
        }

        [Fact]
        public void CellsUnderAWallFillWithBlocksSlidingInFromTheRightOneCellAPass()
        {
            // A wall at (3, 4) sits on four blue cubes at (3, 0..3). Tapping them empties cells
            // that nothing can fall into from above.
            Play(1, With("", "", "gpg#", "pgpb", "gpgb", "pgpb", "gpgb"));
            // Recorded so the check below can show that column 5 was not drawn into the sideways
            // fill.
            Block twoRight = _grid[5, 0].CurrentBlock;
            Tap(3, 0);

            Assert.True(Full());
            // The column beside the emptied cells fills by falling, so the next one stays.
            Assert.Same(twoRight, _grid[5, 0].CurrentBlock);
        }

        [Fact]
        public void MatchesBesideAPinwheelFillTheLeavesOfTheirColoursUntilItsGoalCounts()
        {
            // Around the pinwheel at (3, 3) lie a yellow pair above, a red pair on the left, a
            // blue pair on the right and a green pair below.
            Play(1, With("", "", "gpgyypg", "prrWbbp", "gpggpgp"));
            _manager.CurrentLevel.CollectGoals[CollectGoal.PinWheel] = 1;
            var pinWheel = (PinWheelBlock)_grid[3, 3].CurrentBlock;
            Tap(3, 4);
            Tap(2, 3);
            Tap(4, 3);
            // After yellow, red and blue, three of the four leaf flags are set and one is still
            // open.
            Assert.Equal(new[] { true, true, true, false }, pinWheel.FilledData);
            // The green match fills the last leaf, which takes the pinwheel goal from 1 to 0.
            Tap(3, 2);

            Assert.Equal(0, _manager.CurrentLevel.CollectGoals[CollectGoal.PinWheel]);
            // Reads the pinwheel's UI and counts the active leaf objects, so the display must show
            // all four leaves.
            Assert.Equal(4, _manager.CurrentBoardUi.CurrentBlockSpaceUiGrid[3, 3]._currentBlockUi.GetPinWheel().GetComponent<WindController>().Leaves.Count(leaf => leaf.gameObject.activeSelf));
            Assert.Equal("PinWheel4", GoalUiHelper.GetGoalSprite(CollectGoal.PinWheel, _manager.CurrentCanvasManager.GoalPanel.GetComponent<GoalsPanel>()).name);
        }

        [Fact]
        public void AVacuumBoosterClearsAColumnWithoutUsingAMove()
        {
            // Column 2 holds seven blue cubes; clearing it takes 10 to 3.
            Play(1, With("ppb", "ggb", "ppb", "ggb", "ppb", "ggb", "ppb"));
            // The second argument is the column, and the call must return true for the booster to
            // be accepted.
            Assert.True(_manager.UseBooster(TurnSessionContextKeys.VacuumBoosterUsedAt, 2));
            Host.RunUntilIdle(10f);

            Assert.Equal(3, _manager.CurrentLevel.CollectGoals[CollectGoal.BlueCube]);
            Assert.Equal(0, _board.MovesPerformed);
        }

        [Fact]
        public void HintsFindWholeGroupsOfFiveOrMore()
        {
            List<List<BlockSpace>> special = null;
            List<List<BlockSpace>> idle = null;
            TestGame.Start();
            _manager = new GameObject("LevelManager").AddComponent<LevelManager>();
            _manager.LoadLevel(1);
            _board = _manager.CurrentLevel.CurrentBoard;
            _grid = _board.CurrentBlockSpaceGrid;
            // Subscribed before the cells are rewritten so that the hints raised afterwards are
            // recorded.
            _board.ShowSpecialItemEvents += groups => special = groups;
            _board.ShowIdleHintEvents += groups => idle = groups;
            // Each string is a column read from y = 0 upward (columns[x][y]). The yellow cells
            // joined to column 0 come to ten and the blue ones to six. The rest of the board
            // alternates two colours by (x + y) % 2, so it forms no other group.
            string[] columns = { "yyyy", "ybbb", "ybyb", "yyyb" };
            for (int x = 0; x < 7; x++)
                for (int y = 0; y < 7; y++)
                    LevelFactory.InitBlockSpace(_board, x < 4 && y < 4 ? Kinds[columns[x][y]] : (x + y) % 2 == 0 ? BlockType.SolidColor4 : BlockType.SolidColor5, _grid[x, y]);
            Host.RunUntilIdle(5f);

            // Compared in sorted order, because the order of the groups is not what is checked.
            Assert.Equal(new[] { 6, 10 }, special.Select(g => g.Count).OrderBy(n => n));
            Assert.DoesNotContain(idle, g => g.Count < 2);
        }

        [Fact]
        public void IceSpreadsOneCellAfterAMove()
        {
            Play(3);
            // Level 3's ice goal starts equal to the number of ice cells on the board.
            int ice = Count(BlockType.Ice);
            Assert.Equal(ice, _manager.CurrentLevel.CollectGoals[CollectGoal.Ice]);
            // Two blue cubes side by side at (3, 1) and (4, 1) make sure the tap is a valid move.
            LevelFactory.InitBlockSpace(_board, BlockType.SolidColor3, _grid[3, 1]);
            LevelFactory.InitBlockSpace(_board, BlockType.SolidColor3, _grid[4, 1]);
            Tap(3, 1);

            Assert.Equal(ice + 1, Count(BlockType.Ice));
            // The new ice cell adds one to the goal as well as to the board.
            Assert.Equal(ice + 1, _manager.CurrentLevel.CollectGoals[CollectGoal.Ice]);
        }

        [Fact]
        public void GiftsOpenThenGoAndToysAreRescuedAtTheBottom()
        {
            Play(3, "..", ".GG", ".OO");
            // A toy on the bottom row is rescued while the board settles, which brings the toy
            // goal to 0 and the score to 2500.
            LevelFactory.InitBlockSpace(_board, BlockType.Toy1, _grid[3, 0]);
            Host.RunUntilIdle(5f);
            Assert.Equal(0, _manager.CurrentLevel.ToyGoals[ToyGoal.ToyGoal1]);
            Assert.Equal(2500, _board.Score);

            // The first tap opens every closed gift, and the second removes the group of opened
            // gifts that includes (1, 5).
            Tap(1, 6);
            Assert.Equal(BlockType.GiftOpenedBlock, _grid[1, 6].CurrentBlock.BlockType);
            Assert.Equal(0, Count(BlockType.GiftClosedBlock));
            Tap(1, 5);
            // The level's own opened gifts at (4, 5) and (5, 5) stay; the tapped group of three
            // is gone and its exposed gift counted.
            Assert.Equal(2, Count(BlockType.GiftOpenedBlock));
            Assert.Equal(0, Count(BlockType.GiftExposedBlock));
            Assert.Equal(1, _manager.CurrentLevel.CollectGoals[CollectGoal.GiftItem]);
        }

        [Fact]
        public void ABlastOpensAClosedGiftInItsCellAndCollectsAnOpenedOne()
        {
            // Row 3 is "pgRGOgp": the rotor at (2, 3) passes a closed gift at (3, 3) and an opened
            // one at (4, 3).
            Play(1, With("", "", "", "pgRGOgp"));
            _manager.CurrentLevel.CollectGoals[CollectGoal.GiftItem] = 2;
            Tap(2, 3);

            Assert.Equal(BlockType.GiftOpenedBlock, _grid[3, 3].CurrentBlock.BlockType);
            Assert.Equal(1, Count(BlockType.GiftOpenedBlock));
            Assert.Equal(1, _manager.CurrentLevel.CollectGoals[CollectGoal.GiftItem]);
        }

        [Fact]
        public void AMagicHatCountsForEachBlastThatHitsItAndStays()
        {
            // A horizontal rotor at (2, 3) sits beside the hat at (3, 3), and a vertical rotor at
            // (3, 5) stands above it in the same column.
            Play(1, With("", "pgpV", "", "pgRH"));
            _manager.CurrentLevel.CollectGoals[CollectGoal.MagicHat] = 3;
            Block hat = _grid[3, 3].CurrentBlock;
            Tap(2, 3);
            Assert.Same(hat, _grid[3, 3].CurrentBlock);
            // The vertical rotor clears column 3 and hits the hat again. The hat then falls to (3,
            // 0), and two hits take the goal from 3 to 1.
            Tap(3, 5);

            Assert.Same(hat, _grid[3, 0].CurrentBlock);
            Assert.Equal(1, _manager.CurrentLevel.CollectGoals[CollectGoal.MagicHat]);
        }

        [Fact]
        public void AWonLevelSavesItsStarsAndOpensTheNext()
        {
            Play(1, With("bb"));
            // Leaves blue cubes as the only goal, set to 2, so clearing the pair at (0..1, 6) wins
            // the level at once.
            _manager.CurrentLevel.CollectGoals.Remove(CollectGoal.RedCube);
            _manager.CurrentLevel.CollectGoals[CollectGoal.BlueCube] = 2;
            _board.DiamondWon = 3;
            Tap(0, 6);
            // Runs a fixed 30 seconds rather than until idle, so the end-of-level sequence has
            // time to finish.
            Host.Run(30f);

            Assert.True(_board.CurrentGameState.IsGameEnded);
            // The level's diamonds go to the balance.
            Assert.Equal(3, CoinService.GetCurrencyBalance());
            UserLevelData saved = UserLevelDataHelper.GetDataOfLevel(1);
            Assert.Equal(_board.StarsWon, saved.StarsWon);
            Assert.Equal(_board.Score, saved.Score);
            Assert.True(saved.StarsWon > 0);
            // Winning level 1 makes level 2 the highest level reached.
            Assert.Equal(2, UserLevelDataHelper.GetMaxReachedCoreLevel());
            int score = _board.Score;
            // Running the host longer must not add to the score after the game has ended.
            Host.RunUntilIdle(5f);
            Assert.Equal(score, _board.Score);
        }

        private static void Click(string dialog, string button)
        {
            GameObject shown = null;
            // Waits until the named dialog is shown and takes the first match.
            TestGame.Until(() => (shown = TestGame.AllShown(dialog).FirstOrDefault()) != null);
            // Finds the button by child name and calls its onClick directly, as a press would.
            shown.transform.Find(button).GetComponent<Button>().onClick.Invoke();
            Host.RunUntilIdle(10f);
        }

        [Fact]
        public void OutOfMovesMovesAreBoughtForCoinsOrByAnAdAndTurnedDownTheLevelIsLost()
        {
            // Level 18 runs out of moves after the two taps below.
            Play(18);
            new GameObject("AdService").AddComponent<AdService>();
            bool lost = false;
            _manager.LevelLost += () => lost = true;
            // 50 coins: buying five moves costs 40, which leaves 10.
            BalanceHelper.EditBalance(50);
            Tap(0, 0);
            Tap(3, 0);
            Click("OutOfMovesDialogPrefab", "ConfirmButton");
            Assert.Equal(10, BalanceHelper.GetBalance());
            Assert.Equal(5, _board.MovesBought);
            Tap(1, 2);

            // Out again: too few coins open the shop, then the offer again; an ad not watched
            // gives nothing, a watched one gives the moves.
            _board.MovesPerformed = 7;
            Click("OutOfMovesDialogPrefab", "ConfirmButton");
            Click("ShopDialogPrefab", "CloseButton");
            // No result has been queued with WatchNext yet, so this ad is not counted as watched
            // and gives no moves.
            Click("OutOfMovesDialogPrefab", "AdButton");
            // Queues a finished result for the next ad, so the following press gives five more
            // moves and uses up one of the ads left.
            Advertisement.WatchNext(ShowResult.Finished);
            Click("OutOfMovesDialogPrefab", "AdButton");
            Assert.Equal(10, _board.MovesBought);
            Assert.Equal(1, NPlayer.Instance.GetAdLeftNumber(ADType.ADLessFinger));

            // Out of moves a third time: closing the offer loses the level, costs a life and
            // blocks further selections.
            _board.MovesPerformed = 12;
            Click("OutOfMovesDialogPrefab", "CloseButton");
            Assert.True(lost);
            Assert.Equal(WelleVo.Lorlabex.Core.Helpers.Constants.MaximumLives - 1, LivesHelper.GetLives().NumberOfLives);
            Assert.False(_manager.SelectBlockSpace(_grid[3, 0]));
        }
    }
}
