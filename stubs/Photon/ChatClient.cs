// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat) and the two Photon client enums it uses: a chat "server"
// inside this process. Every connected ChatClient shares it: Subscribe joins channels, PublishMessage reaches every
// client subscribed to the channel (the sender too, as in Photon), SendPrivateMessage reaches the client with that
// user id (and echoes to the sender, as in Photon). As in the real client, the listener's callbacks are delivered
// from Service(), which the game calls every frame.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp = 0, Tcp = 1 }

    public enum DebugLevel { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }
}

namespace ExitGames.Client.Photon.Chat
{
    using ExitGames.Client.Photon;

    public enum ChatState
    {
        Uninitialized, ConnectingToNameServer, ConnectedToNameServer, Authenticating, Authenticated,
        DisconnectingFromNameServer, ConnectingToFrontEnd, ConnectedToFrontEnd, DisconnectingFromFrontEnd,
        QueuedComingFromFrontEnd, Disconnecting, Disconnected
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class AuthenticationValues
    {
        public string UserId { get; set; }

        public AuthenticationValues(string userId) { UserId = userId; }
    }

    public class ChatChannel
    {
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();

        public int MessageCount { get { return Messages.Count; } }

        internal void Add(string sender, object message)
        {
            Senders.Add(sender);
            Messages.Add(message);
        }
    }

    public class ChatClient
    {
        // The in-process server: each channel's subscribers and its history.
        static readonly Dictionary<string, List<ChatClient>> subscribers = new Dictionary<string, List<ChatClient>>();
        static readonly Dictionary<string, List<KeyValuePair<string, object>>> history = new Dictionary<string, List<KeyValuePair<string, object>>>();
        static readonly List<ChatClient> connected = new List<ChatClient>();

        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();
        readonly Dictionary<string, ChatChannel> privateChannels = new Dictionary<string, ChatChannel>();

        public string ChatRegion { get; set; } = "EU";
        string userId;
        ChatState state = ChatState.Uninitialized;

        readonly IChatClientListener listener;
        readonly Queue<Action> pending = new Queue<Action>();

        /// <summary>
        /// The protocol argument is ignored here; the real client uses it to choose its transport.
        /// </summary>
        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
        }

        bool CanChat { get { return state == ChatState.ConnectedToFrontEnd; } }

        /// <summary>
        /// appId and appVersion are ignored, and the state jumps straight to ConnectedToFrontEnd.
        /// The real client first goes through the name-server and authentication states.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            userId = authValues != null && !string.IsNullOrEmpty(authValues.UserId) ? authValues.UserId : Guid.NewGuid().ToString();
            SetState(ChatState.ConnectingToFrontEnd);
            SetState(ChatState.ConnectedToFrontEnd);
            if (!connected.Contains(this)) connected.Add(this);
            pending.Enqueue(listener.OnConnected);
            return true;
        }

        /// <summary>Delivers the callbacks that are due, as the real client does when the game services it.</summary>
        public void Service()
        {
            while (pending.Count > 0) pending.Dequeue()();
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CanChat || channels == null || channels.Length == 0) return false;
            foreach (string name in channels)
            {
                if (!subscribers.TryGetValue(name, out List<ChatClient> list)) subscribers[name] = list = new List<ChatClient>();
                if (!list.Contains(this)) list.Add(this);
                if (!PublicChannels.ContainsKey(name)) PublicChannels[name] = new ChatChannel();
            }
            string[] names = (string[])channels.Clone();
            var results = new bool[names.Length];
            // Every channel is reported as subscribed here; the real server reports each channel's
            // own outcome.
            for (int i = 0; i < results.Length; i++) results[i] = true;
            pending.Enqueue(() => listener.OnSubscribed(names, results));
            // Then up to messagesFromHistory earlier messages of each channel (-1: all of them).
            foreach (string name in names)
            {
                if (messagesFromHistory == 0 || !history.TryGetValue(name, out var past)) continue;
                int from = messagesFromHistory < 0 ? 0 : Math.Max(0, past.Count - messagesFromHistory);
                foreach (var m in past.GetRange(from, past.Count - from)) Deliver(name, m.Key, m.Value);
            }
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CanChat || channels == null || channels.Length == 0) return false;
            foreach (string name in channels)
            {
                if (subscribers.TryGetValue(name, out List<ChatClient> list)) list.Remove(this);
                PublicChannels.Remove(name);
            }
            string[] names = (string[])channels.Clone();
            pending.Enqueue(() => listener.OnUnsubscribed(names));
            return true;
        }

        public bool PublishMessage(string channelName, object message)
        {
            if (!CanChat || !PublicChannels.ContainsKey(channelName)) return false;
            if (!history.TryGetValue(channelName, out var past)) history[channelName] = past = new List<KeyValuePair<string, object>>();
            past.Add(new KeyValuePair<string, object>(userId, message));
            foreach (ChatClient c in subscribers[channelName].ToArray()) c.Deliver(channelName, userId, message);
            return true;
        }

        public bool SendPrivateMessage(string target, object message)
        {
            if (!CanChat || string.IsNullOrEmpty(target)) return false;
            foreach (ChatClient c in connected.ToArray())
                if (c.userId == target || c == this) c.DeliverPrivate(userId, target, message);
            return true;
        }

        public void Disconnect()
        {
            if (state == ChatState.Disconnected || state == ChatState.Uninitialized) return;
            foreach (List<ChatClient> list in subscribers.Values) list.Remove(this);
            connected.Remove(this);
            PublicChannels.Clear();
            SetState(ChatState.Disconnecting);
            SetState(ChatState.Disconnected);
            pending.Enqueue(listener.OnDisconnected);
        }

        void SetState(ChatState newState)
        {
            state = newState;
            pending.Enqueue(() => listener.OnChatStateChange(newState));
        }

        void Deliver(string channelName, string sender, object message)
        {
            pending.Enqueue(() =>
            {
                if (PublicChannels.TryGetValue(channelName, out ChatChannel channel)) channel.Add(sender, message);
                listener.OnGetMessages(channelName, new[] { sender }, new[] { message });
            });
        }

        void DeliverPrivate(string sender, string target, object message)
        {
            // Photon names a private channel after both users: "sender:target".
            string channelName = sender + ":" + target;
            pending.Enqueue(() =>
            {
                if (!privateChannels.TryGetValue(channelName, out ChatChannel channel)) privateChannels[channelName] = channel = new ChatChannel();
                channel.Add(sender, message);
                listener.OnPrivateMessage(sender, message, channelName);
            });
        }
    }
}
