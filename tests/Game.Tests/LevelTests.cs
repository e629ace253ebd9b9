/*
 * Loads levels through TiledExportLevelFactory after TestGame.Start and checks that sizes, goals,
 * moves, special cells, drop groups and hat items land in the model. Two tests write an edited
 * copy of level 1 as level_1.dat into the persistent data folder, which the factory then reads, to
 * test an unknown and an accepted property name. The drop-condition test parses condition strings
 * and asks them about columns on level 2's board.
 */
using System;
using System.IO;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.Exceptions;
using WelleVo.Lorlabex.Core.GroupConditions;
using WelleVo.Lorlabex.Core.TiledFactory;
using Xunit;

namespace Game.Tests
{
    public class LevelTests
    {
        private static Level Load(int levelNo)
        {
            // TestGame.Start runs first so the factory reads from a freshly set up game; each test
            // loads its own level.
            TestGame.Start();
            return new TiledExportLevelFactory().LoadLevel(levelNo);
        }

        [Fact]
        public void AShippedLevelLoadsItsGridGoalsAndMoves()
        {
            Level level = Load(1);
            BlockSpaceGrid grid = level.CurrentBoard.CurrentBlockSpaceGrid;

            Assert.Equal(1, level.LevelNo);
            Assert.Equal(7, grid.XLength);
            Assert.Equal(7, grid.YLength);
            Assert.Equal(20, (int)level.MoveGoal);
            Assert.Equal(1500, (int)level.StarThree);
            Assert.Equal(10, level.CollectGoals[CollectGoal.BlueCube]);
            Assert.Equal(10, level.CollectGoals[CollectGoal.RedCube]);
            // The file lists rows from the top; row 0 of the grid is the bottom one.
            Assert.Equal(BlockType.SolidColor1, grid[0, 6].CurrentBlock.BlockType);
            Assert.Equal(BlockType.SolidColor3, grid[2, 0].CurrentBlock.BlockType);
            // The block's link back must point to the very cell that holds it.
            Assert.Same(grid[2, 0], grid[2, 0].CurrentBlock.CurrentBlockSpace);
        }

        [Fact]
        public void OverlaysPortalsHolesAndToysAreReadIntoTheirCells()
        {
            Level level = Load(3);
            BlockSpaceGrid grid = level.CurrentBoard.CurrentBlockSpaceGrid;

            // (0, 7) is an open Ghost cell with no block, so level 3's grid has at least 8 rows.
            Assert.Equal(BlockSpaceType.Ghost, grid[0, 7].Type);
            Assert.False(grid[0, 7].HasBlock());
            Assert.Equal(BlockType.Toy1, grid[1, 7].CurrentBlock.BlockType);
            Assert.Equal(1, level.ToyGoals[ToyGoal.ToyGoal1]);
            // Ice is listed with a target of 0 rather than left out, so the dictionary lookup does
            // not throw.
            Assert.Equal(0, level.CollectGoals[CollectGoal.Ice]);
            Assert.Equal(1, grid[0, 0].WaffleLayerCount);
            Assert.Equal(2, grid[2, 0].WaffleLayerCount);
            Assert.True(grid[3, 1].CurrentBlock.IsCinnamonned());
            Assert.True(grid[0, 1].TeleportData.HasIn);
            // The portal is linked both ways: entry (0, 1) and exit (6, 6) each name the other as
            // Port.
            Assert.Same(grid[6, 6], grid[0, 1].TeleportData.Port);
            Assert.Same(grid[0, 1], grid[6, 6].TeleportData.Port);
            Assert.IsType<GiftClosedBlock>(grid[1, 5].CurrentBlock);
        }

        [Fact]
        public void DropGroupsFillPlaceholdersAndHatsFillTheirBag()
        {
            Level level = Load(4);
            BlockSpaceGrid grid = level.CurrentBoard.CurrentBlockSpaceGrid;

            Assert.Equal(BlockType.MagicHat1, grid[3, 5].CurrentBlock.BlockType);
            Assert.IsType<MagicHatBlock>(grid[3, 5].CurrentBlock);
            Assert.True(grid[0, 6].CurrentBlock.DoesBehaveLikeNormalBlock());
            // The colour-changing types are read in order as the first three solid colours.
            Assert.Equal(new[] { BlockType.SolidColor1, BlockType.SolidColor2, BlockType.SolidColor3 }, level.ColorChangingCubeTypes);
            Assert.Equal(2, level.HatItemBag.Items.Count);
            Assert.Equal(NegativeEffect.Waffle, level.HatItemBag.Items[1].NegativeEffect);
            // The second hat item carries a waffle as its negative effect, with 5 moves before it
            // is lost.
            Assert.Equal(5, level.HatItemBag.Items[1].MovesLeftToLost);
        }

        [Fact]
        public void AnUnknownPropertyStopsTheLoad()
        {
            // Renaming maxMoves leaves a property the factory does not know; the load must fail
            // and name it in the message.
            StoreLevel1With("\"maxMoves\"", "\"noSuchSetting\"");

            var error = Assert.Throws<GameException>(() => new TiledExportLevelFactory().LoadLevel(1));
            Assert.Contains("noSuchSetting", error.Message);
        }

        [Fact]
        public void AChargeKeyIsAcceptedAndLeavesTheFourthStarAsItIs()
        {
            // Adds star4 and chargeColumnBlaster right after star3; the charge key loads without
            // error and StarFour keeps the 2000 given.
            StoreLevel1With("\"star3\": \"1500\",", "\"star3\": \"1500\", \"star4\": \"2000\", \"chargeColumnBlaster\": \"3\",");

            Assert.Equal(2000, new TiledExportLevelFactory().LoadLevel(1).StarFour);
        }

        /// <summary>Stores level 1 with one piece of its text replaced, where a downloaded level is read first.</summary>
        private static void StoreLevel1With(string oldText, string newText)
        {
            TestGame.Start();
            // The level_1.json under TestGame.Root is edited by plain text replacement, so oldText
            // must appear exactly as written or the stored copy is unchanged.
            string text = File.ReadAllText(Path.Combine(TestGame.Root, "src", "Resources", "Levels", "level_1.json"))
                .Replace(oldText, newText);
            File.WriteAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "level_1.dat"), text);
        }

        [Fact]
        public void DropConditionsAnswerFromTheirOwnRule()
        {
            Level level = Load(2);
            Board board = level.CurrentBoard;
            var factory = new TiledExportLevelFactory();

            // countofbomb<2 holds and countofbomb<1 does not, so level 2's board counts exactly
            // one bomb.
            Assert.True(factory.CreateLorlabexGroupCondition("countofbomb<2").CanFallFromColumn(board, 0));
            Assert.False(factory.CreateLorlabexGroupCondition("countofbomb<1").CanFallFromColumn(board, 0));
            Assert.True(factory.CreateLorlabexGroupCondition("countofmovesleft>=15").CanFallFromColumn(board, 0));
            // Moves left satisfied ≥ 15 before and fail it after one more move, so exactly 15 were
            // left: 15 becomes 14.
            board.TriggerMoveIncrease();
            Assert.False(factory.CreateLorlabexGroupCondition("countofmovesleft>=15").CanFallFromColumn(board, 0));
            IGroupCondition columns = factory.CreateLorlabexGroupCondition("targetColumns=2,6");
            Assert.True(columns.CanFallFromColumn(board, 1));
            Assert.False(columns.CanFallFromColumn(board, 2));
            // An unknown condition name throws GameException already while parsing.
            Assert.Throws<GameException>(() => factory.CreateLorlabexGroupCondition("countofunicorns<2"));
        }
    }
}
