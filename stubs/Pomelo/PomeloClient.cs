// Stand-in for the Pomelo (NetEase) .NET client, namespace Pomelo.DotNetClient, which the game's PomeloEntry
// wraps. The game's files never name the client type: PomeloHelper calls PomeloEntry (Init with a handshake
// user and a connected callback, ConnectRequest with an ok and a fail callback, Disconnect) and
// PomeloEntry.Client.on(route, handler) for pushes. This is the smallest client such a PomeloEntry needs:
//
//   var client = new PomeloClient();
//   client.NetWorkStateChangedEvent += state => ...;     // CONNECTED, then DISCONNECTED / ERROR / CLOSED
//   client.initClient(host, port, () => {                 // opens the connection; the callback runs once open
//       client.connect(user, handshakeReply => ...);      // handshake carrying the user JSON
//   });
//   client.request(route, msg, reply => ...);             // a request; the reply comes to the callback
//   client.on(route, push => ...);                        // a server push; several handlers may be added
//   client.disconnect();
//
// It speaks the stand-in server's framing, not Pomelo's binary protocol: over TCP, each message is a
// 4-byte big-endian length and that many bytes of UTF-8 JSON, the envelope {"id":n,"route":"...","body":{}}.
// A request has an id above 0, a push has none, a reply carries its request's id. Every
// callback is invoked on the client's reader thread (the game moves them to its main thread with Loom);
// a request that gets no reply before the connection ends never calls back, and the state event says why.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJson;

namespace Pomelo.DotNetClient
{
    /// <summary>
    /// The connection's state, as the client reports it through NetWorkStateChangedEvent.
    /// </summary>
    public enum NetWorkState
    {
        CLOSED,
        CONNECTING,
        CONNECTED,
        DISCONNECTED,
        ERROR
    }

    /// <summary>
    /// A connection to a game server: requests with replies, notifies, and pushes by route.
    /// </summary>
    public class PomeloClient
    {
        public const string HandshakeRoute = "sys.handshake";

        private readonly object writeLock = new object();
        private readonly Dictionary<long, Action<JsonObject>> pending = new Dictionary<long, Action<JsonObject>>();
        private readonly Dictionary<string, List<Action<JsonObject>>> handlers = new Dictionary<string, List<Action<JsonObject>>>();
        private TcpClient tcp;
        private Stream stream;
        private long lastId;
        private bool closing;

        /// <summary>Raised on every change of state, on the thread that saw it.</summary>
        public event Action<NetWorkState> NetWorkStateChangedEvent;

        public NetWorkState netWorkState { get; private set; } = NetWorkState.CLOSED;

        /// <summary>
        /// Opens the connection in the background. Once it is open the state turns CONNECTED and the
        /// callback runs; if it cannot be opened the state turns ERROR and the callback does not run.
        /// </summary>
        public void initClient(string host, int port, Action callback)
        {
            closing = false;
            SetState(NetWorkState.CONNECTING);
            var client = new TcpClient();
            tcp = client;
            client.ConnectAsync(host, port).ContinueWith(task =>
            {
                if (task.IsFaulted || closing)
                {
                    client.Close();
                    if (!closing) SetState(NetWorkState.ERROR);
                    return;
                }
                client.NoDelay = true;
                stream = client.GetStream();
                new Thread(ReadLoop) { IsBackground = true, Name = "PomeloClient" }.Start(client.GetStream());
                SetState(NetWorkState.CONNECTED);
                if (callback != null) callback();
            });
        }

        /// <summary>
        /// The handshake: sends the user JSON on route sys.handshake; the server's reply comes to the
        /// callback.
        /// </summary>
        public void connect(JsonObject user, Action<JsonObject> handshakeCallback)
        {
            request(HandshakeRoute, new JsonObject { { "user", user ?? new JsonObject() } }, handshakeCallback);
        }

        /// <summary>
        /// Sends a request; the reply's body comes to the action. Does nothing when not connected.
        /// </summary>
        public void request(string route, JsonObject msg, Action<JsonObject> action)
        {
            long id = Interlocked.Increment(ref lastId);
            lock (pending)
            {
                pending[id] = action;
            }
            if (!Send(new JsonObject { { "id", id }, { "route", route }, { "body", msg ?? new JsonObject() } }))
            {
                lock (pending)
                {
                    pending.Remove(id);
                }
            }
        }

        /// <summary>Adds a handler for the server's pushes on a route; every handler added runs.</summary>
        public void on(string eventName, Action<JsonObject> action)
        {
            lock (handlers)
            {
                List<Action<JsonObject>> list;
                if (!handlers.TryGetValue(eventName, out list)) handlers[eventName] = list = new List<Action<JsonObject>>();
                list.Add(action);
            }
        }

        /// <summary>Closes the connection; the state turns CLOSED and pending requests are dropped.</summary>
        public void disconnect()
        {
            closing = true;
            if (tcp != null) tcp.Close();
            lock (pending)
            {
                pending.Clear();
            }
            if (netWorkState != NetWorkState.CLOSED) SetState(NetWorkState.CLOSED);
        }

        private bool Send(JsonObject envelope)
        {
            if (netWorkState != NetWorkState.CONNECTED || stream == null) return false;
            byte[] body = Encoding.UTF8.GetBytes(envelope.ToString());
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            try
            {
                lock (writeLock)
                {
                    stream.Write(frame, 0, frame.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ReadLoop(object state)
        {
            var input = (Stream)state;
            try
            {
                var header = new byte[4];
                while (ReadFully(input, header))
                {
                    int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    var body = new byte[length];
                    if (!ReadFully(input, body)) break;
                    Deliver(SimpleJson.SimpleJson.DeserializeObject<JsonObject>(Encoding.UTF8.GetString(body)));
                }
            }
            catch (Exception)
            {
                // the connection ended or sent something that is not a frame: either way it is over
            }
            if (!closing)
            {
                lock (pending)
                {
                    pending.Clear();
                }
                SetState(NetWorkState.DISCONNECTED);
            }
        }

        private void Deliver(JsonObject envelope)
        {
            var body = envelope["body"] as JsonObject ?? new JsonObject();
            long id = envelope["id"] is long ? (long)envelope["id"] : 0;
            if (id > 0)
            {
                Action<JsonObject> action;
                lock (pending)
                {
                    if (!pending.TryGetValue(id, out action)) return;
                    pending.Remove(id);
                }
                if (action != null) Run(action, body);
                return;
            }
            List<Action<JsonObject>> list;
            lock (handlers)
            {
                if (!handlers.TryGetValue(envelope["route"] as string ?? string.Empty, out list)) return;
                list = new List<Action<JsonObject>>(list);
            }
            foreach (var handler in list) Run(handler, body);
        }

        private static void Run(Action<JsonObject> callback, JsonObject body)
        {
            try
            {
                callback(body);
            }
            catch (Exception e)
            {
                // a failing callback is the game's error, not the connection's
                UnityEngine.Debug.LogError(e);
            }
        }

        private static bool ReadFully(Stream input, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = input.Read(buffer, read, buffer.Length - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        private void SetState(NetWorkState state)
        {
            netWorkState = state;
            var handler = NetWorkStateChangedEvent;
            if (handler != null) handler(state);
        }
    }
}
