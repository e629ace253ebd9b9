using System;
using System.Collections.Generic;
using Pomelo.DotNetClient;
using SimpleJson;
using UnityEngine;

namespace net.pomelo
{
    /// <summary>
    /// One connection to a Pomelo server. Requests made before the connector entry has been accepted
    /// wait for it (all but the entry request itself); every reply, failure and push reaches the
    /// game on the main thread through Loom. A request whose connection ends fails with code 0.
    /// </summary>
    public class PomeloEntry
    {
        public static string secretKey;

        private readonly object _lock = new object();
        private readonly PomeloClient _client = new PomeloClient();
        private readonly List<Action> _waiting = new List<Action>();
        private readonly List<Action<int>> _inFlight = new List<Action<int>>();
        private readonly EntryType _type;
        private string _host;
        private int _port;
        private Func<JsonObject> _handshakeUser;
        private Action<JsonObject> _onConnected;
        private int _timeoutSec;
        private float _connectStartedAt = -1f;
        private bool _entered;

        public PomeloEntry(EntryType type)
        {
            _type = type;
            Client = new PushClient(_client);
            _client.NetWorkStateChangedEvent += state =>
            {
                if (state != NetWorkState.CONNECTED && state != NetWorkState.CONNECTING)
                {
                    FailAll();
                }
            };
        }

        /// <summary>The server's pushes, by route.</summary>
        public PushClient Client { get; private set; }

        /// <summary>
        /// Sets where to connect, the user the handshake carries, what to do once connected (send the
        /// entry request) and how long the entry may take; ReClientConnect connects.
        /// </summary>
        public void Init(string host, int port, Func<JsonObject> handshakeUser, Action<JsonObject> onConnected, int timeoutSec)
        {
            _host = host;
            _port = port;
            _handshakeUser = handshakeUser;
            _onConnected = onConnected;
            _timeoutSec = timeoutSec;
        }

        /// <summary>
        /// Opens the connection (again): handshake, then the connected action on the main thread.
        /// </summary>
        public void ReClientConnect(EntryType type)
        {
            if (type != _type || _host == null)
            {
                return;
            }
            lock (_lock)
            {
                _entered = false;
            }
            _connectStartedAt = Time.time;
            _client.initClient(_host, _port, () =>
            {
                _client.connect(_handshakeUser != null ? _handshakeUser() : new JsonObject(), reply =>
                {
                    if (_onConnected != null)
                    {
                        Loom.QueueOnMainThread(() => _onConnected(reply));
                    }
                });
            });
        }

        /// <summary>
        /// Sends a request; ok gets the reply, fail a code when the connection ends first. Only an
        /// entry request (isEntry) goes before the connector entry is done.
        /// </summary>
        public void ConnectRequest(string route, JsonObject msg, Action<JsonObject> ok, Action<int> fail, bool isEntry, bool background = false)
        {
            Action<int> failOnce = null;
            failOnce = code =>
            {
                lock (_lock)
                {
                    if (!_inFlight.Remove(failOnce)) return;
                }
                if (fail != null) Loom.QueueOnMainThread(() => fail(code));
            };
            Action send = () => _client.request(route, msg, reply =>
            {
                lock (_lock)
                {
                    if (!_inFlight.Remove(failOnce)) return;
                }
                Loom.QueueOnMainThread(() => ok(reply));
            });
            bool connected = _client.netWorkState == NetWorkState.CONNECTED;
            lock (_lock)
            {
                _inFlight.Add(failOnce);
                if (!isEntry && !_entered)
                {
                    _waiting.Add(send);
                    send = null;
                }
            }
            if (send != null && connected)
            {
                send();
            }
            else if (send != null)
            {
                failOnce(0);
            }
            else if (_client.netWorkState != NetWorkState.CONNECTED && _client.netWorkState != NetWorkState.CONNECTING)
            {
                ReClientConnect(_type);
            }
        }

        /// <summary>
        /// The connector has accepted the entry: the requests that waited for it go.
        /// </summary>
        public void Entry()
        {
            Action[] waiting;
            lock (_lock)
            {
                _entered = true;
                waiting = _waiting.ToArray();
                _waiting.Clear();
            }
            foreach (var send in waiting)
            {
                send();
            }
        }

        public void Disconnect()
        {
            _client.disconnect();
            FailAll();
        }

        /// <summary>
        /// Called each frame: a connection whose entry has not been accepted within the timeout is
        /// closed and its requests fail.
        /// </summary>
        public void CheckEntryTimeout()
        {
            bool entered;
            lock (_lock)
            {
                entered = _entered;
            }
            if (!entered && _connectStartedAt >= 0f && Time.time > _connectStartedAt + _timeoutSec)
            {
                Debug.LogError("pomelo entry timed out => " + _host + " : " + _port);
                _connectStartedAt = -1f;
                Disconnect();
            }
        }

        private void FailAll()
        {
            Action<int>[] inFlight;
            lock (_lock)
            {
                _entered = false;
                _waiting.Clear();
                inFlight = _inFlight.ToArray();
            }
            foreach (var fail in inFlight)
            {
                fail(0);
            }
        }

        /// <summary>
        /// The client's pushes, handed to the main thread.
        /// </summary>
        public class PushClient
        {
            private readonly PomeloClient _client;

            public PushClient(PomeloClient client)
            {
                _client = client;
            }

            public void on(string route, Action<JsonObject> action)
            {
                _client.on(route, body => Loom.QueueOnMainThread(() => action(body)));
            }
        }
    }
}
