/*
 * Runs the game from its first scene against a local GameServer, clicking buttons found by object
 * name and waiting with Until for each state the scene must reach. The constructor starts a server
 * per test and Dispose stops it. Tests that need another server stop _server or start their own on
 * a shared state file and point Constants.ServerUrl at it. The flows cover login to the map,
 * levels won and lost, lives, boosters and coins kept across starts, the inbox, mailbox, shop
 * orders, redeem codes and level downloads, with SyncVersion and Pomelo pulls used to wait for
 * syncs.
 */
using System;
using System.IO;
using System.Linq;
using net;
using net.Domain;
using net.pomelo;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.BoosterOperations;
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
    /// and back, the side buttons and log off.
    /// </summary>
    public class MapTests : IDisposable
    {
        /// <summary>
        /// Replaced by the download test, which restarts the server on a levels folder; Dispose
        /// stops whichever server is current.
        /// </summary>
        private GameServer.Server _server;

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
            // Takes the first shown object of that name from TestGame's AllShown, or null when
            // none shows, which the tests use to wait for dialogs to close.
            return AllShown(name).FirstOrDefault();
        }

        private static string TextOf(string name)
        {
            return Shown(name).GetComponent<Text>().text;
        }

        /// <summary>Clicks the shown button of that name, once it shows, and lets the game run on.</summary>
        private static void Click(string name)
        {
            // Waits for the button to show, then runs two seconds so the click's dialogs and scene
            // changes get under way.
            Until(() => Shown(name) != null);
            Shown(name).GetComponent<Button>().onClick.Invoke();
            Host.Run(2f);
        }

        private static void PlayLevel1()
        {
            Click("Level 1");
            Assert.NotNull(Shown("PrelevelDialogPrefab"));
            Click("Play");
            // The level counts as loaded once LevelManager has a current level, and the map's
            // manager must be gone by then.
            Until(() => LevelManager.Instance != null && LevelManager.Instance.CurrentLevel != null);
            Assert.Null(MapManager.Instance);
        }

        [Fact]
        public void FromTheLoginToAWonLevelAndBackToTheMapWithItsStarsAndTheNextLevelOpen()
        {
            StartOnTheMap();
            // Level 1 starts with three empty stars and level 2 is not shown, so only level 1 is
            // open at first.
            Assert.Equal("☆☆☆", Shown("Level 1").transform.Find("Stars").GetComponent<Text>().text);
            Assert.Null(Shown("Level 2"));
            Assert.Equal("5", TextOf("LivesText"));
            Assert.Equal("50", TextOf("CoinsText"));
            Assert.All(new[] { "Settings", "Inbox", "Mailbox", "Shop" }, name => Assert.NotNull(Shown(name)));

            PlayLevel1();
            // Clearing the goals wins the level; up to 60 seconds are allowed for the win and the
            // return to the map, and one more frame lets the old level manager go.
            LevelManager.Instance.CurrentLevel.CollectGoals.Clear();
            Until(() => MapManager.Instance != null, 60f);
            Host.RunFrame();
            Assert.Null(LevelManager.Instance);
            Assert.Equal("★★★", Shown("Level 1").transform.Find("Stars").GetComponent<Text>().text);
            Assert.Equal("☆☆☆", Shown("Level 2").transform.Find("Stars").GetComponent<Text>().text);
            // The stored value is compared with the long 2L through Equals, since a boxed long
            // never equals a boxed int 2.
            Until(() => Equals(Services.GetDataService().GetValue(DataStoreKey.SyncVersion), 2L));
        }

        [Fact]
        public void ASecondStartWithTheSameDataFolderLogsInAsTheSamePlayerWithItsProgress()
        {
            // After the restart, lives read 10 where the first map showed 5.
            PlayLevel1AndStartAgain(() => LevelManager.Instance.CurrentLevel.CollectGoals.Clear(), () =>
            {
                Assert.Equal("★★★", Shown("Level 1").transform.Find("Stars").GetComponent<Text>().text);
                Assert.NotNull(Shown("Level 2"));
                Assert.Equal("10", TextOf("LivesText"));
            });
        }

        [Fact]
        public void TheLifeBoosterAndCoinsALostLevelTookAreStillSpentAtTheNextStart()
        {
            PlayLevel1AndStartAgain(() =>
            {
                var level = LevelManager.Instance.CurrentLevel;
                // Buys shop offer 201 from the in-level booster dialog and spends a Rotor recorded
                // in the board's use count; afterwards 4 Drills, no Rotor and coins down from 50
                // to 20, so the offer cost 30.
                LevelManager.Instance.CurrentBoosterManagerUi.BoosterDialogBuyButton(ShopDataHelper.GetInstance().GetShopOfferData("201"), 1);
                Assert.True(BoosterManager.UseBooster(BoosterType.Rotor));
                level.CurrentBoard.UesBootserInGame[BoosterType.Rotor] = 1;
                RunOutOfMoves(level);
                Click("CloseButton");
            }, () =>
            {
                // Lives show 4 followed by a refill timer in mm:ss form.
                Assert.Matches(@"^4 \d\d:\d\d$", TextOf("LivesText"));
                Assert.Equal(0, BoosterManager.GetBoosterStoreItem(BoosterType.Rotor).BoosterCount);
                Assert.Equal(4, BoosterManager.GetBoosterStoreItem(BoosterType.Drill).BoosterCount);
                Assert.Equal("20", TextOf("CoinsText"));
            });
        }

        /// <summary>Runs out of the level's moves and turns down the offer of more.</summary>
        private static void RunOutOfMoves(Level level)
        {
            // Setting MovesPerformed to MoveGoal leaves no moves, which brings the out-of-moves
            // dialog; closing it turns down more moves and leads to the message dialog.
            level.CurrentBoard.MovesPerformed = level.MoveGoal;
            Until(() => Shown("OutOfMovesDialogPrefab") != null);
            Click("CloseButton");
            Until(() => Shown("MessageDialogPrefab") != null);
        }

        /// <summary>
        /// Plays level 1 on a server that keeps its state in the data folder until the result is
        /// synced, then starts the game again on that folder with a new server reading it back.
        /// </summary>
        private static void PlayLevel1AndStartAgain(Action play, Action checkTheMap)
        {
            // The state file sits in the host's data folder, so the second server started on the
            // same path reads what the first one saved.
            string data = Host.DataPath, state = Path.Combine(data, "server.json");
            var first = GameServer.Server.Start(0, null, state);
            Constants.ServerUrl = first.Url;
            StartOnTheMap();
            PlayLevel1();
            play();
            // Waits for SyncVersion 2L before stopping the first server, so the result has been
            // synced before it stops.
            Until(() => Equals(Services.GetDataService().GetValue(DataStoreKey.SyncVersion), 2L), 60f);
            TestGame.Stop(first);

            // Starts the game again on the same data folder, so the client's stored data carries
            // over to the second start.
            TestGame.Start(data);
            using (var second = GameServer.Server.Start(0, null, state))
            {
                Constants.ServerUrl = second.Url;
                Host.FrameRealMs = 2;
                StartOnTheMap();
                checkTheMap();
                TestGame.Stop(second);
            }
        }

        [Fact]
        public void ALostLevelTakesALifeAndOffersARetryWhichWithoutLivesOpensTheNoLivesDialogWithItsAdWhoseLifeStays()
        {
            StartOnTheMap();
            PlayLevel1();
            var level = LevelManager.Instance.CurrentLevel;
            Assert.True(BoosterManager.UseBooster(BoosterType.Rotor));
            level.CurrentBoard.UesBootserInGame[BoosterType.Rotor] = 1;
            RunOutOfMoves(level);
            // Losing takes one life from the maximum.
            Assert.Equal(Constants.MaximumLives - 1, LivesHelper.GetLives().NumberOfLives);

            Click("ConfirmButton");
            Until(() => LevelManager.Instance != null && LevelManager.Instance.CurrentLevel != null && LevelManager.Instance.CurrentLevel != level);
            level = LevelManager.Instance.CurrentLevel;
            // Lives are set to 1 locally, and a LevelOperation with awardStamina = 1 −
            // (MaximumLives − 1) brings the server's count down to 1 as well; for a maximum of 5
            // that is 1 − 4 = −3.
            LivesHelper.UpdateLives(new UserLivesData { NumberOfLives = 1, Timer = DateTime.Now }, true);
            SyncHelper.SaveOperation(new LevelOperation { awardStamina = 1 - (Constants.MaximumLives - 1) }); // the server's lives too
            // This loss spends the last life, so the retry opens the no-lives dialog instead of a
            // level.
            RunOutOfMoves(level);
            Click("ConfirmButton");
            Until(() => Shown("NoMoreLivesPrefab") != null);

            Click("CloseButton");
            Until(() => MapManager.Instance != null);
            // Play from the map is now refused as well.
            PlayLevel1Refused();

            // Its ad: not watched, no life; watched, a life, and the dialog closes.
            Click("WatchAdButton");
            Assert.Equal(0, LivesHelper.GetLives().NumberOfLives);
            // WatchNext makes the next ad finish, which grants one life and closes the dialog; the
            // click before it left lives at 0.
            Advertisement.WatchNext(ShowResult.Finished);
            Click("WatchAdButton");
            Until(() => Shown("NoMoreLivesPrefab") == null);
            Assert.Equal(1, LivesHelper.GetLives().NumberOfLives);

            // Its life is logged for the sync, so that the next login's pull keeps it.
            SimpleJson.JsonObject pulled = null;
            // Syncing and then pulling from the server must keep the life, so the ad's life was
            // logged for upload.
            NetWorkModule.Instance.Sync();
            PomeloHelper.Pull(r => pulled = r, () => { });
            Until(() => pulled != null);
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
            // Each pair is a side button and the dialog it opens; each dialog must be closed
            // before the next button is pressed.
            foreach (var opened in new[] { new[] { "Settings", "AboutVersionDialogPrefab" }, new[] { "Mailbox", "MyMessageDialogPrefab" }, new[] { "Shop", "ShopDialogPrefab" } })
            {
                Click(opened[0]);
                Assert.NotNull(Shown(opened[1]));
                Click("CloseButton");
                Until(() => Shown(opened[1]) == null);
            }

            Click("Inbox");
            // The first notice's subject reads Welcome; OK removes it while the second notice
            // stays.
            Assert.Equal("Welcome", Shown("Notice 1").transform.Find("SubjecText").GetComponent<Text>().text);
            Click("OkButton");
            Until(() => Shown("Notice 1") == null);
            Assert.NotNull(Shown("Notice 2"));
            Click("BackToMap");
            Assert.Null(Shown("InboxPanel"));
            Assert.NotNull(Shown("Level 1"));
        }

        [Fact]
        public void AnInboxGiftTakenIsStillThereAfterTheNextLogin()
        {
            StartOnTheMap();
            Click("Inbox");
            Click("OkButton");
            Until(() => Shown("Notice 1") == null);
            Click("BackToMap");
            LogOffAndIn();
            // The taken gift adds 20 coins to the starting 50, and after the new login the notice
            // is not offered again.
            Assert.Equal("70", TextOf("CoinsText"));
            Click("Inbox");
            Assert.Null(Shown("Notice 1"));
        }

        /// <summary>Logs off from the settings and waits for the map the login loads again.</summary>
        private static void LogOffAndIn()
        {
            Click("Settings");
            // Logoff is invoked directly; the map manager disappears with the log off and returns
            // when the login finishes, and one more frame lets the new map fill in.
            Shown("Logoff").GetComponent<Button>().onClick.Invoke();
            Until(() => MapManager.Instance == null);
            Until(() => MapManager.Instance != null);
            Host.RunFrame();
        }

        [Fact]
        public void ALevelLoggedButNotYetSyncedIsSentBeforeTheNextLoginsPull()
        {
            StartOnTheMap();
            // Logs a level result only locally; the map after the next login shows two stars, so
            // the pending operation was sent before the pull replaced local data.
            SyncHelper.SaveOperation(new LevelOperation { id = 1, star = 2, highestScore = 100 });
            LogOffAndIn();
            Assert.Equal("★★☆", Shown("Level 1").transform.Find("Stars").GetComponent<Text>().text);
        }

        [Fact]
        public void LoggingOffGoesBackToTheLoginSceneWhichLogsInAgain()
        {
            MapManager map = StartOnTheMap();
            Click("Settings");
            Shown("Logoff").GetComponent<Button>().onClick.Invoke();
            Until(() => Host.Roots.Any(r => r.GetComponent<LoginSceneScript>() != null));
            // map == null uses Unity's overloaded comparison, which is true once the old map
            // object has been destroyed.
            Assert.True(map == null);
            Until(() => MapManager.Instance != null);
            Assert.True(LoginSceneScript.LoggedIn);
        }

        [Fact]
        public void TheShopOrdersAChosenPackWhoseGoodsComeOnceOnlyWhenTheServerConfirmsIt()
        {
            StartOnTheMap();
            Click("Shop");
            // Offer 2 creates order 1001 on the server; until it is confirmed the balance stays at
            // 50 however long the client waits.
            Click("Offer 2");
            Click("ConfirmButton");
            Until(() => _server.OrderStatus(1001) == "notified");
            Host.Run(2f);
            Assert.Equal(50, CoinService.GetCurrencyBalance());

            Assert.True(_server.ConfirmOrder(1001));
            // Confirmation brings 120 + 7 coins, 177 in all; the later run and a fresh pull must
            // not add them a second time.
            Until(() => CoinService.GetCurrencyBalance() == 50 + 120 + 7);
            Host.Run(2f);
            Assert.Equal(177, CoinService.GetCurrencyBalance());
            SimpleJson.JsonObject pulled = null;
            PomeloHelper.Pull(r => pulled = r, () => { });
            Until(() => pulled != null);
            Assert.Equal(177, CoinService.GetCurrencyBalance());
        }

        [Fact]
        public void ANoticesDiamondsAndGoldArriveAndTheGoldTabShowsTheGold()
        {
            StartOnTheMap();
            Click("Inbox");
            Click("OkButton");
            Until(() => Shown("Notice 1") == null);
            Click("OkButton");
            Until(() => Shown("Notice 2") == null);
            // Taking both notices raises coins from 50 to 70; the gold tab opened afterwards shows
            // a balance of 600.
            Until(() => CoinService.GetCurrencyBalance() == 70);
            WelleVo.Lorlabex.CoreUI.Scripts.Dialogs.DialogManager.Instance.MoreGoldButtonTapped(null, null);
            Host.Run(1f);
            Assert.Equal("Gold", TextOf("Title"));
            Assert.Equal("600", TextOf("Balance"));
        }

        [Fact]
        public void TheMailboxFetchesTheLifeRequestsAndMailAndEachRowIsTakenWithItsGoods()
        {
            StartOnTheMap();
            LivesHelper.DecreaseOne();
            Click("Mailbox");
            // The first row is a life request: taking it refills lives to the maximum after
            // DecreaseOne and hides its OK button.
            Assert.Equal("Lily", Shown("1").transform.Find("titleText").GetComponent<Text>().text);
            Click("okBtn");
            Until(() => LivesHelper.GetLives().NumberOfLives == Constants.MaximumLives);
            Assert.False(Shown("1").transform.Find("okBtn").gameObject.activeSelf);
            // The next two OK clicks take mail whose goods raise coins from 50 to 60 and show its
            // message.
            Click("okBtn");
            Click("okBtn");
            Until(() => CoinService.GetCurrencyBalance() == 60);
            Assert.Equal("Diamond X10", TextOf("Message"));
        }

        [Fact]
        public void WithNoLivesTheFetchedFriendsAreAskedAndTheirLifeComesToTheMailbox()
        {
            StartOnTheMap();
            // With lives at 0 Play is refused; asking the listed friend leads to a second
            // ReceiveLife message in the mailbox.
            LivesHelper.UpdateLives(new UserLivesData { NumberOfLives = 0, Timer = DateTime.Now }, true);
            PlayLevel1Refused();
            Click("AskFriendButton");
            Assert.Equal("Lily", TextOf("Friends"));
            Click("ConfirmButton");
            Until(() => Shown("NoMoreLivesPrefab") != null);
            Click("CloseButton");
            Click("Mailbox");
            Assert.Equal(2, MyMessageDataHelper.GetMessageList(WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages.MessageType.ReceiveLife).Count);
        }

        [Fact]
        public void ARedeemCodeTypedInTheSettingsBringsItsAwardsOnceAndElseTheServersAnswer()
        {
            StartOnTheMap();
            // The first redeem shows its awards; coins end at 80, the starting 50 plus the 30
            // diamonds.
            Redeem("GIFT-0001");
            Until(() => Shown("MessageDialogPrefab") != null);
            Transform gift = Shown("MessageDialogPrefab").transform;
            Assert.Equal("Diamond X30 Drill X1", gift.Find("Message").GetComponent<Text>().text);
            gift.Find("CloseButton").GetComponent<Button>().onClick.Invoke();
            Until(() => Shown("MessageDialogPrefab") == null);
            Redeem("GIFT-0001");
            // Redeeming the same code again, then confirming with an empty code, each bring a
            // server message instead of awards.
            Until(() => TextOf("Message") == "该CDKey已经被使用");
            Shown("Code").GetComponent<InputField>().text = "";
            Click("ConfirmButton");
            Until(() => TextOf("Message") == "兑换码不存在");
            Assert.Equal(80, CoinService.GetCurrencyBalance());
        }

        private static void Redeem(string code)
        {
            Click("Settings");
            Click("Exchange");
            Shown("Code").GetComponent<InputField>().text = code;
            Click("ConfirmButton");
        }

        [Fact]
        public void ALevelNewerOnTheServerIsDownloadedBeforeItIsPlayedAndOneGoneThereLeavesTheShippedOne()
        {
            // The default server is stopped and a new one started that serves levels from a folder
            // holding a level_1.json with maxMoves 1.
            TestGame.Stop(_server);
            string newer = Path.Combine(Application.persistentDataPath, "levels", "level_1.json");
            Directory.CreateDirectory(Path.GetDirectoryName(newer));
            string text = File.ReadAllText(Path.Combine(Root, "src", "Resources", "Levels", "level_1.json"));
            File.WriteAllText(newer, text.Replace("\"maxMoves\": \"20\"", "\"maxMoves\": \"1\""));
            _server = GameServer.Server.Start(0, Path.GetDirectoryName(newer));
            Constants.ServerUrl = _server.Url;
            StartOnTheMap();

            // While the newer file is moved away, opening level 1 writes no level_1.dat, so the
            // shipped level stays in use.
            File.Move(newer, newer + ".gone");
            Click("Level 1");
            Until(() => Shown("PrelevelDialogPrefab") != null);
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "level_1.dat")));
            Click("CloseButton");
            // With the file back, opening level 1 again downloads it, and the level played has a
            // MoveGoal of 1.
            File.Move(newer + ".gone", newer);
            Until(() => Shown("PrelevelDialogPrefab") == null);
            Click("Level 1");
            Until(() => Shown("PrelevelDialogPrefab") != null);
            Click("Play");
            Until(() => LevelManager.Instance != null && LevelManager.Instance.CurrentLevel != null);
            Assert.Equal(1, (int)LevelManager.Instance.CurrentLevel.MoveGoal);
        }

    }
}
