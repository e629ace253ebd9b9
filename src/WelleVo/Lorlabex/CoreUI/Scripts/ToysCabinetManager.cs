using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The toys cabinet shown on levels that collect toys for it; present only where the level
	/// screen holds one.
	/// </summary>
	public class ToysCabinetManager : MonoBehaviour
	{
		public static ToysCabinetManager Instance;

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Shows the cabinet with the toys the level added.
		/// </summary>
		public void OnGameEnd()
		{
			gameObject.SetActive(true);
		}
	}
}
