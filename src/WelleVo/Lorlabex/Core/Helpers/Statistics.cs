using System;
using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core.Helpers
{
	/// <summary>
	/// Random numbers for the game's rules and effects, from Unity's generator.
	/// </summary>
	public static class Statistics
	{
		/// <summary>
		/// A number from 0 to max - 1.
		/// </summary>
		public static int Next(int max)
		{
			return UnityEngine.Random.Range(0, max);
		}

		/// <summary>
		/// A number from 0 to 1.
		/// </summary>
		public static float NextFloat()
		{
			return UnityEngine.Random.value;
		}

		/// <summary>
		/// Shuffles the items of each array in place.
		/// </summary>
		public static void Shuffle(List<Array> arrays)
		{
			foreach (Array array in arrays)
			{
				for (int i = array.Length - 1; i > 0; i--)
				{
					int j = Next(i + 1);
					object item = array.GetValue(i);
					array.SetValue(array.GetValue(j), i);
					array.SetValue(item, j);
				}
			}
		}
	}
}
