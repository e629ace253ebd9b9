using System.Collections.Generic;
using UnityEngine;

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
	}
}
