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
		/// Plays the box's colour effect, the trails between the box and the block views it
		/// collects or turns (the cages and ties too), for the trails' time. The views stay on their
		/// cells, where their bursts or new pieces follow in the queue; a burst gives its view back
		/// to the pool.
		/// </summary>
		public IEnumerator PlayTrails(List<BlockUi> blockUis, LevelManager levelManager, bool doubleBucket, CharColor color, List<BlockUi> extras)
		{
			colorEffect.Play();
			yield return new WaitForSeconds(0.3f);
		}
	}
}
