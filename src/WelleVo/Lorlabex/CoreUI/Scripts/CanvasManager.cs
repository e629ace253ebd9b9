using System.Collections;
using FendeNor.Lorlabex.Core.BoosterOperations;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The level screen's interface: the score, the moves left, the goals panel, the bottom panel
	/// with the boosters, the mascot and the end-game fanfare.
	/// </summary>
	public class CanvasManager : MonoBehaviour
	{
		public Text ScoreText;
		public Text MovesText;
		public GameObject GoalPanel;
		public GameObject MovesGO;
		public GameObject BottomPanel;
		public GameObject FanfareSpine;
		public LorlabexAnimationController CurrentLorlabexAnimationController;
		public Canvas TopPanelCanvas;

		public static CanvasManager Instance;

		/// <summary>
		/// Raised when a booster's use mode is entered from the bar.
		/// </summary>
		public event System.Action<BoosterType> UseBoosterEvents;

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Whether the bar's button of the booster can be tapped.
		/// </summary>
		public bool IsBoosterButtonEnabled(BoosterType boosterType)
		{
			return !BoosterManagerUi.IsBoosterLocked(boosterType);
		}

		public void OnUseBoosterEvents(BoosterType boosterType)
		{
			if (UseBoosterEvents != null)
			{
				UseBoosterEvents(boosterType);
			}
		}

		private int _shownScore;

		public void ShowMoves(int movesLeft)
		{
			MovesText.text = movesLeft.ToString();
		}

		public void ShowBottomPanel(bool animate)
		{
			BottomPanel.SetActive(true);
		}

		public void HideBottomPanel(bool animate, bool hideMoves, bool hideGoals)
		{
			BottomPanel.SetActive(false);
		}

		private int _raising;

		/// <summary>
		/// Counts the shown score up by the amount, over a short time, when it plays. Until then the
		/// amount is left out of the score shown at once.
		/// </summary>
		public IEnumerator RaiseScoreEnumerator(int increase, BlockSpaceUi from, CharColor color)
		{
			_raising += increase;
			return RaiseScore(increase);
		}

		/// <summary>
		/// Counts up no further than the board's score, which a raise asked for after the score
		/// was shown already holds.
		/// </summary>
		private IEnumerator RaiseScore(int increase)
		{
			_raising -= increase;
			increase = Mathf.Min(increase, LevelManager.Instance.CurrentLevel.CurrentBoard.Score - _raising - _shownScore);
			for (int step = 1; step <= 5; step++)
			{
				ScoreText.text = (_shownScore + increase * step / 5).ToString();
				yield return null;
			}
			_shownScore += increase;
			ScoreText.text = _shownScore.ToString();
		}

		/// <summary>
		/// Shows the score at once, less what is still to be counted up.
		/// </summary>
		public void ShowScore(int score)
		{
			_shownScore = score - _raising;
			ScoreText.text = _shownScore.ToString();
		}
	}
}
