// Stand-in for Unity's engine services: Debug (to standard error), Application, PlayerPrefs (a file in
// the data folder), Resources (text from the game's Resources folder on disk, blank placeholders for
// missing prefabs and art), TextAsset, WWW (real HTTP) and Input (a touch that the host puts for a frame).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool Quiet;

        private static void Write(string level, object message)
        {
            if (!Quiet) Console.Error.WriteLine("[" + level + "] " + message);
        }

        public static void Log(object message) { Write("log", message); }
        public static void LogFormat(string format, params object[] args) { Write("log", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("warning", message); }
        public static void LogError(object message) { Write("error", message); }
        public static void LogException(Exception e) { Write("exception", e); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "game-data");

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        private static readonly HashSet<UserAuthorization> granted = new HashSet<UserAuthorization>();

        /// <summary>The player allows what is asked for, at once.</summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            granted.Add(mode);
            return new AsyncOperation { done = true };
        }

        public static bool HasUserAuthorization(UserAuthorization mode) { return granted.Contains(mode); }
    }

    public enum UserAuthorization { WebCam = 1 }

    /// <summary>A portrait phone screen of fixed size; the camera maps screen to world one to one.</summary>
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class SystemInfo
    {
        /// <summary>An id made once for the data folder and kept in it, so each data folder is one device.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file);
            }
        }

        public static string deviceModel { get { return "Stand-in device"; } }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    /// <summary>Keys and values saved as JSON in the data folder on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        private static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key) { values.Remove(key); Save(); }

        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public static class Resources
    {
        /// <summary>A file under the Resources folder, found by its path without extension.</summary>
        private static string FindFile(string path)
        {
            if (Host.ResourcesPath == null) return null;
            string full = Path.Combine(Host.ResourcesPath, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = File.ReadAllBytes(file) };
            if (type == typeof(TextAsset)) return null;
            string name = Path.GetFileName(path);
            if (type == typeof(GameObject) || type == typeof(Object)) return Placeholders.Create(name);
            if (typeof(Component).IsAssignableFrom(type)) return Placeholders.Create(name).GetComponent(type);
            if (type.GetConstructor(Type.EmptyTypes) != null)
            {
                var art = (Object)Activator.CreateInstance(type);
                art.name = name;
                return art;
            }
            return null;
        }

        /// <summary>
        /// Everything in the folder and its subfolders. An image (.png, .jpg) is a sprite named after
        /// its file, cut from a texture named after its folder: a folder of images stands for one
        /// sliced atlas. Any other file is a TextAsset.
        /// </summary>
        public static Object[] LoadAll(string path)
        {
            if (Host.ResourcesPath == null) return new Object[0];
            string dir = Path.Combine(Host.ResourcesPath, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta"))
                .Select(f => LoadFile(f)).ToArray();
        }

        private static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (extension == ".png" || extension == ".jpg")
            {
                var atlas = new Texture2D(1, 1) { name = Path.GetFileName(Path.GetDirectoryName(file)) };
                Sprite sprite = Sprite.Create(atlas, new Rect(0, 0, 1, 1), Vector2.zero);
                sprite.name = name;
                return sprite;
            }
            return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
        }

        public static void UnloadUnusedAssets() { }
    }

    /// <summary>A web request done for real, to completion, when it is made; game code then finds it done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>The reply as an image: its bytes kept, no pixels decoded.</summary>
        public Texture2D texture
        {
            get
            {
                var image = new Texture2D(2, 2);
                image.LoadImage(bytes);
                return image;
            }
        }

        public WWW(string url) : this(url, (byte[])null) { }

        public WWW(string url, WWWForm form) : this(url, form.data) { }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            try
            {
                HttpResponseMessage reply = postData == null
                    ? client.GetAsync(url).Result
                    : client.PostAsync(url, new ByteArrayContent(postData)).Result;
                bytes = reply.Content.ReadAsByteArrayAsync().Result;
                if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        public override bool keepWaiting { get { return false; } }

        public void Dispose() { }
    }

    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();

        public void AddField(string name, string value)
        {
            fields.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Input from the host: a touch put at a screen position begins on the next frame and ends on the one
    /// after, as a tap, read through the mouse's first button.
    /// </summary>
    public static class Input
    {
        private static readonly Queue<Vector2> queued = new Queue<Vector2>();
        private static Touch? current;

        /// <summary>The host's side: a tap at a screen position.</summary>
        public static void PutTouch(float x, float y)
        {
            queued.Enqueue(new Vector2(x, y));
            if (current == null) Next();
        }

        private static void Next()
        {
            current = queued.Count > 0 ? new Touch { position = queued.Dequeue(), phase = TouchPhase.Began } : (Touch?)null;
        }

        internal static void EndFrame()
        {
            if (current == null) return;
            if (current.Value.phase == TouchPhase.Began) current = new Touch { position = current.Value.position, phase = TouchPhase.Ended };
            else Next();
        }

        internal static void Clear()
        {
            queued.Clear();
            current = null;
        }

        public static Vector3 mousePosition { get { return current == null ? Vector3.zero : (Vector3)current.Value.position; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && current?.phase == TouchPhase.Began; }
    }
}
