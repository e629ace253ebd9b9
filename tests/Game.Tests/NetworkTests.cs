/*
 * Runs the game's networking end to end against a local game server. The constructor starts the
 * server and Dispose stops it, so each test has its own. Most tests reach the map through
 * StartOnTheMap, which logs in. They then call network helpers with success and failure callbacks
 * and block in Until, because replies arrive later and reach their callbacks on the main thread.
 * Assertions read shared singletons such as the player, coin balance, booster store and data store
 * to show that a reply was applied. Some tests use reflection on private members to act at an
 * exact moment, such as while a reply is queued or while a download thread runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.net;
using FendeNor.Lorlabex.Core.BoosterOperations;
using net;
using net.Domain;
using net.pomelo;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.Core.TiledFactory;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.MatchEngine.Libs.DataStore;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// The network jobs against the stand-in server, through the game's own network classes as the
    /// game calls them, after the first scene has logged in.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Besides answering the game, the server lets tests push attachments, refuse an identity,
        /// read an order's status, change the offered client version and stop early.
        /// </summary>
        private readonly GameServer.Server _server;

        public NetworkTests()
        {
            // xUnit builds a new instance for every test, so each fact starts against a newly
            // started server.
            _server = TestGame.StartWithServer();
        }

        public void Dispose()
        {
            // Runs after every test, whether it passed or not, so a failed assertion still stops
            // the server.
            TestGame.Stop(_server);
        }

        private static bool Shown(string name)
        {
            return AllShown(name).Any();
        }

        private static int Count(BoosterType type)
        {
            var item = BoosterManager.GetBoosterStoreItem(type);
            // A booster with no store entry reads as 0 rather than a null dereference, so counts
            // can be taken before anything was granted.
            return item == null ? 0 : item.BoosterCount;
        }

        [Fact]
        public void LoginKeepsTheTokenFillsTheStoreAndTakesPushedAttachmentsOnce()
        {
            // StartOnTheMap performs the real login. The asserts below are the starting state that
            // later steps compute from: 50 coins and one drill.
            StartOnTheMap();
            Assert.False(string.IsNullOrEmpty(GamePrefs.Token));
            Assert.True(NPlayer.Instance.PlayerId > 10000);
            Assert.Equal("1", CalviTecConfig.Instance.ServerId);
            Assert.Equal(50, CoinService.GetCurrencyBalance());
            Assert.Equal(1, Count(BoosterType.Drill));
            Assert.False(Shown("NoConnectionPrefab"));

            // The server pushes 30 diamonds and the items [{"5":2}]. The drill count then rises
            // from 1 to 3, which shows that prop key 5 is the drill with an amount of 2.
            long id = _server.AddAttachment(NPlayer.Instance.PlayerId, 30, "[{\"5\":2}]", "GIFT");
            // Nothing is requested here, so a balance of 80 (50 + 30) shows the pushed attachment
            // was taken on its own.
            Until(() => CoinService.GetCurrencyBalance() == 80);
            Assert.Equal(3, Count(BoosterType.Drill));
            // Handing in the same attachment id again must grant nothing, so after a second of
            // frames the balance is still 80.
            NetWorkModule.Instance.Attachment(new SimpleJson.JsonObject { { "id", id }, { "diamond", 30 } });
            Host.Run(1f);
            Assert.Equal(80, CoinService.GetCurrencyBalance());

            bool devLogin = false;
            // A second login on an already logged-in game must still reach its success callback.
            NetWorkModule.Instance.StartLogin(() => devLogin = true, () => { });
            Until(() => devLogin);
        }

        [Fact]
        public void ARefusedIdentityOrNoServerShowsTheNoConnectionDialog()
        {
            // With this device's UUID refused, a fresh login scene must end on the no-connection
            // dialog with LoggedIn still false.
            _server.RefuseIdentity(Constants.UUID);
            new GameObject("Login").AddComponent<LoginSceneScript>();
            Until(() => Shown("NoConnectionPrefab"));
            Assert.False(LoginSceneScript.LoggedIn);

            // In the second case the game is restarted and the server URL is pointed at a local
            // port where nothing is expected to listen, so the login cannot connect at all.
            TestGame.Start();
            Constants.ServerUrl = "http://127.0.0.1:1/";
            new GameObject("Login").AddComponent<LoginSceneScript>();
            Until(() => Shown("NoConnectionPrefab"));
            Assert.False(LoginSceneScript.LoggedIn);
        }

        [Fact]
        public void ARequestThatFailsTellsItsCaller()
        {
            var failed = new List<string>();
            new GameObject("Loom").AddComponent<Loom>();
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/NetWorkModule") as GameObject).GetComponent<NetWorkModule>();
            // the connection is lost once the handshake's reply waits for the main thread, before the entry goes
            PomeloHelper.Identity(Constants.Platform, Constants.Channel, Constants.UUID, reconnected => failed.Add("entered"), code => failed.Add("identity"));
            // Loom's private static _queued collection holds work waiting for the main thread, so
            // its count shows when the handshake's reply has arrived.
            var queued = (ICollection)typeof(Loom).GetField("_queued", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            // Polls at most 1000 times at 5 ms, about five seconds. Disconnecting before the reply
            // is queued would test a plain lost connection instead.
            for (int i = 0; i < 1000 && queued.Count == 0; i++) System.Threading.Thread.Sleep(5);
            PomeloHelper.PomeloEntry.Disconnect();
            // Only one callback may run. The final assert shows it is the identity failure, never
            // the entered callback.
            Until(() => failed.Count == 1);

            StartOnTheMap();
            PomeloHelper.GetActivities_upgradeFile(_server.Url + "no-such.png", Constants.Channel, image => { }, () => failed.Add("image"));
            Until(() => failed.Count == 2);
            // With the server stopped, Pull must still answer, through its failure callback.
            _server.Stop();
            PomeloHelper.Pull(result => failed.Add("pulled"), () => failed.Add("pull"));
            Until(() => failed.Count == 3);
            // Together, order and contents show that each of the three requests called only its
            // failure callback, and once.
            Assert.Equal(new[] { "identity", "image", "pull" }, failed);
        }

        [Fact]
        public void AWonLevelIsSyncedPulledBackAndVersionsAreChecked()
        {
            StartOnTheMap();
            SyncHelper.SaveOperation(new LevelOperation { id = 1, star = 3, highestScore = 4321, consumPropDatas = new Dictionary<int, int>() });
            NetWorkModule.Instance.Sync();
            // The stored version is compared with a boxed 2L. Comparing against the int 2, Equals
            // would be false even for an equal number.
            Until(() => Equals(Services.GetDataService().GetValue(DataStoreKey.SyncVersion), 2L));

            SimpleJson.JsonObject pulled = null;
            // Pulling the server's copy back must bring the same stars and score into the local
            // level data and into the player's AllData.
            PomeloHelper.Pull(r => pulled = r, () => { });
            Until(() => pulled != null);
            Assert.Equal(3, UserLevelDataHelper.GetDataOfLevel(1).StarsWon);
            Assert.Equal(4321, NPlayer.Instance.AllData.levelDatas[1].highestScore);
            long version = -1;
            // After the one sync the server's version is 2, and the same reply fills the seven
            // sign-in entries and the client version.
            PomeloHelper.CheckSyncVersion((v, context, attachment, mail) => version = v, code => { });
            Until(() => version == 2);
            Assert.Equal(7, NPlayer.Instance.SignDataLists.Count);
            Assert.Equal("1.0.0", NPlayer.Instance.ClientVersoin.currentVersion);
        }

        [Fact]
        public void PulledDataWithoutStarAwardsStillLoadsTheRest()
        {
            StartOnTheMap();
            // The data has propDatas and buyAwards but no star awards, and deserializing must not
            // stop at the absent part.
            NPlayer.Instance.DeserializeAllData(new SimpleJson.JsonObject
            {
                { "propDatas", new SimpleJson.JsonObject { { "5", new SimpleJson.JsonObject { { "id", 5 }, { "number", 4 } } } } },
                { "buyAwards", new SimpleJson.JsonObject { { "3", 1 } } }
            });
            Assert.Equal(1, NPlayer.Instance.AllData.buyAwards[3]);
            // Prop 5 with number 4 sets the drill count to 4. It does not add to the one drill
            // from login, which would give 5.
            Assert.Equal(4, Count(BoosterType.Drill));
        }

        [Fact]
        public void SignInNoticesWheelRankingAndCdKeys()
        {
            StartOnTheMap();
            int signed = 0;
            // The first sign-in succeeds and makes signed 1. The second fails and adds 10, so 11
            // means each callback ran exactly once.
            PomeloHelper.Sign(() => signed++, () => signed += 10);
            Until(() => signed == 1);
            PomeloHelper.Sign(() => signed++, () => signed += 10);
            Until(() => signed == 11);

            NetWorkModule.Instance.FetchNotice();
            Until(() => NPlayer.Instance.MailNotices.Count == 3);
            bool taken = false;
            // Taking notice 2 grants one drill, raising the count from 1 to 2, and removes the
            // notice locally.
            NetWorkModule.Instance.NoticeGet(2, () => taken = true);
            Until(() => taken);
            Assert.Equal(2, Count(BoosterType.Drill));
            Assert.False(NPlayer.Instance.MailNotices.ContainsKey(2));
            // Notice 3 grants unlimited lives. Its callback sets taken back to false, which is
            // what the wait looks for.
            NetWorkModule.Instance.NoticeGet(3, () => taken = false);
            Until(() => !taken);
            Assert.True(LivesHelper.HasUnlimitedLives());

            SimpleJson.JsonArray cells = null;
            int wheel = 0;
            PomeloHelper.GetWheelData(res => cells = res, () => { });
            PomeloHelper.RandWheel(id => wheel = id, () => { });
            // Both wheel requests are in flight together, and the wait needs both replies. The
            // eight cells are also kept as RouletteData.
            Until(() => cells != null && wheel > 0);
            Assert.Equal(8, cells.Count);
            Assert.Equal(8, RouletteData.GetRouletteDatas().Count);

            bool ranked = false;
            PomeloHelper.GetRank(r => ranked = true, () => { });
            Until(() => ranked);
            Assert.Equal(NPlayer.Instance.PlayerId, NPlayer.Instance.PlayerRank.playerId);
            Assert.Equal(5, NPlayer.Instance.Ranks.Count);

            List<AwardItem> awards = null;
            var errors = new List<string>();
            // The same code is redeemed twice. The first gives props 1 and 2, and the second fails
            // with the server's already-used text. An unknown code fails with its not-found text.
            PomeloHelper.CdKey("GIFT-0002", a => awards = a, errors.Add);
            PomeloHelper.CdKey("GIFT-0002", a => { }, errors.Add);
            PomeloHelper.CdKey("NO-SUCH-KEY", a => { }, errors.Add);
            Until(() => awards != null && errors.Count == 2);
            Assert.Equal(new[] { 1, 2 }, awards.Select(a => a.PropId));
            Assert.Equal(new[] { "该CDKey已经被使用", "兑换码不存在" }, errors);
        }

        [Fact]
        public void MailFriendsMessagesAndLevelScores()
        {
            StartOnTheMap();
            bool listed = false;
            // GetMailList sorts the server's mail into mails and gMails, one of each here.
            NetWorkModule.Instance.GetMailList(() => listed = true);
            Until(() => listed);
            Assert.Single(NPlayer.Instance.Mail.mails);
            Assert.Single(NPlayer.Instance.Mail.gMails);
            var results = new List<string>();
            PomeloHelper.ReceiveJMail(NPlayer.Instance.Mail.mails[0].id, r => results.Add("ok"), r => results.Add("fail"));
            // The second receipt of the same mail must fail, since the first already took it.
            PomeloHelper.ReceiveJMail(NPlayer.Instance.Mail.mails[0].id, r => results.Add("ok"), r => results.Add("fail"));
            Until(() => results.Count == 2);
            Assert.Equal(new[] { "ok", "fail" }, results);

            bool got = false;
            MyMessageDataHelper.GetData(() => got = true, code => { });
            Until(() => got);
            Assert.Equal(new[] { MessageType.ReceiveLife, MessageType.AskForLife }, MyMessageDataHelper.MessagesList.Select(m => m.MessageType));
            MyMessageDataHelper.MessagesList[0].MessageType = MessageType.ReceiveLifeOk;
            // Marking the received life as ReceiveLifeOk and running BulkOpt handles that message,
            // leaving only the request.
            MyMessageDataHelper.BulkOpt();
            Until(() => MyMessageDataHelper.MessagesList.Count == 1);

            bool friends = false;
            GameFriend found = null;
            PomeloHelper.GetFriend(() => friends = true, () => { });
            PomeloHelper.SearchFriend(1002, f => found = f, e => { });
            Until(() => friends && found != null);
            Assert.Equal("Lily", GameFriendsHelper.GetGameFriendById("1001").Name);
            Assert.Equal("Max", found.Name);
            var done = new List<string>();
            // Add, remove, then remove again: only the third call fails, and its message goes
            // straight into done. A failing add would show as "add " plus its code.
            PomeloHelper.AddFriend(new ArrayList { 1002 }, () => done.Add("added"), c => done.Add("add " + c));
            PomeloHelper.DeleteFriend(new ArrayList { 1002 }, () => done.Add("removed"), done.Add);
            PomeloHelper.DeleteFriend(new ArrayList { 1002 }, () => done.Add("removed"), done.Add);
            Until(() => done.Count == 3);
            Assert.Equal(new[] { "added", "removed", "你已经添删除该好友" }, done);

            SimpleJson.JsonArray scores = null;
            PomeloHelper.GetLevelFriendRank(1, res => scores = res, () => { });
            Until(() => scores != null);
            NPlayer.Instance.DeserializeLevelFriendRank(scores);
            // Level 1's friend scores, once fed to the player, leave one friend cell for that
            // level.
            Assert.Equal(1, GameFriendsHelper.GetFriendsCellDataByLevelCount());

            bool invitable = false;
            // Max, no longer a friend after the delete, must be among the invitable friends
            // returned with success.
            GameFriendsHelper.GetInvitableFriendsAsync((ok, list) => invitable = ok && list.Any(f => f.Name == "Max"), false, false);
            Until(() => invitable);
        }

        [Fact]
        public void TheMailboxAcceptsAllWithinTheDailyAllowance()
        {
            StartOnTheMap();
            bool got = false;
            MyMessageDataHelper.GetData(() => got = true, code => { });
            Until(() => got);
            // The real dialog prefab is used, so AllAgreeClick runs as its button would.
            var mailbox = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Dialog/MyMessageDialog")).GetComponent<MyMessageDialogScript>();
            mailbox.CurrentAudioManager = WelleVo.Lorlabex.CoreUI.Scripts.Dialogs.DialogManager.Instance.CurrentAudioManager;
            // With SndLeft at 0, no life may be sent back, so the ask for a life must stay while
            // the received life is still accepted.
            MyMessageDataHelper.SndLeft = 0;
            // One life is spent first so that accepting has room to add one, and the count is read
            // after the spend.
            LivesHelper.DecreaseOne();
            int lives = LivesHelper.GetLives().NumberOfLives;

            mailbox.AllAgreeClick();
            Until(() => MyMessageDataHelper.MessagesList.Count == 1);

            Assert.Equal(MessageType.AskForLife, MyMessageDataHelper.MessagesList.Single().MessageType);
            Assert.Equal(lives + 1, LivesHelper.GetLives().NumberOfLives);
        }

        [Fact]
        public void AShopOrderIsCreatedAndNotifiedButNothingArrivesUnpaid()
        {
            StartOnTheMap();
            int balance = CoinService.GetCurrencyBalance();
            bool arrived = false, failed = false;
            // Buying shop item 3 makes the server create order 1001 and mark it notified. Without
            // a payment report, neither callback may run.
            NetWorkModule.Instance.Pay(3, shop => arrived = true, shop => failed = true);
            Until(() => _server.OrderStatus(1001) == "notified");
            // Two more seconds of frames show that nothing arrives late.
            Host.Run(2f);
            Assert.False(arrived || failed);
            Assert.Equal(balance, CoinService.GetCurrencyBalance());
        }

        [Fact]
        public void HotUpdateManifestLevelDownloadAndANewerClientResumedAfterLogin()
        {
            HotUpdateHelper.instance.Syn();
            Assert.Equal("level_002.txt", HotUpdateHelper.instance.GetFileEntity(2).Id);
            string path = Path.Combine(Application.persistentDataPath, "level_2.dat");
            // The level is saved under another local name. Its size must match the manifest, and
            // the level factory must then load it as level 2.
            HotUpdateHelper.instance.SynDownLoadLevel(2, path);
            Assert.Equal(NetState.DownLoaded, HotUpdateHelper.instance.NetWorkState);
            Assert.Equal(HotUpdateHelper.instance.GetFileEntity(2).FileSize, new FileInfo(path).Length);
            Assert.Equal(2, new TiledExportLevelFactory().LoadLevel(2).LevelNo);

            // A newer client version on the server makes login download the apk.
            _server.ClientVersion = "1.1.0";
            string apk = Path.Combine(Application.persistentDataPath, "game_1.1.0.apk");
            byte[] whole = new WWW(_server.Url + "apk/game_1.1.0.apk").bytes;
            // The first 1000 bytes on disk act as an interrupted download. The finished file must
            // equal the whole apk, so the rest was appended from byte 1000.
            File.WriteAllBytes(apk, whole.Take(1000).ToArray());
            StartOnTheMap();
            // Polls up to 2000 times at 5 ms, about ten seconds, for the full length. The extra 50
            // ms lets the last write settle before the bytes are read.
            for (int i = 0; i < 2000 && new FileInfo(apk).Length < whole.Length; i++) System.Threading.Thread.Sleep(5);
            System.Threading.Thread.Sleep(50);
            Assert.Equal(whole, File.ReadAllBytes(apk));
        }

        [Fact]
        public void AnApkDownloadThatFailsIsLeftToResumeAndABadOneIsNotKept()
        {
            _server.ClientVersion = "1.1.0";
            string apk = Path.Combine(Application.persistentDataPath, "game_1.1.0.apk");
            // The private thread field holds the download thread, and joining it waits until the
            // background download ends.
            var thread = typeof(HotUpdateHelper).GetField("thread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            HotUpdateHelper.instance.Resume2BreakDownLoad("game_1.1.0.apk", Application.persistentDataPath, _server.Url + "apk/gone", 4096, string.Empty);
            ((System.Threading.Thread)thread.GetValue(HotUpdateHelper.instance)).Join(5000);
            // A 1000-byte file of zeros takes the apk's place. Once login has started the
            // download, the file must not be kept.
            File.WriteAllBytes(apk, new byte[1000]);
            StartOnTheMap();
            ((System.Threading.Thread)thread.GetValue(HotUpdateHelper.instance)).Join(10000);
            Assert.False(File.Exists(apk));
        }

        [Fact]
        public void TheBusyMaskShowsWhileARequestIsPending()
        {
            StartOnTheMap();
            Assert.False(LoadingMask.Instance.Mark.activeSelf);
            bool done = false;
            PomeloHelper.GetFriend(() => done = true, () => { });
            // The request counts as pending right after it is sent, before any frame runs.
            Assert.Equal(1, PomeloHelper.InRequestCount);
            // Update is invoked directly so the mask reacts to the pending count without running a
            // frame that could also deliver the reply.
            typeof(LoadingMask).GetMethod("Update", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(LoadingMask.Instance, null);
            Assert.True(LoadingMask.Instance.Mark.activeSelf);
            Until(() => done);
            // One frame after the reply lets Update see no pending request and hide the mask.
            Host.RunFrame();
            Assert.False(LoadingMask.Instance.Mark.activeSelf);
        }

        [Fact]
        public void TheBusyMaskPlayedForADurationStaysThatLongAndThenRunsItsCallback()
        {
            StartOnTheMap();
            // Waits out the login's requests so that only PlayLoad can be showing the mask.
            Until(() => PomeloHelper.InRequestCount == 0);
            LoadingMask mask = LoadingMask.Instance;
            bool called = false;
            // Played for 1 s with a callback: at 0.5 s the mask is up and nothing has been called,
            // and by 1.5 s the callback has run and the mask is gone.
            mask.PlayLoad(() => called = true, 1f);
            Host.Run(0.5f);
            Assert.False(called);
            Assert.True(mask.Mark.activeSelf);
            Host.Run(1f);
            Assert.True(called);
            Assert.False(mask.Mark.activeSelf);

            // The overload without a callback also keeps the mask for its duration.
            mask.PlayLoad(1f, true);
            Host.Run(0.5f);
            Assert.True(mask.Mark.activeSelf);
            Host.Run(1f);
            Assert.False(mask.Mark.activeSelf);
        }
    }
}
