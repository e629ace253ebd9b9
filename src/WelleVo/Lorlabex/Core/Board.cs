using System;
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// The state of a level being played: its grid, score and moves, and the events through which
	/// the level screen learns what happened. Each Trigger method raises the event of the same
	/// name without "Trigger"; adding score and counting a move also update the board.
	/// </summary>
	public class Board
	{
		public readonly Level CurrentLevel;
		public BlockSpaceGrid CurrentBlockSpaceGrid { get; set; }
		public readonly BoardItemCounter CurrentBoardItemCounter = new BoardItemCounter();

		public int Score;
		public int MovesPerformed;
		public int MovesBought;
		public int StarsWon;
		public int DiamondWon;
		public int AddHeart;
		public int MarkedToyCount;
		public bool AIItemsGenerated;
		public bool GameWon;
		public bool InWinState;
		public bool IsUserInteractionEnabled = true;
		public readonly List<BlockSpace> TempIceBlocks = new List<BlockSpace>();
		public readonly Queue BucketComboItemsQueue = new Queue();

		public Board(Level level)
		{
			CurrentLevel = level;
		}

		/// <summary>
		/// Adds to the score; the point, when given, is where the score shows.
		/// </summary>
		public event Action<int, BlockSpacePoint?, bool, bool> AddScore;

		public void TriggerAddScore(int score, BlockSpacePoint? point = null, bool showScore = true, bool bigScore = false)
		{
			Score += score;
			if (AddScore != null)
			{
				AddScore(score, point, showScore, bigScore);
			}
		}

		public event Action MoveIncrease;

		public void TriggerMoveIncrease()
		{
			MovesPerformed++;
			if (MoveIncrease != null)
			{
				MoveIncrease();
			}
		}

		public event Action TouchEnableAnimationEvents;

		public void TriggerTouchEnableAnimationEvents()
		{
			if (TouchEnableAnimationEvents != null)
			{
				TouchEnableAnimationEvents();
			}
		}

		public event Action ComboHintEnableAnimationEvents;

		public void TriggerComboHintEnableAnimationEvents()
		{
			if (ComboHintEnableAnimationEvents != null)
			{
				ComboHintEnableAnimationEvents();
			}
		}

		public event Action SpecialItemHintEnableAnimationEvents;

		public void TriggerSpecialItemHintEnableAnimationEvents()
		{
			if (SpecialItemHintEnableAnimationEvents != null)
			{
				SpecialItemHintEnableAnimationEvents();
			}
		}

		public event Action AddDynamicBlockingAnimationEvents;

		public void TriggerAddDynamicBlockingAnimationEvents()
		{
			if (AddDynamicBlockingAnimationEvents != null)
			{
				AddDynamicBlockingAnimationEvents();
			}
		}

		public event Action WaitAllFallDown;

		public void TriggerWaitAllFallDown()
		{
			if (WaitAllFallDown != null)
			{
				WaitAllFallDown();
			}
		}

		public event Action<BlockSpace> OnClockRemove;

		public void TriggerOnClockRemove(BlockSpace blockSpace)
		{
			if (OnClockRemove != null)
			{
				OnClockRemove(blockSpace);
			}
		}

		public event Action<BlockSpace> WrongMovePerformedEvents;

		public void TriggerWrongMovePerformedEvents(BlockSpace blockSpace)
		{
			if (WrongMovePerformedEvents != null)
			{
				WrongMovePerformedEvents(blockSpace);
			}
		}

		public event Action<BlockSpace> PlayTrainAnimationEvents;

		public void TriggerPlayTrainAnimationEvents(BlockSpace blockSpace)
		{
			if (PlayTrainAnimationEvents != null)
			{
				PlayTrainAnimationEvents(blockSpace);
			}
		}

		public event Action<BlockSpace> StartPuzzleAnimationEvents;

		public void TriggerStartPuzzleAnimationEvents(BlockSpace blockSpace)
		{
			if (StartPuzzleAnimationEvents != null)
			{
				StartPuzzleAnimationEvents(blockSpace);
			}
		}

		public event Action<BlockSpace, Action> CollectEmoticonEvents;

		public void TriggerCollectEmoticonEvents(BlockSpace blockSpace, Action onEnd)
		{
			if (CollectEmoticonEvents != null)
			{
				CollectEmoticonEvents(blockSpace, onEnd);
			}
		}

		public event Action<BlockSpace, Action> RotorEmoticonEvents;

		public void TriggerRotorEmoticonEvents(BlockSpace blockSpace, Action onEnd)
		{
			if (RotorEmoticonEvents != null)
			{
				RotorEmoticonEvents(blockSpace, onEnd);
			}
		}

		public event Action<BlockSpace, Action> TntEmoticonEvents;

		public void TriggerTntEmoticonEvents(BlockSpace blockSpace, Action onEnd)
		{
			if (TntEmoticonEvents != null)
			{
				TntEmoticonEvents(blockSpace, onEnd);
			}
		}

		public event Action<List<List<BlockSpace>>> ComboHintEvents;

		public void TriggerComboHintEvents(List<List<BlockSpace>> hints)
		{
			if (ComboHintEvents != null)
			{
				ComboHintEvents(hints);
			}
		}

		public event Action<List<List<BlockSpace>>> ShowSpecialItemEvents;

		public void TriggerShowSpecialItemEvents(List<List<BlockSpace>> hints)
		{
			if (ShowSpecialItemEvents != null)
			{
				ShowSpecialItemEvents(hints);
			}
		}

		public event Action<List<List<BlockSpace>>> ShowIdleHintEvents;

		public void TriggerShowIdleHintEvents(List<List<BlockSpace>> hints)
		{
			if (ShowIdleHintEvents != null)
			{
				ShowIdleHintEvents(hints);
			}
		}

		public event Action<BlockSpace, List<BlockSpace>, bool, BlockType> CreateComboStartEvents;

		public void TriggerCreateComboStartEvents(BlockSpace target, List<BlockSpace> blockSpaces, bool playParticle, BlockType forceType)
		{
			if (CreateComboStartEvents != null)
			{
				CreateComboStartEvents(target, blockSpaces, playParticle, forceType);
			}
		}

		public event Action<List<BlockSpace>, BlockSpace> BigRotorGatherAnimationEvents;

		public void TriggerBigRotorGatherAnimationEvents(List<BlockSpace> blockSpaces, BlockSpace target)
		{
			if (BigRotorGatherAnimationEvents != null)
			{
				BigRotorGatherAnimationEvents(blockSpaces, target);
			}
		}

		public event Action<int> TrainBlockingEvents;

		public void TriggerTrainBlockingEvents(int count)
		{
			if (TrainBlockingEvents != null)
			{
				TrainBlockingEvents(count);
			}
		}

		public event Action<int> TrainUsedBlockClipEvents;

		public void TriggerTrainUsedBlockClipEvents(int count)
		{
			if (TrainUsedBlockClipEvents != null)
			{
				TrainUsedBlockClipEvents(count);
			}
		}

		public event Action<BlockSpace, List<BlockSpace>, bool, bool> CreateSpecialItemEvents;

		public void TriggerCreateSpecialItemEvents(BlockSpace blockSpace, List<BlockSpace> effectedBlockSpaces, bool shouldAnimate, bool shouldWait)
		{
			if (CreateSpecialItemEvents != null)
			{
				CreateSpecialItemEvents(blockSpace, effectedBlockSpaces, shouldAnimate, shouldWait);
			}
		}

		public event Action<List<BlockSpace>> CreateAIItemEvents;

		public void TriggerCreateAIItemEvents(List<BlockSpace> blockSpaces)
		{
			if (CreateAIItemEvents != null)
			{
				CreateAIItemEvents(blockSpaces);
			}
		}

		public event Action<ShortAudioEffectType> PlaySoundEffects;

		public void TriggerPlaySoundEffects(ShortAudioEffectType effect)
		{
			if (PlaySoundEffects != null)
			{
				PlaySoundEffects(effect);
			}
		}

		public event Action<BlockSpace, BlockSpace> IceGeneratorAnimation;

		public void TriggerIceGeneratorAnimation(BlockSpace from, BlockSpace to)
		{
			if (IceGeneratorAnimation != null)
			{
				IceGeneratorAnimation(from, to);
			}
		}

		public event Action<BlockSpace, BlockSpace> IceAnimationEvents;

		public void TriggerIceAnimationEvents(BlockSpace from, BlockSpace to)
		{
			if (IceAnimationEvents != null)
			{
				IceAnimationEvents(from, to);
			}
		}

		public event Action<CollectGoal> IncreaseCollectGoalEvents;

		public void TriggerIncreaseCollectGoalEvents(CollectGoal goal)
		{
			if (IncreaseCollectGoalEvents != null)
			{
				IncreaseCollectGoalEvents(goal);
			}
		}

		public event Action<List<BlockSpacePoint>> VacuumExplodeEvents;

		public void TriggerVacuumExplodeEvents(List<BlockSpacePoint> points)
		{
			if (VacuumExplodeEvents != null)
			{
				VacuumExplodeEvents(points);
			}
		}

		public event Action<List<BlockSpaceRouteMove>, float, bool> MoveBlocksDownEvents;

		public void TriggerMoveBlocksDownEvents(List<BlockSpaceRouteMove> moves, float delay, bool wait)
		{
			if (MoveBlocksDownEvents != null)
			{
				MoveBlocksDownEvents(moves, delay, wait);
			}
		}

		public event Action<List<BlockSpaceRouteMove>, float> NewBlocksEvents;

		public void TriggerNewBlocksEvents(List<BlockSpaceRouteMove> moves, float delay)
		{
			if (NewBlocksEvents != null)
			{
				NewBlocksEvents(moves, delay);
			}
		}

		public event Action<BlockSpacePoint, ToyGoal> ToyRescued;

		public void TriggerToyRescued(BlockSpacePoint point, ToyGoal toyGoal)
		{
			if (ToyRescued != null)
			{
				ToyRescued(point, toyGoal);
			}
		}

		public event Action<bool> ShowFireworksHandlerEvents;

		public void TriggerShowFireworksHandlerEvents(bool show)
		{
			if (ShowFireworksHandlerEvents != null)
			{
				ShowFireworksHandlerEvents(show);
			}
		}

		public event Action<int> GameWonEvents;

		public void TriggerGameWonEvents(int stars)
		{
			if (GameWonEvents != null)
			{
				GameWonEvents(stars);
			}
		}
	}
}
