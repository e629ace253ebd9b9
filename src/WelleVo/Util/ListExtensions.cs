using System.Collections.Generic;

namespace WelleVo.Util
{
	public static class ListExtensions
	{
		/// <summary>
		/// Puts the list's items in a random order, in place.
		/// </summary>
		public static void ShuffleList<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T item = list[i];
				list[i] = list[j];
				list[j] = item;
			}
		}
	}
}
