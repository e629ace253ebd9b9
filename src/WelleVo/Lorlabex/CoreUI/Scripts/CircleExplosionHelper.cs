/*
 * Sorts cells into integer rings around a centre cell. It uses the straight-line distance from the
 * centre, rounded, so the cells can be handled ring by ring.
 */
using System.Collections.Generic;
using UnityEngine;
using WelleVo.Lorlabex.Core;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	public static class CircleExplosionHelper
	{
		/// <summary>
		/// Groups the cells into rings by their distance from the centre (rounded), nearest first.
		/// </summary>
		public static Dictionary<int, HashSet<BlockSpace>> Calculate(HashSet<BlockSpace> blockSpaces, BlockSpace centre)
		{
			// A SortedDictionary keeps the rings in ascending key order while they are filled.
			var rings = new SortedDictionary<int, HashSet<BlockSpace>>();
			foreach (BlockSpace blockSpace in blockSpaces)
			{
				// For an offset of (1, 1) the distance is the square root of 2, about 1.41, so the
				// ring is 1; for (2, 1) it is about 2.24, so the ring is 2. The centre itself, if
				// present, falls in ring 0.
				int ring = Mathf.RoundToInt(Mathf.Sqrt((blockSpace.X - centre.X) * (blockSpace.X - centre.X) + (blockSpace.Y - centre.Y) * (blockSpace.Y - centre.Y)));
				HashSet<BlockSpace> set;
				if (!rings.TryGetValue(ring, out set))
				{
					set = new HashSet<BlockSpace>();
					rings[ring] = set;
				}
				set.Add(blockSpace);
			}
			// An empty input gives an empty dictionary.
			return new Dictionary<int, HashSet<BlockSpace>>(rings);
		}
	}
}
