// The start: Unity's part and no more. It starts the stand-in game server on this machine (its state kept in
// the data folder, as server.json, and read back at the next start), sets the
// stand-in's data and Resources folders and the game's server address setting (that server), runs frames,
// and reads typed commands, each doing what a player's hand would:
//   tree         print the active objects: names, positions, texts and sprites
//   click NAME   click the active button, toggle or object of that name
//   touch X Y    a touch at a screen position
//   type NAME TEXT  type TEXT into the active text field of that name (NAME without spaces)
//   wait S       run S seconds of frames
//   quit
// After each command it runs frames until nothing is pending. With --level N it opens the level screen on
// level N, as the editor would play that scene on its own; with --no-server no server runs, as offline;
// --levels DIR gives the server that folder of levels to offer (default: the shipped ones).
using System;
using System.Collections.Generic;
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
        int levels = Array.IndexOf(args, "--levels");
        bool noServer = args.Contains("--no-server");
        string[] rest = args.Where((a, i) => (level < 0 || (i != level && i != level + 1))
            && (levels < 0 || (i != levels && i != levels + 1)) && a != "--no-server").ToArray();
        Host.DataPath = rest.Length > 0 ? Path.GetFullPath(rest[0]) : Path.Combine(root, "examples", "Start", "data");
        Host.ResourcesPath = Path.Combine(root, "src", "Resources");
        if (noServer)
        {
            Constants.ServerUrl = "http://127.0.0.1:1/";
        }
        else
        {
            string serverLevels = levels >= 0 ? Path.GetFullPath(args[levels + 1]) : Path.Combine(root, "src", "Resources", "Levels");
            Constants.ServerUrl = GameServer.Server.Start(0, serverLevels, Path.Combine(Host.DataPath, "server.json")).Url;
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
                    foreach (GameObject go in Host.Roots) Lines(go.transform, 0).ForEach(Console.WriteLine);
                    break;
                case "click":
                    Click(string.Join(" ", words.Skip(1)));
                    break;
                case "type":
                    Type(words[1], string.Join(" ", words.Skip(2)));
                    break;
                case "touch":
                    Input.PutTouch(Number(words[1]), Number(words[2]));
                    break;
                case "wait":
                    Host.Run(Number(words[1]));
                    break;
                default:
                    Console.WriteLine("commands: tree, click NAME, touch X Y, type NAME TEXT, wait S, quit");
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
    /// The lines of the active objects that show something (a text, a sprite or a button), under the
    /// names of the objects that hold them.
    /// </summary>
    private static List<string> Lines(Transform t, int depth)
    {
        var lines = new List<string>();
        if (!t.gameObject.activeSelf) return lines;
        for (int i = 0; i < t.childCount; i++) lines.AddRange(Lines(t.GetChild(i), depth + 1));
        string shown = Shown(t.gameObject);
        if (shown != "" || lines.Count > 0) lines.Insert(0, new string(' ', depth * 2) + t.name + " " + t.position + shown);
        return lines;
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
        foreach (InputField field in go.GetComponents<InputField>()) shown += " (field \"" + field.text + "\")";
        return shown;
    }

    private static void Type(string name, string text)
    {
        InputField field = Host.Roots.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<InputField>())
            .FirstOrDefault(f => f.name == name && f.gameObject.activeInHierarchy);
        if (field == null) Console.WriteLine("no active text field named " + name);
        else field.text = text;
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
        Toggle toggle = target.GetComponents<Toggle>().FirstOrDefault();
        if (toggle != null)
        {
            if (toggle.interactable && toggle.enabled) toggle.isOn = !toggle.isOn;
            return;
        }
        Vector3 p = target.transform.position;
        Input.PutTouch(p.x, p.y);
    }
}
