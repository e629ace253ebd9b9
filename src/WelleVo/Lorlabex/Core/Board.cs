/*
 * Game handlers report each change on the level by calling a Trigger method, and the screen's
 * subscribers do the showing. Triggers that carry a game rule change the board or the level's goal
 * dictionaries first and raise the event after. Because of that order, a subscriber always reads
 * the updated Score, MovesPerformed or goal count. Goal decrements stop at zero and skip goals the
 * level lacks, but the event is still raised. Each event is null-checked, so a trigger with no
 * subscriber does nothing beyond its state change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using UnityEngine;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.GameStatus;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;

namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// The state of a level being played: its grid, score and moves, and the events through which
	/// the level screen learns what happened. Each Trigger method raises the event of the same
	/// name without "Trigger". Those that change the game also update the board and the level's
	/// goals: adding score, counting a move, collecting, removing a waffle, rescuing a toy and
	/// raising a goal. An emoticon trigger runs its callback itself when no one plays it.
	/// </summary>
	public class Board
	{
		/// <summary>
		/// Its CollectGoals and ToyGoals dictionaries are counted down and up in place by the
		/// triggers below, and its StarOne to StarThree thresholds feed StarsWon.
		/// </summary>
		public readonly Level CurrentLevel;
		/// <summary>
		/// Assigned from outside the constructor; TempMoveBombBlocks indexes it, so it must be set
		/// before that property is enumerated.
		/// </summary>
		public BlockSpaceGrid CurrentBlockSpaceGrid { get; set; }
		public readonly BoardItemCounter CurrentBoardItemCounter = new BoardItemCounter();

		/// <summary>
		/// Added to by TriggerAddScore; StarsWon and GetGold read it.
		/// </summary>
		public int Score;
		/// <summary>
		/// Incremented by TriggerMoveIncrease before its event is raised.
		/// </summary>
		public int MovesPerformed;
		public int MovesBought;
		public int DiamondWon;
		public int AddHeart;
		public int MarkedToyCount;
		public bool AIItemsGenerated;
		public bool GameWon;
		public bool InWinState;
		/// <summary>
		/// DrillHandler sets this to false when it starts acting on a cell.
		/// </summary>
		public bool IsUserInteractionEnabled = true;

		/// <summary>
		/// A timed level's clock stops while this is set (a dialog or an animation is up).
		/// </summary>
		public bool TimeGoalPaused;
		public readonly List<BlockSpace> TempIceBlocks = new List<BlockSpace>();
		public readonly Queue BucketComboItemsQueue = new Queue();
		public readonly GameState CurrentGameState = new GameState();
		public readonly Dictionary<BoosterType, int> UesBootserInGame = new Dictionary<BoosterType, int>();
		/// <summary>
		/// Built in the constructor and handed this board.
		/// </summary>
		public readonly BoardBoosterManager CurrentBoosterManager;

		/// <summary>
		/// The cubes with move bombs on the board.
		/// </summary>
		public IEnumerable<MoveBombBlock> TempMoveBombBlocks
		{
			// The scan is lazy and runs again on each enumeration, so it reflects the grid as it
			// is at that moment; cells are visited with x in the outer loop, one column at a time.
			get
			{
				for (int x = 0; x < CurrentBlockSpaceGrid.XLength; x++)
				{
					for (int y = 0; y < CurrentBlockSpaceGrid.YLength; y++)
					{
						// The as cast yields null both for an empty cell and for any other block
						// type, and both are skipped.
						var block = CurrentBlockSpaceGrid[x, y].CurrentBlock as MoveBombBlock;
						if (block != null)
						{
							yield return block;
						}
					}
				}
			}
		}

		/// <summary>
		/// The stars the score has earned so far, from the level's star scores.
		/// </summary>
		public int StarsWon
		{
			get
			{
				// The highest star is checked first, and a threshold of zero or less turns that
				// star off; for StarOne 1000, StarTwo 2000, StarThree 0 and a score of 5000, the
				// third test fails on its threshold, the second passes and the result is 2.
				if (CurrentLevel.StarThree > 0 && Score >= CurrentLevel.StarThree) return 3;
				if (CurrentLevel.StarTwo > 0 && Score >= CurrentLevel.StarTwo) return 2;
				return CurrentLevel.StarOne > 0 && Score >= CurrentLevel.StarOne ? 1 : 0;
			}
		}

		/// <summary>
		/// The gold for the stars won beyond those the player already had: 10 a star.
		/// </summary>
		public int GetGold(int prevStars)
		{
			// For 3 stars won with prevStars 1 the result is (3 - 1) * 10 = 20; when prevStars is
			// higher than StarsWon the difference is clamped to 0.
			return Math.Max(0, StarsWon - prevStars) * 10;
		}

		public Board(Level level)
		{
			CurrentLevel = level;
			// Created after CurrentLevel is set, so the booster manager sees a board that already
			// has its level.
			CurrentBoosterManager = new BoardBoosterManager(this);
		}

		/// <summary>
		/// Adds to the score; the point, when given, is where the score shows.
		/// </summary>
		public event Action<int, BlockSpacePoint?, bool, bool> AddScore;

		public void TriggerAddScore(int score, BlockSpacePoint? point = null, bool showScore = true, bool bigScore = false)
		{
			// The score is added before the event, so listeners read the new total and the amount
			// of this single addition.
			Score += score;
			if (AddScore != null)
			{
				AddScore(score, point, showScore, bigScore);
			}
		}

		public event Action EndGameAi;

		/// <summary>
		/// The end-game play has another piece to set off.
		/// </summary>
		public void OnEndGameAi()
		{
			// Follows the same pattern as the Trigger methods, without the prefix.
			if (EndGameAi != null)
			{
				EndGameAi();
			}
		}

		/// <summary>
		/// The arguments come in the same order as the parameters of TriggerCollectEvents.
		/// </summary>
		public event Action<TurnSessionContext, List<CollectItem>, bool, Queue<AnimationItem>, bool, bool, bool, Vector3, List<CollectItem>> CollectEvents;

		/// <summary>
		/// Counts the collected items down from the level's goals, then raises the event.
		/// </summary>
		public void TriggerCollectEvents(TurnSessionContext context, List<CollectItem> items, bool exploded, Queue<AnimationItem> overrideAnimationQueues = null,
			bool disableDynamicCollect = false, bool forceShowToast = false, bool blockParticle = false, Vector3 emitterPosition = default(Vector3), List<CollectItem> animationItems = null)
		{
			// Each item takes one from its goal, whatever the item; with a goal at 1 and two items
			// for it, the first brings it to 0 and the second leaves it there. Items whose goal
			// the level lacks change nothing but still reach listeners.
			foreach (CollectItem item in items)
			{
				if (CurrentLevel.CollectGoals.ContainsKey(item.Goal) && CurrentLevel.CollectGoals[item.Goal] > 0)
				{
					CurrentLevel.CollectGoals[item.Goal]--;
				}
			}
			// Raised after the goals are counted down, so listeners see the remaining counts.
			if (CollectEvents != null)
			{
				CollectEvents(context, items, exploded, overrideAnimationQueues, disableDynamicCollect, forceShowToast, blockParticle, emitterPosition, animationItems);
			}
		}

		public event Action<BlockSpace, bool, Queue<AnimationItem>> PinWheelColorChangeEvents;

		public void TriggerPinWheelColorChangeEvents(BlockSpace blockSpace, bool allColored, Queue<AnimationItem> queue)
		{
			if (PinWheelColorChangeEvents != null)
			{
				PinWheelColorChangeEvents(blockSpace, allColored, queue);
			}
		}

		public event Action<TurnSessionContext, BlockSpace, Queue<AnimationItem>> CollectGiftEvents;

		/// <summary>
		/// An exposed gift leaves its cell; the gift view collects it for the gift goal.
		/// </summary>
		public void TriggerCollectGiftEvents(TurnSessionContext context, BlockSpace blockSpace, Queue<AnimationItem> queue)
		{
			if (CollectGiftEvents != null)
			{
				CollectGiftEvents(context, blockSpace, queue);
			}
		}

		public event Action<BlockSpace, BlockType, Queue<AnimationItem>> GiftAnimationEvents;

		/// <summary>
		/// A gift steps to its next kind; the gift view repaints it.
		/// </summary>
		public void TriggerGiftAnimationEvents(BlockSpace blockSpace, BlockType newType, Queue<AnimationItem> queue)
		{
			if (GiftAnimationEvents != null)
			{
				GiftAnimationEvents(blockSpace, newType, queue);
			}
		}

		public event Action<TurnSessionContext, BlockSpace, int, int, Queue<AnimationItem>> RemoveWaffle;

		/// <summary>
		/// Takes one waffle layer off the cell and counts it for the waffle goal.
		/// </summary>
		public void TriggerRemoveWaffle(TurnSessionContext context, BlockSpace blockSpace, int xDist, int yDist, Queue<AnimationItem> queue)
		{
			// A cell with no waffle layer left changes nothing and raises no event.
			if (blockSpace.WaffleLayerCount <= 0)
			{
				return;
			}
			blockSpace.WaffleLayerCount--;
			// The waffle goal only falls while above zero, so extra layers on the board cannot
			// push it negative.
			if (CurrentLevel.CollectGoals.ContainsKey(CollectGoal.Waffle) && CurrentLevel.CollectGoals[CollectGoal.Waffle] > 0)
			{
				CurrentLevel.CollectGoals[CollectGoal.Waffle]--;
			}
			if (RemoveWaffle != null)
			{
				RemoveWaffle(context, blockSpace, xDist, yDist, queue);
			}
		}

		public event Action<List<BlockSpace>, bool, int, List<BlockSpace>, bool, Queue<AnimationItem>, Queue<AnimationItem>, bool, Dictionary<BlockSpace, Queue<AnimationItem>>> CollectByBucketEvents;

		public void TriggerCollectByBucketEvents(List<BlockSpace> collectedBlockSpaces, bool isBooster, int increaseScore, List<BlockSpace> specials, bool isCombo, Queue<AnimationItem> currentQueue, Queue<AnimationItem> bucketQueue, bool isDoubleBucket, Dictionary<BlockSpace, Queue<AnimationItem>> blockSpaceQueues)
		{
			if (CollectByBucketEvents != null)
			{
				CollectByBucketEvents(collectedBlockSpaces, isBooster, increaseScore, specials, isCombo, currentQueue, bucketQueue, isDoubleBucket, blockSpaceQueues);
			}
		}

		public event Action<BlockSpace, List<BlockSpace>, BlockType, List<BlockSpace>, Queue<AnimationItem>> RePaintBlockUiEvents;

		public void TriggerRePaintBlockUiEvents(BlockSpace source, List<BlockSpace> blockSpaces, BlockType blockType, List<BlockSpace> extraRays, Queue<AnimationItem> queue)
		{
			if (RePaintBlockUiEvents != null)
			{
				RePaintBlockUiEvents(source, blockSpaces, blockType, extraRays, queue);
			}
		}

		public event Action<List<BlockSpace>, bool, Queue<AnimationItem>> ExplodeEvents;

		public void TriggerExplodeEvents(List<BlockSpace> blockSpaces, bool queue, Queue<AnimationItem> optionalQueue)
		{
			if (ExplodeEvents != null)
			{
				ExplodeEvents(blockSpaces, queue, optionalQueue);
			}
		}

		public event Action<BlockSpace, List<BlockSpace>, bool, bool, float, bool, bool, bool, Queue<AnimationItem>> ExplodeTntEvents;

		public void TriggerExplodeTntEvents(BlockSpace tnt, List<BlockSpace> blockSpaces, bool isBooster, bool animate, float delay, bool addWaitAll, bool doubleTnt, bool isLast, Queue<AnimationItem> queue)
		{
			if (ExplodeTntEvents != null)
			{
				ExplodeTntEvents(tnt, blockSpaces, isBooster, animate, delay, addWaitAll, doubleTnt, isLast, queue);
			}
		}

		public event Action<BlockSpace, bool, bool, bool, Queue<AnimationItem>, Queue<AnimationItem>, bool, bool, bool> PlayRotorAnimationEvents;

		public void TriggerPlayRotorAnimationEvents(BlockSpace rotor, bool horizontal, bool tntCombo, bool fastAnimation, Queue<AnimationItem> currentQueue, Queue<AnimationItem> newQueue, bool startConsumingNewQueueOnEnd, bool instantDestroy, bool rotorRotorCombo)
		{
			if (PlayRotorAnimationEvents != null)
			{
				PlayRotorAnimationEvents(rotor, horizontal, tntCombo, fastAnimation, currentQueue, newQueue, startConsumingNewQueueOnEnd, instantDestroy, rotorRotorCombo);
			}
		}

		public event Action<int, bool, Queue<AnimationItem>> RotorBlockingEvents;

		public void TriggerRotorBlockingEvents(int count, bool fastAnimation = false, Queue<AnimationItem> queue = null)
		{
			if (RotorBlockingEvents != null)
			{
				RotorBlockingEvents(count, fastAnimation, queue);
			}
		}

		public event Action<BlockSpace, Queue<AnimationItem>> PlayRotorBlockExplodeEvents;

		public void TriggerPlayRotorBlockExplodeEvents(BlockSpace blockSpace, Queue<AnimationItem> queue = null)
		{
			if (PlayRotorBlockExplodeEvents != null)
			{
				PlayRotorBlockExplodeEvents(blockSpace, queue);
			}
		}

		public event Action MoveIncrease;

		public void TriggerMoveIncrease()
		{
			// Counted before the event, so listeners read the new move total.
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
			// A subscriber takes over calling onEnd, usually when its animation ends.
			if (CollectEmoticonEvents != null)
			{
				CollectEmoticonEvents(blockSpace, onEnd);
			}
			else
			{
				// With no subscriber, onEnd runs at once so the caller's next step still happens.
				onEnd();
			}
		}

		public event Action<BlockSpace, Action> RotorEmoticonEvents;

		public void TriggerRotorEmoticonEvents(BlockSpace blockSpace, Action onEnd)
		{
			// Same rule as the collect emoticon: a subscriber calls onEnd, otherwise it runs here.
			if (RotorEmoticonEvents != null)
			{
				RotorEmoticonEvents(blockSpace, onEnd);
			}
			else
			{
				onEnd();
			}
		}

		public event Action<BlockSpace, Action> TntEmoticonEvents;

		public void TriggerTntEmoticonEvents(BlockSpace blockSpace, Action onEnd)
		{
			// Same rule as the collect emoticon: a subscriber calls onEnd, otherwise it runs here.
			if (TntEmoticonEvents != null)
			{
				TntEmoticonEvents(blockSpace, onEnd);
			}
			else
			{
				onEnd();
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
			// Only goals the level already has are raised, with no upper bound; the event is
			// raised even when the goal is absent.
			if (CurrentLevel.CollectGoals.ContainsKey(goal))
			{
				CurrentLevel.CollectGoals[goal]++;
			}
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

		public event Action<BlockSpacePoint, bool> ExplodeDrillBlockEvents;

		public void TriggerExplodeDrillBlockEvents(BlockSpacePoint point, bool explode)
		{
			if (ExplodeDrillBlockEvents != null)
			{
				ExplodeDrillBlockEvents(point, explode);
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

		public event Action<List<BlockSpaceMove>> MoveBlocksLeftEvents;

		public void TriggerMoveBlocksLeftEvents(List<BlockSpaceMove> moves)
		{
			if (MoveBlocksLeftEvents != null)
			{
				MoveBlocksLeftEvents(moves);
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
			// Clamped at zero like the collect goals, and the event is raised even when the count
			// did not change.
			if (CurrentLevel.ToyGoals.ContainsKey(toyGoal) && CurrentLevel.ToyGoals[toyGoal] > 0)
			{
				CurrentLevel.ToyGoals[toyGoal]--;
			}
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

		/// <summary>
		/// The stars are passed on as given; neither GameWon nor InWinState is set here.
		/// </summary>
		public void TriggerGameWonEvents(int stars)
		{
			if (GameWonEvents != null)
			{
				GameWonEvents(stars);
			}
		}
	}
}
