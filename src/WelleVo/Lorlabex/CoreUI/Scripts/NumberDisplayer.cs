/*
 * Writes a string into a UI Text, keeps the colour last given, and scales the text's transform
 * evenly.
 */
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// Shows a number in the game's coloured digits.
	/// </summary>
	public class NumberDisplayer : MonoBehaviour
	{
		public Text NumberText;
		public CharColor Color = CharColor.defaultColor;

		public string Text
		{
			get { return NumberText.text; }
		}

		public void UpdateText(string text)
		{
			// Reuses the last stored colour and resets the scale to 1, because the other overload
			// defaults scale to 1f.
			UpdateText(text, Color);
		}

		public void UpdateText(string text, CharColor color, float scale = 1f)
		{
			NumberText.text = text;
			Color = color;
			// Uniform scale: 1.5 gives (1.5, 1.5, 1.5).
			NumberText.transform.localScale = Vector3.one * scale;
		}
	}
}
