/*
 * Shows or hides an in-level menu object and reports whether that object is active.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The in-level settings menu.
	/// </summary>
	public class SettingsManager : MonoBehaviour
	{
		public GameObject Menu;

		public bool IsSettingsActive()
		{
			return Menu.activeSelf;
		}

		public void ToggleMenu(bool show, bool animate, bool force)
		{
			// SetActive runs only when the state would change, unless force is true.
			if (force || Menu.activeSelf != show)
			{
				Menu.SetActive(show);
			}
		}
	}
}
