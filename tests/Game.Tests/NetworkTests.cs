using System;
using net.pomelo;
using UnityEngine;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The network jobs against the stand-in server, through the game's own network classes.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        private readonly GameServer.Server _server;

        public NetworkTests()
        {
            TestGame.Start();
            _server = GameServer.Server.Start(0, System.IO.Path.Combine(TestGame.Root, "src", "Resources", "Levels"));
            Constants.ServerUrl = _server.Url;
            Host.FrameRealMs = 2;
        }

        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>Runs frames until the condition holds, giving the server real time between them.</summary>
        private static void Until(Func<bool> condition, float seconds = 20f)
        {
            float end = Time.time + seconds;
            while (!condition() && Time.time < end)
            {
                Host.RunFrame();
            }
            Assert.True(condition(), "timed out");
        }

        [Fact]
        public void LoginRunsTheWholeChain()
        {
            new GameObject("Login").AddComponent<LoginSceneScript>();
            Until(() => LoginSceneScript.LoggedIn);
        }
    }
}
