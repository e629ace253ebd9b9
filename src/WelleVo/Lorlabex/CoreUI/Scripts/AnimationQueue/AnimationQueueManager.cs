using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue
{
	/// <summary>
	/// Plays the level screen's animations in queue order. Items start one after another in the
	/// same frame until one that stops the queue (it waits for that one to end); a wait-all item
	/// first waits for everything playing to end; a dynamic blocker waits for the sub-queues. A
	/// sub-queue, started with StartConsumingNewQueue, plays alongside the main queue by the same
	/// rules.
	/// </summary>
	public class AnimationQueueManager : MonoBehaviour
	{
		private class Lane
		{
			public Queue<AnimationItem> Items;
			public AnimationItem Holding;
			public int Playing;
		}

		private readonly Lane _main = new Lane { Items = new Queue<AnimationItem>() };
		private readonly List<Lane> _subQueues = new List<Lane>();
		private readonly List<AnimationItem> _playing = new List<AnimationItem>();

		/// <summary>
		/// True while anything is queued or playing.
		/// </summary>
		public bool IsBusy
		{
			get { return _main.Items.Count > 0 || _main.Holding != null || _subQueues.Count > 0 || _playing.Count > 0; }
		}

		public void Queue(AnimationItem item)
		{
			_main.Items.Enqueue(item);
			Consume();
		}

		/// <summary>
		/// Queues the item to start after everything queued or playing now has ended.
		/// </summary>
		public void QueueAfterLast(AnimationItem item)
		{
			item.Priority = AnimationItem.AnimationItemPriority.WaitAll;
			Queue(item);
		}

		public void StartConsumingNewQueue(Queue<AnimationItem> items)
		{
			if (items == null || items.Count == 0)
			{
				return;
			}
			_subQueues.Add(new Lane { Items = items });
			Consume();
		}

		private void Update()
		{
			Consume();
		}

		private bool _consuming;
		private bool _consumeAgain;

		/// <summary>
		/// Starts what may start now. An item that ends at once asks for another round, which the
		/// round under way takes on instead of starting a nested one.
		/// </summary>
		private void Consume()
		{
			if (_consuming)
			{
				_consumeAgain = true;
				return;
			}
			_consuming = true;
			try
			{
				do
				{
					_consumeAgain = false;
					ConsumeLanes();
				}
				while (_consumeAgain);
			}
			finally
			{
				_consuming = false;
			}
		}

		private void ConsumeLanes()
		{
			Consume(_main);
			foreach (Lane lane in _subQueues.ToArray())
			{
				Consume(lane);
				if (lane.Items.Count == 0 && lane.Holding == null && lane.Playing == 0)
				{
					_subQueues.Remove(lane);
				}
			}
		}

		private void Consume(Lane lane)
		{
			while (lane.Holding == null && lane.Items.Count > 0)
			{
				AnimationItem item = lane.Items.Peek();
				if (item.Priority == AnimationItem.AnimationItemPriority.WaitAll && _playing.Count > 0)
				{
					return;
				}
				if (item.WaitsForSubQueues && lane == _main && _subQueues.Count > 0)
				{
					return;
				}
				lane.Items.Dequeue();
				if (item.StopsQueue || item.Priority == AnimationItem.AnimationItemPriority.Wait || item.Priority == AnimationItem.AnimationItemPriority.WaitAll)
				{
					lane.Holding = item;
				}
				_playing.Add(item);
				lane.Playing++;
				StartCoroutine(Run(item, lane));
			}
		}

		private IEnumerator Run(AnimationItem item, Lane lane)
		{
			yield return item.Play();
			_playing.Remove(item);
			lane.Playing--;
			if (lane.Holding == item)
			{
				lane.Holding = null;
			}
			item.TriggerAnimationEndedEvents();
			Consume();
		}
	}
}
