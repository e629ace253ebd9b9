// Stand-in for Unity's player loop. Not part of Unity's API: this is the host's side, which the start and
// the tests drive. One RunFrame call is one frame: pending Awake/Start, Update, coroutines, Invoke,
// LateUpdate, frame callbacks (tweens), then end-of-frame work; Time advances by a fixed step, so waits
// take no real time and a run repeats exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameStep = 1f / 30f;

        internal static readonly List<GameObject> Scene = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Timed> timed = new List<Timed>();
        private static readonly List<Action> endOfFrame = new List<Action>();

        /// <summary>The objects at the top of the scene, in the order they were made.</summary>
        public static GameObject[] Roots
        {
            get { return Scene.Where(g => g.transform.parent == null).ToArray(); }
        }

        /// <summary>Called once a frame after LateUpdate; tween stand-ins hook in here.</summary>
        public static event Action OnFrame;

        /// <summary>
        /// Real milliseconds each frame takes at least (0: none), so that work outside the loop (a
        /// server's replies) has time to arrive between frames, as it has between a device's frames.
        /// </summary>
        public static int FrameRealMs;

        /// <summary>Each tells whether a frame callback (a tween engine) still has work.</summary>
        public static readonly List<Func<bool>> FrameWorkPending = new List<Func<bool>>();

        /// <summary>The folder that PlayerPrefs and Application.persistentDataPath use.</summary>
        public static string DataPath
        {
            get { return Application.persistentDataPath; }
            set
            {
                Directory.CreateDirectory(value);
                Application.persistentDataPath = value;
                PlayerPrefs.Reload();
            }
        }

        /// <summary>The game's Resources folder on disk.</summary>
        public static string ResourcesPath { get; set; }

        /// <summary>Destroys every object and clears the loop, time and input: a fresh process.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Scene.ToArray()) go.DestroyTree();
            Scene.Clear();
            behaviours.Clear();
            routines.Clear();
            timed.Clear();
            endOfFrame.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            Input.Clear();
            FrameRealMs = 0;
            Random.InitState(0);
        }

        public static void RunFrame()
        {
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            Time.frameCount++;
            foreach (MonoBehaviour mb in Live()) if (!mb.started) RunStart(mb);
            foreach (MonoBehaviour mb in Live()) Messages.Send(mb, "Update");
            StepRoutines(false);
            foreach (Timed t in timed.Where(t => t.At <= Time.time).ToArray())
            {
                timed.Remove(t);
                t.Action();
            }
            foreach (MonoBehaviour mb in Live()) Messages.Send(mb, "LateUpdate");
            GUILayout.Labels.Clear();
            // OnGUI is sent once a frame here, after the label list is cleared. Unity calls it
            // several times a frame, once for each GUI event such as layout and repaint.
            foreach (MonoBehaviour mb in Live()) Messages.Send(mb, "OnGUI");
            OnFrame?.Invoke();
            StepRoutines(true);
            Action[] work = endOfFrame.ToArray();
            endOfFrame.Clear();
            foreach (Action a in work) a();
            Input.EndFrame();
            if (FrameRealMs > 0) System.Threading.Thread.Sleep(FrameRealMs);
        }

        /// <summary>
        /// Runs frames until no timed work, coroutine or tween has been left for a few frames in a row
        /// (scripts may still act on what just finished), or the limit passes.
        /// </summary>
        public static void RunUntilIdle(float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            for (int idle = 0; idle < 3 && Time.time < end; )
            {
                RunFrame();
                idle = Busy ? 0 : idle + 1;
            }
        }

        /// <summary>Tells every live script the application is quitting, as Unity does at its end.</summary>
        public static void ApplicationQuit()
        {
            foreach (MonoBehaviour mb in Live()) Messages.Send(mb, "OnApplicationQuit");
        }

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end) RunFrame();
        }

        public static bool Busy
        {
            get
            {
                return endOfFrame.Count > 0 || timed.Count > 0 || routines.Any(r => !r.Done)
                    || FrameWorkPending.Any(pending => pending());
            }
        }

        private static MonoBehaviour[] Live()
        {
            return behaviours.Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy).ToArray();
        }

        private static void RunStart(MonoBehaviour mb)
        {
            mb.started = true;
            if (Messages.Send(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
        }

        internal static void Attach(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed) Messages.Send(mb, "OnEnable");
        }

        internal static void Detach(MonoBehaviour mb, bool wasActive)
        {
            if (wasActive && mb.enabled) Messages.Send(mb, "OnDisable");
            if (mb.awoken) Messages.Send(mb, "OnDestroy");
            behaviours.Remove(mb);
            routines.RemoveAll(r => r.Owner == mb);
            timed.RemoveAll(t => t.Owner == mb);
        }

        internal static void Activated(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(false).ToArray())
                if (behaviours.Contains(mb)) Wake(mb);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true).ToArray())
            {
                if (!behaviours.Contains(mb) || !mb.awoken) continue;
                routines.RemoveAll(r => r.Owner == mb);
                if (mb.enabled) Messages.Send(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (enabled) Wake(mb); else Messages.Send(mb, "OnDisable");
        }

        internal static void Schedule(float at, Action action)
        {
            timed.Add(new Timed { At = at, Action = action });
        }

        internal static void EndOfFrame(Action action)
        {
            endOfFrame.Add(action);
        }

        internal static void Invoke(MonoBehaviour mb, string method, float delay)
        {
            // A method the script lacks is skipped without a message, because Messages.Send
            // returns null for it. Unity logs an error when an Invoke names a method it can't
            // call.
            timed.Add(new Timed { Owner = mb, At = Time.time + delay, Action = () => Messages.Send(mb, method) });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { Owner = owner, Body = body, Handle = new Coroutine() };
            r.Handle.routine = r;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                r.Done = true;
                return r.Handle;
            }
            routines.Add(r);
            Step(r);
            return r.Handle;
        }

        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            // Unity's StopCoroutine by name stops only coroutines begun with the string form of
            // StartCoroutine. This stub has no such form. Instead it matches every top-level
            // coroutine of the owner whose iterator type name starts with the method name in angle
            // brackets, and Stop then ends their nested ones.
            foreach (Routine r in routines.Where(r => r.Owner == owner && r.Parent == null
                && r.Body.GetType().Name.StartsWith("<" + methodName + ">")).ToArray())
                Stop(r);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine handle)
        {
            foreach (Routine r in routines.Where(r => r.Owner == owner && r.Parent == null
                && (handle == null || r.Handle == handle)).ToArray())
                Stop(r);
        }

        private static void Stop(Routine r)
        {
            r.Done = true;
            routines.Remove(r);
            foreach (Routine nested in routines.Where(n => n.Parent == r).ToArray()) Stop(nested);
        }

        private static void StepRoutines(bool endOfFrameOnly)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.Done || !routines.Contains(r)) continue;
                if (endOfFrameOnly != r.Waiting is WaitForEndOfFrame) continue;
                if (!Ready(r.Waiting)) continue;
                Step(r);
            }
        }

        private static bool Ready(object waiting)
        {
            switch (waiting)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= w.until;
                case Coroutine c: return c.routine == null || c.routine.Done;
                case Routine nested: return nested.Done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        private static void Step(Routine r)
        {
            while (true)
            {
                r.Waiting = null;
                bool more;
                try
                {
                    more = r.Body.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more)
                {
                    r.Done = true;
                    routines.Remove(r);
                    return;
                }
                object y = r.Body.Current;
                if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction))
                {
                    var nested = new Routine { Owner = r.Owner, Body = inner, Parent = r };
                    routines.Add(nested);
                    Step(nested);
                    // A nested coroutine that ends at once lets its parent go on in the same frame.
                    if (nested.Done) continue;
                    y = nested;
                }
                r.Waiting = y;
                return;
            }
        }

        internal sealed class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public Coroutine Handle;
            public Routine Parent;
            public object Waiting;
            public bool Done;
        }

        private sealed class Timed
        {
            public MonoBehaviour Owner;
            public float At;
            public Action Action;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal Host.Routine routine;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Host.FrameStep;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Unity reports real elapsed time here, independent of frames. This stub returns the
        /// simulated Time.time, so it moves only as frames run, by FrameStep each.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
    }
}
