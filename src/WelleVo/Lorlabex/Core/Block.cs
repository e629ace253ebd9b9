using System.Collections.Generic;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A block in a cell. Its kind (BlockType) decides the rules: coloured cubes match with
	/// neighbours of their colour; rotors, TNT and buckets go off when tapped; obstacles are
	/// cleared by blasts next to them and by special pieces; toys are collected on reaching the
	/// bottom; walls, ice and generators never move. Cinnamon holds a block in place until a match
	/// of its colour frees it.
	/// </summary>
	public class Block
	{
		public BlockType BlockType;
		public BlockSpace CurrentBlockSpace;
		public bool IsAIItem { get; set; }

		private bool _cinnamonned;
		private bool _marked;

		public Block(BlockType blockType)
		{
			BlockType = blockType;
		}

		public BlockType AsBlockType()
		{
			return BlockType;
		}

		/// <summary>
		/// Plain cubes, and the cubes that carry a move bomb, a timer or a changing colour.
		/// </summary>
		private bool IsColoredCube()
		{
			return (BlockType >= BlockType.SolidColor1 && BlockType <= BlockType.SolidColor6)
				|| (BlockType >= BlockType.TempMoveBombBlock1 && BlockType <= BlockType.ColorChangingCube6);
		}

		private bool IsSpecial()
		{
			return BlockType == BlockType.Rotor || BlockType == BlockType.RotorVertical || BlockType == BlockType.TntBlock
				|| (BlockType >= BlockType.Bucket1 && BlockType <= BlockType.Bucket6);
		}

		private bool IsToy()
		{
			return BlockType >= BlockType.Toy1 && BlockType <= BlockType.Toy8;
		}

		/// <summary>
		/// Walls, ice, generators, pinwheels and bowling balls: fixed, and only some are cleared by
		/// blasts.
		/// </summary>
		private bool IsFixed()
		{
			switch (BlockType)
			{
				case BlockType.Blocking:
				case BlockType.Ice:
				case BlockType.IceGenerator:
				case BlockType.BubbleGenerator:
				case BlockType.BeachBallGeneratorLeft:
				case BlockType.BeachBallGeneratorRight:
				case BlockType.PinWheelBlock4:
				case BlockType.PinWheelBlock5:
				case BlockType.PinWheelBlock6:
				case BlockType.BowlingBlock1:
				case BlockType.BowlingBlock2:
				case BlockType.BowlingBlock3:
				case BlockType.BowlingBlock4:
					return true;
			}
			return false;
		}

		private bool IsIndestructible()
		{
			return BlockType == BlockType.Blocking || BlockType == BlockType.IceGenerator || BlockType == BlockType.BubbleGenerator
				|| BlockType == BlockType.BeachBallGeneratorLeft || BlockType == BlockType.BeachBallGeneratorRight || IsToy();
		}

		/// <summary>
		/// Coloured cubes not held by cinnamon match by colour; closed and opened gifts match with
		/// gifts of their kind.
		/// </summary>
		public bool CanBeMatchedWithSameColor()
		{
			return (IsColoredCube() && !_cinnamonned) || BlockType == BlockType.GiftClosedBlock || BlockType == BlockType.GiftOpenedBlock;
		}

		public bool DoesBehaveLikeNormalBlock()
		{
			return IsColoredCube();
		}

		/// <summary>
		/// Cubes and special pieces that a tap (or a bucket of their colour) clears, unless held by
		/// cinnamon.
		/// </summary>
		public bool CanBeTappedToDestroy()
		{
			return (IsColoredCube() || IsSpecial()) && !_cinnamonned;
		}

		public bool IsPositiveItem()
		{
			return IsSpecial();
		}

		public bool IsValidToTouch()
		{
			return CanBeMatchedWithSameColor() || IsSpecial();
		}

		public bool IsCinnamonned()
		{
			return _cinnamonned;
		}

		public void SetCinnamonned()
		{
			_cinnamonned = true;
		}

		public bool CanBeUncinnamonnedWithSameColor()
		{
			return _cinnamonned && IsColoredCube();
		}

		public bool IsMoveable()
		{
			return !IsFixed() && !_cinnamonned;
		}

		public bool CanBeShuffled()
		{
			return (IsColoredCube() || IsSpecial()) && !_cinnamonned;
		}

		public bool CanBeDestroyedByBucket()
		{
			return IsColoredCube();
		}

		public bool CanBeDestroyedByDoubleBucket()
		{
			return !IsIndestructible();
		}

		public bool CanBeDestroyedByTnt()
		{
			return !IsIndestructible();
		}

		public bool CanBeRemovedByRotor()
		{
			return !IsIndestructible();
		}

		public bool CanBeRemovedByVacuum()
		{
			return !IsIndestructible();
		}

		public bool CanBeCollectedOnTntRotorCombo()
		{
			return !IsIndestructible();
		}

		/// <summary>
		/// Ice spreads only onto plain cubes.
		/// </summary>
		public bool CanBeRemovedByIce()
		{
			return BlockType >= BlockType.SolidColor1 && BlockType <= BlockType.SolidColor6 && !_cinnamonned;
		}

		public bool CanBeDestroyedOnGroundTouch()
		{
			return IsToy();
		}

		public bool CanExplodeFreeBubble()
		{
			return IsColoredCube();
		}

		/// <summary>
		/// A toy is marked when it first touches the ground and collected on the next touch.
		/// </summary>
		public bool CanBeCollected()
		{
			return _marked;
		}

		public bool IsMarked()
		{
			return _marked;
		}

		public void MarkToCollect()
		{
			_marked = true;
		}

		/// <summary>
		/// The collect goal that clearing this block counts towards, or None.
		/// </summary>
		public CollectGoal AsCollectGoal()
		{
			switch (BlockType)
			{
				case BlockType.SolidColor1: return CollectGoal.YellowCube;
				case BlockType.SolidColor2: return CollectGoal.RedCube;
				case BlockType.SolidColor3: return CollectGoal.BlueCube;
				case BlockType.SolidColor4: return CollectGoal.GreeenCube;
				case BlockType.SolidColor5: return CollectGoal.PurpleCube;
				case BlockType.SolidColor6: return CollectGoal.OrangeCube;
				case BlockType.ColorChangingCube1: return CollectGoal.ColorChangingCubeGoalYellow;
				case BlockType.ColorChangingCube2: return CollectGoal.ColorChangingCubeGoalRed;
				case BlockType.ColorChangingCube3: return CollectGoal.ColorChangingCubeGoalBlue;
				case BlockType.ColorChangingCube4: return CollectGoal.ColorChangingCubeGoalGreen;
				case BlockType.ColorChangingCube5: return CollectGoal.ColorChangingCubeGoalPurple;
				case BlockType.ColorChangingCube6: return CollectGoal.ColorChangingCubeGoalOrange;
				case BlockType.Rotor:
				case BlockType.RotorVertical: return CollectGoal.Rotor;
				case BlockType.TntBlock: return CollectGoal.Tnt;
				case BlockType.Ice: return CollectGoal.Ice;
				case BlockType.Toast: return CollectGoal.Toast;
				case BlockType.Pumpkin: return CollectGoal.Pumpkin;
				case BlockType.EasterEgg: return CollectGoal.EasterEgg;
				case BlockType.RockBlock:
				case BlockType.DoublePiggyBlock: return CollectGoal.Rock;
				case BlockType.BeachBall: return CollectGoal.BeachBall;
				case BlockType.GiftExposedBlock: return CollectGoal.GiftItem;
			}
			if (BlockType >= BlockType.Bucket1 && BlockType <= BlockType.Bucket6) return CollectGoal.Bucket;
			if (BlockType >= BlockType.TempMoveBombBlock1 && BlockType <= BlockType.TempMoveBombBlock6) return CollectGoal.MoveBomb;
			if (BlockType >= BlockType.TempTimerBlock1 && BlockType <= BlockType.TempTimerBlock6) return CollectGoal.TimeBlock;
			if (BlockType >= BlockType.MagicHat1 && BlockType <= BlockType.MagicHat6) return CollectGoal.MagicHat;
			if (BlockType >= BlockType.LegoBlock && BlockType <= BlockType.LegoBlock5) return CollectGoal.Lego;
			if (BlockType >= BlockType.YellowLegoBlock && BlockType <= BlockType.OrangeLegoBlock5)
			{
				CollectGoal[] bricks = { CollectGoal.YellowLegoBlock, CollectGoal.RedLegoBlock, CollectGoal.BlueLegoBlock, CollectGoal.GreenLegoBlock, CollectGoal.PurpleLegoBlock, CollectGoal.OrangeLegoBlock };
				return bricks[(BlockType - BlockType.YellowLegoBlock) / 5];
			}
			if (BlockType >= BlockType.YellowCandyJarBlock && BlockType <= BlockType.OrangeCandyJarBlock) return CollectGoal.CandyJar;
			if (BlockType >= BlockType.BowlingBlock1 && BlockType <= BlockType.BowlingBlock4) return CollectGoal.Bowling;
			if (BlockType >= BlockType.PinWheelBlock4 && BlockType <= BlockType.PinWheelBlock6) return CollectGoal.PinWheel;
			return CollectGoal.None;
		}

		/// <summary>
		/// Hits the block for the given reason and tells whether it left its cell. The cell counts
		/// as hit for the rest of the turn. A block held by cinnamon is only freed (the cinnamon
		/// goal counts it); a brick with layers left loses one; anything else leaves its cell, a
		/// bowling ball with all its cells. A magic hat stays (its handler counts it for the hat
		/// goal). A blast (any reason but a match) steps a gift as a tap on it does: a closed one
		/// opens and stays, an opened one is exposed. A block leaving by a match or a blast takes a
		/// waffle layer from under it; a bucket clears waffles itself. A block leaving by a match
		/// fills its colour's leaf on a pinwheel beside it. An exposed gift leaving is collected.
		/// </summary>
		public bool RemoveBlock(TurnSessionContext context, BlockSpaceGrid grid, Board board, ExplodeReason reason, Queue<AnimationItem> subQueue = null, int xDist = 0, int yDist = 0)
		{
			BlockSpace blockSpace = CurrentBlockSpace;
			if (blockSpace == null)
			{
				return false;
			}
			if (context != null)
			{
				context.EffectedBlockSpaces.Add(blockSpace);
			}
			if (_cinnamonned && reason != ExplodeReason.Ice)
			{
				_cinnamonned = false;
				board.TriggerCollectEvents(context, new List<CollectItem> { new CollectItem(CollectGoal.Cinnamon, blockSpace, xDist, yDist, BlockType) }, true, subQueue);
				return false;
			}
			if ((BlockType > BlockType.LegoBlock && BlockType <= BlockType.LegoBlock5)
				|| (BlockType >= BlockType.YellowLegoBlock && BlockType <= BlockType.OrangeLegoBlock5 && (BlockType - BlockType.YellowLegoBlock) % 5 != 0))
			{
				BlockType--;
				return false;
			}
			if (this is MagicHatBlock)
			{
				return false;
			}
			if ((BlockType == BlockType.GiftClosedBlock || BlockType == BlockType.GiftOpenedBlock) && reason != ExplodeReason.Match && reason != ExplodeReason.GiftExplode)
			{
				BlockType++;
				board.TriggerGiftAnimationEvents(blockSpace, BlockType, subQueue);
				if (BlockType == BlockType.GiftOpenedBlock)
				{
					return false;
				}
			}
			if (reason != ExplodeReason.Bucket && reason != ExplodeReason.BucketTapped && reason != ExplodeReason.Ice && CanExplodeFreeBubble())
			{
				board.TriggerRemoveWaffle(context, blockSpace, xDist, yDist, subQueue);
			}
			if (reason == ExplodeReason.Match)
			{
				foreach (BlockSpace around in grid.AroundWithoutCorners(new BlockSpacePoint(blockSpace, grid)))
				{
					if (around.CurrentBlock is PinWheelBlock)
					{
						((PinWheelBlock)around.CurrentBlock).FillLeaf(context, board, BlockType.AsColorNo(), subQueue);
					}
				}
			}
			if (BlockType == BlockType.Ice)
			{
				board.TempIceBlocks.Remove(blockSpace);
				if (context != null)
				{
					context[TurnSessionContextKeys.IceDestroyed] = true;
				}
			}
			if (BlockType == BlockType.GiftExposedBlock)
			{
				board.TriggerCollectGiftEvents(context, blockSpace, subQueue);
			}
			CountUsed(board);
			var bowling = this as BowlingBlock;
			foreach (BlockSpace cell in bowling != null ? bowling.manager.BlockSpaces : new List<BlockSpace> { blockSpace })
			{
				if (cell.CurrentBlock != null)
				{
					cell.CurrentBlock.CurrentBlockSpace = null;
				}
				cell.CurrentBlock = null;
			}
			return true;
		}

		private void CountUsed(Board board)
		{
			if (this is RotorBlock)
			{
				board.CurrentBoardItemCounter.IncreaseUsedCount(BoardItemKeys.RotorBlock);
			}
			else if (this is TntBlock)
			{
				board.CurrentBoardItemCounter.IncreaseUsedCount(BoardItemKeys.TntBlock);
			}
			else if (this is BucketBlock)
			{
				board.CurrentBoardItemCounter.IncreaseUsedCount(BoardItemKeys.BucketBlock);
			}
		}

		/// <summary>
		/// The toy goal a toy counts towards, or None.
		/// </summary>
		public ToyGoal AsToyGoal()
		{
			return IsToy() ? ToyGoal.ToyGoal1 + (BlockType - BlockType.Toy1) : ToyGoal.None;
		}
	}
}
