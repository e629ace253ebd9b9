using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// Plays a block view's own animations.
	/// </summary>
	public class BlockAnimationController : MonoBehaviour
	{
		/// <summary>
		/// The wiggle that shows the player a move.
		/// </summary>
		public void StartHintAnimation()
		{
			GetComponent<Animator>().SetTrigger("Hint");
		}
	}
}
