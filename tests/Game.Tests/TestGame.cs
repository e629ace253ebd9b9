using System;
using System.IO;
using UnityEngine;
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

        public static void Start()
        {
            Host.Reset();
            Host.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Host.ResourcesPath = Path.Combine(Root, "src", "Resources");
            Debug.Quiet = true;
            WelleVo.MatchEngine.Libs.DataStore.DataService.GetInstance().Load();
        }
    }
}
