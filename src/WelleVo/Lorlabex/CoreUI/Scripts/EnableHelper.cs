/*
 * Sets a UI button's interactable flag; a null button throws.
 */
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	public static class EnableHelper
	{
		public static void SetButtonInteractable(Button button, bool interactable)
		{
			button.interactable = interactable;
		}
	}
}
