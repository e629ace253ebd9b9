using UnityEngine;

//! namespace
namespace WelleVo.MatchEngine.Libs.Tasks
{
	/// <summary>
	/// The hidden object that Tasks run their coroutines on: one for each LifeTime, made on first
	/// use. The App one is kept when scenes change; the Scene one goes with its scene, and a new one
	/// is made when a Task next needs it.
	/// </summary>
	internal class TaskRunner : MonoBehaviour
	{
		private static TaskRunner _sceneRunner;
		private static TaskRunner _appRunner;

		/// <summary>
		/// The runner for the life time, made now if there is none or it has been destroyed.
		/// </summary>
		public static TaskRunner For(LifeTime lifeTime)
		{
			if (lifeTime == LifeTime.App)
			{
				if (_appRunner == null)
				{
					_appRunner = Create("TaskRunner (App)");
					DontDestroyOnLoad(_appRunner.gameObject);
				}
				return _appRunner;
			}
			if (_sceneRunner == null)
			{
				_sceneRunner = Create("TaskRunner (Scene)");
			}
			return _sceneRunner;
		}

		private static TaskRunner Create(string name)
		{
			return new GameObject(name).AddComponent<TaskRunner>();
		}
	}
}
