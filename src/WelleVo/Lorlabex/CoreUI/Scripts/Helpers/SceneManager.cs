using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Helpers
{
	/// <summary>
	/// Changes scenes by name. A scene is the root object its script makes: loading one destroys
	/// the current scene's objects (those kept on load stay) at the end of the frame and makes the
	/// next scene's root object. The loaders log in, as the login scene does.
	/// </summary>
	public static class SceneManager
	{
		static SceneManager()
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
		}

		public static void LoadLevel(SceneName sceneName)
		{
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName.ToString(), LoadSceneMode.Single);
		}

		private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			SceneName sceneName;
			if (!Enum.TryParse(scene.name, out sceneName))
			{
				return;
			}
			switch (sceneName)
			{
				case SceneName.Login:
				case SceneName.Loader:
				case SceneName.OnlineLoader:
					new GameObject("Login").AddComponent<LoginSceneScript>();
					break;
				case SceneName.Map:
					new GameObject("Map").AddComponent<MapManager>();
					break;
				case SceneName.GamePlay:
					new GameObject("LevelManager").AddComponent<LevelManager>();
					break;
			}
		}
	}
}
