using System;
using System.Collections;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue
{
	/// <summary>
	/// One step of the level screen's animation queue. Play runs it: it raises
	/// OnAnimationStarted, runs the coroutine, then holds for the blocking time; whoever ran it
	/// raises OnAnimationEnded. The queue moves on at once past an item that neither stops it nor
	/// blocks, and waits for the others (see AnimationQueueManager).
	/// </summary>
	public class AnimationItem
	{
		public enum AnimationItemPriority
		{
			None,
			Wait,
			WaitAll,
			WaitTeleportFallDown
		}

		public string Name;
		public IEnumerator DelayedCoroutine { get; set; }
		public AnimationItemType AnimationItemType { get; set; }
		public AnimationItemPriority Priority { get; set; }

		/// <summary>
		/// The queue waits for the item to end before the next one starts.
		/// </summary>
		public bool StopsQueue;

		/// <summary>
		/// Seconds the item lasts after its coroutine.
		/// </summary>
		public float BlockingDuration;

		/// <summary>
		/// The queue holds here until every sub-queue has run out.
		/// </summary>
		public bool WaitsForSubQueues;

		/// <summary>
		/// Seconds from its start that the item lasts at least, however soon its coroutine ends.
		/// </summary>
		public float WaitDuration;

		public Action OnAnimationStarted;
		public Action OnAnimationEnded;

		public virtual IEnumerator Play()
		{
			float startedAt = Time.time;
			if (OnAnimationStarted != null)
			{
				OnAnimationStarted();
			}
			if (DelayedCoroutine != null)
			{
				yield return DelayedCoroutine;
			}
			if (Time.time - startedAt < WaitDuration)
			{
				yield return new WaitForSeconds(WaitDuration - (Time.time - startedAt));
			}
			if (BlockingDuration > 0f)
			{
				yield return new WaitForSeconds(BlockingDuration);
			}
		}

		public void TriggerAnimationEndedEvents()
		{
			if (OnAnimationEnded != null)
			{
				OnAnimationEnded();
			}
		}
	}
}
