using System.Collections.Generic;
using UnityEngine;

namespace FendeNor.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The collect event's dialog. While an event runs, activity holds it: the kinds of block to
	/// collect (collectType, a BlockType number) and how many of each were collected.
	/// </summary>
	public class ActivitiesDialogScript : MonoBehaviour
	{
		public static RunningActivity activity;

		/// <summary>
		/// Shows the event's progress again after a count changed; with no dialog open there is
		/// nothing to redraw.
		/// </summary>
		public static void SetActivities(object data, int index, bool show)
		{
		}

		public class RunningActivity
		{
			public ActivityDetail activity = new ActivityDetail();
		}

		public class ActivityDetail
		{
			public List<CollectEntry> activityCollectList = new List<CollectEntry>();
		}

		public class CollectEntry
		{
			public object collectType;
			public int collectNumberIndex;
		}
	}
}
