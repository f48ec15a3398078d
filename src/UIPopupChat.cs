/*
 * Runs group chat over a raw SignalR connection. After guild info loads it opens the connection,
 * joins with the account nickname, and enters a channel: the one saved in PlayerPrefs, or guild or
 * normal by membership. Each channel maps to a server group, either the guild ID or "Free";
 * switching leaves the old group, clears the rows and joins the new one. Connection callbacks only
 * append to rcvChatData, and Update turns that list into Text rows, capped at CHAT_LIST_MAX
 * through chatQueue.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP.SignalR;
using BestHTTP.SignalR.JsonEncoders;
using System;
using System.Collections.Generic;

public class UIPopupChat : MonoBehaviour
{
    /// <summary>
    /// These values go out as the Type field of every payload object passed to Send.
    /// </summary>
    private enum MessageTypes
    {
        Send = 0,
        Broadcast = 1,
        Join = 2,
        PrivateMessage = 3,
        AddToGroup = 4,
        RemoveFromGroup = 5,
        SendToGroup = 6,
        BroadcastExceptMe = 7
    }
    /// <summary>
    /// NONE means no channel joined yet. NORMAL and GUILD are 0 and 1; these numbers also index
    /// sUI.aChannels and are the values saved in PlayerPrefs.
    /// </summary>
    private enum CHANNEL
    {
        NONE = -1,
        NORMAL,
        GUILD,
        END
    }

    [System.Serializable]
    private struct RCV_CHAT_DATA
    {
        public string From;
        public string Message;
    }

    [SerializeField]
    private SUI sUI;


    /// <summary>
    /// Number of rows kept on screen; adding a 31st row destroys the oldest.
    /// </summary>
    private const int CHAT_LIST_MAX = 30;

    CHANNEL now_channel = CHANNEL.NONE;
    BestHTTP.SignalR.Connection signalRConnection;

    string url = "https://chat.example/websignal/raw-connection2/";
    /// <summary>
    /// Server group currently joined; it stays empty until the first Connect_Channel, so there is
    /// nothing to leave the first time.
    /// </summary>
    string _Group = string.Empty;

    /// <summary>
    /// Inbox filled by connection callbacks and emptied by Update.
    /// </summary>
    List<RCV_CHAT_DATA> rcvChatData = new List<RCV_CHAT_DATA>();

    Queue<Text> chatQueue = new Queue<Text>();

    void Awake()
    {
        MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT);
        MonoSingleton<UserDataManager>.i.Load_GuildInfo((NET_RESULT result) =>
        {
            // Runs whatever the result, so chat connects even when guild info doesn't load.
            Connect_Chat();
        });
    }

    void Connect_Chat()
    {
        // connect~!
        MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT, true);
        Uri uri = new Uri(url);
        signalRConnection = new BestHTTP.SignalR.Connection(uri);
        signalRConnection.JsonEncoder = new LitJsonEncoder();
        // Init events
        signalRConnection.OnError += OnError;
        signalRConnection.OnConnected += OnConnected;
        signalRConnection.OnStateChanged += OnStateChanged;
        signalRConnection.OnNonHubMessage += OnNonHubMessage;

        // Open only starts connecting; the flow continues in OnConnected or OnError.
        signalRConnection.Open();
    }

    void OnConnected(Connection connection)
    {
        Debug.Log("OnConnected");
        MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
        // -1 means no saved choice; guild members then start in the guild channel and others in
        // normal.
        int nChannel = PlayerPrefs.GetInt("Chatting_Channel", -1);
        signalRConnection.Send(new { Type = MessageTypes.Join, Value = MonoSingleton<UserDataManager>.i.ACC_NICK });
        if (nChannel == -1)
        {
            if (MonoSingleton<UserDataManager>.i.m_pGuild.is_Guild() == true)
            {
                ChannelChange((int)CHANNEL.GUILD);
            }
            else
            {
                ChannelChange((int)CHANNEL.NORMAL);
            }
        }
        else
        {
            ChannelChange(nChannel);
        }
    }

    void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState)
    {
        Debug.Log(string.Format("OnStateChanged : {0}\n oldState : {1}\n newState : {2}"
            , connection.Uri.ToString(), oldState.ToString(), newState.ToString()));
    }

    void OnNonHubMessage(Connection connection, object data)
    {
        string sReceivedData = BestHTTP.JSON.Json.Encode(data);
        Debug.Log("OnNonHubMessageDelegate : " + sReceivedData);

        // Only parsed messages that carry both from and data keys become chat lines; the rest are
        // just logged.
        if (sReceivedData.IndexOf("type") > -1)
        {
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(sReceivedData);

            if (jd.Keys.Contains("from") && jd.Keys.Contains("data"))
            {
                Debug.Log(string.Format("rcvChatData : {0} : {1} : {2}"
                    , (jd.Keys.Contains("from") && jd.Keys.Contains("data")), jd["from"], jd["data"]));

                rcvChatData.Add(new RCV_CHAT_DATA
                {
                    From = (string)jd["from"],
                    Message = (string)jd["data"]
                });
            }
        }
    }

    void OnError(Connection connection, string error)
    {
        Debug.Log("OnError");
        // Errors become a yellow line with an empty sender, which SetData prints without a name
        // prefix.
        rcvChatData.Add(new RCV_CHAT_DATA
        {
            From = string.Empty,
            Message = string.Format("<color=#ffff00>{0}</color>", error)
        });

        MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
    }



    void Connect_Channel(CHANNEL Channel)
    {
        // The previous group is left first, so its messages stop arriving before the new group is
        // joined.
        if (_Group.Length > 0)
        {
            signalRConnection.Send(new { Type = MessageTypes.RemoveFromGroup, Value = _Group });
        }

        now_channel = Channel;

        // OnConnected reads this saved value on the next connection.
        PlayerPrefs.SetInt("Chatting_Channel", (int)now_channel);
        PlayerPrefs.Save();

        
        // All rows of the old channel are destroyed and chatQueue cleared, so the cap counts from
        // zero again.
        for (int i = sUI.tfListPanal.childCount - 1; i > -1; --i)
        {
            Destroy(sUI.tfListPanal.GetChild(i).gameObject);
        }
        chatQueue.Clear();

        

        switch (now_channel)
        {
            case CHANNEL.GUILD:
                // Guild groups are named by the guild ID as text, e.g. ID 42 gives group "42";
                // every other channel shares "Free".
                _Group = string.Empty + MonoSingleton<UserDataManager>.i.m_pGuild.ID;
                break;
            default:
                _Group = "Free";
                break;
        }

        signalRConnection.Send(new { Type = MessageTypes.AddToGroup, Value = _Group });


    }


    void Update()
    {
        if (rcvChatData.Count < 1)
        {
            return;
        }

        // Every queued message is shown once; the list is cleared afterwards so nothing repeats
        // next frame.
        for (int i = 0, nMax = rcvChatData.Count; i < nMax; ++i)
        {
            SetData(rcvChatData[i]);
        }

        rcvChatData.Clear();
    }

    void SetData(RCV_CHAT_DATA pData)
    {
        // Each row is a clone of the template under the list panel, placed last so the newest is
        // at the end.
        GameObject pChatText = Instantiate(sUI.tfItem.gameObject, sUI.tfListPanal);

        if (!pChatText.activeSelf)
        {
            pChatText.SetActive(true);
        }

        pChatText.transform.SetAsLastSibling();

        Text pChat = pChatText.GetComponent<Text>();

        // An empty sender marks a system line such as an error, shown without the name prefix.
        if (pData.From.Length < 1)
        {
            pChat.text = string.Format("{0}", pData.Message);
        }
        else
        {
            pChat.text = string.Format("<color=#10a0ffff>[{0}]</color> : {1}", pData.From, pData.Message);
        }
        chatQueue.Enqueue(pChat);
        // When 31 rows are queued, the oldest is removed, leaving 30.
        if (chatQueue.Count > CHAT_LIST_MAX)
        {
            pChat = chatQueue.Dequeue();
            MonoSingleton<ObjectManager>.i.Destroy(pChat.gameObject);
        }
    }


    public void ChannelChange(int Channel)
    {
        CHANNEL ChannelType = (CHANNEL)Channel;
        // Choosing guild without a guild only shows a message; the channel stays as it was.
        if (ChannelType == CHANNEL.GUILD && MonoSingleton<UserDataManager>.i.m_pGuild.is_Guild() == false)
        {
            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50026), (UIPopup_Button.BUTTON_TYPE button) =>
            {
                MonoSingleton<PopupManager>.i.BackPopup();
            });


            return;
        }

        // Re-selecting the current channel does nothing, so its rows aren't wiped.
        if (now_channel == ChannelType)
        {
            return;
        }

        for (int i = sUI.aChannels.Length - 1; i > -1; --i)
        {
            // Each button is grayed unless its index equals the channel number.
            PopupManager.SetGray(sUI.aChannels[i], !(Channel == i));
        }

        Connect_Channel(ChannelType);
    }


    public void SanMsg()
    {
        if (sUI.pInput.text.Length < 1)
        {
            return;
        }

        // Group and text travel as one "group|text" string, e.g. "Free|hello".
        signalRConnection.Send(new { Type = MessageTypes.SendToGroup,
            Value = string.Format("{0}|{1}", _Group, sUI.pInput.text) });
    }
    /// <summary>
    /// 우째하다보니 ui-bottom에 연결 시킬 수 없는데 혹시나 
    /// 모를 일에 대비해서... 
    /// </summary>
    public void Close()
    {
        MonoSingleton<PopupManager>.i.BackPopup();
    }

    void OnDestroy()
    {
        if (signalRConnection != null)
        {
            // The connection is closed when the popup is destroyed, and the reference is dropped.
            signalRConnection.Close();
            signalRConnection = null;
        }
    }


    void AddChat(string nickName, string chat)
    {
        GameObject item = Instantiate(sUI.tfItem.gameObject, sUI.tfListPanal);
        if (!item.activeInHierarchy)
            item.SetActive(true);

        Text text = item.GetComponent<Text>();
        text.text = string.Format("<color=#10a0ffff>[{0}]</color> : {1}", nickName, chat);

        // This path caps by the panel's child count and destroys the first child, not through
        // chatQueue.
        if (sUI.tfListPanal.childCount > CHAT_LIST_MAX)
        {
            Destroy(sUI.tfListPanal.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Inspector references: the row template, the panel that receives rows, the channel buttons
    /// indexed by CHANNEL value, and the message input.
    /// </summary>
    [System.Serializable]
    private struct SUI
    {
        public Transform tfItem;
        public Transform tfListPanal;

        public Transform[] aChannels;

        public InputField pInput;
    }
}
