using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The bubble generator's view: it swells with each stage and throws when full.
	/// </summary>
	public class BubbleGeneratorController : MonoBehaviour
	{
		public Animator GeneratorAnimator;
		public SpriteRenderer Body;
		public SpriteRenderer Front;

		public void PlayThrowAnimation()
		{
			GeneratorAnimator.SetTrigger("Throw");
		}

		/// <summary>
		/// Draws the generator's body and front at the given orders.
		/// </summary>
		public void UpdateSorting(int bodyOrder, int frontOrder)
		{
			Body.sortingOrder = bodyOrder;
			Front.sortingOrder = frontOrder;
		}

		public void PlayAnimation(int stage, bool throwItems)
		{
			GeneratorAnimator.SetTrigger(throwItems ? "Throw" : "Stage" + stage);
		}
	}
}
