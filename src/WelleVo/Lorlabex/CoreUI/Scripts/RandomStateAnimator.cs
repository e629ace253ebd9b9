using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// Plays one of a view's idle states, or a chosen one.
	/// </summary>
	public class RandomStateAnimator : MonoBehaviour
	{
		public Animator StateAnimator;

		public void ForceAnimation(int state)
		{
			StateAnimator.SetTrigger("State" + state);
		}
	}
}
