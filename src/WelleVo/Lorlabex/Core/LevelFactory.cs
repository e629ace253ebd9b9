using System.Collections;
using System.IO;
using UnityEngine;
using WelleVo.Lorlabex.Core.Exceptions;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// Loads levels by number and puts blocks into cells. A level's file is the one the hot update
	/// downloaded (level_N.dat in the data folder) when there is one, else Levels/level_N in the
	/// game's Resources; a subclass reads the file's text into a Level.
	/// </summary>
	public abstract class LevelFactory
	{
		protected abstract Level LoadLevel(string representation);

		public Level LoadLevel(int levelNo)
		{
			string downloaded = Path.Combine(Application.persistentDataPath, "level_" + levelNo + ".dat");
			string representation;
			if (File.Exists(downloaded))
			{
				representation = File.ReadAllText(downloaded);
			}
			else
			{
				TextAsset asset = Resources.Load<TextAsset>("Levels/level_" + levelNo);
				if (asset == null)
				{
					throw new GameException("No file for level " + levelNo);
				}
				representation = asset.text;
			}
			Level level = LoadLevel(representation);
			level.LevelNo = levelNo;
			return level;
		}

		/// <summary>
		/// Puts a new block of the type into the cell, replacing what was there. Ghost makes the
		/// cell a hole and Empty leaves it without a block. A group type (Group1 to Group11) takes
		/// a block from the level's drop group of that number ("group1" and so on). The last four
		/// values set up the block where its kind uses them (-1 when unset): the time a timer cube
		/// adds, the moves a move bomb has left, and a generator's stage and throw counts. Ice and
		/// ice generators join the board's list of cells that ice spreads from.
		/// </summary>
		public static void InitBlockSpace(Board board, BlockType blockType, BlockSpace blockSpace, IDictionary groups = null,
			int timeToAdd = -1, int movesLeftToLost = -1, int stage = -1, int throwCount = -1)
		{
			blockSpace.CurrentBlock = null;
			if (blockType == BlockType.Ghost)
			{
				blockSpace.Type = BlockSpaceType.Ghost;
				return;
			}
			if (blockType == BlockType.Empty)
			{
				return;
			}
			if (blockType >= BlockType.Group1 && blockType <= BlockType.Group11)
			{
				string name = "group" + (blockType - BlockType.Group1 + 1);
				BlockGroup group = groups == null ? null : groups[name] as BlockGroup;
				BlockGroupObject item = group == null ? null : group.PickObject();
				if (item == null)
				{
					throw new GameException("No drop group for " + blockType);
				}
				InitBlockSpace(board, item.BlockType, blockSpace, groups, item.TimeToAdd, item.MovesLeftToLost, item.Stage, item.ThrowCount);
				return;
			}
			Block block = CreateBlock(blockType, movesLeftToLost);
			block.CurrentBlockSpace = blockSpace;
			blockSpace.CurrentBlock = block;
			if (block is BowlingBlock)
			{
				JoinBowlingBall((BowlingBlock)block, blockSpace, board.CurrentBlockSpaceGrid);
			}
			if ((blockType == BlockType.Ice || blockType == BlockType.IceGenerator) && !board.TempIceBlocks.Contains(blockSpace))
			{
				board.TempIceBlocks.Add(blockSpace);
			}
		}

		private static Block CreateBlock(BlockType blockType, int movesLeftToLost)
		{
			switch (blockType)
			{
				case BlockType.Rotor:
				case BlockType.RotorVertical:
					return new RotorBlock(blockType);
				case BlockType.TntBlock:
					return new TntBlock(blockType);
				case BlockType.Toast:
					return new ToastBlock(blockType);
				case BlockType.GiftClosedBlock:
					return new GiftClosedBlock(blockType);
				case BlockType.GiftOpenedBlock:
					return new GiftOpenedBlock(blockType);
				case BlockType.Pumpkin:
					return new PumpkinBlock(blockType);
				case BlockType.BubbleGenerator:
					return new GeneratorBlock(blockType);
			}
			if (blockType >= BlockType.PinWheelBlock4 && blockType <= BlockType.PinWheelBlock6)
			{
				return new PinWheelBlock(blockType);
			}
			if (blockType >= BlockType.Bucket1 && blockType <= BlockType.Bucket6)
			{
				return new BucketBlock(blockType);
			}
			if (blockType >= BlockType.MagicHat1 && blockType <= BlockType.MagicHat6)
			{
				return new MagicHatBlock(blockType);
			}
			if (blockType >= BlockType.BowlingBlock1 && blockType <= BlockType.BowlingBlock4)
			{
				return new BowlingBlock(blockType);
			}
			if (blockType >= BlockType.TempMoveBombBlock1 && blockType <= BlockType.TempMoveBombBlock6)
			{
				return new MoveBombBlock(blockType, movesLeftToLost);
			}
			return new Block(blockType);
		}

		/// <summary>
		/// A quarter joins the ball of a quarter to its left or below, or starts a new ball.
		/// </summary>
		private static void JoinBowlingBall(BowlingBlock block, BlockSpace blockSpace, BlockSpaceGrid grid)
		{
			BowlingBlock neighbour = null;
			if (blockSpace.X > 0)
			{
				neighbour = grid[blockSpace.X - 1, blockSpace.Y] == null ? null : grid[blockSpace.X - 1, blockSpace.Y].CurrentBlock as BowlingBlock;
			}
			if ((neighbour == null || neighbour.manager.BlockSpaces.Count >= 4) && blockSpace.Y > 0)
			{
				neighbour = grid[blockSpace.X, blockSpace.Y - 1] == null ? null : grid[blockSpace.X, blockSpace.Y - 1].CurrentBlock as BowlingBlock;
			}
			block.manager = neighbour != null && neighbour.manager.BlockSpaces.Count < 4 ? neighbour.manager : new BowlingBlockManager();
			block.manager.BlockSpaces.Add(blockSpace);
		}
	}
}
