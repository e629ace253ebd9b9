// Stand-in for UnityEngine.SceneManagement. There are no scene files: loading a scene destroys the
// objects not kept with DontDestroyOnLoad and makes the named scene the active one; whoever plays
// the host's part builds the scene's objects on sceneLoaded.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }

        public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }

        public static bool operator !=(Scene a, Scene b) { return !(a == b); }

        public override bool Equals(object o) { return o is Scene s && this == s; }

        public override int GetHashCode() { return name == null ? 0 : name.GetHashCode(); }
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { name = "" };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        public static Scene GetSceneByName(string name) { return new Scene { name = name }; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            foreach (GameObject go in Host.Roots.Where(g => !g.keepOnLoad)) Object.DestroyImmediate(go);
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active, mode);
        }

        /// <summary>Loads at the end of the frame, as Unity finishes an async load on a later frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Host.EndOfFrame(() => { LoadScene(sceneName, mode); op.done = true; });
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : CustomYieldInstruction
    {
        internal bool done;

        public override bool keepWaiting { get { return !done; } }
    }
}
