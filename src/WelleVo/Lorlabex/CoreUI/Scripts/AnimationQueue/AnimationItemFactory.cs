using System.Collections;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue
{
	/// <summary>
	/// Makes the queue's kinds of item: stop-based items hold the queue until their coroutine
	/// ends, blocking items hold it for a time, wait-all items start only when nothing else is
	/// playing, and a dynamic blocker holds it until the sub-queues have run out.
	/// </summary>
	public static class AnimationItemFactory
	{
		public static AnimationItem CreateEmptyAnimation()
		{
			return new AnimationItem();
		}

		public static AnimationItem CreateStopBasedAnimation(string name, IEnumerator coroutine = null)
		{
			return new AnimationItem { Name = name, DelayedCoroutine = coroutine, StopsQueue = true };
		}

		public static AnimationItem CreateStopBasedAnimationWithType(string name, IEnumerator coroutine, AnimationItemType type)
		{
			AnimationItem item = CreateStopBasedAnimation(name, coroutine);
			item.AnimationItemType = type;
			return item;
		}

		public static AnimationItem CreateWaitAllAnimation(string name, IEnumerator coroutine)
		{
			AnimationItem item = CreateStopBasedAnimation(name, coroutine);
			item.Priority = AnimationItem.AnimationItemPriority.WaitAll;
			return item;
		}

		public static AnimationItem CreateBlockingAnimation(float duration, AnimationItemType type = AnimationItemType.None)
		{
			return new AnimationItem { BlockingDuration = duration, StopsQueue = true, AnimationItemType = type };
		}

		public static AnimationItem CreateBlockingAnimationWithName(string name, float duration)
		{
			AnimationItem item = CreateBlockingAnimation(duration);
			item.Name = name;
			return item;
		}

		public static AnimationItem CreateDynamicBlockingAnimation(string name)
		{
			return new AnimationItem { Name = name, StopsQueue = true, WaitsForSubQueues = true, AnimationItemType = AnimationItemType.DynamicBlocking };
		}

		/// <summary>
		/// Gives the touch back to the player once everything before it has played.
		/// </summary>
		public static AnimationItem CreateTouchEnableAnimation(LevelManager levelManager)
		{
			AnimationItem item = CreateWaitAllAnimation("TouchEnabler", null);
			item.AnimationItemType = AnimationItemType.TouchEnabler;
			item.OnAnimationStarted += () => levelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = true;
			return item;
		}
	}
}
