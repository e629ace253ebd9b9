// Stand-in game server: the HTTP endpoints the game builds from Constants.ServerUrl (see the game's
// WelleVo/Lorlabex/Core/Helpers/Constants.cs and net/pomelo/PomeloHelper.cs), with the shapes its callers read;
// the backend commands' endpoint and the Graph calls of the Facebook stand-in are in Backend.cs.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The folder level files are served from (level_N.json), or null.</summary>
        public string LevelsFolder { get; private set; }

        /// <summary>The version the version endpoint names as current; a test may set a newer one.</summary>
        public string ClientVersion { get; set; } = "1.0.0";

        /// <summary>The hot-update manifest's updateTime; a client whose resources are at another one updates.</summary>
        public string ResourcesUtc { get; set; } = "1";

        /// <summary>The key the server list is signed with: the game's own placeholder.</summary>
        private const string SignKey = "<SIGN_KEY>";

        private static readonly string[] Endpoints =
        {
            "servers_list", "servers", "identity", "login", "version", "notice", "announcement", "about", "cdkey",
            "pay", "notify", "newtask", "hotupdate", "levels", "apk", "backend", "graph"
        };

        private static bool IsEndpoint(string segment) { return Endpoints.Contains(segment); }

        private Reply Endpoint(Request r)
        {
            switch (r.Segment(0))
            {
                case "servers_list": return ServersList(r);
                case "servers":
                    var server = ServerInfo();
                    server["status"] = 1;
                    server["version"] = r.Segment(1);
                    server["platform"] = r.Segment(2);
                    return Reply.Json(new JArray(server));
                case "identity":
                    // identity/{platform}/{channel}/{content}
                    return Identity(r.Segments.Count >= 4 ? string.Join("/", r.Segments.Skip(3)) : string.Empty);
                case "login":
                    // login/dev?name={device id}
                    string name;
                    r.Query.TryGetValue("name", out name);
                    return Identity(string.IsNullOrEmpty(name) ? string.Empty : "dev:" + name);
                case "version":
                    return Reply.Json(new JObject
                    {
                        ["currentVersion"] = ClientVersion, ["minVersion"] = "1.0.0", ["name"] = "game", ["platform"] = r.Segment(1),
                        ["downloadUrl"] = r.Base + "apk/latest", ["desc"] = "Version " + ClientVersion, ["tag"] = "release"
                    });
                case "notice":
                    return Reply.Json(new JObject { ["notice_content"] = "Welcome to the stand-in server (" + r.Segment(1) + ")." });
                case "announcement":
                    string at = DateTimeOffset.FromUnixTimeMilliseconds(startedAt).UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                    return Reply.Json(new JArray(
                        new JObject { ["id"] = 1, ["subject"] = "New levels", ["content"] = "Four levels to play.", ["createdAt"] = at, ["updatedAt"] = at },
                        new JObject { ["id"] = 2, ["subject"] = "Friends", ["content"] = "Send lives to your friends.", ["createdAt"] = at, ["updatedAt"] = at }));
                case "about":
                    return Reply.Json(new JObject
                    {
                        ["version"] = ClientVersion, ["qq"] = "10000", ["telphone"] = "000-0000", ["company"] = "Stand-in",
                        ["companyDesc"] = "The stand-in game server.", ["updateDesc"] = "Nothing new.", ["androidUpdateDesc"] = "Nothing new."
                    });
                case "cdkey": return CdKeyHttp(r);
                case "pay": return Pay(r);
                case "notify": return Notify(r);
                case "newtask":
                    return Reply.Json(new JObject
                    {
                        ["activityNewbieTaskList"] = new JArray(
                            new JObject { ["id"] = 1, ["name"] = "Clear level 3", ["target"] = 3, ["props"] = "[{\"100\":10}]" },
                            new JObject { ["id"] = 2, ["name"] = "Win 10 stars", ["target"] = 10, ["props"] = "[{\"5\":1}]" }),
                        ["newbieTaskRecords"] = new JArray(),
                        ["playerId"] = r.Segment(1)
                    });
                case "hotupdate": return Manifest();
                case "levels": return LevelFile(r.Segment(1));
                case "apk": return Apk(r);
                case "backend": return Backend(r);
                case "graph": return Graph(r);
            }
            return Reply.NotFound();
        }

        /// <summary>
        /// servers_list?sign&amp;partner_id&amp;version&amp;timestamp: the sign must be characters 3 to 26 of
        /// the hex MD5 of partner_id + version + timestamp + key, as the game makes it; a bad one gets
        /// return_code 0.
        /// </summary>
        private Reply ServersList(Request r)
        {
            string sign, partner, version, timestamp;
            r.Query.TryGetValue("sign", out sign);
            r.Query.TryGetValue("partner_id", out partner);
            r.Query.TryGetValue("version", out version);
            r.Query.TryGetValue("timestamp", out timestamp);
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(partner + version + timestamp + SignKey));
            string expected = Convert.ToHexStringLower(hash).Substring(3, 24);
            if (sign != expected) return Reply.Json(new JObject { ["return_code"] = 0, ["msg"] = "bad sign" });
            return Reply.Json(new JObject
            {
                ["return_code"] = 1,
                ["server_info"] = new JArray(ServerInfo())
            });
        }

        /// <summary>This server, as the server lists name it.</summary>
        private JObject ServerInfo()
        {
            return new JObject { ["server_id"] = "1", ["server_name"] = "Stand-in", ["server_ip"] = "127.0.0.1", ["server_port"] = Port };
        }

        /// <summary>
        /// A token for the identity; the player is made on first sight. The token carries the Pomelo host
        /// and port (this server). An empty identity gets code 400 and no token.
        /// </summary>
        private Reply Identity(string identity)
        {
            if (string.IsNullOrEmpty(identity)) return Reply.Json(new JObject { ["code"] = 400, ["msg"] = "no identity" });
            lock (world)
            {
                var player = PlayerOf(identity);
                return Reply.Json(new JObject
                {
                    ["code"] = 200,
                    ["token"] = new JObject
                    {
                        ["token"] = NewToken(player), ["uid"] = player.Uid, ["name"] = player.Name, ["host"] = "127.0.0.1",
                        ["port"] = Port, ["socialId"] = identity
                    }
                });
            }
        }

        /// <summary>
        /// cdkey/{key}/{playerId}/{serverId}/{channel}: the same keys as the Pomelo route; the goods come as
        /// an onAttachment push with tradeId CDKEY (diamonds in diamond, the rest in attachment).
        /// </summary>
        private Reply CdKeyHttp(Request r)
        {
            var outbox = new System.Collections.Generic.List<Action>();
            JObject result;
            lock (world)
            {
                Player player;
                int playerId;
                if (!int.TryParse(r.Segment(2), out playerId) || !players.TryGetValue(playerId, out player))
                {
                    return Reply.Json(new JObject { ["code"] = 3001, ["msg"] = "no such player" });
                }
                result = CdKeyUse(player, r.Segment(1));
                if (result.Value<int>("code") == 200)
                {
                    var ids = result.Value<string>("id").Split(',');
                    var numbers = result.Value<string>("number").Split(',');
                    int diamond = 0;
                    var props = new JObject();
                    for (int i = 0; i < ids.Length; i++)
                    {
                        if (ids[i] == "100") diamond += int.Parse(numbers[i]);
                        else props[ids[i]] = int.Parse(numbers[i]);
                    }
                    string attachment = props.Count > 0 ? new JArray(props).ToString(Newtonsoft.Json.Formatting.None) : string.Empty;
                    NewAttachment(player, diamond, attachment, "CDKEY", outbox);
                }
            }
            foreach (var push in outbox) push();
            return Reply.Json(result);
        }

        /// <summary>pay/{platform}/{channel}/{playerId}?shopId=: a new unpaid order.</summary>
        private Reply Pay(Request r)
        {
            int playerId, shopId;
            string shop;
            r.Query.TryGetValue("shopId", out shop);
            lock (world)
            {
                if (!int.TryParse(r.Segment(3), out playerId) || !players.ContainsKey(playerId) || !int.TryParse(shop, out shopId))
                {
                    return Reply.Json(new JObject { ["code"] = 500, ["msg"] = "no such player or shop" });
                }
                var order = new Order { Id = nextOrderId++, PlayerId = playerId, ShopId = shopId };
                orders[order.Id] = order;
                return Reply.Json(new JObject { ["code"] = 200, ["orderId"] = order.Id, ["shopId"] = shopId });
            }
        }

        /// <summary>
        /// notify/{platform}/{channel}/{playerId}/{orderId}: the client says it has paid. The order is only
        /// marked notified: nothing pays it but ConfirmOrder. 500 for an order not the player's.
        /// </summary>
        private Reply Notify(Request r)
        {
            int playerId, orderId;
            Order order;
            lock (world)
            {
                if (!int.TryParse(r.Segment(3), out playerId) || !int.TryParse(r.Segment(4), out orderId)
                    || !orders.TryGetValue(orderId, out order) || order.PlayerId != playerId)
                {
                    return Reply.Json(new JObject { ["code"] = 500, ["msg"] = "no such order" });
                }
                order.Notified = true;
                return Reply.Json(new JObject { ["code"] = 200, ["orderId"] = order.Id, ["paid"] = order.Paid });
            }
        }

        private string[] LevelFiles()
        {
            if (LevelsFolder == null || !Directory.Exists(LevelsFolder)) return new string[0];
            return Directory.GetFiles(LevelsFolder, "level_*.json").OrderBy(f => LevelNumber(Path.GetFileName(f))).ToArray();
        }

        /// <summary>The level number in level_7.json, level_007.txt or level7.txt; 0 if none.</summary>
        private static int LevelNumber(string name)
        {
            var digits = new string(name.SkipWhile(c => !char.IsDigit(c)).TakeWhile(char.IsDigit).ToArray());
            int n;
            return name.StartsWith("level") && int.TryParse(digits, out n) ? n : 0;
        }

        /// <summary>hotupdate/{utc}: {updateTime, entities: [{id: "level_001.txt", fileSize, fileMd5}]}.</summary>
        private Reply Manifest()
        {
            var entities = new JArray();
            foreach (var file in LevelFiles())
            {
                var bytes = File.ReadAllBytes(file);
                entities.Add(new JObject
                {
                    ["id"] = "level_" + LevelNumber(Path.GetFileName(file)).ToString("d3") + ".txt",
                    ["fileSize"] = bytes.Length,
                    ["fileMd5"] = Convert.ToHexStringLower(MD5.HashData(bytes))
                });
            }
            return Reply.Json(new JObject { ["updateTime"] = ResourcesUtc, ["entities"] = entities });
        }

        /// <summary>levels/level_NNN.txt or levels/levelN.txt: the game's level_N.json, resumable by Range.</summary>
        private Reply LevelFile(string name)
        {
            int n = LevelNumber(name);
            var file = LevelFiles().FirstOrDefault(f => LevelNumber(Path.GetFileName(f)) == n);
            if (n == 0 || file == null) return Reply.NotFound();
            return new Reply { Body = File.ReadAllBytes(file), ContentType = "text/plain; charset=utf-8", Ranged = true };
        }

        private static byte[] apk;

        /// <summary>The stand-in APK: 256 KiB of fixed bytes.</summary>
        private static byte[] ApkBytes
        {
            get
            {
                if (apk == null)
                {
                    var bytes = new byte[256 * 1024];
                    new Random(7).NextBytes(bytes);
                    apk = bytes;
                }
                return apk;
            }
        }

        /// <summary>
        /// apk/latest: the release JSON HotUpdateHelper.APKDownLoad reads (name, versionShort,
        /// direct_install_url, changelog with a line "MD5:hex", binary.fsize); apk/NAME.apk: the file,
        /// resumable by Range.
        /// </summary>
        private Reply Apk(Request r)
        {
            if (r.Segment(1) == "latest")
            {
                string md5 = Convert.ToHexStringLower(MD5.HashData(ApkBytes));
                return Reply.Json(new JObject
                {
                    ["name"] = "game", ["versionShort"] = ClientVersion,
                    ["direct_install_url"] = r.Base + "apk/game_" + ClientVersion + ".apk",
                    ["changelog"] = "Version " + ClientVersion + "\nMD5:" + md5,
                    ["binary"] = new JObject { ["fsize"] = ApkBytes.Length }
                });
            }
            if (r.Segment(1).EndsWith(".apk"))
            {
                return new Reply { Body = ApkBytes, ContentType = "application/vnd.android.package-archive", Ranged = true };
            }
            return Reply.NotFound();
        }
    }
}
