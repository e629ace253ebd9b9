using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// A bucket's puzzle box: the trails that carry the cubes it collects into it.
	/// </summary>
	public class PuzzleCubeTrail : MonoBehaviour
	{
		public ParticleSystem colorEffect;
		public RandomStateAnimator CurrentRandomStateAnimator;

		/// <summary>
		/// Flies every collected block view into the box, the cages and ties after them, then
		/// gives them back to the pool.
		/// </summary>
		public IEnumerator PlayTrails(List<BlockUi> blockUis, LevelManager levelManager, bool doubleBucket, CharColor color, List<BlockUi> extras)
		{
			var all = new List<BlockUi>(blockUis);
			all.AddRange(extras);
			var starts = all.ConvertAll(blockUi => blockUi.transform.position);
			const float duration = 0.3f;
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				for (int i = 0; i < all.Count; i++)
				{
					all[i].transform.position = Vector3.Lerp(starts[i], transform.position, t / duration);
				}
				yield return null;
			}
			foreach (BlockUi blockUi in all)
			{
				blockUi.ReturnToPoolNow();
			}
		}
	}
}
