using System;
using System.Collections.Generic;
using UnityEngine;

namespace net.pomelo
{
    /// <summary>
    /// Runs work handed over from other threads (the Pomelo client's replies and pushes) on the main
    /// thread, in its next Update. The first scene holds one.
    /// </summary>
    public class Loom : MonoBehaviour
    {
        private static readonly List<Action> _queued = new List<Action>();

        public static void QueueOnMainThread(Action action)
        {
            lock (_queued)
            {
                _queued.Add(action);
            }
        }

        void Awake()
        {
            lock (_queued)
            {
                _queued.Clear();
            }
            DontDestroyOnLoad(gameObject);
        }

        void Update()
        {
            Action[] actions;
            lock (_queued)
            {
                actions = _queued.ToArray();
                _queued.Clear();
            }
            foreach (var action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}
