// Stand-in game server: the backend commands' endpoint (Constants.BackendUrl, "backend") and the Graph calls of
// the Facebook stand-in ("graph/..."). A command comes as the fields command, request_key, playerid, token and
// params (its JSON: {"info": {...}, "request_key"} or its own fields), in a form (POST) or the query (GET, for
// advideo and notice only). It is answered from the server's state as
// {"replies": [{"request_key", "command", "error", "msg", "result", "data"}]}; error 0 is success.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The commands sent by GET; every other one comes by POST.</summary>
        private static readonly string[] GetCommands = { "advideo", "notice" };

        /// <summary>The switches the game config command gives ("op"); a test may change them with SetConfig.</summary>
        private readonly Dictionary<string, double> config = new Dictionary<string, double>
        {
            { "cdkey", 1 }, { "social", 1 }, { "share", 1 }, { "sidemap", 0 }, { "mapnum", 150 }, { "paymentconfig", 1.5 }, { "offlinepay", 0 }
        };

        /// <summary>The activities the config command knows, by act_type.</summary>
        private static readonly Dictionary<string, JObject> Activities = new Dictionary<string, JObject>
        {
            { "login", new JObject { ["id"] = 4, ["name"] = "Daily login", ["days"] = 7, ["reward"] = "[{\"101\":50}]" } },
            { "pass", new JObject { ["id"] = 3, ["name"] = "Level race", ["target"] = 20, ["reward"] = "[{\"100\":10}]" } }
        };

        /// <summary>The "I am winner" activity: clearing its level wins a prize sent to a postal address.</summary>
        private const int WinnerActId = 1, WinnerLevel = 3;

        /// <summary>Rewarded ad videos a player may watch a day.</summary>
        private const int AdsADay = 5;

        private readonly HashSet<string> answeredRequests = new HashSet<string>();
        private readonly Dictionary<string, JObject> prizeAddresses = new Dictionary<string, JObject>();
        private readonly List<JObject> graphPosts = new List<JObject>();

        private Reply Backend(Request r)
        {
            var fields = r.Method == "GET" ? r.Query : r.Form;
            string command = Field(fields, "command"), key = Field(fields, "request_key");
            JObject answer;
            lock (world)
            {
                try
                {
                    answer = Command(r, fields, command);
                }
                catch (Exception e)
                {
                    answer = Answer(500, e.Message);
                }
            }
            answer["request_key"] = key;
            answer["command"] = command;
            return Reply.Json(new JObject { ["replies"] = new JArray(answer) });
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : string.Empty;
        }

        private static JObject Answer(int error, string msg = "", JToken result = null, JToken data = null)
        {
            return new JObject { ["error"] = error, ["msg"] = msg, ["result"] = result, ["data"] = data };
        }

        /// <summary>
        /// The session's player answers; a token that is not the named player's gets 401, a command by the
        /// wrong method 405, and an info.playerid that is not the session's 403.
        /// </summary>
        private JObject Command(Request r, Dictionary<string, string> fields, string command)
        {
            int id;
            Player p;
            if (!tokens.TryGetValue(Field(fields, "token"), out id) || id.ToString() != Field(fields, "playerid") || !players.TryGetValue(id, out p))
            {
                return Answer(401, "not logged in");
            }
            if ((r.Method == "GET") != GetCommands.Contains(command)) return Answer(405, command + " is not sent by " + r.Method);
            string text = Field(fields, "params");
            var all = string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
            var args = all["info"] as JObject ?? all;
            if (args["playerid"] != null && args.Value<string>("playerid") != p.Id.ToString()) return Answer(403, "another player's id");
            Roll(p);
            switch (command)
            {
                case "hc_balance": return Answer(0, result: p.Gold);
                case "mobile_init": return Answer(0, result: new JObject { ["user"] = UserJson(p) });
                case "mobile_fb_logout":
                    p.FacebookId = null;
                    return Answer(0, result: new JObject { ["user"] = UserJson(p) });
                case "get_leaderboard": return Leaderboard(p);
                case "game_friends": return GameFriends(p);
                case "gameconfig":
                    return Answer(0, data: new JObject { ["op"] = new JArray(config.Select(c => new JObject { ["key"] = c.Key, ["value"] = c.Value })) });
                case "getconfig":
                    JObject act;
                    string type = args.Value<string>("act_type") ?? string.Empty;
                    if (!Activities.TryGetValue(type, out act)) return Answer(2, "no activity " + type);
                    return Answer(0, data: new JObject { ["act_type"] = type, ["config"] = act.DeepClone() });
                case "advideo":
                    return Answer(0, data: new JObject { ["act_type"] = "advideo", ["ads"] = p.AdDatas.DeepClone(), ["daily_max"] = AdsADay });
                case "notice":
                    return Answer(0, data: new JObject { ["notices"] = new JArray(p.Notices.Where(n => !n.Taken).Select(NoticeJson)) });
                case "fetchmsg":
                    int after = args.Value<int?>("preMaxMsgId") ?? 0, limit = args.Value<int?>("limit") ?? 20;
                    var msgs = p.Inbox.Where(m => m.Id > after).OrderBy(m => m.Id).Take(limit).Select(BackendMessageJson).ToList();
                    return Answer(0, data: new JObject { ["msgs"] = new JArray(msgs), ["maxMsgId"] = msgs.Count > 0 ? msgs.Last().Value<int>("id") : after });
                case "getiamwinnercfg":
                    return Answer(0, data: new JObject
                    {
                        ["act_id"] = WinnerActId, ["level"] = WinnerLevel, ["winner"] = p.LevelProgress >= WinnerLevel,
                        ["address_sent"] = prizeAddresses.ContainsKey(p.Id + "/" + WinnerActId)
                    });
                case "activityuploadaddress": return UploadAddress(p, args);
                case "addfriend":
                    int to;
                    var added = AddFriend(p, int.TryParse(args.Value<string>("to"), out to) ? new List<int> { to } : new List<int>());
                    return Answer(added.Value<int>("code") == 200 ? 0 : added.Value<int>("code"));
                case "get_og_url": return OpenGraphUrl(r, args);
                case "inbox_quota": return InboxQuota(p, args);
                case "request_send": return RequestSend(p, args);
                case "request_accept": return RequestAccept(p, args.Value<string>("Id"));
                case "request_ans":
                    var accepted = RequestAccept(p, args.Value<string>("Id"));
                    if (accepted.Value<int>("error") != 0) return accepted;
                    var sent = RequestSend(p, args);
                    return sent.Value<int>("error") != 0 ? sent : Answer(0, result: new JObject { ["ans"] = true });
                case "request_ans_check":
                    return Answer(0, result: new JObject { ["ans"] = answeredRequests.Contains(args.Value<string>("request_id") ?? string.Empty) });
                case "request_reject":
                    var rejected = InboxMessage(p, args.Value<string>("Id"));
                    if (rejected == null) return Answer(4004, "no such message");
                    p.Inbox.Remove(rejected);
                    return Answer(0);
            }
            return Answer(404, "no command " + command);
        }

        private JObject UserJson(Player p)
        {
            return new JObject
            {
                ["id"] = p.Id, ["nickname"] = DisplayName(p), ["balance"] = p.Gold, ["max_level"] = p.LevelProgress + 1, ["facebook_id"] = p.FacebookId
            };
        }

        private static string DisplayName(Player p) { return string.IsNullOrEmpty(p.Nickname) ? p.Name : p.Nickname; }

        /// <summary>data {myrank, rank: the first 50}, each {nickname, playerid, rank, star, avatar}, by stars then score.</summary>
        private JObject Leaderboard(Player p)
        {
            var ordered = Ranked();
            Func<Player, JObject> row = x => new JObject
            {
                ["nickname"] = DisplayName(x), ["playerid"] = x.Id.ToString(), ["rank"] = ordered.IndexOf(x) + 1, ["star"] = x.AllStar, ["avatar"] = x.AvatarUrl
            };
            return Answer(0, data: new JObject { ["myrank"] = row(p), ["rank"] = new JArray(ordered.Take(50).Select(row)) });
        }

        /// <summary>data {user: the player, gates: the friends with their progress}.</summary>
        private JObject GameFriends(Player p)
        {
            var gates = new JArray();
            foreach (var f in p.Friends.Select(id => players[id]))
            {
                gates.Add(new JObject
                {
                    ["id"] = f.Id.ToString(), ["nickname"] = DisplayName(f), ["last_unlocked_level"] = f.LevelProgress + 1, ["star"] = f.AllStar,
                    ["image_url"] = f.AvatarUrl, ["last_login"] = f.LastOffline.ToString(), ["lastdayStar"] = 0, ["lastdayGates"] = 0
                });
            }
            var user = new JObject
            {
                ["nickname"] = DisplayName(p), ["image_url"] = p.AvatarUrl, ["star"] = p.AllStar, ["lastdayStar"] = 0, ["lastdayGates"] = 0
            };
            return Answer(0, data: new JObject { ["user"] = user, ["gates"] = gates });
        }

        /// <summary>Keeps the prize's postal address (info.post) for the activity; all three fields are needed.</summary>
        private JObject UploadAddress(Player p, JObject args)
        {
            var post = args["post"] as JObject;
            if (post == null || new[] { "realname", "tel", "address" }.Any(f => string.IsNullOrEmpty(post.Value<string>(f))))
            {
                return Answer(1, "name, phone and address are needed");
            }
            var kept = (JObject)post.DeepClone();
            kept["level"] = args["level"];
            prizeAddresses[p.Id + "/" + args.Value<int>("actid")] = kept;
            return Answer(0);
        }

        /// <summary>
        /// result {object, url, action}: the Open Graph object for a share of action, its p1..p3 (Base64 UTF-8)
        /// in the object's URL, and the namespaced action to post.
        /// </summary>
        private JObject OpenGraphUrl(Request r, JObject args)
        {
            string action = args.Value<string>("action");
            if (string.IsNullOrEmpty(action)) return Answer(1, "no action");
            var values = new[] { "p1", "p2", "p3" }.Select(k => Encoding.UTF8.GetString(Convert.FromBase64String(args.Value<string>(k) ?? string.Empty)));
            string url = r.Base + "og/level?" + string.Join("&", values.Select((v, i) => "p" + (i + 1) + "=" + Uri.EscapeDataString(v)));
            return Answer(0, result: new JObject { ["object"] = "level", ["url"] = url, ["action"] = "puzzle:" + action });
        }

        private static string Subject(string type)
        {
            return type == "ask_life" ? "0" : type == "send_life" ? "1" : type == "invite" ? "2" : null;
        }

        private static List<int> IdList(JToken token)
        {
            var ids = new List<int>();
            foreach (var s in token is JArray ? token.Select(t => t.ToString()) : (token?.ToString() ?? string.Empty).Split(','))
            {
                int id;
                if (int.TryParse(s, out id)) ids.Add(id);
            }
            return ids;
        }

        /// <summary>
        /// result: those of the ids ("a,b") that may still get the request today: an ask goes once a day to a
        /// friend, a life to a friend with no unaccepted life from the player while the day's gifts last, an
        /// invite to a player not yet a friend and not yet invited.
        /// </summary>
        private JObject InboxQuota(Player p, JObject args)
        {
            string subject = Subject(args.Value<string>("type"));
            if (subject == null) return Answer(1, "no such request type");
            var can = new List<int>();
            int lives = LivesADay - p.LivesSent;
            foreach (var id in IdList(args["to"]).Where(players.ContainsKey))
            {
                var to = players[id];
                bool pending = to.Inbox.Any(m => m.FromId == p.Id && m.Subject == subject);
                if (subject == "0" && p.Friends.Contains(id) && !p.AskedToday.Contains(id)) can.Add(id);
                if (subject == "1" && p.Friends.Contains(id) && !pending && lives-- > 0) can.Add(id);
                if (subject == "2" && !p.Friends.Contains(id) && id != p.Id && !pending) can.Add(id);
            }
            return Answer(0, result: string.Join(",", can));
        }

        /// <summary>
        /// Sends the request (type, request_id) to each of "to"; "delete_to" names players whose asks to this
        /// player are now answered and leave the inbox. Lives count against the day's gifts (4001 past them); an
        /// ask goes once a day to each. The stand-in's own players answer an ask with a life at once and take
        /// an invite.
        /// </summary>
        private JObject RequestSend(Player p, JObject args)
        {
            string subject = Subject(args.Value<string>("type"));
            string requestId = args.Value<string>("request_id") ?? string.Empty;
            var ids = IdList(args["to"]);
            if (subject == null) return Answer(1, "no such request type");
            if (ids.Any(id => !players.ContainsKey(id))) return Answer(3001, "no such player");
            if (subject == "1" && p.LivesSent + ids.Count > LivesADay) return Answer(4001, "no more lives to give today");
            foreach (var from in IdList(args["delete_to"]))
            {
                foreach (var ask in p.Inbox.Where(m => m.FromId == from && m.Subject == "0").ToList())
                {
                    answeredRequests.Add(ask.RequestId);
                    p.Inbox.Remove(ask);
                }
            }
            var went = new List<int>();
            foreach (var id in ids)
            {
                var to = players[id];
                if (subject == "0" && !p.AskedToday.Add(id)) continue;
                if (subject == "1") p.LivesSent++;
                went.Add(id);
                if (!to.Npc)
                {
                    to.Inbox.Add(new FriendMessage { Id = nextMessageId++, FromId = p.Id, ToId = id, Subject = subject, Content = string.Empty, Attachment = string.Empty, RequestId = requestId });
                    continue;
                }
                if (subject == "0")
                {
                    answeredRequests.Add(requestId);
                    int mid = nextMessageId++;
                    p.Inbox.Add(new FriendMessage { Id = mid, FromId = id, ToId = p.Id, Subject = "1", Content = string.Empty, Attachment = string.Empty, RequestId = "npc-" + mid });
                }
                if (subject == "2")
                {
                    answeredRequests.Add(requestId);
                    MakeFriends(p, to);
                }
            }
            return Answer(0, result: string.Join(",", went));
        }

        private static FriendMessage InboxMessage(Player p, string id)
        {
            return p.Inbox.FirstOrDefault(m => m.Id.ToString() == id);
        }

        /// <summary>
        /// Accepts a message of the inbox (4004 when there is none, as for one already accepted): a life is
        /// added to the lives up to full and
        /// taken while the day's lives last (4002 past them, and it stays), an ask is answered with a life to the
        /// asker, an invite makes both friends. The request counts as answered.
        /// </summary>
        private JObject RequestAccept(Player p, string messageId)
        {
            var m = InboxMessage(p, messageId);
            if (m == null) return Answer(4004, "no such message");
            if (!Accept(p, m, m.RequestId)) return Answer(4002, "no more lives to take today");
            answeredRequests.Add(m.RequestId);
            return Answer(0, result: new JObject { ["subject"] = m.Subject });
        }

        private JObject BackendMessageJson(FriendMessage m)
        {
            var json = MessageJson(m);
            json["request_id"] = m.RequestId;
            return json;
        }

        /// <summary>graph/{path} (POST): a post on the user's behalf, by access_token; result {id}.</summary>
        private Reply Graph(Request r)
        {
            var fields = r.Method == "GET" ? r.Query : r.Form;
            string user = Field(fields, "access_token");
            if (string.IsNullOrEmpty(user))
            {
                var refused = Reply.Json(new JObject { ["error"] = new JObject { ["message"] = "An access token is required" } });
                refused.Status = 400;
                return refused;
            }
            lock (world)
            {
                var post = new JObject { ["user"] = user, ["path"] = "/" + string.Join("/", r.Segments.Skip(1)), ["method"] = r.Method };
                foreach (var field in fields.Where(f => f.Key != "access_token")) post[field.Key] = field.Value;
                graphPosts.Add(post);
                return Reply.Json(new JObject { ["id"] = user + "_" + graphPosts.Count });
            }
        }

        // ---- calls for tests ----------------------------------------------------------------------

        /// <summary>Sets a switch of the game config ("cdkey", "social", "share", "sidemap", "mapnum", ...).</summary>
        public void SetConfig(string key, double value)
        {
            lock (world)
            {
                config[key] = value;
            }
        }

        /// <summary>Links the player's account to a Facebook user, as a Facebook login would.</summary>
        public void LinkFacebook(int playerId, string facebookId)
        {
            lock (world)
            {
                players[playerId].FacebookId = facebookId;
            }
        }

        /// <summary>The player's linked Facebook user, or null.</summary>
        public string FacebookIdOf(int playerId)
        {
            lock (world)
            {
                return players[playerId].FacebookId;
            }
        }

        /// <summary>The postal address kept for the player's prize of the activity {realname, tel, address, level}, or null.</summary>
        public JObject PrizeAddress(int playerId, int actId)
        {
            JObject address;
            lock (world)
            {
                return prizeAddresses.TryGetValue(playerId + "/" + actId, out address) ? (JObject)address.DeepClone() : null;
            }
        }

        /// <summary>The Graph posts made so far: {user, path, method, and the form's fields}.</summary>
        public List<JObject> GraphPosts()
        {
            lock (world)
            {
                return graphPosts.Select(p => (JObject)p.DeepClone()).ToList();
            }
        }
    }
}
