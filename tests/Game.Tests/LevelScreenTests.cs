/*
 * Drives level screens opened through TestGame by putting touches at the world position of a
 * cell's view and letting Host run until idle, so falls, refills and animations have finished
 * before anything is asserted. Each test opens its own level into _manager, and the helpers Touch,
 * Goal and AssertViewsMatchTheBoard all read through it, so they only work after Open. The central
 * check compares the board model's grid with its UI grid cell by cell. The other tests read texts
 * on the canvas, goal panel and booster bar, tutorial layers, border sprites, the animation queue
 * and the audio source.
 */
using System.Linq;
using FendeNor.Lorlabex.Core.BoosterOperations;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Goals;
using WelleVo.MatchEngine.Libs.DataStore;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The level screen as the player sees it: what its views show before and after a touch put
    /// on the screen, as the game receives touches.
    /// </summary>
    public class LevelScreenTests
    {
        /// <summary>
        /// Set by Open; every helper reaches the level, board UI and canvas through it, so calling
        /// one before Open fails on null.
        /// </summary>
        private LevelManager _manager;

        /// <summary>
        /// before is passed on to TestGame.OpenLevel; tests use it to change stored data, such as
        /// the max map level and booster counts, that the opened level then reads.
        /// </summary>
        private void Open(int levelNo, System.Action before = null)
        {
            _manager = TestGame.OpenLevel(levelNo, before);
        }

        private void Touch(int x, int y)
        {
            // The touch goes to the cell view's world position, so it hits whatever the board UI
            // has laid out at that cell rather than a computed screen point.
            Vector3 position = _manager.CurrentBoardUi.CurrentBlockSpaceUiGrid[x, y].transform.position;
            Input.PutTouch(position.x, position.y);
            // Runs the game loop until nothing is pending, with 20 seconds as the limit, so the
            // move's cascades and animations are done when the caller asserts.
            Host.RunUntilIdle(20f);
        }

        /// <summary>
        /// Every cell's block has a view in its cell showing its kind (or, in a big group, the
        /// special piece it would make), no empty cell has one, and no other view shows.
        /// </summary>
        private void AssertViewsMatchTheBoard()
        {
            BlockSpaceGrid grid = _manager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid;
            BlockSpaceUiGrid views = _manager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
            // Counts model cells holding a block and compares that with the BlockUi children whose
            // sprite is enabled. This catches leftover visible views that no cell references,
            // which the per-cell loop below cannot see: 48 filled cells must mean exactly 48
            // enabled sprites.
            Assert.Equal(Enumerable.Range(0, grid.XLength).Sum(x => Enumerable.Range(0, grid.YLength).Count(y => grid[x, y].HasBlock())),
                _manager.CurrentBoardUi.GetComponentsInChildren<BlockUi>().Count(view => view.BlockSprite.enabled));
            for (int x = 0; x < grid.XLength; x++)
            {
                for (int y = 0; y < grid.YLength; y++)
                {
                    // _currentBlockUi is the view the cell holds; it must exist exactly when the
                    // model cell has a block.
                    BlockUi view = views[x, y]._currentBlockUi;
                    Assert.Equal(grid[x, y].HasBlock(), view != null);
                    if (view != null)
                    {
                        // The view must belong to this very block and sit at its cell's position,
                        // so a view that followed the wrong block or stopped short of its cell
                        // fails here.
                        Assert.Same(grid[x, y].CurrentBlock, view.BlockObject);
                        Assert.Equal(views[x, y].transform.position, view.transform.position);
                        // A view with a special-item hint draws that piece instead of its block
                        // type, so only hint-free views have their sprite name checked against
                        // BlockType.
                        if (!view.HasSpecialItemHint)
                        {
                            Assert.Equal(grid[x, y].CurrentBlock.BlockType.ToString(), view.BlockSprite.sprite.name);
                        }
                    }
                }
            }
        }

        private GoalUi Goal(CollectGoal goal)
        {
            // Goes through the canvas's GoalPanel and its GoalsPanel component to the view for one
            // CollectGoal, whose NumberText and GoalImage the tests read.
            return _manager.CurrentCanvasManager.GoalPanel.GetComponent<GoalsPanel>().GetGoalUi(goal);
        }

        [Fact]
        public void AnOpenedLevelShowsItsBoardMovesAndGoals()
        {
            Open(1);

            AssertViewsMatchTheBoard();
            // Level 1 starts with its full 20 moves and 10 blue cubes to collect, the same figures
            // LevelTests reads from the level file.
            Assert.Equal("20", _manager.CurrentCanvasManager.MovesText.text);
            Assert.Equal("10", Goal(CollectGoal.BlueCube).NumberText.text);
            Assert.Equal("BlueCube", Goal(CollectGoal.BlueCube).GoalImage.sprite.name);
        }

        [Fact]
        public void ATouchOnAGroupPlaysTheMoveAndUpdatesWhatIsShown()
        {
            Open(2);
            // On level 2 the tap at (2, 4) removes a group big enough to leave one Bucket2 piece
            // behind, which the count over the 7×7 grid below checks.
            Touch(2, 4);

            AssertViewsMatchTheBoard();
            Assert.Equal(1, Enumerable.Range(0, 7).SelectMany(x => Enumerable.Range(0, 7).Select(y => _manager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid[x, y]))
                .Count(bs => bs.CurrentBlock is BucketBlock && bs.CurrentBlock.BlockType == BlockType.Bucket2));
            // Score, moves and the red goal are compared as shown text once the queue is idle;
            // these figures follow from level 2's data after this single tap.
            Assert.Equal("1760", _manager.CurrentCanvasManager.ScoreText.text);
            Assert.Equal("14", _manager.CurrentCanvasManager.MovesText.text);
            Assert.Equal("11", Goal(CollectGoal.RedCube).NumberText.text);
            // The queue must be idle, yet the feedback animation object is still active after the
            // move.
            Assert.False(_manager.CurrentAnimationQueueManager.IsBusy);
            Assert.True(_manager.CurrentFeedbackAnimation.gameObject.activeSelf);
        }

        [Fact]
        public void SpecialPiecesPlayOutAndLeaveTheViewsAsTheBoard()
        {
            Open(2);
            // The first tap makes a special piece and the second sets one off; the views are
            // checked after each, so a mismatch is tied to the tap that caused it.
            foreach (var (x, y) in new[] { (1, 5), (5, 3) })
            {
                Touch(x, y);
                AssertViewsMatchTheBoard();
            }
            Assert.Equal(2, _manager.CurrentLevel.CurrentBoard.MovesPerformed);
            // Compares the shown score with the board's Score rather than a fixed number, so it
            // holds whatever the chained pieces scored.
            Assert.Equal(_manager.CurrentLevel.CurrentBoard.Score.ToString(), _manager.CurrentCanvasManager.ScoreText.text);
        }

        /// <summary>
        /// A bucket's collect gives each view it takes back to the pool once, so the views made
        /// for the next move are each a cell's own: the group tapped at (2, 4) makes a bucket
        /// there, whose tap collects, then the level's bucket at (5, 3) is tapped.
        /// </summary>
        [Fact]
        public void ABucketsCollectLeavesOneViewPerBlock()
        {
            Open(2);
            Touch(2, 4);
            Touch(2, 4);
            Touch(5, 3);

            // If a view were given back to the pool twice, two cells could end up sharing it,
            // which the per-cell Assert.Same check and the enabled-sprite count would catch.
            AssertViewsMatchTheBoard();
        }

        /// <summary>
        /// On level 3 the eighth touch lets column 0 fall, the block on the portal's entry (0, 1)
        /// pass to its exit (6, 6) and the blocks above fall on into the entry: each view follows
        /// its block to its cell.
        /// </summary>
        [Fact]
        public void BlocksThroughAPortalKeepOneViewEach()
        {
            Open(3);
            // Views are checked after every touch, so the first tap whose views drift from the
            // board fails the test; the eighth touch is the portal fall the summary describes.
            foreach (var (x, y) in new[] { (1, 2), (1, 0), (0, 0), (4, 5), (2, 5), (4, 3), (1, 3), (1, 3) })
            {
                Touch(x, y);
                AssertViewsMatchTheBoard();
            }
        }

        /// <summary>
        /// Level 5 has no group: a booster from the bar changes the touched cube, spends one (the
        /// bar shows it), its description closes, the score shown is the board's, and the next tap
        /// on a group plays.
        /// </summary>
        [Theory]
        [InlineData(BoosterType.Rotor)]
        [InlineData(BoosterType.Vacuum)]
        [InlineData(BoosterType.Bucket)]
        [InlineData(BoosterType.Drill)]
        [InlineData(BoosterType.Paintbrush)]
        public void ABoosterFromTheBarPlaysItsTurnAndTheNextTapPlays(BoosterType type)
        {
            Open(5, () =>
            {
                // The stored max map level is raised to 40 and two of the booster are added before
                // the level opens; the count check below expects 2 − 1 = 1.
                Services.GetDataService().SetValue(DataStoreKey.MaxMapLevel, 40);
                BoosterManager.AddBooster(type, 2);
            });
            Board board = _manager.CurrentLevel.CurrentBoard;
            Block cube = board.CurrentBlockSpaceGrid[2, 3].CurrentBlock;
            BlockType colour = cube.BlockType;
            Transform bar = _manager.CurrentBoosterManagerUi.transform;
            // Pressing the bar's button by name chooses the booster, and the following touch on
            // (2, 3) applies it.
            bar.Find(type + "BoosterButton").GetComponent<Button>().onClick.Invoke();
            Touch(2, 3);
            // The Paintbrush opens a dialog for a choice; its first button is taken and the game
            // is run to idle again.
            if (type == BoosterType.Paintbrush)
            {
                bar.Find("PaintbrushDialog").GetComponentsInChildren<Button>().First().onClick.Invoke();
                Host.RunUntilIdle(20f);
            }

            // Passes if the cell now holds another block or the same block changed type, which
            // covers boosters that remove, replace or repaint the cube.
            Assert.True(board.CurrentBlockSpaceGrid[2, 3].CurrentBlock != cube || cube.BlockType != colour);
            // The booster's turn is not counted as a move.
            Assert.Equal(0, board.MovesPerformed);
            Assert.Equal(1, BoosterManager.GetBoosterStoreItem(type).BoosterCount);
            Assert.Equal("1", bar.Find(type + "BoosterText").GetComponent<NumberDisplayer>().Text);
            Assert.False(_manager.CurrentBoosterManagerUi.CurrentBoosterDescriptor.gameObject.activeSelf);
            Assert.Equal(board.Score.ToString(), _manager.CurrentCanvasManager.ScoreText.text);
            AssertViewsMatchTheBoard();
            // Finds the first cell whose block matches the one above it or to its right, a
            // tappable pair; searching x and y from 0 to 5 keeps the x + 1 and y + 1 lookups at
            // index 6 at most.
            BlockSpace group = Enumerable.Range(0, 6).SelectMany(x => Enumerable.Range(0, 6).Select(y => board.CurrentBlockSpaceGrid[x, y]))
                .First(bs => bs.CurrentBlock.BlockType == board.CurrentBlockSpaceGrid[bs.X, bs.Y + 1].CurrentBlock.BlockType
                    || bs.CurrentBlock.BlockType == board.CurrentBlockSpaceGrid[bs.X + 1, bs.Y].CurrentBlock.BlockType);
            Touch(group.X, group.Y);
            // The tap on a group is the first counted move, so the board was left ready to play
            // after the booster.
            Assert.Equal(1, board.MovesPerformed);
        }

        [Fact]
        public void ARoleSkillSpendsNoBooster()
        {
            Open(5);
            // UseKazamaSkill arms a change of the touched cube; the test then expects a different
            // block at (2, 3) while the Rotor store, never added to here, stays at 0.
            _manager.CurrentBoosterManagerUi.UseKazamaSkill();
            Block cube = _manager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid[2, 3].CurrentBlock;
            Touch(2, 3);

            Assert.NotSame(cube, _manager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid[2, 3].CurrentBlock);
            Assert.Equal(0, BoosterManager.GetBoosterStoreItem(BoosterType.Rotor).BoosterCount);
        }

        [Fact]
        public void AfterATntTheViewsAreTheBoardAndTheWaffleGoalCounts()
        {
            Open(5);
            Touch(1, 1);

            AssertViewsMatchTheBoard();
            Assert.Equal("6", Goal(CollectGoal.Waffle).NumberText.text);
        }

        [Fact]
        public void AWrongMoveShakesAndAnIdleBoardHintsAMove()
        {
            Open(1);
            // Cell (6, 6) on level 1 gives no playable move, so the touch is refused and the shake
            // effect records that cell.
            Touch(6, 6);
            Assert.Equal(new Vector2(6, 6), FruitEffects.Instance.LastShakePosition);

            // Running one second past IdleHintDelay with no input must make at least one block's
            // Animator receive the Hint trigger.
            Host.Run(_manager.IdleHintDelay + 1f);
            Assert.Contains(_manager.CurrentBoardUi.GetComponentsInChildren<BlockAnimationController>(), c => c.GetComponent<Animator>().LastTrigger == "Hint");
        }

        [Fact]
        public void ATutorialStepLiftsItsPiecesAboveTheMask()
        {
            Open(1);
            BlockUi[] pieces = { _manager.CurrentBoardUi.CurrentBlockSpaceUiGrid[0, 6]._currentBlockUi, _manager.CurrentBoardUi.CurrentBlockSpaceUiGrid[1, 6]._currentBlockUi };
            // BringBlockUIsFront must record the pieces on the tutorial manager, put their sprites
            // on the VeryFront sorting layer and leave an object tagged canttouchthis under the
            // tutorial manager, as the asserts check.
            WelleVo.Lorlabex.CoreUI.Scripts.Tutorial.TutorialHighlighter.BringBlockUIsFront(_manager, pieces, _manager.CurrentTutorialManager.gameObject, null, 0);

            Assert.Equal(pieces, _manager.CurrentTutorialManager.HighlightedBlockUIs);
            Assert.All(pieces, piece => Assert.Equal("VeryFront", piece.BlockSprite.sortingLayerName));
            Assert.Contains(_manager.CurrentTutorialManager.GetComponentsInChildren<Transform>(), t => t.tag == "canttouchthis");
        }

        /// <summary>
        /// The borders of cell (3, 3) follow the open cells (Ghost) around it, drawn again after
        /// each change: a bottom edge between an outer corner and a curve into the filled
        /// diagonal is placed and sized between them, and the curves that take a corner's slot are
        /// drawn unturned.
        /// </summary>
        [Fact]
        public void BordersAreDrawnAgainFromTheOpenCellsAround()
        {
            Open(1);
            BlockSpaceGrid grid = _manager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid;
            BlockSpaceUiGrid views = _manager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
            // Every cell gets nine fresh SpriteRenderers as its border slots, so the drawing code
            // has objects to place and the test can read them from views[3, 3].Borders.
            for (int x = 0; x < 7; x++)
                for (int y = 0; y < 7; y++)
                    views[x, y].Borders = Enumerable.Range(0, 9).Select(k => new GameObject("Border").AddComponent<SpriteRenderer>()).ToArray();
            // Nine distinct sprites let the asserts tell by reference which sprite went into a
            // slot.
            Sprite[] sprites = Enumerable.Range(0, 9).Select(k => new Sprite()).ToArray();
            SpriteRenderer[] borders = views[3, 3].Borders;
            // Sets the 3×3 neighbourhood of (3, 3): offsets listed in open become Ghost and all
            // others Normal, so each call replaces the previous layout entirely before all borders
            // are drawn again.
            void Draw(params (int, int)[] open)
            {
                for (int x = 2; x <= 4; x++)
                    for (int y = 2; y <= 4; y++)
                        grid[x, y].Type = open.Contains((x - 3, y - 3)) ? BlockSpaceType.Ghost : BlockSpaceType.Normal;
                BorderCalculator.DrawBordersForBlockSpace(views, sprites, grid);
            }

            // Left, bottom, bottom-left and right open: the bottom edge in slot 2 is shifted left
            // by 0.0567 and stretched to 1.73 across; the mirrored layout moves it to +0.0567.
            Draw((-1, 0), (0, -1), (-1, -1), (1, 0));
            Assert.Equal(new Vector3(-0.0567f, -0.6f), borders[2].transform.localPosition);
            Assert.Equal(new Vector3(1.73f, 1, 1), borders[2].transform.localScale);
            Draw((1, 0), (0, -1), (1, -1), (-1, 0));
            Assert.Equal(new Vector3(0.0567f, -0.6f), borders[2].transform.localPosition);

            // Drawing with all eight neighbours open first means the redraw for the next layout
            // must itself reset the curves in slots 3 and 6 to zero rotation, with sprites 5 and
            // 6.
            Draw((-1, 1), (0, 1), (1, 1), (-1, 0), (1, 0), (-1, -1), (0, -1), (1, -1));
            Draw((-1, 0), (-1, -1), (0, -1), (1, 1));
            Assert.Same(sprites[5], borders[3].sprite);
            Assert.Equal(Vector3.zero, borders[3].transform.localRotation.eulerAngles);
            Assert.Same(sprites[6], borders[6].sprite);
            Assert.Equal(Vector3.zero, borders[6].transform.localRotation.eulerAngles);
        }

        [Fact]
        public void TheQueueHoldsForStopBasedItemsAndHandsOnAtTheirEnd()
        {
            Open(1);
            AnimationQueueManager queue = _manager.CurrentAnimationQueueManager;
            var order = new System.Collections.Generic.List<string>();
            // The first item blocks the queue for one second; the second is stop-based.
            AnimationItem first = AnimationItemFactory.CreateBlockingAnimation(1f);
            first.OnAnimationEnded += () => order.Add("first ended");
            AnimationItem second = AnimationItemFactory.CreateStopBasedAnimation("second");
            second.OnAnimationStarted += () => order.Add("second started");
            queue.Queue(first);
            queue.Queue(second);
            // Half a second in, the first item is still running, so neither event has fired.
            Host.Run(0.5f);
            Assert.Empty(order);
            Host.RunUntilIdle(5f);
            // The order shows the hand-over: the second item starts only after the first has
            // raised its end event.
            Assert.Equal(new[] { "first ended", "second started" }, order);
        }

        [Fact]
        public void TheEndOfALevelAsksForItsDialogAndSoundsFollowTheMuteSetting()
        {
            Open(1);
            bool won = false;
            _manager.LevelWon += () => won = true;
            // With the collect goals cleared there is nothing left to collect, so running the game
            // wins the level; 30 seconds covers the win sequence, after which the moves text reads
            // 0.
            _manager.CurrentLevel.CollectGoals.Clear();
            Host.Run(30f);
            Assert.True(won);
            Assert.Equal("0", _manager.CurrentCanvasManager.MovesText.text);
            Assert.Contains(_manager.CurrentAudioManager.EffectsSource.Played, clip => clip.name == "FireworkLaunchClips");

            // MuteSound is stored and Toggle is called, after which a button-click effect must add
            // nothing to the effects source's Played list.
            Services.GetDataService().SetValue(DataStoreKey.MuteSound, true);
            _manager.CurrentAudioManager.Toggle();
            int played = _manager.CurrentAudioManager.EffectsSource.Played.Count;
            _manager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ButtonClickClip);
            Assert.Equal(played, _manager.CurrentAudioManager.EffectsSource.Played.Count);
        }
    }
}
