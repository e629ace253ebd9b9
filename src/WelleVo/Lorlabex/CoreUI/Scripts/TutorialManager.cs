using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The level's tutorial steps: the pieces a step lifts above its mask, and the mask template.
	/// </summary>
	public class TutorialManager : MonoBehaviour
	{
		public GameObject DepthMaskPrefab;
		public GameObject ButtonsBlocker;
		public readonly List<BlockUi> HighlightedBlockUIs = new List<BlockUi>();
		public readonly List<BlockSpaceUi> HighlightedBlockSpaceUIs = new List<BlockSpaceUi>();

		/// <summary>
		/// Keeps the interface's buttons from taking taps while the end-game plays.
		/// </summary>
		public void DisableButtons()
		{
			ButtonsBlocker.SetActive(true);
		}

		public void EnableButtons()
		{
			ButtonsBlocker.SetActive(false);
		}

		/// <summary>
		/// Whether a tutorial step is waiting for the player; none is in this build.
		/// </summary>
		public bool IsTutorialActive()
		{
			return false;
		}

		/// <summary>
		/// Lifts the booster's button above the rest while its booster is in use.
		/// </summary>
		public void HighlightBoosterButton(BoosterType boosterType, Button button, bool isSkill)
		{
			_highlightedBooster = boosterType;
			_highlightedIsSkill = isSkill;
			LevelManager.Instance.CurrentBoosterManagerUi.HighlightBoosterButton(boosterType, true, isSkill);
		}

		/// <summary>
		/// Ends the step that is waiting for the player.
		/// </summary>
		public void TutorialEndEvents()
		{
		}

		/// <summary>
		/// A booster's use has ended: its description closes, its button goes back to the bar and
		/// the step ends.
		/// </summary>
		public void TriggerTutorialEndEvents()
		{
			LevelManager.Instance.CurrentBoosterManagerUi.CurrentBoosterDescriptor.Disable();
			if (_highlightedBooster != null)
			{
				LevelManager.Instance.CurrentBoosterManagerUi.HighlightBoosterButton(_highlightedBooster.Value, false, _highlightedIsSkill);
				_highlightedBooster = null;
			}
			TutorialEndEvents();
		}

		private BoosterType? _highlightedBooster;
		private bool _highlightedIsSkill;
	}
}
