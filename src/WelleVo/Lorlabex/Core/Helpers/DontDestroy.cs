using System.Collections.Generic;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.Helpers
{
	/// <summary>
	/// Keeps the objects that live across scenes, so that logging off can destroy them all.
	/// </summary>
	public class DontDestroy
	{
		public static readonly DontDestroy Instance = new DontDestroy();

		private readonly List<GameObject> _objects = new List<GameObject>();

		public static void AddDontDestroyOnLoad(GameObject gameObject)
		{
			Object.DontDestroyOnLoad(gameObject);
			Instance._objects.Add(gameObject);
		}

		public void DestroyAll()
		{
			foreach (GameObject gameObject in _objects)
			{
				Object.Destroy(gameObject);
			}
			_objects.Clear();
		}
	}
}
