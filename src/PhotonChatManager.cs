/*
 * Wraps one Photon Chat client for the whole game. Connect creates a ChatClient over UDP for the
 * ASIA region, and Update pumps it with Service every frame. The IChatClientListener methods the
 * library raises during that pumping pass results on to the callbacks the caller stored last. The
 * stored Action<int> gets 0 on connect and -1 on disconnect, subscription changes update
 * listChannelNames before the stored channel callback fires, and incoming public and private
 * messages go to the two public message delegates. The object survives scene loads, and disabling
 * it drops the client.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;

public class PhotonChatManager : MonoSingleton<PhotonChatManager>, IChatClientListener
{
    /// <summary>
    /// Used as the application id on every Connect; the three-argument Connect overwrites it only
    /// when given a non-empty value.
    /// </summary>
    public string appId;
    
    private ChatClient chatClient;
    /// <summary>
    /// True as soon as Connect has created a client, before OnConnected confirms the link; it turns
    /// false once OnDisconnected or OnDisable clears the field.
    /// </summary>
    public bool isConnect { get { return chatClient != null; } }
    /// <summary>
    /// Reads the local name list kept by OnSubscribed and OnUnsubscribed, not the client's own
    /// channel table.
    /// </summary>
    public bool IsChannel(string channelname) { return listChannelNames.Contains(channelname); }
    public int ChannelChatCount(string channelname) {
        return chatClient.PublicChannels.ContainsKey(channelname) ? chatClient.PublicChannels[channelname].MessageCount : 0;
    }
    public ChatChannel GetChatChannel(string channelname) {
        return chatClient.PublicChannels.ContainsKey(channelname) ? chatClient.PublicChannels[channelname] : null;
    }
    /// <summary>
    /// Returns the message at idx as a string, or an empty string when the channel isn't subscribed
    /// or idx is at or past MessageCount.
    /// </summary>
    public string GetChatChannelMessage(string channelname, int idx) {
        var ch = GetChatChannel(channelname);
        if (ch == null) return string.Empty;
        return idx < ch.MessageCount ? (string)ch.Messages[idx] : string.Empty;
    }
    public string GetChatChannelSender(string channelname, int idx)
    {
        var ch = GetChatChannel(channelname);
        if (ch == null) return string.Empty;
        return idx < ch.Senders.Count ? ch.Senders[idx] : string.Empty;
    }

    /// <summary>
    /// Each slot holds only the latest callback passed in, so a later Connect, ChannelConnect or
    /// ChannelDisConnect replaces the earlier one. The no-op defaults let the listener methods call
    /// them before any caller has set one.
    /// </summary>
    private Action<int> actionConnectResult = (int a) => { };
    private Action actionChannelConnect = () => { };
    private Action actionChannelDisConnect = () => { };
    public Action<string, string, object> actionGetChannelMessage = (string a, string b, object c) => { };
    public Action<string, string, object> actionGetPrivateMessage = (string a, string b, object c) => { };

    private List<string> listChannelNames = new List<string>();

    public override void Init()
    {
        // Keeps the chat connection across scene changes, since destroying the object would run
        // OnDisable and drop the client.
        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    void OnDisable()
    {
        // Disconnects and drops the client without waiting for OnDisconnected; after this
        // isConnect is false and Update stops pumping.
        if (chatClient != null)
        {
            chatClient.Disconnect();
        }
        chatClient = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (chatClient == null)
        {
            return;
        }
        // Service sends queued operations and dispatches incoming events; the listener methods
        // below run from inside this call.
        chatClient.Service();
    }

    public void Connect(string userName, string appid, Action<int> action)
    {
        if (!string.IsNullOrEmpty(appid))
        {
            this.appId = appid;
        }
        Connect(userName, action);
    }

    public void Connect(string userName, Action<int> action)
    {
        actionConnectResult = action;
        // A new client replaces any existing one without disconnecting it first.
        chatClient = new ChatClient(this, ConnectionProtocol.Udp);
        chatClient.ChatRegion = "ASIA";
        // Connecting is asynchronous: the result arrives later through OnConnected or
        // OnDisconnected, once Update has serviced the client.
        chatClient.Connect(appId, "1.0", new AuthenticationValues(userName));
    }

    public void DisConnect()
    {
        if (this.chatClient == null)
        {
            return;
        }

        // Clearing the result callback first means the OnDisconnected that follows reports
        // nothing, so the caller does not see a requested disconnect as -1; the client field
        // itself is cleared only in OnDisconnected.
        actionConnectResult = null;
        this.chatClient.Disconnect();
    }
    
    public void ChannelConnect(string channelName, Action action, int HistoryLengthToFetch = 0)
    {
        if (this.chatClient == null)
        {
            return;
        }
        Debug.Log("ChannelConnect " + channelName);
        this.actionChannelConnect = action;
        // The stored callback fires from OnSubscribed once the server answers;
        // HistoryLengthToFetch asks for that many past messages per channel.
        this.chatClient.Subscribe(new string[] { channelName }, HistoryLengthToFetch);
    }

    public void ChannelConnect(string[] channelNames, Action action, int HistoryLengthToFetch = 0)
    {
        if (this.chatClient == null)
        {
            return;
        }
        Debug.Log("ChannelConnect " + channelNames[0] + "....");
        this.actionChannelConnect = action;
        this.chatClient.Subscribe(channelNames, HistoryLengthToFetch);
    }

    public void ChannelDisConnect(string channelName, Action action)
    {
        if (this.chatClient == null)
        {
            return;
        }
        this.actionChannelDisConnect = action;
        this.chatClient.Unsubscribe(new string[] { channelName });
    }

    public void ChannelDisConnect(string[] channelNames, Action action)
    {
        if (this.chatClient == null)
        {
            return;
        }
        this.actionChannelDisConnect = action;
        this.chatClient.Unsubscribe(channelNames);
    }

    public bool PublishMessage(string channelName, string message)
    {
        Debug.Log(string.Format("-PublishMessage {0},{1} ", channelName, message));
        var isSend = this.chatClient.PublishMessage(channelName, message);
        return isSend;
    }

    public bool PublishMessage(string channelName, object message)
    {
        // The message is logged through its own ToString, before anything is sent.
        Debug.Log(string.Format("--PublishMessage {0},{1} ", channelName, message));
        return this.chatClient.PublishMessage(channelName, message);
    }

    public bool PrivateMessage(string nickName, string message)
    {
        Debug.Log(string.Format("-PrivateMessage {0},{1} ", nickName, message));
        var isSend = this.chatClient.SendPrivateMessage(nickName, message);
        return isSend;
    }

    public bool PrivateMessage(string nickName, object message)
    {
        Debug.Log(string.Format("--PrivateMessage {0},{1} ", nickName, message));
        return this.chatClient.SendPrivateMessage(nickName, message);
    }

    // protocol implementations
    public void DebugReturn(DebugLevel level, string message)
    {
        Debug.Log("PhotonChatManager : DebugReturn level = " + level);
    }

    public void OnConnected()
    {
        Debug.Log("PhotonChatManager : OnConnected");

        if (this.actionConnectResult != null)
        {
            this.actionConnectResult(0);
        }
    }

    public void OnDisconnected()
    {
        Debug.Log("PhotonChatManager : OnDisconnected");
        // Clearing the client makes isConnect false and stops Update from pumping, whether the
        // disconnect was requested or not.
        this.chatClient = null;

        if (this.actionConnectResult != null)
        {
            this.actionConnectResult(-1);
        }
    }

    public void OnChatStateChange(ChatState state)
    {
        Debug.Log("PhotonChatManager : OnChatStateChange ChatState = " + state);
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        Debug.Log("PhotonChatManager : OnGetMessages channelName = " + channelName);

        // senders and messages are parallel arrays: entry i of each forms one message, handed on
        // as channel, sender, message.
        for (int i = 0; i < senders.Length; i++)
        {
            this.actionGetChannelMessage(channelName, senders[i], messages[i]);
        }
    }

    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        Debug.Log("PhotonChatManager : OnPrivateMessage sender = " + sender);
        // The arguments are reordered to match the public-message delegate: channel first, then
        // sender, then message.
        this.actionGetPrivateMessage(channelName, sender, message);
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
        Debug.Log("PhotonChatManager : OnSubscribed ");

        // Every returned channel is recorded whatever its entry in results says, and names already
        // held are skipped.
        for (int i = 0; i < channels.Length; i++)
        {
            if (!this.listChannelNames.Contains(channels[i]))
            {
                this.listChannelNames.Add(channels[i]);
                Debug.Log("-- add ChannelNames : " + channels[i]);
            }
        }
        if (this.actionChannelConnect != null)
        {
            this.actionChannelConnect();
        }
    }

    public void OnUnsubscribed(string[] channels)
    {
        Debug.Log("PhotonChatManager : OnUnsubscribed ");
        for (int i = 0; i < channels.Length; i++)
        {
            if (this.listChannelNames.Contains(channels[i]))
            {
                this.listChannelNames.Remove(channels[i]);
                Debug.Log("-- remove ChannelNames : " + channels[i]);
            }
        }
        if (this.actionChannelDisConnect != null)
        {
            this.actionChannelDisConnect();
        }
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        Debug.Log(string.Format("PhotonChatManager : OnStatusUpdate {0}, {1}, {2}, {3}", user, (ChatState)status, gotMessage, message));
    }
}
