using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The beach ball generator's view.
	/// </summary>
	public class BeachBallGeneratorController : MonoBehaviour
	{
		public SpriteRenderer Body;
		public SpriteRenderer Front;

		/// <summary>
		/// Draws the generator's body and front at the given orders.
		/// </summary>
		public void UpdateSorting(int bodyOrder, int frontOrder)
		{
			Body.sortingOrder = bodyOrder;
			Front.sortingOrder = frontOrder;
		}
	}
}
