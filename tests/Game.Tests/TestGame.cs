using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Puts the Unity stand-in in a fresh state: an empty scene, a new temporary data folder and the
    /// game's Resources folder.
    /// </summary>
    public static class TestGame
    {
        public static string Root
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <summary>A data folder given (a second start of the same device) is kept; else a new one.</summary>
        public static void Start(string dataPath = null)
        {
            Host.Reset();
            Host.DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Host.ResourcesPath = Path.Combine(Root, "src", "Resources");
            Debug.Quiet = true;
            WelleVo.MatchEngine.Libs.DataStore.DataService.GetInstance().Load();
        }

        /// <summary>
        /// Starts fresh with the stand-in server on a free port of this machine as the game's server;
        /// each frame then takes a little real time, for the network threads.
        /// </summary>
        public static GameServer.Server StartWithServer()
        {
            Start();
            GameServer.Server server = GameServer.Server.Start(0, Path.Combine(Root, "src", "Resources", "Levels"));
            WelleVo.Lorlabex.Core.Helpers.Constants.ServerUrl = server.Url;
            Host.FrameRealMs = 2;
            return server;
        }

        public static void Stop(GameServer.Server server)
        {
            if (net.pomelo.PomeloHelper.PomeloEntry != null) net.pomelo.PomeloHelper.PomeloEntry.Disconnect();
            server.Stop();
        }

        /// <summary>Opens the level screen on that level alone, as the editor plays that scene.</summary>
        public static LevelManager OpenLevel(int levelNo = 1, Action before = null)
        {
            Start();
            before?.Invoke();
            var manager = new GameObject("LevelManager").AddComponent<LevelManager>();
            manager.LoadLevel(levelNo);
            Host.RunUntilIdle(5f);
            return manager;
        }

        /// <summary>Starts the game from its first scene, which logs in and loads the map.</summary>
        public static MapManager StartOnTheMap()
        {
            new GameObject("Login").AddComponent<LoginSceneScript>();
            Until(() => MapManager.Instance != null);
            Host.RunFrame();
            return MapManager.Instance;
        }

        /// <summary>The active objects of that name, in every root.</summary>
        public static IEnumerable<GameObject> AllShown(string name)
        {
            return Host.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
                .Where(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>Runs frames until the condition holds.</summary>
        public static void Until(Func<bool> condition, float seconds = 20f)
        {
            float end = Time.time + seconds;
            while (!condition() && Time.time < end) Host.RunFrame();
            Assert.True(condition(), "timed out");
        }
    }
}
