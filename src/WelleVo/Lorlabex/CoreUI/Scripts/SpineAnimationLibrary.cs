using Spine.Unity;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// Starts and stops the skeleton animation on an object.
	/// </summary>
	public static class SpineAnimationLibrary
	{
		public static void EnableSpineAnimation(string animationName, GameObject target, bool loop = false)
		{
			target.SetActive(true);
			SkeletonAnimation skeleton = target.GetComponent<SkeletonAnimation>();
			skeleton.enabled = true;
			skeleton.state.SetAnimation(0, animationName, loop);
		}

		public static void DisableSpine(GameObject target)
		{
			target.GetComponent<SkeletonAnimation>().enabled = false;
			target.SetActive(false);
		}

		/// <summary>
		/// Readies a pooled skeleton to be shown again: its animation is off until enabled.
		/// </summary>
		public static void DisableSpineForSoftEnable(GameObject target)
		{
			target.GetComponent<SkeletonAnimation>().enabled = false;
		}
	}
}
