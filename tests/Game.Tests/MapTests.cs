using System;
using System.IO;
using System.Linq;
using net.pomelo;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using WelleVo.MatchEngine.Libs.DataStore;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// The whole game from the first scene, against the stand-in server: login, the map, a level
    /// and back, the side buttons, log off, and no server.
    /// </summary>
    public class MapTests : IDisposable
    {
        private readonly GameServer.Server _server;

        public MapTests()
        {
            _server = TestGame.StartWithServer();
        }

        public void Dispose()
        {
            TestGame.Stop(_server);
        }

        private static GameObject Shown(string name)
        {
            return Host.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
                .FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        private static string TextOf(string name)
        {
            return Shown(name).GetComponent<Text>().text;
        }

        /// <summary>Clicks the shown button of that name, once it shows, and lets the game run on.</summary>
        private static void Click(string name)
        {
            Until(() => Shown(name) != null);
            Shown(name).GetComponent<Button>().onClick.Invoke();
            Host.Run(2f);
        }

        private static MapManager StartOnTheMap()
        {
            new GameObject("Login").AddComponent<LoginSceneScript>();
            Until(() => MapManager.Instance != null);
            Host.RunFrame();
            return MapManager.Instance;
        }

        private static void PlayLevel1()
        {
            Click("Level 1");
            Assert.NotNull(Shown("PrelevelDialogPrefab"));
            Click("Play");
            Until(() => LevelManager.Instance != null && LevelManager.Instance.CurrentLevel != null);
            Assert.Null(MapManager.Instance);
        }

        [Fact]
        public void FromTheLoginToAWonLevelAndBackToTheMapWithItsStarsAndTheNextLevelOpen()
        {
            StartOnTheMap();
            Assert.Equal("☆☆☆", Shown("Level 1").transform.Find("Stars").GetComponent<Text>().text);
            Assert.Null(Shown("Level 2"));
            Assert.Equal("5", TextOf("LivesText"));
            Assert.Equal("50", TextOf("CoinsText"));
            Assert.All(new[] { "Settings", "Inbox", "Mailbox", "Shop" }, name => Assert.NotNull(Shown(name)));

            PlayLevel1();
            LevelManager.Instance.CurrentLevel.CollectGoals.Clear();
            Until(() => MapManager.Instance != null, 60f);
            Host.RunFrame();
            Assert.Null(LevelManager.Instance);
            Assert.Equal("★★★", Shown("Level 1").transform.Find("Stars").GetComponent<Text>().text);
            Assert.Equal("☆☆☆", Shown("Level 2").transform.Find("Stars").GetComponent<Text>().text);
            Until(() => Equals(Services.GetDataService().GetValue(DataStoreKey.SyncVersion), 1L));
        }

        [Fact]
        public void ALostLevelTakesALifeAndOffersARetryWhichWithoutLivesOpensTheNoLivesDialogWithItsAd()
        {
            StartOnTheMap();
            PlayLevel1();
            var level = LevelManager.Instance.CurrentLevel;
            level.CurrentBoard.MovesPerformed = level.MoveGoal;
            Until(() => Shown("OutOfMovesDialogPrefab") != null);
            Click("CloseButton");
            Until(() => Shown("MessageDialogPrefab") != null);
            Assert.Equal(Constants.MaximumLives - 1, LivesHelper.GetLives().NumberOfLives);

            Click("ConfirmButton");
            Until(() => LevelManager.Instance != null && LevelManager.Instance.CurrentLevel != null && LevelManager.Instance.CurrentLevel != level);
            level = LevelManager.Instance.CurrentLevel;
            LivesHelper.UpdateLives(new UserLivesData { NumberOfLives = 1, Timer = DateTime.Now }, true);
            level.CurrentBoard.MovesPerformed = level.MoveGoal;
            Until(() => Shown("OutOfMovesDialogPrefab") != null);
            Click("CloseButton");
            Until(() => Shown("MessageDialogPrefab") != null);
            Click("ConfirmButton");
            Until(() => Shown("NoMoreLivesPrefab") != null);

            Click("CloseButton");
            Until(() => MapManager.Instance != null);
            PlayLevel1Refused();

            // Its ad: not watched, no life; watched, a life, and the dialog closes.
            Click("WatchAdButton");
            Assert.Equal(0, LivesHelper.GetLives().NumberOfLives);
            Advertisement.WatchNext(ShowResult.Finished);
            Click("WatchAdButton");
            Until(() => Shown("NoMoreLivesPrefab") == null);
            Assert.Equal(1, LivesHelper.GetLives().NumberOfLives);
        }

        private static void PlayLevel1Refused()
        {
            Click("Level 1");
            Click("Play");
            Until(() => Shown("NoMoreLivesPrefab") != null);
            Assert.NotNull(MapManager.Instance);
            Assert.Null(LevelManager.Instance);
        }

        [Fact]
        public void TheSideButtonsAndTheInboxOpenTheirDialogsAndCloseBackToTheMap()
        {
            StartOnTheMap();
            foreach (var opened in new[] { new[] { "Settings", "AboutVersionDialogPrefab" }, new[] { "Mailbox", "MyMessageDialogPrefab" }, new[] { "Shop", "ShopDialogPrefab" } })
            {
                Click(opened[0]);
                Assert.NotNull(Shown(opened[1]));
                Click("CloseButton");
                Until(() => Shown(opened[1]) == null);
            }

            Click("Inbox");
            Assert.Equal("Welcome", Shown("Notice 1").transform.Find("SubjecText").GetComponent<Text>().text);
            Click("OkButton");
            Until(() => Shown("Notice 1") == null);
            Assert.NotNull(Shown("Notice 2"));
            Click("BackToMap");
            Assert.Null(Shown("InboxPanel"));
            Assert.NotNull(Shown("Level 1"));
        }

        [Fact]
        public void LoggingOffGoesBackToTheLoginSceneWhichLogsInAgain()
        {
            MapManager map = StartOnTheMap();
            Click("Settings");
            Shown("Logoff").GetComponent<Button>().onClick.Invoke();
            Until(() => Host.Roots.Any(r => r.GetComponent<LoginSceneScript>() != null));
            Assert.True(map == null);
            Until(() => MapManager.Instance != null);
            Assert.True(LoginSceneScript.LoggedIn);
        }

        [Fact]
        public void WithNoServerTheNoConnectionDialogShowsInsteadOfTheMap()
        {
            Constants.ServerUrl = "http://127.0.0.1:1/";
            new GameObject("Login").AddComponent<LoginSceneScript>();
            Until(() => Shown("NoConnectionPrefab") != null);
            Host.Run(3f);
            Assert.Null(MapManager.Instance);
        }
    }
}
