using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FendeNor.Lorlabex.Core.NetUtils.Backend;
using net.pomelo;
using UnityEngine;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.MatchEngine.Libs.DataStore;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// The backend commands, each sent through BackendCaller to the stand-in server as its caller
    /// would, after the first scene has logged in; the effects are read where ProcessReply puts them.
    /// </summary>
    public class BackendCommandTests : IDisposable
    {
        private readonly GameServer.Server _server;
        private readonly int _me;

        public BackendCommandTests()
        {
            _server = TestGame.StartWithServer();
            FB.GraphUrl = _server.Url + "graph";
            FB.UserId = "fb-77";
            FBRequestAcceptCommand.ConsumedMessageHolder.Clear();
            FBRequestAcceptAndSendCommand.ConsumedMessageHolder.Clear();
            new GameObject("Login").AddComponent<LoginSceneScript>();
            Until(() => LoginSceneScript.LoggedIn);
            _me = NPlayer.Instance.PlayerId;
        }

        public void Dispose()
        {
            TestGame.Stop(_server);
        }

        /// <summary>Sends the command and waits for the callback; the reply, already handed to ProcessReply.</summary>
        private static CommandReply Call(Command command, BackendCallResult expected = BackendCallResult.SUCCESS)
        {
            BackendCallResult? result = null;
            CommandReplies replies = null;
            BackendCaller.DoCallAsync(command, (r, rs) => { result = r; replies = rs; });
            Until(() => result != null);
            Assert.Equal(expected, result);
            return replies == null ? null : replies._replies.Single();
        }

        private static int Lives { get { return LivesHelper.GetLives().NumberOfLives; } }

        /// <summary>The inbox after a message id: (id, subject, request id).</summary>
        private static List<Tuple<string, string, string>> Inbox(int after = 0)
        {
            var reply = Call(new FetchmsgCommand(after));
            Assert.True(reply.Success);
            return reply.Data["msgs"].Children.Select(m => Tuple.Create((string)m["id"], (string)m["subject"], (string)m["request_id"])).ToList();
        }

        [Fact]
        public void LifeAndInviteRequestsSendAcceptOnceAnswerCheckRejectAndKeepTheQuota()
        {
            LivesHelper.DecreaseOne();
            LivesHelper.DecreaseOne();
            Assert.Equal(3, Lives);
            var inbox = Inbox();
            string life = inbox.Single(m => m.Item2 == "1").Item1, ask = inbox.Single(m => m.Item2 == "0").Item1;

            // Quota: only the friend (Lily, 1001) may be asked; Max (1002) may be invited.
            Assert.Equal(new[] { "1001" }, (string[])Call(new FBInboxQuotaCommand(new[] { "1001", "1002" }, HelpType.AskLife)).PayLoad);
            Assert.Equal(new[] { "1002" }, (string[])Call(new FBInboxQuotaCommand(new[] { "1001", "1002" }, HelpType.Invite)).PayLoad);

            // Send an ask: Lily answers it with a life; she cannot be asked again today.
            Assert.True(Call(new FBRequestSendCommand(new HashSet<string> { "1001" }, "req-1", HelpType.AskLife, new HashSet<string>())).Success);
            Assert.Null(Call(new FBInboxQuotaCommand(new[] { "1001" }, HelpType.AskLife)).PayLoad);
            var answer = Inbox(int.Parse(ask)).Single();
            Assert.Equal("1", answer.Item2);
            Assert.Equal(new KeyValuePair<string, bool>("req-1", true), Call(new FBRequestAcceptAndSendCheckCommand("req-1")).PayLoad);
            Assert.Equal(new KeyValuePair<string, bool>("req-9", false), Call(new FBRequestAcceptAndSendCheckCommand("req-9")).PayLoad);

            // Accept a life: one life, once, whichever way the message is accepted again, and after a restart.
            Assert.True(Call(new FBRequestAcceptCommand(MessageType.ReceiveLife, life)).Success);
            Assert.Equal(4, Lives);
            Assert.False(Call(new FBRequestAcceptCommand(MessageType.ReceiveLife, life)).Success);
            Assert.False(Call(new FBRequestAcceptAndSendCommand(life, "1001", "req-2", MessageType.ReceiveLife, HelpType.SendLife, null)).Success);
            FBRequestAcceptCommand.ConsumedMessageHolder.Clear();
            Assert.False(Call(new FBRequestAcceptCommand(MessageType.ReceiveLife, life)).Success);
            Assert.Equal(4, Lives);

            // Accept Lily's answer and send a life back: one life, and her request counts as answered.
            Assert.True(Call(new FBRequestAcceptAndSendCommand(answer.Item1, "1001", "req-3", MessageType.ReceiveLife, HelpType.SendLife, null)).Success);
            Assert.Equal(5, Lives);
            Assert.Equal(new KeyValuePair<string, bool>(answer.Item3, true), Call(new FBRequestAcceptAndSendCheckCommand(answer.Item3)).PayLoad);

            // Reject Lily's ask: it leaves the inbox, and cannot be rejected twice.
            Assert.True(Call(new FBRequestRejectCommand(ask)).Success);
            Assert.Empty(Inbox());
            Assert.False(Call(new FBRequestRejectCommand(ask)).Success);
        }

        [Fact]
        public void BalanceLeaderboardAndFriendsComeFromTheServer()
        {
            BalanceHelper.SetBalance(7, true);
            Assert.True(Call(new GetBalanceCommand()).Success);
            Assert.Equal(50, BalanceHelper.GetBalance());

            Assert.True(Call(new FriendListCommond()).Success);
            Assert.Equal(_me.ToString(), GlobalLeadboardHelper.getMyCell().Id);
            var cells = GlobalLeadboardHelper.GetCells();
            Assert.Equal(Enumerable.Range(1, 5), cells.Select(c => c.Rank));
            Assert.Equal("Zoe", cells[0].Name);
            Assert.Equal(GlobalLeadboardHelper.getMyCell().Rank, cells.Single(c => c.Id == _me.ToString()).Rank);

            DataService.GetInstance().SetValue(DataStoreKey.SinaData, new SinaData { SinaId = "s1", NickName = "old" });
            Assert.True(Call(new AddfriendCommand("1002")).Success);
            Assert.False(Call(new AddfriendCommand("1002")).Success);
            Assert.True(Call(new GameFriendsCommand()).Success);
            Assert.Equal(_me.ToString(), GameFriendsHelper.Self.FacebookId);
            Assert.Equal("player" + _me, GameFriendsHelper.Self.Name);
            Assert.Equal("player" + _me, ((SinaData)DataService.GetInstance().GetValue(DataStoreKey.SinaData)).NickName);
            var friends = GameFriendsHelper.GetGameFriends();
            Assert.Equal(new[] { "Lily", "Max" }, friends.Select(f => f.Name));
            Assert.Equal(13, friends[0].LevelProgress);
        }

        [Fact]
        public void GameConfigActivitiesNoticesAdsMessagesWinnerAndThePrizeAddress()
        {
            Assert.True(Call(new GameConfigCommand()).Success);
            Assert.True(GameConfigCommand.hasInit);
            Assert.Equal(200, Constants.MaxLevel);
            Assert.Equal(1, PlayerPrefs.GetInt(IDSPlayerPrefsKeys.OpenSocial.ToString()));
            Assert.Equal(1.5f, PlayerPrefs.GetFloat(IDSPlayerPrefsKeys.PaymentConfig.ToString()));
            _server.SetConfig("mapnum", 350);
            _server.SetConfig("social", 0);
            Call(new GameConfigCommand());
            Assert.Equal(350, Constants.MaxLevel);
            Assert.Equal(0, PlayerPrefs.GetInt(IDSPlayerPrefsKeys.OpenSocial.ToString()));

            var login = Call(new GetConfigCommand(new Hashtable { { "act_type", "login" } }));
            Assert.True(login.Success);
            Assert.Equal(7, login.Data["config"]["days"].AsInt);
            Assert.False(Call(new GetConfigCommand(new Hashtable { { "act_type", "nothing" } })).Success);
            var notices = Call(new NoticeCommand());
            Assert.True(notices.Success);
            Assert.Equal(3, notices.Data["notices"].Children.Count());
            var ads = Call(new ADVideoCommand());
            Assert.True(ads.Success);
            Assert.Equal(5, ads.Data["daily_max"].AsInt);
            Assert.Equal(2, Inbox().Count);
            var winner = Call(new GetIamWinnerCfgCommand());
            Assert.True(winner.Success);
            Assert.False(winner.Data["winner"].AsBool);

            Assert.True(Call(new ActivityUploadAddressCommand(1, 3, "Ann", "555-0100", "1 Main St")).Success);
            Assert.Equal("555-0100", (string)_server.PrizeAddress(_me, 1)["tel"]);
            Assert.Equal(3, (int)_server.PrizeAddress(_me, 1)["level"]);
            Assert.True(Call(new GetIamWinnerCfgCommand()).Data["address_sent"].AsBool);
            Assert.False(Call(new ActivityUploadAddressCommand(2, 3, "Ann", "", "1 Main St")).Success);
            Assert.Null(_server.PrizeAddress(_me, 2));
        }

        [Fact]
        public void FacebookSharePostsTheOpenGraphObjectAndLogoutCleansUp()
        {
            Assert.True(Call(new FacebookShareCommand("beat", "Level 3", "1200", "3", true)).Success);
            var post = _server.GraphPosts().Single();
            Assert.Equal("fb-77", (string)post["user"]);
            Assert.Equal("/me/puzzle:beat", (string)post["path"]);
            Assert.Equal(_server.Url + "og/level?p1=Level%203&p2=1200&p3=3", (string)post["level"]);
            Assert.Matches("^og__[0-9A-Za-z]{16}$", (string)post["ref"]);
            Assert.Equal("true", (string)post["fb:explicitly_shared"]);

            _server.LinkFacebook(_me, "fb-77");
            Services.GetDataService().SetValue(DataStoreKey.FacebookId, "fb-77");
            BalanceHelper.SetBalance(7, true);
            GameFriendsHelper.Add(new GameFriend("Lily", "1001", 13, null, 20));
            GameFriendsHelper.Self = new GameFriend("me", _me.ToString(), 1, null, 0);
            Assert.True(Call(new FacebookLogoutCommand()).Success);
            Assert.Null(Services.GetDataService().GetValue(DataStoreKey.FacebookId));
            Assert.Null(_server.FacebookIdOf(_me));
            Assert.Empty(GameFriendsHelper.GetGameFriends());
            Assert.Null(GameFriendsHelper.Self);
            Assert.Equal(50, BalanceHelper.GetBalance());
        }

        [Fact]
        public void AFailedReplyOrNoServerLeavesTheStateAsItWas()
        {
            BalanceHelper.SetBalance(7, true);
            GamePrefs.Token = "not-a-session";
            var refused = Call(new GetBalanceCommand());
            Assert.False(refused.Success);
            Assert.Equal(401, refused.error);
            Assert.Equal(7, BalanceHelper.GetBalance());

            _server.Stop();
            Assert.Null(Call(new GetBalanceCommand(), BackendCallResult.NO_INTERNET));
            Assert.Equal(7, BalanceHelper.GetBalance());
        }
    }
}
