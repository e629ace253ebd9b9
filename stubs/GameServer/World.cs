// Stand-in game server: the state it keeps in memory (players, friends, mail, notices, attachments, CD keys,
// orders; the backend's in Backend.cs), in its state file when it has one, what it credits for what it hands
// out, and the calls a test makes on it (ConfirmOrder, RefuseIdentity, AddAttachment, AddMail, AddCdKey).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        internal class LevelRecord
        {
            public int Id, Star, HighestScore;
            public long FirstThroughTime, HighestScoreTime;
        }

        internal class Notice
        {
            public int Id, Type;
            public string Subject, Content, Attachment;
            public long CreateTime;
            public bool Taken;
        }

        /// <summary>A friend message: subject "0" asks for a life, "1" gives one, "2" asks to be friends.</summary>
        internal class FriendMessage
        {
            public int Id, FromId, ToId;
            public string Subject, Content, Attachment;
            /// <summary>The id of the request the message came with; answered once the recipient acts on it.</summary>
            public string RequestId = string.Empty;
        }

        internal class Mail
        {
            public long Id;
            public string Subject, Content, Attachment;
            public bool Received;
        }

        internal class Attachment
        {
            public long Id, CreateTime;
            public int Diamond;
            public string TradeId, Attachment_;
            public bool Received;
        }

        internal class Order
        {
            public int Id, PlayerId, ShopId;
            public bool Notified, Paid;
        }

        internal class CdKey
        {
            public string Ids, Numbers;
            public int UsedBy;
        }

        internal class Player
        {
            public int Id;
            public string Uid, Identity, Name, Nickname = string.Empty, AvatarUrl = string.Empty, FacebookId;
            public bool Npc;
            public long CreateTime, LastOffline, UnlimitedLives, WheelSpinTime;
            /// <summary>Below the most lives, when the refill under way started (ms).</summary>
            public long RecoveryStart;
            public int Coin = 500, Gold = 50, Stamina = 5, BoosterStep, WheelSpinCount, OnlineDays = 1;
            public JObject GuideStep = new JObject();
            public readonly Dictionary<int, LevelRecord> Levels = new Dictionary<int, LevelRecord>();
            public readonly Dictionary<int, int> Props = new Dictionary<int, int> { { 1, 1 }, { 2, 1 }, { 3, 1 }, { 4, 1 }, { 5, 1 } };
            public JObject StarAwards = new JObject(), BuyAwards = new JObject(), Activities = new JObject(),
                ShopDatas = new JObject(), AdDatas = new JObject();
            public long SyncVersion;
            public int SignStep;
            public long SignAt;
            public readonly List<Notice> Notices = new List<Notice>();
            public readonly List<FriendMessage> Inbox = new List<FriendMessage>();
            public readonly SortedSet<int> Friends = new SortedSet<int>();
            public readonly List<Mail> Mails = new List<Mail>();
            public readonly HashSet<long> GlobalMailsReceived = new HashSet<long>();
            public readonly List<Attachment> Attachments = new List<Attachment>();
            public readonly HashSet<string> ActivityRewards = new HashSet<string>();
            public string Day = string.Empty;
            public int LivesSent, LivesReceived;
            public readonly HashSet<int> AskedToday = new HashSet<int>();
            [JsonIgnore]
            public Session Session;

            public int LevelProgress { get { return Levels.Values.Where(l => l.Star > 0).Select(l => l.Id).DefaultIfEmpty(0).Max(); } }
            public int AllStar { get { return Levels.Values.Sum(l => l.Star); } }
            public int AllScore { get { return Levels.Values.Sum(l => l.HighestScore); } }
        }

        /// <summary>Lives a player may give, and take, a day.</summary>
        private const int LivesADay = 5;

        /// <summary>The most lives the refill brings back, one each LifeMs.</summary>
        private const int MaxLives = 5, LifeMs = 1800 * 1000;

        private readonly Dictionary<int, Player> players = new Dictionary<int, Player>();
        private readonly Dictionary<string, Player> byIdentity = new Dictionary<string, Player>();
        private readonly Dictionary<string, int> tokens = new Dictionary<string, int>();
        private readonly HashSet<string> refused = new HashSet<string>();
        private readonly List<Mail> globalMails = new List<Mail>();
        private readonly Dictionary<string, CdKey> cdKeys = new Dictionary<string, CdKey>();
        private readonly Dictionary<int, Order> orders = new Dictionary<int, Order>();
        private readonly Random random = new Random(1);
        private readonly long startedAt;
        private readonly string stateFile;
        private int nextPlayerId = 10001, nextOrderId = 1001, nextMessageId = 1;
        private long nextMailId = 1, nextAttachmentId = 1;

        /// <summary>What the state file holds: the players and all the server gave out and took in.</summary>
        private class State
        {
            public List<Player> Players;
            public List<Mail> GlobalMails;
            public Dictionary<string, CdKey> CdKeys;
            public Dictionary<int, Order> Orders;
            public Dictionary<string, int> Tokens;
            public HashSet<string> AnsweredRequests;
            public Dictionary<string, JObject> PrizeAddresses;
            public int NextPlayerId, NextOrderId, NextMessageId;
            public long NextMailId, NextAttachmentId;
        }

        /// <summary>Writes the state to the state file, if the server has one.</summary>
        private void Save()
        {
            if (stateFile == null) return;
            var state = new State
            {
                Players = players.Values.ToList(), GlobalMails = globalMails, CdKeys = cdKeys, Orders = orders, Tokens = tokens,
                AnsweredRequests = answeredRequests, PrizeAddresses = prizeAddresses, NextPlayerId = nextPlayerId,
                NextOrderId = nextOrderId, NextMessageId = nextMessageId, NextMailId = nextMailId, NextAttachmentId = nextAttachmentId
            };
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(stateFile)));
            File.WriteAllText(stateFile, JsonConvert.SerializeObject(state, Formatting.Indented));
        }

        /// <summary>Reads back the state the state file holds, in place of a new server's.</summary>
        private void Load()
        {
            var state = JsonConvert.DeserializeObject<State>(File.ReadAllText(stateFile));
            foreach (var player in state.Players)
            {
                players[player.Id] = player;
                if (player.Identity != null) byIdentity[player.Identity] = player;
            }
            globalMails.AddRange(state.GlobalMails);
            foreach (var key in state.CdKeys) cdKeys[key.Key] = key.Value;
            foreach (var order in state.Orders) orders[order.Key] = order.Value;
            foreach (var token in state.Tokens) tokens[token.Key] = token.Value;
            answeredRequests.UnionWith(state.AnsweredRequests);
            foreach (var address in state.PrizeAddresses) prizeAddresses[address.Key] = address.Value;
            nextPlayerId = state.NextPlayerId;
            nextOrderId = state.NextOrderId;
            nextMessageId = state.NextMessageId;
            nextMailId = state.NextMailId;
            nextAttachmentId = state.NextAttachmentId;
        }

        /// <summary>
        /// Credits what the server hands out: diamonds to the player's gold (the game's balance) and the props
        /// of an attachment JSON like [{"5":2},{"101":100}]: 100 diamonds, 101 the coin (the game's gold), 13 (a
        /// big lives pack) two hours of unlimited lives after those running, as the game gives them, any other
        /// id that prop.
        /// </summary>
        private void Grant(Player p, int diamond, string attachment)
        {
            p.Gold += diamond;
            if (string.IsNullOrEmpty(attachment)) return;
            foreach (var prop in JArray.Parse(attachment).SelectMany(Members)) Credit(p, prop.Key, prop.Value);
        }

        private void Credit(Player p, int propId, int number)
        {
            if (propId == 100) p.Gold += number;
            else if (propId == 101) p.Coin += number;
            else if (propId == 13) p.UnlimitedLives = Math.Max(p.UnlimitedLives, NowMs) + number * 7200 * 1000L;
            else p.Props[propId] = (p.Props.TryGetValue(propId, out var had) ? had : 0) + number;
        }

        private void Seed()
        {
            string[] names = { "Lily", "Max", "Zoe", "Sam" };
            int[] progress = { 12, 8, 20, 3 };
            for (int i = 0; i < names.Length; i++)
            {
                var npc = new Player { Id = 1001 + i, Uid = (200001 + i).ToString(), Name = names[i], Nickname = names[i], Npc = true, CreateTime = startedAt };
                for (int level = 1; level <= progress[i]; level++)
                {
                    npc.Levels[level] = new LevelRecord
                    {
                        Id = level, Star = 1 + (level + i) % 3, HighestScore = 1000 + 150 * level + 37 * i,
                        FirstThroughTime = startedAt, HighestScoreTime = startedAt
                    };
                }
                players[npc.Id] = npc;
            }
            globalMails.Add(new Mail { Id = nextMailId++, Subject = "Season start", Content = "A booster for everyone.", Attachment = "[{\"1\":1}]" });
            AddCdKey("GIFT-0001", "100,5", "30,1");
            AddCdKey("GIFT-0002", "1,2", "1,1");
            AddCdKey("GIFT-0003", "101", "200");
        }

        /// <summary>
        /// The player behind an identity, made on first sight with a friend (Lily) who has sent a life and
        /// an ask for one, three notices with rewards and a personal mail.
        /// </summary>
        private Player PlayerOf(string identity)
        {
            Player player;
            if (byIdentity.TryGetValue(identity, out player)) return player;
            int id = nextPlayerId++;
            player = new Player { Id = id, Uid = (100000 + id).ToString(), Identity = identity, Name = "player" + id, CreateTime = NowMs };
            MakeFriends(player, players[1001]);
            player.Inbox.Add(new FriendMessage { Id = nextMessageId, FromId = 1001, ToId = id, Subject = "1", Content = string.Empty, Attachment = string.Empty, RequestId = "npc-" + nextMessageId++ });
            player.Inbox.Add(new FriendMessage { Id = nextMessageId, FromId = 1001, ToId = id, Subject = "0", Content = string.Empty, Attachment = string.Empty, RequestId = "npc-" + nextMessageId++ });
            player.Notices.Add(new Notice { Id = 1, Type = 1, Subject = "Welcome", Content = "Diamonds to start with.", Attachment = "[{\"100\":20}]", CreateTime = NowMs });
            player.Notices.Add(new Notice { Id = 2, Type = 2, Subject = "Weekend gift", Content = "A drill and some gold.", Attachment = "[{\"5\":1},{\"101\":100}]", CreateTime = NowMs });
            player.Notices.Add(new Notice { Id = 3, Type = 2, Subject = "Lives gift", Content = "Unlimited lives for two hours.", Attachment = "[{\"13\":1}]", CreateTime = NowMs });
            player.Mails.Add(new Mail { Id = nextMailId++, Subject = "Hello", Content = "Thanks for playing.", Attachment = "[{\"100\":10}]" });
            players[id] = player;
            byIdentity[identity] = player;
            return player;
        }

        private string NewToken(Player player)
        {
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = player.Id;
            return token;
        }

        /// <summary>Starts a new day's counts for the player when the server's day has moved on.</summary>
        private void Roll(Player player)
        {
            if (player.Day == Today) return;
            player.Day = Today;
            player.LivesSent = player.LivesReceived = 0;
            player.AskedToday.Clear();
            if (player.WheelSpinTime > 0 && !IsToday(player.WheelSpinTime))
            {
                player.WheelSpinCount = 0;
            }
        }

        /// <summary>Below the most lives, gives back one life for each LifeMs since the refill started.</summary>
        private void Refill(Player player)
        {
            if (player.Stamina >= MaxLives) return;
            long refilled = (NowMs - player.RecoveryStart) / LifeMs;
            player.Stamina = (int)Math.Min(MaxLives, player.Stamina + refilled);
            player.RecoveryStart += refilled * LifeMs;
        }

        /// <summary>
        /// Takes a message of the player's inbox: a life is added up to full while the day's lives last (false
        /// past them, and it stays), an ask is answered with a life (the reply's request id given), an invite
        /// makes both friends.
        /// </summary>
        private bool Accept(Player p, FriendMessage m, string replyRequestId)
        {
            var from = players[m.FromId];
            if (m.Subject == "1")
            {
                if (p.LivesReceived >= LivesADay) return false;
                p.LivesReceived++;
                if (p.Stamina < MaxLives) p.Stamina++;
            }
            else if (m.Subject == "0" && !from.Npc)
            {
                from.Inbox.Add(new FriendMessage { Id = nextMessageId++, FromId = p.Id, ToId = from.Id, Subject = "1", Content = string.Empty, Attachment = string.Empty, RequestId = replyRequestId });
            }
            else if (m.Subject == "2")
            {
                MakeFriends(p, from);
            }
            p.Inbox.Remove(m);
            return true;
        }

        private static void MakeFriends(Player a, Player b)
        {
            a.Friends.Add(b.Id);
            b.Friends.Add(a.Id);
        }

        /// <summary>The players by stars, then score, then id: the order of every ranking.</summary>
        private List<Player> Ranked()
        {
            return players.Values.OrderByDescending(x => x.AllStar).ThenByDescending(x => x.AllScore).ThenBy(x => x.Id).ToList();
        }

        private bool IsToday(long ms)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(ms).ToString("yyyy-MM-dd") == Today;
        }

        private bool SignedToday(Player player)
        {
            return player.SignAt > 0 && IsToday(player.SignAt);
        }

        private void PushTo(Player player, string route, JObject body, List<Action> outbox)
        {
            var session = player.Session;
            if (session != null) outbox.Add(() => session.Push(route, body));
        }

        private JObject AttachmentJson(Attachment a)
        {
            return new JObject
            {
                ["id"] = a.Id, ["diamond"] = a.Diamond, ["tradeId"] = a.TradeId, ["attachment"] = a.Attachment_,
                ["createTime"] = a.CreateTime
            };
        }

        /// <summary>
        /// An attachment is credited when it is granted, so that the login's pull, which comes before the
        /// device acknowledges the attachments pushed at entry, already holds it; acknowledging only stops the
        /// pushes.
        /// </summary>
        private Attachment NewAttachment(Player player, int diamond, string attachment, string tradeId, List<Action> outbox)
        {
            var a = new Attachment { Id = nextAttachmentId++, Diamond = diamond, Attachment_ = attachment ?? string.Empty, TradeId = tradeId ?? string.Empty, CreateTime = NowMs };
            player.Attachments.Add(a);
            Grant(player, diamond, attachment);
            PushTo(player, "onAttachment", AttachmentJson(a), outbox);
            return a;
        }

        // ---- calls for tests ----------------------------------------------------------------------

        /// <summary>
        /// Pays an order, as the payment provider would: the player is credited the goods of its offer in the
        /// game's shop table (src/Resources/Shop/ShopOffers.json: the diamonds with the free ones, and the
        /// props), and the server pushes onShop {shopId, orderId} and onTopup {shopId, orderId} to the player if
        /// connected. False for an unknown or paid order.
        /// </summary>
        public bool ConfirmOrder(int orderId)
        {
            var outbox = new List<Action>();
            lock (world)
            {
                Order order;
                if (!orders.TryGetValue(orderId, out order) || order.Paid) return false;
                order.Paid = true;
                var p = players[order.PlayerId];
                var offer = JArray.Parse(File.ReadAllText(Path.Combine(FindLevels(), "..", "Shop", "ShopOffers.json")))
                    .FirstOrDefault(o => o.Value<string>("Id") == order.ShopId.ToString());
                if (offer != null)
                {
                    p.Gold += offer.Value<int>("Count") + offer.Value<int>("Free");
                    foreach (var prop in offer["Props"]) Credit(p, prop.Value<int>("PropId"), prop.Value<int>("PropNumber"));
                }
                var body = new JObject { ["shopId"] = order.ShopId, ["orderId"] = order.Id };
                PushTo(p, "onShop", body, outbox);
                PushTo(p, "onTopup", (JObject)body.DeepClone(), outbox);
            }
            foreach (var push in outbox) push();
            return true;
        }

        /// <summary>"created", "notified" or "paid" for an order; null for an unknown one.</summary>
        public string OrderStatus(int orderId)
        {
            lock (world)
            {
                Order order;
                if (!orders.TryGetValue(orderId, out order)) return null;
                return order.Paid ? "paid" : order.Notified ? "notified" : "created";
            }
        }

        /// <summary>The identity (the last part of the identity URL) is refused: its connector entry answers 1004.</summary>
        public void RefuseIdentity(string identity)
        {
            lock (world)
            {
                refused.Add(identity);
            }
        }

        /// <summary>A CD key with its prop ids and amounts, comma lists as the cdkey reply gives them.</summary>
        public void AddCdKey(string key, string ids, string numbers)
        {
            lock (world)
            {
                cdKeys[key] = new CdKey { Ids = ids, Numbers = numbers };
            }
        }

        /// <summary>
        /// Grants the player an attachment (diamonds and an attachment JSON like [{"5":2}]), pushed as
        /// onAttachment now if connected and again on each attachment request until received. Its id.
        /// </summary>
        public long AddAttachment(int playerId, int diamond, string attachment, string tradeId)
        {
            var outbox = new List<Action>();
            long id;
            lock (world)
            {
                id = NewAttachment(players[playerId], diamond, attachment, tradeId, outbox).Id;
            }
            foreach (var push in outbox) push();
            return id;
        }

        /// <summary>Sends the player a personal mail and pushes onMail if connected. Its id.</summary>
        public long AddMail(int playerId, string subject, string content, string attachment)
        {
            var outbox = new List<Action>();
            long id;
            lock (world)
            {
                var mail = new Mail { Id = nextMailId++, Subject = subject, Content = content, Attachment = attachment ?? string.Empty };
                players[playerId].Mails.Add(mail);
                PushTo(players[playerId], "onMail", new JObject { ["mailId"] = mail.Id }, outbox);
                id = mail.Id;
            }
            foreach (var push in outbox) push();
            return id;
        }
    }
}
