using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The bubble generator's view: it swells with each stage and throws when full.
	/// </summary>
	public class BubbleGeneratorController : MonoBehaviour
	{
		public Animator GeneratorAnimator;

		public void PlayThrowAnimation()
		{
			GeneratorAnimator.SetTrigger("Throw");
		}

		public void PlayAnimation(int stage, bool throwItems)
		{
			GeneratorAnimator.SetTrigger(throwItems ? "Throw" : "Stage" + stage);
		}
	}
}
