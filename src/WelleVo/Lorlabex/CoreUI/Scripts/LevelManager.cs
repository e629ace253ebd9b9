using System;
using System.Collections.Generic;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
using WelleVo.Lorlabex.Core.GameHandlers.Matchers;
using WelleVo.Lorlabex.Core.GameHandlers.Moves;
using WelleVo.Lorlabex.Core.TiledFactory;
using WelleVo.MatchEngine.Lorlabex.GameHandlers;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The level screen: it loads the level being played and runs its turns. Every frame the
	/// game handlers run in order over the turn's context: combos first, then the taps on special
	/// pieces and the boosters, the tap on cubes, ice, gravity and refill, the win and the
	/// end-game play, and last the hints, which wait for the board to change. A tap or a booster
	/// starts a new turn. Out of moves without the goals, the level is lost.
	/// </summary>
	public class LevelManager : MonoBehaviour
	{
		public static LevelManager Instance;

		public Level CurrentLevel;

		/// <summary>
		/// Raised once when the moves run out before the goals are met.
		/// </summary>
		public event Action LevelLost;

		private readonly List<GameHandler> _handlers = new List<GameHandler>();
		private TurnSessionContext _context;
		private bool _lost;

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		public TurnSessionContext CurrentContext
		{
			get { return _context; }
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
			_handlers.Add(new ComboHandler());
			_handlers.Add(new RotorHandler());
			_handlers.Add(new TntBlockHandler());
			_handlers.Add(new BucketBlockHandler());
			_handlers.Add(new VacuumHandler());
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
			_context[TurnSessionContextKeys.LatestUserTouchTimestamp] = Time.time;
			CurrentLevel.ResetTurnDataForBlockGroups();
			_context[key] = value;
			return true;
		}

		private void Update()
		{
			if (CurrentLevel != null)
			{
				RunHandlers();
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
			_context[TurnSessionContextKeys.UserMakedAMove] = false;
			_context[TurnSessionContextKeys.FakeUserMove] = false;
			_context[TurnSessionContextKeys.BoardEdited] = false;
			CheckLost(board);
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
			_context[TurnSessionContextKeys.LostCondition] = true;
			if (LevelLost != null)
			{
				LevelLost();
			}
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
