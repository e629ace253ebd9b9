using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The praise shown after a good move: "Good", "Great", "Fantastic" by how good it was.
	/// </summary>
	public class FeedbackAnimation : MonoBehaviour
	{
		public Text FeedbackText;

		private static readonly string[] _texts = { null, "Good!", "Great!", "Excellent!", "Amazing!", "Fantastic!" };

		/// <summary>
		/// Shows the praise of the given rank (1 to 5); false for a rank it has no praise for.
		/// </summary>
		public bool Play(int feedbackNo)
		{
			if (feedbackNo < 1 || feedbackNo >= _texts.Length)
			{
				return false;
			}
			FeedbackText.text = _texts[feedbackNo];
			gameObject.SetActive(true);
			return true;
		}
	}
}
