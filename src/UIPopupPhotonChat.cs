/*
 * Chat popup for a numbered channel, fed by a shared ChatManager. Start hooks
 * actionGetChannelMessage so messages for the current channel name become rows. It then fills the
 * view at once if already connected, or connects first behind a wait popup. Channel numbers come
 * from a number-pad keyboard polled in Update or from an input end event; they are clamped to 1–12
 * and applied through ChannelConnect, which refreshes channelName and the view. Rows are queued in
 * chatQueue and capped at CHAT_LIST_MAX.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupPhotonChat : MonoBehaviour
{
    public GameObject popup;
    public Button buttonClose;
    public Button buttonChannel;
    public Button buttonEnter;
    public Text textChannel;
    public InputField inputChat;
    public Text textChatItem;
    public Text textChannelName;
    public InputField inputChannel;

    TouchScreenKeyboard keyboard;

    /// <summary>
    /// Rows kept at once; adding a 31st destroys the oldest.
    /// </summary>
    const int CHAT_LIST_MAX = 30;

    /// <summary>
    /// Channel name used both to filter incoming messages and as the target of sends.
    /// </summary>
    string channelName = string.Empty;

    Queue<Text> chatQueue = new Queue<Text>();

    void Awake()
    {
        textChatItem.gameObject.SetActive(false);
        inputChannel.gameObject.SetActive(false);
        popup.SetActive(false);
    }

    void Start()
    {
        buttonClose.onClick.AddListener(() =>
        {
            MonoSingleton<PopupManager>.i.BackPopup();
        });

        buttonChannel.onClick.AddListener(() =>
        {
            // The keyboard opens with the current channel id as its text; Update reads the result
            // once the keyboard is done.
            keyboard = TouchScreenKeyboard.Open(string.Empty + MonoSingleton<ChatManager>.i.channel_id, TouchScreenKeyboardType.NumberPad);
        });

        buttonEnter.onClick.AddListener(() =>
        {
            if (string.IsNullOrEmpty(inputChat.text))
                return;

            string chat = inputChat.text;
            // The text is copied before the field is cleared, so the sent message is the typed
            // one.
            inputChat.text = string.Empty;

            MonoSingleton<ChatManager>.i.SetChat(channelName, MonoSingleton<UserDataManager>.i.ACC_NICK, chat);
        });

        MonoSingleton<ChatManager>.i.actionGetChannelMessage = (string channelname, string sender, object message) =>
        {
            // Payloads are JSON strings parsed into CHAT_DATA; notice-channel messages are parsed
            // but not shown.
            CHAT_DATA data = JsonUtility.FromJson<CHAT_DATA>((string)message);

            if (CHAT_CHANNEL_TYPE.CHANNEL_NOTIC.ToString() == channelname)
            {
            }
            else if (channelName == channelname)
            {
                AddChat(sender, data.message);
            }
        };

        channelName = MonoSingleton<ChatManager>.i.getChannelName();

        if (MonoSingleton<ChatManager>.i.isConnect)
        {
            popup.SetActive(true);
            SetData();
        }
        else
        {
            MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT);
            // Result 0 shows the popup and fills it. Any other value pops again and, if the chat
            // popup is still open, shows a message whose OK pops once more.
            MonoSingleton<ChatManager>.i.Connect(new string[] { channelName }, res =>
            {
                MonoSingleton<PopupManager>.i.BackPopup();
                if (res == 0)
                {
                    popup.SetActive(true);
                    SetData();
                }
                else
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                    if (MonoSingleton<PopupManager>.i.IsPopup(POPUP_TYPE.POPUP_CHAT))
                    {
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(43000), (UIPopup_Button.BUTTON_TYPE type) =>
                        {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                    }
                }
            });
        }
    }

    void OnDestroy()
    {
        // The callback is unhooked so the manager no longer calls into this popup, then its rows
        // are destroyed.
        MonoSingleton<ChatManager>.i.actionGetChannelMessage = null;
        ChatClear();
    }

    void Update()
    {
        if(keyboard != null && keyboard.done)
        {
            string text = keyboard.text;
            // The keyboard is cleared before setChannel, so each finished entry is handled once.
            keyboard = null;
            setChannel(text);
        }
    }

    private void SetData()
    {
        textChannelName.text = StringManager.GetGUI(8404);
        textChannel.text = string.Format(StringManager.GetGUI(8401), MonoSingleton<ChatManager>.i.channel_id);
        inputChat.placeholder.GetComponent<Text>().text = StringManager.GetGUI(8403);

        // Old rows are removed before refilling from the manager's stored channel list.
        ChatClear();

        List<CHAT_DATA> viewData = MonoSingleton<ChatManager>.i.GetViewList(CHAT_VIEW_TYPE.CHANNEL);
        if (viewData != null && viewData.Count > 0)
        {
            foreach (CHAT_DATA data in viewData)
            {
                AddChat(data.nickname, (string)data.message);
            }
        }
    }

    public void OnChannelEnd(string chat)
    {
        setChannel(chat);
    }

    public void OnChatEnd(string chat)
    {
        if (string.IsNullOrEmpty(chat))
            return;

        inputChat.text = string.Empty;

        MonoSingleton<ChatManager>.i.SetChat( channelName, MonoSingleton<UserDataManager>.i.ACC_NICK, chat);
    }

    void setChannel(string Channel)
    {
        if (string.IsNullOrEmpty(Channel))
        {
            return;
        }

        // The text must parse as an integer; the value is then clamped, e.g. "0" becomes 1 and
        // "40" becomes 12.
        int id = Mathf.Clamp(int.Parse(Channel), 1, 12);
        inputChannel.gameObject.SetActive(false);
        ChannelChange(id);
    }

    void ChannelChange(int id)
    {
        // Picking the current channel does nothing.
        if (MonoSingleton<ChatManager>.i.channel_id == id)
            return;

        MonoSingleton<ChatManager>.i.ChannelConnect(id, () => 
        {
            // channelName is refreshed after the switch, so filtering and sends follow the new
            // channel.
            channelName = MonoSingleton<ChatManager>.i.getChannelName();
            SetData();
        });
    }

    void ChatClear()
    {
        foreach (Text text in chatQueue)
        {
            Destroy(text.gameObject);
        }

        chatQueue.Clear();
    }

    void AddChat(string nickName, string chat)
    {
        GameObject item = MonoSingleton<ObjectManager>.i.Instantiate(textChatItem.gameObject);
        if (!item.activeInHierarchy)
            item.SetActive(true);

        // Clones are parented next to the template, copy its scale and go last, so the newest row
        // is at the end.
        item.transform.parent = textChatItem.transform.parent;
        item.transform.localScale = textChatItem.transform.localScale;
        item.transform.SetAsLastSibling();

        Text text = item.GetComponent<Text>();
        text.text = string.Format("<color=#10a0ffff>[{0}]</color> : {1}", nickName, chat);

        chatQueue.Enqueue(text);
        // The oldest row leaves through ObjectManager once the queue passes 30.
        if (chatQueue.Count > CHAT_LIST_MAX)
        {
            text = chatQueue.Dequeue();
            MonoSingleton<ObjectManager>.i.Destroy(text.gameObject);
        }
    }
}
