using System;
using System.Collections.Generic;
using System.Linq;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.CoreUI.Scripts;
using net;
using net.Domain;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.CoreUI.Scripts.Goals;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
using WelleVo.Lorlabex.Core.GameHandlers.Matchers;
using WelleVo.Lorlabex.Core.GameHandlers.Moves;
using WelleVo.Lorlabex.Core.TiledFactory;
using WelleVo.MatchEngine.Lorlabex.GameHandlers;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The level screen: it loads the level being played, shows it (board, moves, score, goals)
	/// and runs its turns. The board's events are handed to the animation scripts that play them,
	/// through the animation queue. Every frame the
	/// game handlers run in order over the turn's context: combos first, then the taps on special
	/// pieces and the boosters, the tap on cubes, ice, gravity and refill, the win and the
	/// end-game play, and last the hints, which wait for the board to change. A tap or a booster
	/// starts a new turn. Out of moves without the goals, more moves are offered; turned down, the
	/// level is lost and takes a life.
	/// </summary>
	public class LevelManager : MonoBehaviour
	{
		public static LevelManager Instance;

		/// <summary>
		/// The level chosen on the map, which the level screen opened by the scene change plays.
		/// </summary>
		public static int ChosenLevel;

		public Level CurrentLevel;

		/// <summary>
		/// Raised once when the moves run out before the goals are met and no more are bought.
		/// </summary>
		public event Action LevelLost;

		/// <summary>
		/// Raised when the level is won and its end-game has played.
		/// </summary>
		public event Action LevelWon;

		/// <summary>
		/// Seconds without a touch before the idle hint shows a move.
		/// </summary>
		public float IdleHintDelay = 5f;

		public BoardUi CurrentBoardUi;
		public AnimationQueueManager CurrentAnimationQueueManager;
		public AudioManager CurrentAudioManager;
		public BoosterManagerUi CurrentBoosterManagerUi;
		public DialogManager CurrentDialogManager;
		public CanvasManager CurrentCanvasManager;
		public OrientationManager CurrentOrientationManager;
		public TouchManager CurrentTouchManager;
		public TutorialManager CurrentTutorialManager;
		public SettingsManager CurrentSettingsManager;
		public FeedbackAnimation CurrentFeedbackAnimation;
		public ParticlePrefabHandler ParticlePrefabHandler;
		public ObjectPool CurrentBubbleThrowItemPool;
		public ObjectPool CurrentLeftMovePool;
		public ObjectPool CurrentGiftAnimationPool;
		public CubeExplodeAnimation CubeExplodeAnimationController;

		private FeedbackAnimationController _feedback;
		private SuggestMoveBlocksAnimation _suggestMove;
		private List<List<BlockSpace>> _idleHints;
		private float _lastTouchTime;
		private bool _idleHintShown;

		private readonly List<GameHandler> _handlers = new List<GameHandler>();
		private TurnSessionContext _context;
		private bool _lost;

		private void Awake()
		{
			Instance = this;
			CurrentAnimationQueueManager = gameObject.AddComponent<AnimationQueueManager>();
			CurrentAudioManager = Part<AudioManager>("AudioManager");
			CurrentBoardUi = Part<BoardUi>("Board");
			CurrentCanvasManager = Part<CanvasManager>("Canvas");
			CurrentOrientationManager = Part<OrientationManager>("Cameras");
			CurrentTouchManager = Part<TouchManager>("TouchManager");
			CurrentTouchManager.CurrentLevelManager = this;
			CurrentTutorialManager = Part<TutorialManager>("Tutorial");
			CurrentTutorialManager.ButtonsBlocker.SetActive(false);
			CurrentSettingsManager = Part<SettingsManager>("Settings");
			CurrentSettingsManager.Menu.SetActive(false);
			CurrentFeedbackAnimation = Part<FeedbackAnimation>("Feedback");
			CurrentFeedbackAnimation.gameObject.SetActive(false);
			ParticlePrefabHandler = Part<ParticlePrefabHandler>("ParticlePrefabHandler");
			CurrentBoosterManagerUi = Part<BoosterManagerUi>("Boosters");
			CurrentBoosterManagerUi.CurrentLevelManager = this;
			// The bar's buttons, as its prefab joins them.
			BoosterManagerUi boosters = CurrentBoosterManagerUi;
			boosters.VacuumBoosterButton.onClick.AddListener(boosters.VacuumBoosterButtonTapped);
			boosters.BucketBoosterButton.onClick.AddListener(boosters.BucketBoosterButtonTapped);
			boosters.DrillBoosterButton.onClick.AddListener(boosters.DrillBoosterButtonTapped);
			boosters.PaintbrushBoosterButton.onClick.AddListener(boosters.PaintbrushButtonTapped);
			boosters.RotorBoosterButton.onClick.AddListener(boosters.RotorBoosterButtonTapped);
			// The dialogs live through every scene once the login has made them.
			CurrentDialogManager = DialogManager.Instance != null ? DialogManager.Instance : Part<DialogManager>("Dialogs");
			CurrentDialogManager.CurrentLevelManager = this;
			CurrentDialogManager.CurrentMapManager = null;
			CurrentDialogManager.CurrentAudioManager = CurrentAudioManager;
			CurrentBubbleThrowItemPool = new ObjectPool(Resources.Load<GameObject>("Prefabs/BubbleThrowItem"), transform);
			CurrentLeftMovePool = new ObjectPool(Resources.Load<GameObject>("Prefabs/LeftMove"), transform);
			CurrentGiftAnimationPool = new ObjectPool(Resources.Load<GameObject>("Prefabs/GiftAnimation"), transform);
		}

		/// <summary>
		/// A part of the screen, made from its prefab (Resources/Prefabs/{name}).
		/// </summary>
		private T Part<T>(string name) where T : Component
		{
			GameObject part = Instantiate(Resources.Load<GameObject>("Prefabs/" + name), transform);
			part.name = name;
			return part.GetComponent<T>();
		}

		/// <summary>
		/// Opened from the map, the screen plays the chosen level: a win goes back to the map, a
		/// loss offers a retry.
		/// </summary>
		private void Start()
		{
			if (CurrentLevel != null || ChosenLevel <= 0)
			{
				return;
			}
			LoadLevel(ChosenLevel);
			LevelWon += () => SceneManager.LoadLevel(SceneName.Map);
			LevelLost += OfferRetry;
		}

		/// <summary>
		/// The level is lost and a life gone: try again (a life is needed, else the no-lives
		/// dialog) or go back to the map.
		/// </summary>
		private void OfferRetry()
		{
			Action toMap = () => SceneManager.LoadLevel(SceneName.Map);
			Action retry = null;
			retry = () =>
			{
				if (LivesHelper.GetLives().NumberOfLives > 0 || LivesHelper.HasUnlimitedLives())
				{
					SceneManager.LoadLevel(SceneName.GamePlay);
					return;
				}
				CurrentDialogManager.ShowNoMoreLives(retry, TranslationHelper.Instance.GetTextValue("strNoLives"), toMap);
			};
			CurrentDialogManager.ShowMessageDialog(retry, toMap, TranslationHelper.Instance.GetTextValue("strLevelFailed"),
				TranslationHelper.Instance.GetTextValue("strRetry"));
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Loads the level and sets up its handlers and a fresh turn.
		/// </summary>
		public void LoadLevel(int levelNo)
		{
			CurrentLevel = new TiledExportLevelFactory().LoadLevel(levelNo);
			Board board = CurrentLevel.CurrentBoard;
			BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
			bool hasTeleport = false;
			int ice = 0;
			for (int x = 0; x < grid.XLength; x++)
			{
				for (int y = 0; y < grid.YLength; y++)
				{
					hasTeleport |= grid[x, y].TeleportData.HasIn;
					ice += grid[x, y].HasBlock() && grid[x, y].CurrentBlock.BlockType == BlockType.Ice ? 1 : 0;
				}
			}
			if (CurrentLevel.CollectGoals.ContainsKey(CollectGoal.Ice))
			{
				CurrentLevel.CollectGoals[CollectGoal.Ice] = ice;
			}
			var matcher = new MatchCalculator();
			var wonHandler = new WonGameHandler(board);
			CurrentLevel.CurrentFallDownAndLeftHandler = new FallDownAndLeftHandler(hasTeleport, wonHandler);
			CurrentLevel.CurrentAiMoveHandler = new AiMoveHandler();
			_handlers.Clear();
			_handlers.Add(new ComboHandler { CurrentFallDownHandler = CurrentLevel.CurrentFallDownAndLeftHandler });
			_handlers.Add(new RotorHandler());
			_handlers.Add(new TntBlockHandler());
			_handlers.Add(new BucketBlockHandler());
			_handlers.Add(new VacuumHandler());
			_handlers.Add(new DrillHandler());
			_handlers.Add(new NormalBlockHandler(matcher));
			_handlers.Add(new IceHandler());
			_handlers.Add(CurrentLevel.CurrentFallDownAndLeftHandler);
			_handlers.Add(wonHandler);
			_handlers.Add(CurrentLevel.CurrentAiMoveHandler);
			_handlers.Add(new ComboHintHandler());
			_handlers.Add(new SpecialItemHintHandler(matcher));
			_context = new TurnSessionContext();
			_context[TurnSessionContextKeys.FirstTimeTurn] = true;
			_context[TurnSessionContextKeys.BoardEdited] = true;
			board.MoveIncrease += () => _context[TurnSessionContextKeys.UserMakedAMove] = true;
			_lost = false;
			MovesLeft.Reset();
			ShowLevel(board);
		}

		/// <summary>
		/// Builds the level's views and hands the board's events to the scripts that play them.
		/// </summary>
		private void ShowLevel(Board board)
		{
			CurrentBoardUi.Build(CurrentLevel);
			GoalsPanel goals = CurrentCanvasManager.GoalPanel.GetComponent<GoalsPanel>();
			goals.Build(this, CurrentLevel);
			CurrentCanvasManager.ShowScore(0);
			CurrentCanvasManager.ShowMoves(CurrentLevel.MoveGoal);
			AnimationQueueManager queue = CurrentAnimationQueueManager;
			CubeExplodeAnimationController = new CubeExplodeAnimation(this);
			var newBlocks = new NewBlocksAnimation(this);
			var specialItems = new CreateSpecialItemEventsAnimation(this);
			var comboStart = new ComboStartAnimation(this);
			var iceGenerator = new IceGeneratorAnimation(this);
			var comboHint = new ComboHintAnimation(this);
			var specialHint = new SpecialItemHintAnimation(this);
			var bucket = new BucketCollectCubesAnimation(this);
			var aiItems = new CreateAIItemEventsAnimation(this);
			var train = new TrainAnimation(this);
			var drill = new DrillAnimation(this);
			_feedback = new FeedbackAnimationController(this);
			_suggestMove = new SuggestMoveBlocksAnimation(this);
			board.ExplodeEvents += (blockSpaces, queued, subQueue) => CubeExplodeAnimationController.OnExplodeBlocks(blockSpaces, queued, subQueue);
			board.PlayRotorBlockExplodeEvents += (blockSpace, subQueue) => CubeExplodeAnimationController.OnExplodeBlocks(new List<BlockSpace> { blockSpace }, true, subQueue);
			board.ExplodeTntEvents += (tnt, blockSpaces, isBooster, animate, delay, waitAll, doubleTnt, isLast, subQueue) =>
			{
				// The blast's sub-queue plays once the main queue reaches it; with waitAll (the last
				// blast of a set) what is queued after it waits until the blast has played.
				CubeExplodeAnimationController.OnExplodeBlocks(new List<BlockSpace> { tnt }.Concat(blockSpaces).ToList(), true, subQueue);
				queue.Queue(new AnimationItem { Name = "TntBlast", OnAnimationStarted = () => queue.StartConsumingNewQueue(subQueue) });
				if (waitAll)
				{
					queue.Queue(AnimationItemFactory.CreateDynamicBlockingAnimation("waitSubQueue"));
				}
			};
			board.PlayRotorAnimationEvents += (rotor, horizontal, tntCombo, fast, currentQueue, rowQueue, rowOnEnd, instantDestroy, rotorCombo) =>
			{
				// The fired rotor's view goes; the row's own queue plays from its start, or after it.
				AnimationItem fired = instantDestroy ? CurrentBoardUi.CurrentBlockSpaceUiGrid[rotor.X, rotor.Y].DestroyCurrentBlockUi(true, true) : AnimationItemFactory.CreateEmptyAnimation();
				Action playRow = () => queue.StartConsumingNewQueue(rowQueue);
				if (rowOnEnd)
				{
					fired.OnAnimationEnded += playRow;
				}
				else
				{
					fired.OnAnimationStarted += playRow;
				}
				if (currentQueue != null)
				{
					currentQueue.Enqueue(fired);
				}
				else
				{
					queue.Queue(fired);
				}
			};
			board.RotorBlockingEvents += (count, fast, rowQueue) =>
			{
				AnimationItem step = AnimationItemFactory.CreateBlockingAnimation(count * (fast ? 0.02f : 0.05f));
				if (rowQueue != null)
				{
					rowQueue.Enqueue(step);
				}
				else
				{
					queue.Queue(step);
				}
			};
			board.RotorEmoticonEvents += (blockSpace, onEnd) => comboStart.OnPlayEmoticon(blockSpace, BlockType.Rotor, onEnd);
			board.TntEmoticonEvents += (blockSpace, onEnd) => comboStart.OnPlayEmoticon(blockSpace, BlockType.TntBlock, onEnd);
			board.VacuumExplodeEvents += CurrentBoosterManagerUi.VacuumAnimator.OnVacuumExplode;
			board.PlayTrainAnimationEvents += train.OnPlayTrainAnimation;
			board.TrainBlockingEvents += train.OnTrainBlocking;
			board.ExplodeDrillBlockEvents += (point, explode) => drill.OnExplodeDrillBlock(point, explode);
			board.NewBlocksEvents += (moves, delay) => newBlocks.OnNewBlocks(moves, delay);
			board.MoveBlocksDownEvents += (moves, delay, wait) => CurrentBoardUi.MoveBlocksDown(moves, delay, wait, queue);
			board.MoveBlocksLeftEvents += new MoveLeftAnimation(this).OnMoveBlocksLeft;
			board.CreateSpecialItemEvents += specialItems.OnCreateSpecialItemEvents;
			board.RePaintBlockUiEvents += specialItems.OnCreateBucketComboEvents;
			board.IceAnimationEvents += specialItems.OnCreateIceEvents;
			var gifts = new GiftAnimation(this);
			board.CollectGiftEvents += gifts.OnCollectGiftItem;
			board.GiftAnimationEvents += gifts.OnGiftAnimation;
			board.PinWheelColorChangeEvents += new PinWheelAnimation(this).OnPinWheelColorChange;
			board.IceGeneratorAnimation += iceGenerator.OnIceGeneratorAnimationEvents;
			board.CreateComboStartEvents += (target, blockSpaces, playParticle, forceType) => comboStart.OnCreateComboStartEvents(target, blockSpaces, playParticle, forceType);
			board.CollectByBucketEvents += (collected, isBooster, score, specials, rainbow, current, next, doubleBucket, perCell) =>
				bucket.OnCollectByBucket(collected, isBooster, score, specials, rainbow, current, next, doubleBucket, perCell);
			board.CollectEmoticonEvents += bucket.OnPlayBucketEmoticonAnimation;
			board.StartPuzzleAnimationEvents += bucket.OnStartPuzzleRotateAnimation;
			board.ComboHintEvents += comboHint.OnShowComboHintEvents;
			board.ShowSpecialItemEvents += specialHint.OnShowSpecialItemEvents;
			board.ShowIdleHintEvents += hints => { _idleHints = hints; _idleHintShown = false; };
			board.CreateAIItemEvents += blockSpaces =>
			{
				// The end-game play waits until the pieces have been shown; the animation lifts the lock.
				CurrentLevel.CurrentAiMoveHandler.AILock = blockSpaces.Count > 0;
				aiItems.OnCreateAIItemEvents(blockSpaces);
			};
			board.PlaySoundEffects += effect => CurrentAudioManager.PlayShortAudioEffect(effect);
			board.TouchEnableAnimationEvents += () => queue.Queue(AnimationItemFactory.CreateTouchEnableAnimation(this));
			board.AddDynamicBlockingAnimationEvents += () => queue.Queue(AnimationItemFactory.CreateDynamicBlockingAnimation("waitSubQueue"));
			board.WaitAllFallDown += () => queue.Queue(AnimationItemFactory.CreateWaitAllAnimation("WaitAllFallDown", null));
			board.AddScore += (score, point, show, big) => CurrentCanvasManager.ShowScore(board.Score);
			board.MoveIncrease += () => CurrentCanvasManager.ShowMoves(Mathf.Max(0, CurrentLevel.MoveGoal + board.MovesBought - board.MovesPerformed));
			// A goal the level has counts down on screen.
			Action<GoalUi> itemCollected = goalUi =>
			{
				if (goalUi != null)
				{
					goalUi.ItemCollected();
				}
			};
			board.CollectEvents += (context, items, exploded, subQueue, shuffle, gifted, noParticle, emitter, animationItems) =>
			{
				foreach (CollectItem item in items)
				{
					itemCollected(goals.GetGoalUi(item.Goal));
				}
			};
			board.RemoveWaffle += (context, blockSpace, xDist, yDist, subQueue) => itemCollected(goals.GetGoalUi(CollectGoal.Waffle));
			board.IncreaseCollectGoalEvents += goal =>
			{
				GoalUi goalUi = goals.GetGoalUi(goal);
				if (goalUi != null)
				{
					goalUi.CountLeft += 1;
					goalUi.UpdateText(goalUi.CountLeft);
				}
			};
			board.ToyRescued += (point, toyGoal) =>
			{
				itemCollected(goals.GetGoalUi(toyGoal));
				CubeExplodeAnimationController.OnExplodeBlocks(new List<BlockSpace> { board.CurrentBlockSpaceGrid[point] }, true);
			};
			board.ShowFireworksHandlerEvents += show => CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.FireworkLaunchClips);
			board.GameWonEvents += movesLeft => queue.QueueAfterLast(AnimationItemFactory.CreateStopBasedAnimation("LevelWon", Won()));
			_lastTouchTime = Time.time;
		}

		private System.Collections.IEnumerator Won()
		{
			if (LevelWon != null)
			{
				LevelWon();
			}
			yield break;
		}

		/// <summary>
		/// A tap on a cell, handled from the next frame as a new turn; ignored while a turn is
		/// still playing out.
		/// </summary>
		public bool SelectBlockSpace(BlockSpace blockSpace)
		{
			return StartTurn(TurnSessionContextKeys.SelectedBlockSpace, blockSpace);
		}

		/// <summary>
		/// A booster used at a cell, under its key: the cell for the rotor, TNT and bucket
		/// boosters, the column number for the vacuum.
		/// </summary>
		public bool UseBooster(TurnSessionContextKeys boosterKey, object at)
		{
			return StartTurn(boosterKey, at);
		}

		private bool StartTurn(TurnSessionContextKeys key, object value)
		{
			Board board = CurrentLevel.CurrentBoard;
			if (_context.IsBlocked || board.CurrentGameState.IsBoardMoving || board.InWinState || _lost)
			{
				return false;
			}
			_context[TurnSessionContextKeys.EffectedBlockspaces] = null;
			_context[TurnSessionContextKeys.AroundExplodedTntBlockspaces] = null;
			_context[TurnSessionContextKeys.OnExplodedRotorRowBlockspaces] = null;
			_context[TurnSessionContextKeys.IceDestroyed] = null;
			_context[TurnSessionContextKeys.ToyRescued] = null;
			_context[TurnSessionContextKeys.SubQueueGenerated] = null;
			_context[TurnSessionContextKeys.FirstTimeTurn] = false;
			_context.FeedbackCount = 0;
			_context[TurnSessionContextKeys.LatestUserTouchTimestamp] = Time.time;
			CurrentLevel.ResetTurnDataForBlockGroups();
			_context[key] = value;
			_lastTouchTime = Time.time;
			_idleHintShown = false;
			return true;
		}

		private void Update()
		{
			if (CurrentLevel == null)
			{
				return;
			}
			RunHandlers();
			ShowIdleHint();
		}

		/// <summary>
		/// After IdleHintDelay seconds without a touch, while nothing plays, shows the biggest move
		/// the last hint search found.
		/// </summary>
		private void ShowIdleHint()
		{
			if (_idleHintShown || _idleHints == null || Time.time - _lastTouchTime < IdleHintDelay || CurrentAnimationQueueManager.IsBusy)
			{
				return;
			}
			List<BlockSpace> best = _idleHints.Where(g => g.Count >= 2).OrderByDescending(g => g.Count).FirstOrDefault();
			_idleHintShown = true;
			if (best != null)
			{
				_suggestMove.OnSuggestMoveBlocks(best);
			}
		}

		/// <summary>
		/// One pass of the handlers. A handler that pauses the turn stops the pass until it
		/// resumes. The tap and the boosters of the pass are used up by it. Once the game has
		/// ended, no more passes run.
		/// </summary>
		public void RunHandlers()
		{
			Board board = CurrentLevel.CurrentBoard;
			if (_context.IsBlocked || board.CurrentGameState.IsGameEnded)
			{
				return;
			}
			object tap = _context[TurnSessionContextKeys.SelectedBlockSpace];
			foreach (GameHandler handler in _handlers)
			{
				handler.HandleGame(board, _context);
				if (_context.IsBlocked)
				{
					return;
				}
			}
			if (tap != null && _context[TurnSessionContextKeys.SelectedBlockSpace] == tap)
			{
				_context[TurnSessionContextKeys.SelectedBlockSpace] = null;
			}
			_context[TurnSessionContextKeys.RotorBoosterUsedAt] = null;
			_context[TurnSessionContextKeys.TntBoosterUsedAt] = null;
			_context[TurnSessionContextKeys.BucketBoosterUsedAt] = null;
			_context[TurnSessionContextKeys.VacuumBoosterUsedAt] = null;
			_context[TurnSessionContextKeys.DrillBoosterUsedAt] = null;
			_context[TurnSessionContextKeys.UserMakedAMove] = false;
			_context[TurnSessionContextKeys.FakeUserMove] = false;
			_context[TurnSessionContextKeys.BoardEdited] = false;
			Praise();
			CheckLost(board);
		}

		/// <summary>
		/// Once a move's effects have played, praises it by how much it cleared: a rank for every
		/// six cells cleared or feedback points earned, up to 5.
		/// </summary>
		private void Praise()
		{
			int cleared = _context.EffectedBlockSpaces.Count + _context.FeedbackCount;
			int feedbackNo = Math.Min(5, cleared / 6);
			if (feedbackNo > 0 && _context[TurnSessionContextKeys.SelectedBlockSpace] == null && !CurrentAnimationQueueManager.IsBusy)
			{
				_feedback.OnFeedback(feedbackNo, _context.FeedbackWaitDuration);
				_context[TurnSessionContextKeys.EffectedBlockspaces] = null;
				_context.FeedbackCount = 0;
			}
		}

		private void CheckLost(Board board)
		{
			Level level = CurrentLevel;
			if (_lost || board.InWinState || level.IsThereTimeLimit || level.MoveGoal <= 0 || board.BucketComboItemsQueue.Count > 0
				|| board.CurrentGameState.IsBoardMoving || _context[TurnSessionContextKeys.SelectedBlockSpace] != null
				|| level.MoveGoal + board.MovesBought - board.MovesPerformed > 0)
			{
				return;
			}
			_lost = true;
			OfferMoves();
		}

		/// <summary>
		/// Out of moves: the offer of more moves for coins, or for an ad while one may be shown
		/// (AdService is there and today's cap not reached). Turning it down loses the level.
		/// </summary>
		private void OfferMoves()
		{
			Action ad = AdService.Instance != null && NPlayer.Instance.GetAdStatus(ADType.ADLessFinger) ? WatchAdForMoves : (Action)null;
			CurrentDialogManager.ShowOutOfMovesDialog(BuyMoves, ad, LoseLevel);
		}

		/// <summary>
		/// The shop offer of extra moves that a level run out of moves offers.
		/// </summary>
		private const string ExtraMovesOfferId = "301";

		private static ShopOfferData MovesOffer
		{
			get { return ShopDataHelper.GetInstance().GetShopOfferData(ExtraMovesOfferId); }
		}

		/// <summary>
		/// The offer's moves bought for coins; with too few coins, the shop, and the offer again
		/// once it closes.
		/// </summary>
		private void BuyMoves()
		{
			if (BalanceHelper.GetBalance() < MovesOffer.CurPrice)
			{
				CurrentDialogManager.MoreBalanceButtonTapped(OfferMoves, OfferMoves, MovesOffer.CurPrice);
				return;
			}
			BalanceHelper.EditBalance(-MovesOffer.CurPrice);
			AddMoves();
		}

		/// <summary>
		/// A watched ad gives the offer's moves and counts against today's cap; one not watched
		/// brings the offer back.
		/// </summary>
		private void WatchAdForMoves()
		{
			AdService.Instance.ShowAd(() =>
			{
				NPlayer.Instance.SetAdStatus(ADType.ADLessFinger);
				AddMoves();
			}, OfferMoves);
		}

		/// <summary>
		/// The extra-moves product paid on the device while the offer waits: the offer closes and
		/// the level plays on. False when no offer waits.
		/// </summary>
		public bool MovesPaid()
		{
			if (!MovesOffered)
			{
				return false;
			}
			SdkPayConfig.Buy_ProductID_extramove_Count++;
			if (CurrentDialogManager.ActiveDialog != null)
			{
				CurrentDialogManager.ActiveDialog.CloseAndExecute(null);
			}
			AddMoves();
			return true;
		}

		/// <summary>
		/// The device's pay for the moves failed: the offer again, while it waits.
		/// </summary>
		public void MovesNotPaid()
		{
			if (MovesOffered)
			{
				OfferMoves();
			}
		}

		/// <summary>
		/// Out of moves, and the offer of more not yet turned down.
		/// </summary>
		private bool MovesOffered
		{
			get { return _lost && _context[TurnSessionContextKeys.LostCondition] == null; }
		}

		/// <summary>
		/// The offer's moves are added to the level's bought moves, which the synced result counts,
		/// and play goes on.
		/// </summary>
		private void AddMoves()
		{
			Board board = CurrentLevel.CurrentBoard;
			board.MovesBought += MovesOffer.Props[0].PropNumber;
			board.IsUserInteractionEnabled = true;
			CurrentCanvasManager.ShowMoves(CurrentLevel.MoveGoal + board.MovesBought - board.MovesPerformed);
			_lost = false;
		}

		/// <summary>
		/// The level is lost: it takes a life, and the life really spent (none with unlimited lives)
		/// and the boosters used are logged for the server's sync.
		/// </summary>
		private void LoseLevel()
		{
			_context[TurnSessionContextKeys.LostCondition] = true;
			bool spent = !LivesHelper.HasUnlimitedLives() && LivesHelper.DecreaseOne();
			SyncHelper.SaveOperation(new LevelOperation { id = CurrentLevel.LevelNo, awardStamina = spent ? -1 : 0, consumPropDatas = GetPropDatas() });
			CurrentAnimationQueueManager.QueueAfterLast(AnimationItemFactory.CreateStopBasedAnimation("LevelLost", Lost()));
		}

		private System.Collections.IEnumerator Lost()
		{
			if (LevelLost != null)
			{
				LevelLost();
			}
			yield break;
		}

		/// <summary>
		/// The boosters spent in the level, by prop id (the booster's number).
		/// </summary>
		public Dictionary<int, int> GetPropDatas()
		{
			var props = new Dictionary<int, int>();
			foreach (var used in CurrentLevel.CurrentBoard.UesBootserInGame)
			{
				props[(int)used.Key] = used.Value;
			}
			return props;
		}
	}
}
