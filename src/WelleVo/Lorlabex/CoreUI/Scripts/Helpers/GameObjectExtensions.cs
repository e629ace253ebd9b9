using System.Collections.Generic;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Helpers
{
	/// <summary>
	/// Child lookup and pooling for game objects. Spawn reuses an instance of the prefab that was
	/// recycled before, or makes a new one; Recycle hides an instance for reuse, or destroys an
	/// object that was not spawned.
	/// </summary>
	public static class GameObjectExtensions
	{
		private static readonly Dictionary<GameObject, Stack<GameObject>> _pooled = new Dictionary<GameObject, Stack<GameObject>>();
		private static readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

		public static Transform GetChild(this GameObject gameObject, string name)
		{
			return gameObject.transform.Find(name);
		}

		public static GameObject Spawn(this GameObject prefab, Transform parent)
		{
			GameObject instance = Take(prefab);
			instance.transform.SetParent(parent, false);
			instance.transform.localPosition = Vector3.zero;
			instance.SetActive(true);
			return instance;
		}

		public static GameObject Spawn(this GameObject prefab, Vector3 position)
		{
			GameObject instance = Take(prefab);
			instance.transform.position = position;
			instance.SetActive(true);
			return instance;
		}

		public static void Recycle(this GameObject instance)
		{
			GameObject prefab;
			if (!_prefabOf.TryGetValue(instance, out prefab))
			{
				Object.Destroy(instance);
				return;
			}
			instance.SetActive(false);
			instance.transform.SetParent(null, false);
			_pooled[prefab].Push(instance);
		}

		public static void Recycle<T>(this T component) where T : Component
		{
			component.gameObject.Recycle();
		}

		private static GameObject Take(GameObject prefab)
		{
			Stack<GameObject> pool;
			if (!_pooled.TryGetValue(prefab, out pool))
			{
				pool = new Stack<GameObject>();
				_pooled[prefab] = pool;
			}
			while (pool.Count > 0)
			{
				GameObject reused = pool.Pop();
				if (reused != null)
				{
					return reused;
				}
			}
			GameObject instance = Object.Instantiate(prefab);
			_prefabOf[instance] = prefab;
			return instance;
		}
	}
}
