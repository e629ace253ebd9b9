using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The mascot beside the board: it cheers at good moves and hides when the board needs the
	/// room.
	/// </summary>
	public class LorlabexAnimationController : MonoBehaviour
	{
		public Animator MascotAnimator;
		public bool HideRequired;

		public void BeHappy()
		{
			MascotAnimator.SetTrigger("Happy");
		}

		public void ShowIt()
		{
			gameObject.SetActive(true);
		}

		public void HideIt()
		{
			gameObject.SetActive(false);
		}
	}
}
