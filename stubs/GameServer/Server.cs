// Stand-in for the game's server (the Pomelo game server and its HTTP side), not the real one: a plain server
// that lets the game's network code (net/pomelo/PomeloHelper, NetWorkModule, NPlayer, HotUpdateHelper) run.
// One port on 127.0.0.1 only carries both sides: a connection whose first byte is a capital letter is an
// HTTP/1.1 request (one request a connection), anything else is the stand-in Pomelo client's framing
// (a 4-byte big-endian length, then UTF-8 JSON {"id","route","body"}). State is kept per player in memory and,
// when the server is given a state file, in that file after each request, read back when it starts.
// Payment stays unpaid: an order is only paid (onShop and onTopup pushed) when ConfirmOrder is called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The stand-in server. Start it, point the game's Constants.ServerUrl at Url, and the game finds the
    /// Pomelo side through the server list and identity replies (same host and port).
    /// </summary>
    public partial class Server : IDisposable
    {
        private readonly TcpListener listener;
        private readonly object world = new object();
        private volatile bool stopped;

        /// <summary>The port both sides listen on.</summary>
        public int Port { get; private set; }

        /// <summary>The address to give the game as Constants.ServerUrl.</summary>
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>Moves the server's clock, e.g. a day on for the next sign-in.</summary>
        public TimeSpan ClockOffset { get; set; }

        private Server(int port, string levelsFolder, string stateFile)
        {
            LevelsFolder = levelsFolder ?? FindLevels();
            this.stateFile = stateFile;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            startedAt = NowMs;
            if (stateFile != null && File.Exists(stateFile)) Load();
            else Seed();
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" }.Start();
        }

        /// <summary>
        /// Starts a server on 127.0.0.1 at the port (0: a free one). The levels folder is where level files
        /// are served from; by default the game's src/Resources/Levels, found above the program's folder.
        /// With a state file the players and what they were given are kept there and read back at the
        /// next start; without one (tests) the state lives in memory only.
        /// </summary>
        public static Server Start(int port = 0, string levelsFolder = null, string stateFile = null)
        {
            return new Server(port, levelsFolder, stateFile);
        }

        public void Stop()
        {
            stopped = true;
            listener.Stop();
            lock (world)
            {
                foreach (var player in players.Values)
                {
                    if (player.Session != null) player.Session.Close();
                }
            }
        }

        public void Dispose() { Stop(); }

        private long NowMs { get { return DateTimeOffset.UtcNow.Add(ClockOffset).ToUnixTimeMilliseconds(); } }

        private string Today { get { return DateTimeOffset.UtcNow.Add(ClockOffset).ToString("yyyy-MM-dd"); } }

        private static string FindLevels()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = start; dir != null; dir = Path.GetDirectoryName(dir))
                {
                    var levels = Path.Combine(dir, "src", "Resources", "Levels");
                    if (Directory.Exists(levels)) return levels;
                }
            }
            return null;
        }

        private void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    if (stopped) return;
                    continue;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                var stream = client.GetStream();
                int first = stream.ReadByte();
                if (first < 0) return;
                if (first >= 'A' && first <= 'Z') ServeHttp(stream, (byte)first);
                else ServePomelo(new Session(stream), (byte)first);
            }
            catch (Exception)
            {
                // the peer went away
            }
            finally
            {
                client.Close();
            }
        }

        // ---- Pomelo side -------------------------------------------------------------------------

        /// <summary>One Pomelo connection: frames are written whole under a lock.</summary>
        internal class Session
        {
            public readonly Stream Stream;
            public Player Player;

            public Session(Stream stream) { Stream = stream; }

            public void Send(JObject envelope)
            {
                byte[] body = Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None));
                byte[] frame = new byte[4 + body.Length];
                frame[0] = (byte)(body.Length >> 24);
                frame[1] = (byte)(body.Length >> 16);
                frame[2] = (byte)(body.Length >> 8);
                frame[3] = (byte)body.Length;
                Buffer.BlockCopy(body, 0, frame, 4, body.Length);
                try
                {
                    lock (this)
                    {
                        Stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (Exception)
                {
                    // a push to a connection that has just ended is lost, as it would be
                }
            }

            public void Push(string route, JObject body)
            {
                Send(new JObject { ["route"] = route, ["body"] = body });
            }

            public void Close()
            {
                try { Stream.Close(); } catch (Exception) { }
            }
        }

        private void ServePomelo(Session session, byte first)
        {
            var header = new byte[4];
            header[0] = first;
            try
            {
                int offset = 1;
                while (ReadFully(session, header, offset))
                {
                    offset = 0;
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    if (length < 0 || length > (16 << 20)) return;
                    var body = new byte[length];
                    if (!ReadFully(session, body, 0)) return;
                    var envelope = JObject.Parse(Encoding.UTF8.GetString(body));
                    long id = envelope.Value<long?>("id") ?? 0;
                    string route = envelope.Value<string>("route") ?? string.Empty;
                    var msg = envelope["body"] as JObject ?? new JObject();
                    var outbox = new List<Action>();
                    JObject reply;
                    lock (world)
                    {
                        try
                        {
                            reply = Handle(session, route, msg, outbox);
                        }
                        catch (Exception e)
                        {
                            // a request the route cannot read (a field of the wrong kind) fails alone
                            reply = new JObject { ["code"] = 500, ["msg"] = e.Message };
                        }
                        Save();
                    }
                    if (id > 0) session.Send(new JObject { ["id"] = id, ["route"] = route, ["body"] = reply });
                    foreach (var push in outbox) push();
                }
            }
            finally
            {
                lock (world)
                {
                    if (session.Player != null && session.Player.Session == session)
                    {
                        session.Player.Session = null;
                        session.Player.LastOffline = NowMs;
                        Save();
                    }
                }
            }
        }

        private static bool ReadFully(Session session, byte[] buffer, int offset)
        {
            var stream = session.Stream;
            while (offset < buffer.Length)
            {
                int n = stream.Read(buffer, offset, buffer.Length - offset);
                if (n <= 0) return false;
                offset += n;
            }
            return true;
        }

        // ---- HTTP side ---------------------------------------------------------------------------

        /// <summary>An HTTP request as the endpoints read it.</summary>
        internal class Request
        {
            public string Method;
            public string Base;
            public List<string> Segments = new List<string>();
            public Dictionary<string, string> Query = new Dictionary<string, string>();
            /// <summary>The fields of a form body (name=value&amp;...).</summary>
            public Dictionary<string, string> Form = new Dictionary<string, string>();
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public string Segment(int i) { return i < Segments.Count ? Segments[i] : string.Empty; }
        }

        /// <summary>A reply: status, type and body; a Range request is cut from the body when Ranged.</summary>
        internal class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json; charset=utf-8";
            public byte[] Body;
            public bool Ranged;

            public static Reply Json(JToken json) { return new Reply { Body = Encoding.UTF8.GetBytes(json.ToString(Formatting.None)) }; }
            public static Reply NotFound() { var r = Json(new JObject { ["code"] = 404 }); r.Status = 404; return r; }
        }

        private void ServeHttp(NetworkStream stream, byte first)
        {
            var head = new MemoryStream();
            head.WriteByte(first);
            while (head.Length < 65536)
            {
                int b = stream.ReadByte();
                if (b < 0) return;
                head.WriteByte((byte)b);
                var buf = head.GetBuffer();
                long n = head.Length;
                if (n >= 4 && buf[n - 4] == '\r' && buf[n - 3] == '\n' && buf[n - 2] == '\r' && buf[n - 1] == '\n') break;
            }
            var lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            var parts = lines[0].Split(' ');
            if (parts.Length < 3) return;
            var request = new Request { Method = parts[0] };
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0) request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            string length;
            if (request.Headers.TryGetValue("Content-Length", out length))
            {
                var body = new byte[int.Parse(length)];
                int read = 0;
                while (read < body.Length)
                {
                    int n = stream.Read(body, read, body.Length - read);
                    if (n <= 0) break;
                    read += n;
                }
                ReadFields(Encoding.UTF8.GetString(body, 0, read), request.Form);
            }
            string target = parts[1];
            int q = target.IndexOf('?');
            if (q >= 0)
            {
                ReadFields(target.Substring(q + 1), request.Query);
                target = target.Substring(0, q);
            }
            foreach (var segment in target.Split('/'))
            {
                request.Segments.Add(Uri.UnescapeDataString(segment));
            }
            request.Segments.RemoveAt(0);
            // The game's address may carry a path ("http://host:port/game_api/"): the endpoint is the first
            // segment that names one, and what stands before it is the base the replies' links are built on.
            int at = request.Segments.FindIndex(IsEndpoint);
            string host;
            request.Headers.TryGetValue("Host", out host);
            request.Base = "http://" + (host ?? "127.0.0.1:" + Port) + "/" + (at > 0 ? string.Join("/", request.Segments.GetRange(0, at)) + "/" : string.Empty);
            if (at > 0) request.Segments.RemoveRange(0, at);

            Reply reply;
            try
            {
                reply = at < 0 ? Reply.NotFound() : Endpoint(request);
                lock (world)
                {
                    Save();
                }
            }
            catch (Exception e)
            {
                reply = Reply.Json(new JObject { ["code"] = 500, ["msg"] = e.Message });
                reply.Status = 500;
            }
            WriteReply(stream, request, reply);
        }

        private static void ReadFields(string text, Dictionary<string, string> fields)
        {
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                fields[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
        }

        private static void WriteReply(Stream stream, Request request, Reply reply)
        {
            int status = reply.Status;
            int from = 0, to = reply.Body.Length - 1;
            string range;
            var extra = new StringBuilder();
            if (reply.Ranged)
            {
                extra.Append("Accept-Ranges: bytes\r\n");
                if (request.Headers.TryGetValue("Range", out range) && range.StartsWith("bytes="))
                {
                    var span = range.Substring(6).Split(',')[0].Split('-');
                    int start, end;
                    if (int.TryParse(span[0], out start) && start >= reply.Body.Length)
                    {
                        status = 416;
                        extra.Append("Content-Range: bytes */" + reply.Body.Length + "\r\n");
                        from = 0;
                        to = -1;
                    }
                    else if (int.TryParse(span[0], out start))
                    {
                        from = start;
                        if (span.Length > 1 && int.TryParse(span[1], out end) && end < to) to = end;
                        status = 206;
                        extra.Append("Content-Range: bytes " + from + "-" + to + "/" + reply.Body.Length + "\r\n");
                    }
                }
            }
            int count = Math.Max(0, to - from + 1);
            string reason = status == 200 ? "OK" : status == 206 ? "Partial Content" : status == 404 ? "Not Found"
                : status == 416 ? "Range Not Satisfiable" : "Error";
            var head = "HTTP/1.1 " + status + " " + reason + "\r\n" +
                       "Content-Type: " + reply.ContentType + "\r\n" +
                       "Content-Length: " + count + "\r\n" + extra +
                       "Connection: close\r\n\r\n";
            var bytes = Encoding.ASCII.GetBytes(head);
            stream.Write(bytes, 0, bytes.Length);
            if (request.Method != "HEAD") stream.Write(reply.Body, from, count);
            stream.Flush();
        }
    }
}
