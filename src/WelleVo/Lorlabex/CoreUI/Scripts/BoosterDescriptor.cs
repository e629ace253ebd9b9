/*
 * Shows a panel describing one booster. Show maps a BoosterType to a title translation key, a
 * message translation key and a sprite. SetText resolves both keys through TranslationHelper and
 * fills the title, both message texts and the image, and the panel is activated last.
 * ArrangeForOrientation chooses which message text is visible, and Disable hides the panel again.
 */
#region

using FendeNor.Lorlabex.Core.BoosterOperations;

#endregion
using System;
using WelleVo.Lorlabex.Core.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts {
	public class BoosterDescriptor : MonoBehaviour {
		#region Fields

		public LevelManager CurrentLevelManager;
		public Image BoosterImage;
		public Sprite Bucket;
		public Sprite Drill;
		public Sprite Paintbrush;
		public Sprite Rotor;
		public Sprite Swap;
		public Sprite Tnt;
		public Sprite Vacuum;
		public Text Message;
		public Text MessageLandscape;
		public Text Title;

		private static readonly Vector3 _portraitTitlePosition = new Vector3(16.93f, 41.6f, 0);
		private static readonly Vector3 _landscapeTitlePosition = new Vector3(-129.6f, -87.80f, 0);

		private static readonly Vector3 _portraitDescPosition = new Vector3(76.3f, -26.5705f, 0f);
		private static readonly Vector3 _landscapeDescPosition = new Vector3(-129.6f, -213.8f, 0);

		#endregion Fields

		#region Methods

		public void Disable() {
			gameObject.SetActive(false);
		}
		/// <summary>
		/// Both message texts get the same translated string, so changing orientation later needs
		/// no new lookup.
		/// </summary>
		private void SetText(string title, string msg, Sprite image) {
			Title.text = TranslationHelper.Instance.GetTextValue(title);
			Message.text = TranslationHelper.Instance.GetTextValue(msg);
			MessageLandscape.text = TranslationHelper.Instance.GetTextValue(msg);
			BoosterImage.sprite = image;
		}

		/// <summary>
		/// Only visibility changes here: when isPortrait is false, Message is hidden and
		/// MessageLandscape is shown.
		/// </summary>
		public void ArrangeForOrientation(bool isPortrait, Camera uiCam, float designTimeOrthographicSize, float multiplier) {
			Message.gameObject.SetActive(isPortrait);
			MessageLandscape.gameObject.SetActive(!isPortrait);
		}

		public void Show(BoosterType type) {
			switch (type) {
				case BoosterType.Vacuum:
					SetText("str299", "str330", Vacuum);
					break;
				case BoosterType.Rotor:
					SetText("Rotor", "str342", Rotor);
					break;
				case BoosterType.Bucket:
					SetText("PuzzleCube", "str334", Bucket);
					break;
				case BoosterType.Drill:
					SetText("Drill", "str332", Drill);
					break;
				case BoosterType.Tnt:
					SetText("str311", "str312", Tnt);
					break;
				case BoosterType.Paintbrush:
					SetText("Paintbrush", "str336", Paintbrush);
					break;
				case BoosterType.Swap:
					SetText("str308", "str309", Swap);
					break;
				// This step reuses the Paintbrush title and sprite with a different message key.
				case BoosterType.PaintbrushStep2:
					SetText("Paintbrush", "str307", Paintbrush);
					break;
				default:
					// An unmapped type throws before activation, so the panel keeps its previous
					// visibility.
					throw new ArgumentOutOfRangeException();
			}
			// The panel is activated only after the text and sprite are set, so it appears with
			// the new content already in place.
			gameObject.SetActive(true);
		}
		#endregion Methods
	}
}
