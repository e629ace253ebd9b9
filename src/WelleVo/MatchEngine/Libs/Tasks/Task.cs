using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//! namespace
namespace WelleVo.MatchEngine.Libs.Tasks
{
	/// <summary>
	/// A coroutine that needs no MonoBehaviour of its own. It runs on a hidden runner object kept
	/// for its LifeTime, can be stopped from outside, tells whether it is still running, and raises
	/// Finished when it ends.
	///
	/// Coroutines the work yields (yield return SomeEnumerator()) are run by the Task itself, one
	/// inside the other, so Stop ends them as well. Every other yield (null, WaitForSeconds, a
	/// Coroutine, ...) waits as it would in StartCoroutine.
	/// </summary>
	public class Task
	{
		/// <summary>
		/// Called once when a Task ends. manual is true when Stop ended it, false when its work ran
		/// to the end (or threw, which is logged).
		/// </summary>
		public delegate void FinishedHandler(bool manual, Task task);

		/// <summary>
		/// Raised once when the Task ends, by Stop or by its work running out. When the work ends in
		/// the very step that starts it, without ever waiting, Finished comes one frame later, so
		/// handlers added just after new Task(...) still hear it.
		/// </summary>
		public event FinishedHandler Finished;

		private readonly IEnumerator _coroutine;
		private readonly LifeTime _lifeTime;
		private TaskRunner _runner;
		private Coroutine _handle;
		private bool _running;

		/// <summary>
		/// A Task for the coroutine. With autoStart it starts at once, running its first step before
		/// the constructor returns, as StartCoroutine would; otherwise it waits for Start. A Scene
		/// Task ends, without Finished, when its scene's objects are destroyed; an App Task lives on.
		/// </summary>
		public Task(IEnumerator coroutine, bool autoStart = true, LifeTime lifeTime = LifeTime.Scene)
		{
			_coroutine = coroutine;
			_lifeTime = lifeTime;
			if (autoStart)
			{
				Start();
			}
		}

		/// <summary>
		/// True from Start until the Task ends, whether by Stop, by its work running out or by its
		/// runner object being destroyed.
		/// </summary>
		public bool Running
		{
			get { return _running && _runner != null; }
		}

		/// <summary>
		/// Starts the work on the runner for the Task's LifeTime. Does nothing while it is running.
		/// </summary>
		public void Start()
		{
			if (Running)
			{
				return;
			}
			_running = true;
			_handle = null;
			_runner = TaskRunner.For(_lifeTime);
			_handle = _runner.StartCoroutine(Run());
		}

		/// <summary>
		/// Ends the work where it is, coroutines it is inside included, and raises Finished with
		/// manual set to true before returning. Does nothing when the Task is not running.
		/// </summary>
		public void Stop()
		{
			bool wasRunning = Running;
			_running = false;
			if (!wasRunning)
			{
				return;
			}
			// The handle is still null when the work stops itself in the step that starts it; the
			// loop below sees the Task is no longer running and ends on its own.
			if (_handle != null)
			{
				_runner.StopCoroutine(_handle);
			}
			RaiseFinished(true);
		}

		private IEnumerator Run()
		{
			var stack = new Stack<IEnumerator>();
			stack.Push(_coroutine);
			bool waited = false;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				bool failed = false;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					failed = true;
				}
				if (!_running)
				{
					// Stop was called from inside the work and has already raised Finished.
					yield break;
				}
				if (failed)
				{
					break;
				}
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					stack.Push(nested);
					continue;
				}
				waited = true;
				yield return current;
			}
			if (!waited)
			{
				yield return null;
			}
			_running = false;
			RaiseFinished(false);
		}

		private void RaiseFinished(bool manual)
		{
			FinishedHandler handler = Finished;
			if (handler != null)
			{
				handler(manual, this);
			}
		}
	}
}
