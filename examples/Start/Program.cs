// The start: Unity's part and no more. It starts the stand-in game server on this machine, sets the
// stand-in's data and Resources folders and the game's server address setting (that server), runs frames,
// and reads typed commands, each doing what a player's hand would:
//   tree         print the active objects: names, positions, texts and sprites
//   click NAME   click the active button or object of that name
//   touch X Y    a touch at a screen position
//   wait S       run S seconds of frames
//   quit
// After each command it runs frames until nothing is pending. With --level N it opens the level screen on
// level N, as the editor would play that scene on its own; with --no-server no server runs, as offline.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core.Helpers;

public static class Program
{
    public static void Main(string[] args)
    {
        string root = FindRoot();
        int level = Array.IndexOf(args, "--level");
        bool noServer = args.Contains("--no-server");
        string[] rest = args.Where((a, i) => (level < 0 || (i != level && i != level + 1)) && a != "--no-server").ToArray();
        Host.DataPath = rest.Length > 0 ? Path.GetFullPath(rest[0]) : Path.Combine(root, "examples", "Start", "data");
        Host.ResourcesPath = Path.Combine(root, "src", "Resources");
        if (noServer)
        {
            Constants.ServerUrl = "http://127.0.0.1:1/";
        }
        else
        {
            Constants.ServerUrl = GameServer.Server.Start(0, Path.Combine(root, "src", "Resources", "Levels")).Url;
        }
        Host.FrameRealMs = 2;
        if (level >= 0)
        {
            new GameObject("LevelManager").AddComponent<WelleVo.Lorlabex.CoreUI.Scripts.LevelManager>().LoadLevel(int.Parse(args[level + 1]));
        }
        else
        {
            new GameObject("Login").AddComponent<WelleVo.Lorlabex.CoreUI.Scripts.LoginSceneScript>();
        }
        Host.RunUntilIdle(10f);
        Console.WriteLine("ready");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "quit":
                    Host.ApplicationQuit();
                    return;
                case "tree":
                    foreach (GameObject go in Host.Roots) Print(go.transform, 0);
                    break;
                case "click":
                    Click(string.Join(" ", words.Skip(1)));
                    break;
                case "touch":
                    Input.PutTouch(Number(words[1]), Number(words[2]));
                    break;
                case "wait":
                    Host.Run(Number(words[1]));
                    break;
                default:
                    Console.WriteLine("commands: tree, click NAME, touch X Y, wait S, quit");
                    continue;
            }
            Host.RunUntilIdle(10f);
            Console.WriteLine("ok");
        }
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "README.md"))) dir = Path.GetDirectoryName(dir);
        return dir ?? Directory.GetCurrentDirectory();
    }

    /// <summary>
    /// Prints the active objects that show something (a text, a sprite or a button), under the
    /// names of the objects that hold them.
    /// </summary>
    private static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf || !Shows(t)) return;
        Console.WriteLine(new string(' ', depth * 2) + t.name + " " + t.position + Shown(t.gameObject));
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
    }

    private static bool Shows(Transform t)
    {
        if (Shown(t.gameObject) != "") return true;
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf && Shows(t.GetChild(i))) return true;
        return false;
    }

    private static string Shown(GameObject go)
    {
        string shown = "";
        string text = go.GetComponents<Text>().Select(x => x.text)
            .Concat(go.GetComponents<TMPro.TextMeshProUGUI>().Select(x => x.text)).FirstOrDefault(x => !string.IsNullOrEmpty(x));
        if (text != null) shown += " \"" + text + "\"";
        Sprite sprite = go.GetComponents<Image>().Where(x => x.enabled).Select(x => x.sprite)
            .Concat(go.GetComponents<SpriteRenderer>().Where(x => x.enabled).Select(x => x.sprite)).FirstOrDefault(x => x != null);
        if (sprite != null) shown += " [" + sprite.name + "]";
        if (go.GetComponents<Button>().Length > 0) shown += " (button)";
        return shown;
    }

    private static void Click(string name)
    {
        GameObject target = Host.Roots.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
            .FirstOrDefault(g => g.name == name);
        if (target == null)
        {
            Console.WriteLine("no active object named " + name);
            return;
        }
        Button button = target.GetComponents<Button>().FirstOrDefault();
        if (button != null)
        {
            if (button.interactable && button.enabled) button.onClick.Invoke();
            return;
        }
        Vector3 p = target.transform.position;
        Input.PutTouch(p.x, p.y);
    }
}
