// Stand-in game server: the Pomelo routes of net/pomelo/PomeloHelper.cs, answered from the player's state with
// the JSON shapes PomeloHelper, NetWorkModule and NPlayer read. Code 200 is ok. Before connector entry only the
// handshake, the gate and the entry route answer; the others answer code 500.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private JObject Handle(Session session, string route, JObject msg, List<Action> outbox)
        {
            switch (route)
            {
                case "sys.handshake":
                    return new JObject { ["code"] = 200, ["sys"] = new JObject { ["heartbeat"] = 0 }, ["user"] = msg["user"] ?? new JObject() };
                case "gateway.gateHandler.queryEntry":
                    return new JObject { ["code"] = 200, ["host"] = "127.0.0.1", ["port"] = Port };
                case "connector.entryHandler.entry":
                    return ConnectorEntry(session, msg);
            }
            var player = session.Player;
            if (player == null) return new JObject { ["code"] = 500, ["msg"] = "no connector entry yet" };
            Roll(player);
            Refill(player);
            switch (route)
            {
                case "game.gameHandler.pull": return Pull(player);
                case "game.gameHandler.sync": return Sync(player, msg);
                case "game.gameHandler.version": return Version(player);
                case "game.gameHandler.entry":
                    return new JObject { ["code"] = 200, ["status"] = SignStatus(player) };
                case "game.gameHandler.showSign":
                case "game.gameHandler.fakeShowSign":
                    var show = SignStatus(player);
                    show["code"] = 200;
                    show["signItems"] = SignItems();
                    return show;
                case "game.gameHandler.sign":
                case "game.gameHandler.fakeSign": return Sign(player);
                case "game.gameHandler.notice":
                    return new JObject { ["code"] = 200, ["res"] = new JArray(player.Notices.Where(n => !n.Taken).Select(NoticeJson)) };
                case "game.gameHandler.noticeGet":
                    var notice = player.Notices.FirstOrDefault(n => n.Id == msg.Value<int?>("id") && !n.Taken);
                    if (notice == null) return new JObject { ["code"] = 500 };
                    notice.Taken = true;
                    Grant(player, 0, notice.Attachment);
                    return new JObject { ["code"] = 200, ["id"] = notice.Id };
                case "game.gameHandler.roulette":
                    return new JObject { ["code"] = 200, ["rouletteId"] = 1 + random.Next(8) };
                case "game.gameHandler.getWheelData":
                    return new JObject { ["code"] = 200, ["res"] = new JArray(Wheel.Select(w => new JObject { ["id"] = w[0], ["propId"] = w[1], ["number"] = w[2], ["weight"] = w[3] })) };
                case "game.gameHandler.randWheel": return RandWheel(player);
                case "game.gameHandler.cdkey":
                    var used = CdKeyUse(player, msg.Value<string>("id"));
                    if (used.Value<int>("code") == 200)
                    {
                        var awards = used.Value<string>("id").Split(',');
                        var counts = used.Value<string>("number").Split(',');
                        for (int i = 0; i < awards.Length; i++) Credit(player, int.Parse(awards[i]), int.Parse(counts[i]));
                    }
                    return used;
                case "game.gameHandler.friendList":
                    var list = new JArray(FriendJson(player, player));
                    foreach (var id in player.Friends) list.Add(FriendJson(player, players[id]));
                    return new JObject { ["code"] = 200, ["res"] = list };
                case "game.gameHandler.getStranger":
                    var strangers = players.Values.Where(p => p != player && !player.Friends.Contains(p.Id)).OrderBy(p => p.Id).Take(10);
                    return new JObject { ["code"] = 200, ["res"] = new JArray(strangers.Select(p => FriendJson(p, p))) };
                case "game.gameHandler.searchFriend":
                    Player found;
                    if (!players.TryGetValue(msg.Value<int?>("toId") ?? 0, out found)) return new JObject { ["code"] = 3001 };
                    return new JObject { ["code"] = 200, ["res"] = FriendJson(found, found) };
                case "game.gameHandler.addFriend": return AddFriend(player, Ids(msg["toId"]));
                case "game.gameHandler.removeFriend": return RemoveFriend(player, Ids(msg["toId"]));
                case "game.gameHandler.LevelFriendRank": return LevelFriendRank(player, msg.Value<int?>("levelNO") ?? 0);
                case "game.gameHandler.getActivityReward":
                    var key = msg.Value<string>("config_id") + "/" + msg.Value<string>("target");
                    return new JObject { ["code"] = player.ActivityRewards.Add(key) ? 6000 : 6001 };
                case "game.gameHandler.sendMail": return SendMail(player, msg, outbox);
                case "game.gameHandler.receiveMail":
                    return new JObject
                    {
                        ["code"] = 200,
                        ["result"] = new JArray(player.Inbox.Where(m => m.Subject != "2").Select(MessageJson)),
                        ["notice"] = new JArray(player.Notices.Where(n => n.Type == 2 && !n.Taken).Select(NoticeJson)),
                        ["record"] = LivesRecord(player)
                    };
                case "game.gameHandler.receiveFriendMail":
                    return new JObject { ["code"] = 200, ["result"] = new JArray(player.Inbox.Where(m => m.Subject == "2").Select(MessageJson)) };
                case "game.gameHandler.handleMail": return HandleMail(player, msg, outbox);
                case "game.gameHandler.mailList":
                    return new JObject
                    {
                        ["code"] = 200,
                        ["mails"] = new JObject
                        {
                            ["mails"] = new JArray(player.Mails.Select(m => MailJson(m, m.Received))),
                            ["gMails"] = new JArray(globalMails.Select(m => MailJson(m, player.GlobalMailsReceived.Contains(m.Id))))
                        }
                    };
                case "game.gameHandler.receiveJMail":
                    var mail = player.Mails.FirstOrDefault(m => m.Id == msg.Value<long?>("mailId") && !m.Received);
                    if (mail == null) return new JObject { ["code"] = 500 };
                    mail.Received = true;
                    Grant(player, 0, mail.Attachment);
                    return new JObject { ["code"] = 200 };
                case "game.gameHandler.receiveGlobalMail":
                    long gId = msg.Value<long?>("mailId") ?? 0;
                    if (!globalMails.Any(m => m.Id == gId) || !player.GlobalMailsReceived.Add(gId)) return new JObject { ["code"] = 500 };
                    Grant(player, 0, globalMails.First(m => m.Id == gId).Attachment);
                    return new JObject { ["code"] = 200 };
                case "game.gameHandler.attachment":
                    foreach (var a in player.Attachments.Where(a => !a.Received)) PushTo(player, "onAttachment", AttachmentJson(a), outbox);
                    return new JObject { ["code"] = 200 };
                case "game.gameHandler.attachmentReceive":
                    var att = player.Attachments.FirstOrDefault(a => a.Id == msg.Value<long?>("id") && !a.Received);
                    if (att == null) return new JObject { ["code"] = 500 };
                    att.Received = true;
                    return new JObject { ["code"] = 200 };
                case "rank.rankHandler.getRanking": return Ranking(player);
            }
            return new JObject { ["code"] = 404, ["msg"] = "no route " + route };
        }

        private JObject ConnectorEntry(Session session, JObject msg)
        {
            int id;
            string token = msg.Value<string>("token") ?? string.Empty;
            if (!tokens.TryGetValue(token, out id) || refused.Contains(players[id].Identity ?? string.Empty))
            {
                return new JObject { ["code"] = 1004, ["msg"] = "identity refused" };
            }
            var player = players[id];
            if (player.Session != null && player.Session != session) player.Session.Close();
            player.Session = session;
            session.Player = player;
            if (player.LastOffline > 0 && !IsToday(player.LastOffline)) player.OnlineDays++;
            return new JObject { ["code"] = 200, ["playerId"] = player.Id, ["secretKey"] = token.Substring(0, 16) };
        }

        private JObject Pull(Player p)
        {
            var props = new JObject();
            foreach (var prop in p.Props.OrderBy(x => x.Key)) props[prop.Key.ToString()] = new JObject { ["id"] = prop.Key, ["number"] = prop.Value };
            var levels = new JObject();
            foreach (var l in p.Levels.Values.OrderBy(x => x.Id))
            {
                levels[l.Id.ToString()] = new JObject
                {
                    ["id"] = l.Id, ["star"] = l.Star, ["highestScore"] = l.HighestScore,
                    ["firstThroughTime"] = l.FirstThroughTime, ["highestScoreTime"] = l.HighestScoreTime
                };
            }
            return new JObject
            {
                ["code"] = 200,
                ["version"] = p.SyncVersion,
                ["player"] = new JObject
                {
                    ["id"] = p.Id, ["serverId"] = 1, ["name"] = p.Name, ["nickname"] = p.Nickname, ["userId"] = long.Parse(p.Uid),
                    ["createTime"] = p.CreateTime, ["disable"] = false, ["level"] = 1, ["coin"] = p.Coin, ["gold"] = p.Gold,
                    ["stamina"] = p.Stamina, ["levelProgress"] = p.LevelProgress, ["allScore"] = p.AllScore, ["allStar"] = p.AllStar,
                    ["gmLevel"] = 0, ["guideStep"] = p.GuideStep.DeepClone(), ["boosterStep"] = p.BoosterStep,
                    ["unlimitedLives"] = p.UnlimitedLives, ["wheelSpinTime"] = p.WheelSpinTime, ["wheelSpinCount"] = p.WheelSpinCount,
                    ["avatarUrl"] = p.AvatarUrl, ["lastOfflineAt"] = p.LastOffline.ToString()
                },
                ["playerA"] = new JObject
                {
                    ["id"] = p.Id, ["gameDay"] = p.OnlineDays, ["onlineDay"] = p.OnlineDays, ["onlineTime"] = 0,
                    ["lastOffline"] = p.LastOffline, ["lastRecoveryAt"] = p.Stamina < MaxLives ? p.RecoveryStart + LifeMs : 0, ["lastDayStar"] = 0, ["lastDayGates"] = 0, ["signAt"] = p.SignAt
                },
                ["allDatas"] = new JObject
                {
                    ["propDatas"] = props, ["levelDatas"] = levels, ["starAwards"] = p.StarAwards.DeepClone(),
                    ["buyAwards"] = p.BuyAwards.DeepClone(), ["activities"] = p.Activities.DeepClone(),
                    ["shopDatas"] = p.ShopDatas.DeepClone(), ["adDatas"] = p.AdDatas.DeepClone()
                }
            };
        }

        /// <summary>
        /// Applies the operations wherever they stand in allOperations (at any depth): an object with "id"
        /// and a "star" or "highestScore" above 0 is a played level (best star and score kept); "consumPropDatas"
        /// {propId: n} takes props, "propDatas" {propId: n} sets them, "awardCoin" adds coin, "awardStamina" adds
        /// lives (or takes them, a lost level's -1, starting the refill from the most lives), "coin" and
        /// "gold" set the balances, "unlimitedLives" sets its end time (ms); "guideStep", "boosterStep",
        /// "starAwards", "buyAwards", "activities", "shopDatas" and "adDatas" replace what the server keeps.
        /// The balances the device sends do not hold yet the attachments it has not acknowledged, so those are
        /// credited again. The version goes up by one.
        /// </summary>
        private JObject Sync(Player p, JObject msg)
        {
            var ops = msg["allOperations"] as JArray;
            if (ops == null) return new JObject { ["code"] = 500, ["msg"] = "no allOperations" };
            foreach (var op in ops) Apply(p, op);
            if (ops.Any(op => op["gold"] != null)) foreach (var a in p.Attachments.Where(a => !a.Received)) Grant(p, a.Diamond, a.Attachment_);
            p.SyncVersion++;
            return new JObject { ["code"] = 200, ["version"] = p.SyncVersion };
        }

        private void Apply(Player p, JToken token)
        {
            if (token is JArray)
            {
                foreach (var item in token) Apply(p, item);
                return;
            }
            var op = token as JObject;
            if (op == null) return;
            if (op["id"] != null && (op.Value<int?>("star") > 0 || op.Value<int?>("highestScore") > 0))
            {
                int id = op.Value<int>("id");
                LevelRecord level;
                if (!p.Levels.TryGetValue(id, out level)) p.Levels[id] = level = new LevelRecord { Id = id, FirstThroughTime = NowMs };
                level.Star = Math.Max(level.Star, op.Value<int?>("star") ?? 0);
                int score = op.Value<int?>("highestScore") ?? 0;
                if (score > level.HighestScore)
                {
                    level.HighestScore = score;
                    level.HighestScoreTime = NowMs;
                }
            }
            foreach (var member in op.Properties())
            {
                switch (member.Name)
                {
                    case "consumPropDatas":
                        foreach (var used in Members(member.Value)) p.Props[used.Key] = Math.Max(0, (p.Props.TryGetValue(used.Key, out var n) ? n : 0) - used.Value);
                        break;
                    case "propDatas":
                        foreach (var set in Members(member.Value)) p.Props[set.Key] = set.Value;
                        break;
                    case "awardCoin": p.Coin += member.Value.Value<int>(); break;
                    case "awardStamina":
                        if (p.Stamina >= MaxLives) p.RecoveryStart = NowMs;
                        p.Stamina += member.Value.Value<int>();
                        break;
                    case "coin": p.Coin = member.Value.Value<int>(); break;
                    case "gold": p.Gold = member.Value.Value<int>(); break;
                    case "unlimitedLives": p.UnlimitedLives = member.Value.Value<long>(); break;
                    case "boosterStep": p.BoosterStep = member.Value.Value<int>(); break;
                    case "guideStep": if (member.Value is JObject) p.GuideStep = (JObject)member.Value; break;
                    case "starAwards": if (member.Value is JObject) p.StarAwards = (JObject)member.Value; break;
                    case "buyAwards": if (member.Value is JObject) p.BuyAwards = (JObject)member.Value; break;
                    case "activities": if (member.Value is JObject) p.Activities = (JObject)member.Value; break;
                    case "shopDatas": if (member.Value is JObject) p.ShopDatas = (JObject)member.Value; break;
                    case "adDatas": if (member.Value is JObject) p.AdDatas = (JObject)member.Value; break;
                    default:
                        if (member.Value is JObject || member.Value is JArray) Apply(p, member.Value);
                        break;
                }
            }
        }

        /// <summary>{propId: n} or {propId: {number: n}} as pairs.</summary>
        private static IEnumerable<KeyValuePair<int, int>> Members(JToken token)
        {
            var obj = token as JObject;
            if (obj == null) yield break;
            foreach (var member in obj.Properties())
            {
                int key;
                if (!int.TryParse(member.Name, out key)) continue;
                var value = member.Value is JObject ? member.Value["number"] : member.Value;
                if (value != null) yield return new KeyValuePair<int, int>(key, value.Value<int>());
            }
        }

        private JObject Version(Player p)
        {
            var result = new JObject
            {
                ["code"] = 200,
                ["version"] = p.SyncVersion,
                ["now"] = NowMs,
                ["contextTime"] = startedAt,
                ["notice"] = new JArray(p.Notices.Where(n => !n.Taken).Select(NoticeJson)),
                ["signItems"] = SignItems(),
                ["signStep"] = p.SignStep,
                ["curSign"] = SignedToday(p) ? p.SignStep - 1 : p.SignStep % 7
            };
            var pending = p.Attachments.Where(a => !a.Received).ToList();
            if (pending.Count > 0) result["attachmentTime"] = pending.Max(a => a.CreateTime);
            return result;
        }

        private JObject SignStatus(Player p)
        {
            return new JObject { ["signStep"] = p.SignStep, ["signStatus"] = SignedToday(p) ? 1 : 0, ["signAt"] = p.SignAt };
        }

        /// <summary>Seven days of sign-in rewards; each cell's props is itself JSON text.</summary>
        private static JArray SignItems()
        {
            int[][] days = { new[] { 101, 50 }, new[] { 1, 1 }, new[] { 100, 5 }, new[] { 2, 1 }, new[] { 101, 100 }, new[] { 5, 1 }, new[] { 100, 20 } };
            var items = new JArray();
            for (int i = 0; i < days.Length; i++)
            {
                var props = new JArray(new JObject { ["propId"] = days[i][0], ["propNum"] = days[i][1] });
                items.Add(new JObject { ["id"] = i + 1, ["props"] = props.ToString(Newtonsoft.Json.Formatting.None) });
            }
            return items;
        }

        /// <summary>Once a day: the step goes round a week of rewards (the rewards are the game's to grant).</summary>
        private JObject Sign(Player p)
        {
            if (SignedToday(p)) return new JObject { ["code"] = 200, ["success"] = false, ["signStep"] = p.SignStep };
            p.SignStep = p.SignStep % 7 + 1;
            p.SignAt = NowMs;
            return new JObject { ["code"] = 200, ["success"] = true, ["signStep"] = p.SignStep, ["signAt"] = p.SignAt };
        }

        /// <summary>The wheel's cells: id, prop id, amount, weight.</summary>
        private static readonly int[][] Wheel =
        {
            new[] { 1, 101, 50, 30 }, new[] { 2, 1, 1, 15 }, new[] { 3, 2, 1, 15 }, new[] { 4, 100, 5, 10 },
            new[] { 5, 101, 200, 10 }, new[] { 6, 5, 1, 10 }, new[] { 7, 4, 1, 8 }, new[] { 8, 100, 50, 2 }
        };

        private JObject RandWheel(Player p)
        {
            int roll = random.Next(Wheel.Sum(w => w[3]));
            var cell = Wheel.First(w => (roll -= w[3]) < 0);
            p.WheelSpinTime = NowMs;
            p.WheelSpinCount++;
            return new JObject { ["code"] = 200, ["wheelId"] = cell[0], ["propId"] = cell[1], ["number"] = cell[2] };
        }

        /// <summary>A CD key is used once: 500 when there is no such key, 5001 when it was used.</summary>
        private JObject CdKeyUse(Player p, string key)
        {
            CdKey cdKey;
            if (key == null || !cdKeys.TryGetValue(key, out cdKey)) return new JObject { ["code"] = 500 };
            if (cdKey.UsedBy != 0) return new JObject { ["code"] = 5001 };
            cdKey.UsedBy = p.Id;
            return new JObject { ["code"] = 200, ["id"] = cdKey.Ids, ["number"] = cdKey.Numbers };
        }

        /// <summary>An entry of a friend list as seen by the viewer: id is the viewer, toId the friend.</summary>
        private JObject FriendJson(Player viewer, Player friend)
        {
            return new JObject
            {
                ["id"] = viewer.Id.ToString(), ["toId"] = friend.Id.ToString(), ["nickname"] = friend.Nickname,
                ["levelProgress"] = friend.LevelProgress, ["allStar"] = friend.AllStar, ["avatarUrl"] = friend.AvatarUrl,
                ["lastOfflineAt"] = friend.LastOffline.ToString(), ["lastDayGates"] = 0, ["lastDayStar"] = 0
            };
        }

        private static List<int> Ids(JToken token)
        {
            var ids = new List<int>();
            if (token is JArray)
            {
                foreach (var t in token) ids.Add(t.Value<int>());
            }
            else if (token != null) ids.Add(token.Value<int>());
            return ids;
        }

        /// <summary>Friends both ways at once: 3001 for an unknown player, 3002 for oneself, 3003 when already friends.</summary>
        private JObject AddFriend(Player p, List<int> ids)
        {
            if (ids.Count == 0 || ids.Any(id => !players.ContainsKey(id))) return new JObject { ["code"] = 3001 };
            if (ids.Contains(p.Id)) return new JObject { ["code"] = 3002 };
            if (ids.All(id => p.Friends.Contains(id))) return new JObject { ["code"] = 3003 };
            foreach (var id in ids)
            {
                MakeFriends(p, players[id]);
            }
            return new JObject { ["code"] = 200, ["res"] = new JArray(ids) };
        }

        /// <summary>3001 for an unknown player, 4004 when not a friend.</summary>
        private JObject RemoveFriend(Player p, List<int> ids)
        {
            if (ids.Count == 0 || ids.Any(id => !players.ContainsKey(id))) return new JObject { ["code"] = 3001 };
            if (ids.Any(id => !p.Friends.Contains(id))) return new JObject { ["code"] = 4004 };
            foreach (var id in ids)
            {
                p.Friends.Remove(id);
                players[id].Friends.Remove(p.Id);
            }
            return new JObject { ["code"] = 200 };
        }

        private JObject LevelFriendRank(Player p, int level)
        {
            var res = new JArray();
            var who = new[] { p }.Concat(p.Friends.Select(id => players[id]));
            foreach (var f in who.Where(f => f.Levels.ContainsKey(level)).OrderByDescending(f => f.Levels[level].HighestScore))
            {
                var l = f.Levels[level];
                res.Add(new JObject { ["playerId"] = f.Id, ["data"] = new JObject { ["id"] = l.Id, ["highestScore"] = l.HighestScore, ["star"] = l.Star } });
            }
            return new JObject { ["code"] = 200, ["res"] = res };
        }

        private JObject MessageJson(FriendMessage m)
        {
            var from = players[m.FromId];
            return new JObject
            {
                ["id"] = m.Id, ["fromId"] = m.FromId.ToString(), ["toId"] = m.ToId.ToString(), ["subject"] = m.Subject,
                ["content"] = m.Content, ["attachment"] = m.Attachment,
                ["JPlayer"] = new JObject { ["nickName"] = from.Nickname, ["avater"] = from.AvatarUrl }
            };
        }

        private JObject LivesRecord(Player p)
        {
            return new JObject { ["SndLiveLeft"] = -p.LivesSent, ["RcvLiveLeft"] = -p.LivesReceived, ["GetMax"] = LivesADay, ["GiveMax"] = LivesADay };
        }

        /// <summary>
        /// Delivers a friend message to each recipient. A life (subject "1") counts against the day's
        /// gifts (4001 past them). An ask (subject "0") goes once a day to each friend; AskForLiveAt is
        /// true when some recipient had already been asked today. The stand-in's own players (Lily, Max,
        /// Zoe, Sam) answer an ask with a life and take a friend request (subject "2") at once.
        /// </summary>
        private JObject SendMail(Player p, JObject msg, List<Action> outbox)
        {
            var ids = Ids(msg["toId"]);
            string subject = msg.Value<string>("subject") ?? string.Empty;
            if (ids.Count == 0 || ids.Any(id => !players.ContainsKey(id))) return new JObject { ["code"] = 3001 };
            if (subject == "1" && p.LivesSent + ids.Count > LivesADay) return new JObject { ["code"] = 4001, ["record"] = LivesRecord(p) };
            bool askedBefore = false;
            foreach (var id in ids)
            {
                var to = players[id];
                if (subject == "0" && !p.AskedToday.Add(id))
                {
                    askedBefore = true;
                    continue;
                }
                if (subject == "1") p.LivesSent++;
                if (to.Npc)
                {
                    if (subject == "0") p.Inbox.Add(new FriendMessage { Id = nextMessageId++, FromId = to.Id, ToId = p.Id, Subject = "1", Content = string.Empty, Attachment = string.Empty });
                    if (subject == "2")
                    {
                        MakeFriends(p, to);
                    }
                    continue;
                }
                to.Inbox.Add(new FriendMessage
                {
                    Id = nextMessageId++, FromId = p.Id, ToId = id, Subject = subject,
                    Content = msg.Value<string>("content") ?? string.Empty, Attachment = msg.Value<string>("attachment") ?? string.Empty
                });
            }
            return new JObject { ["code"] = 200, ["AskForLiveAt"] = askedBefore };
        }

        /// <summary>
        /// Handles the messages named in the request ({messageId: 1, ...}): a life is taken (added to the
        /// lives up to full, counted in
        /// number, up to the day's limit; past it the message stays), an ask is answered with a life to
        /// the asker, a friend request makes both friends. Handled messages leave the inbox.
        /// </summary>
        private JObject HandleMail(Player p, JObject msg, List<Action> outbox)
        {
            int number = 0;
            foreach (var member in msg.Properties())
            {
                int id;
                if (!int.TryParse(member.Name, out id)) continue;
                var m = p.Inbox.FirstOrDefault(x => x.Id == id);
                if (m == null || !Accept(p, m, null)) continue;
                if (m.Subject == "1") number++;
            }
            return new JObject { ["code"] = 200, ["number"] = number };
        }

        private static JObject NoticeJson(Notice n)
        {
            string at = DateTimeOffset.FromUnixTimeMilliseconds(n.CreateTime).UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
            return new JObject
            {
                ["id"] = n.Id, ["type"] = n.Type, ["subject"] = n.Subject, ["content"] = n.Content, ["attachment"] = n.Attachment,
                ["createTime"] = n.CreateTime, ["createdAt"] = at, ["updatedAt"] = at
            };
        }

        private static JObject MailJson(Mail m, bool received)
        {
            return new JObject { ["id"] = m.Id, ["subject"] = m.Subject, ["content"] = m.Content, ["attachment"] = m.Attachment, ["isDelete"] = received };
        }

        private JObject Ranking(Player p)
        {
            var ordered = Ranked();
            Func<Player, JObject> rank = x => new JObject
            {
                ["playerId"] = x.Id, ["uid"] = long.Parse(x.Uid), ["allScore"] = x.AllScore, ["allStar"] = x.AllStar,
                ["levelNum"] = x.LevelProgress, ["rankIndex"] = ordered.IndexOf(x) + 1
            };
            return new JObject { ["code"] = 200, ["ranks"] = new JArray(ordered.Take(50).Select(rank)), ["playerRnk"] = rank(p) };
        }
    }
}
