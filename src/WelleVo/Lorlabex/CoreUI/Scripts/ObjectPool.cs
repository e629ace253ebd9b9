using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// Copies of one template, handed out and taken back for reuse.
	/// </summary>
	public class ObjectPool
	{
		private readonly GameObject _template;
		private readonly Transform _parent;
		private readonly Stack<GameObject> _free = new Stack<GameObject>();

		public ObjectPool(GameObject template, Transform parent)
		{
			_template = template;
			_parent = parent;
		}

		/// <summary>
		/// A free copy, shown, after onGet has prepared it.
		/// </summary>
		public GameObject GetPooledObject(Action<GameObject> onGet = null)
		{
			GameObject item = null;
			while (item == null && _free.Count > 0)
			{
				item = _free.Pop();
			}
			if (item == null)
			{
				item = UnityEngine.Object.Instantiate(_template, _parent);
			}
			if (onGet != null)
			{
				onGet(item);
			}
			item.SetActive(true);
			return item;
		}

		public void Recycle(GameObject item)
		{
			item.SetActive(false);
			_free.Push(item);
		}
	}
}
