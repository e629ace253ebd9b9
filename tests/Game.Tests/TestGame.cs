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

        /// <summary>Runs frames until the condition holds.</summary>
        public static void Until(Func<bool> condition, float seconds = 20f)
        {
            float end = Time.time + seconds;
            while (!condition() && Time.time < end) Host.RunFrame();
            Assert.True(condition(), "timed out");
        }
    }
}
