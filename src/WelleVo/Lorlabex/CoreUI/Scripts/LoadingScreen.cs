using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The screen shown while a scene loads, and the settings the next level screen reads: whether
	/// a level is being entered from the map, whether blocks are drawn top row first, and whether
	/// the board has the 3D background.
	/// </summary>
	public class LoadingScreen : MonoBehaviour
	{
		private static LoadingScreen _instance;

		public bool EnterLevel;
		public bool ShowUpToDown;
		public bool Show3DBg;

		public static LoadingScreen Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
					DontDestroyOnLoad(_instance.gameObject);
					_instance.gameObject.SetActive(false);
				}
				return _instance;
			}
		}
	}
}
