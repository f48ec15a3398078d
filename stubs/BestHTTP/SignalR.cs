// Stand-in for Best HTTP's SignalR client (BestHTTP.SignalR, BestHTTP.SignalR.JsonEncoders) talking to the chat's
// raw (non-hub) connection. The server side lives in this process, one per Uri: every open Connection with the same
// Uri is a client of it. A client sends {Type, Value} objects: Join names the client, AddToGroup/RemoveFromGroup
// move it between groups, SendToGroup sends "group|text" to the group's clients, which receive
// {"type", "from", "data"} as a non-hub message. Callbacks come on the frame loop (EngineLoop.OnFrame), not inside the
// call that caused them, as Best HTTP dispatches them on Unity's main thread.
using System;
using System.Collections.Generic;
using BestHTTP.SignalR.JsonEncoders;
using LitJson;
using UnityEngine;

namespace BestHTTP.SignalR
{
    public enum ConnectionStates { Initial, Authenticating, Negotiating, Connecting, Connected, Reconnecting, Closed }

    public delegate void OnConnectedDelegate(Connection connection);
    public delegate void OnErrorDelegate(Connection connection, string error);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    public class Connection
    {
        // The chat's message types, by number (as the client sends them).
        const int Join = 2, AddToGroup = 4, RemoveFromGroup = 5, SendToGroup = 6;

        static readonly List<Connection> open = new List<Connection>();
        static readonly Queue<Action> pending = new Queue<Action>();
        static bool hooked;

        public Uri Uri { get; private set; }
        public IJsonEncoder JsonEncoder { get; set; } = new LitJsonEncoder();

        public event OnConnectedDelegate OnConnected;
        public event OnErrorDelegate OnError;
        public event OnNonHubMessageDelegate OnNonHubMessage;
        public event OnStateChanged OnStateChanged;

        ConnectionStates state = ConnectionStates.Initial;
        string name = string.Empty;
        readonly HashSet<string> groups = new HashSet<string>();

        public Connection(Uri serverUri) { Uri = serverUri; }

        public void Open()
        {
            if (state != ConnectionStates.Initial && state != ConnectionStates.Closed) return;
            SetState(ConnectionStates.Connecting);
            SetState(ConnectionStates.Connected);
            open.Add(this);
            Later(() => OnConnected?.Invoke(this));
        }

        public void Close()
        {
            if (state == ConnectionStates.Closed) return;
            open.Remove(this);
            SetState(ConnectionStates.Closed);
        }

        /// <summary>Sends the object, encoded as JSON, to the server; false when not connected.</summary>
        public bool Send(object arg)
        {
            if (state != ConnectionStates.Connected) return false;
            string json = JsonEncoder.Encode(arg);
            IDictionary<string, object> msg = JsonEncoder.DecodeMessage(json);
            int type = Convert.ToInt32(Field(msg, "type") ?? -1);
            string value = Convert.ToString(Field(msg, "value")) ?? string.Empty;
            switch (type)
            {
                case Join:
                    name = value;
                    break;
                case AddToGroup:
                    groups.Add(value);
                    break;
                case RemoveFromGroup:
                    groups.Remove(value);
                    break;
                case SendToGroup:
                    int bar = value.IndexOf('|');
                    if (bar < 0) { Later(() => OnError?.Invoke(this, "SendToGroup needs \"group|text\"")); break; }
                    string group = value.Substring(0, bar), text = value.Substring(bar + 1);
                    var reply = new Dictionary<string, object> { ["type"] = SendToGroup, ["from"] = name, ["data"] = text };
                    foreach (Connection c in open.ToArray())
                        if (c.Uri == Uri && c.groups.Contains(group)) c.Receive(reply);
                    break;
                default:
                    Later(() => OnError?.Invoke(this, "Unknown message type " + type));
                    break;
            }
            return true;
        }

        void Receive(Dictionary<string, object> message)
        {
            // Over the wire: encoded by the server, decoded by this connection's encoder.
            IDictionary<string, object> data = JsonEncoder.DecodeMessage(JsonMapper.ToJson(message));
            Later(() => { if (state == ConnectionStates.Connected) OnNonHubMessage?.Invoke(this, data); });
        }

        static object Field(IDictionary<string, object> msg, string key)
        {
            if (msg == null) return null;
            foreach (var pair in msg)
                if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase)) return pair.Value;
            return null;
        }

        void SetState(ConnectionStates newState)
        {
            ConnectionStates old = state;
            state = newState;
            Later(() => OnStateChanged?.Invoke(this, old, newState));
        }

        static void Later(Action action)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnFrame += () =>
                {
                    int n = pending.Count;
                    while (n-- > 0)
                    {
                        try { pending.Dequeue()(); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                };
            }
            pending.Enqueue(action);
        }
    }
}

namespace BestHTTP.SignalR.JsonEncoders
{
    public interface IJsonEncoder
    {
        string Encode(object obj);
        IDictionary<string, object> DecodeMessage(string json);
    }

    /// <summary>Encodes with LitJson; decodes objects into dictionaries, arrays into lists, and plain values.</summary>
    public class LitJsonEncoder : IJsonEncoder
    {
        public string Encode(object obj) { return JsonMapper.ToJson(obj); }

        public IDictionary<string, object> DecodeMessage(string json) { return ToPlain(JsonMapper.ToObject(json)) as IDictionary<string, object>; }

        static object ToPlain(JsonData d)
        {
            if (d == null) return null;
            if (d.IsObject)
            {
                var dict = new Dictionary<string, object>();
                foreach (string key in d.Keys) dict[key] = ToPlain(d[key]);
                return dict;
            }
            if (d.IsArray)
            {
                var list = new List<object>();
                for (int i = 0; i < d.Count; i++) list.Add(ToPlain(d[i]));
                return list;
            }
            if (d.IsString) return (string)d;
            if (d.IsBoolean) return (bool)d;
            if (d.IsDouble) return (double)d;
            if (d.IsInt) return (int)d;
            if (d.IsLong) return (long)d;
            return null;
        }
    }
}
