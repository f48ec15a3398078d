/*
 * Keeps a capped, newest-first chat history per view type and bridges it to PhotonChatManager.
 * Start replaces PhotonChatManager's channel and private message callbacks with handlers that
 * parse the incoming JSON into CHAT_DATA, overwrite its nickname with the Photon sender, store it
 * in one or more view lists, and raise this manager's own actions with the message serialized
 * again. Connect logs in to Photon chat when needed, joins the given channels and reports 0 or -1
 * to its caller. ChannelConnect switches the numbered channel and empties the CHANNEL view.
 * SetChat wraps outgoing text as a CHAT-typed CHAT_DATA and publishes it as JSON.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class CHAT_DATA
{
	/// <summary>
	/// These public fields are what JsonUtility writes and reads, so together they form the JSON
	/// shape of every chat message sent or received here.
	/// </summary>
	public CHAT_MESSAGE_TYPE type;
	public string nickname;
	public string message;
	
	/// <summary>
	/// Only notice-channel messages read this: 1 raises actionEmergencyMessage, 2 raises
	/// actionSystemMessage, and any other value, including the default 0, is only stored.
	/// </summary>
	public int subtype = 0;

	public CHAT_DATA()
	{ }

	public CHAT_DATA(CHAT_MESSAGE_TYPE t, string m)
	{
		type = t;
		message = m;
	}
	
}

public class ChatManager : MonoSingleton<ChatManager> {

	/// <summary>
	/// Listeners receive channel name, sender and the message as JSON with the nickname already
	/// filled in; the empty-delegate defaults mean invoking never hits null unless a caller assigns
	/// null.
	/// </summary>
	public System.Action<string, string, object> actionGetChannelMessage = delegate { };
	public System.Action<string, string, object> actionGetPrivateMessage = delegate { };

	public System.Action<CHAT_DATA> actionEmergencyMessage = delegate { };
	public System.Action<CHAT_DATA> actionSystemMessage    = delegate { };

	/// <summary>
	/// Upper bound on entries per view list, enforced in AddViewList by dropping the oldest entry.
	/// </summary>
	private const int MAX_LIST = 30;

	/// <summary>
	/// A view type gets its list lazily through GetViewList, so a key exists only after its first
	/// read or write.
	/// </summary>
	public Dictionary<CHAT_VIEW_TYPE, List<CHAT_DATA>> Channels = new Dictionary<CHAT_VIEW_TYPE, List<CHAT_DATA>>();

	private bool bconnect = false;


	private Queue<CHAT_DATA> queueItemData = new Queue<CHAT_DATA>();

	public bool isItemMessage
	{
		get
		{
			return (queueItemData.Count > 0);
		}
	}

	/// <summary>
	/// Returns null when the queue is empty, so isItemMessage tells an empty queue apart from a
	/// queued null.
	/// </summary>
	public CHAT_DATA GetItemData()
	{
		if (queueItemData.Count > 0)
		{
			return queueItemData.Dequeue();
		}

		return null;
	}

	/// <summary>
	/// ChannelConnect changes this only after its join callback runs.
	/// </summary>
	[HideInInspector] public int channel_id = 1;

	public List<CHAT_DATA> GetViewList(CHAT_VIEW_TYPE type)
	{
		if (false == Channels.ContainsKey(type))
		{
			Channels.Add(type, new List<CHAT_DATA>());
		}

		return Channels[type];
	}

	/// <summary>
	/// Inserting at index 0 keeps the list newest-first; with 30 entries, adding one makes 31, and
	/// the entry at the end, the oldest, is removed to return to 30.
	/// </summary>
	public void AddViewList(CHAT_VIEW_TYPE type, CHAT_DATA data)
	{
		List<CHAT_DATA> list = GetViewList(type);
		list.Insert(0, data);
		if (list.Count > MAX_LIST)
		{
			list.RemoveAt(list.Count - 1);
		}
	}

	public void ClearView(CHAT_VIEW_TYPE type)
	{
		GetViewList(type).Clear();
	}

	public bool isConnect
	{
		get
		{
			return bconnect;
		}
	}

	private void Start()
	{
        // Assigning with = replaces any handler already on PhotonChatManager rather than adding to
        // it.
        PhotonChatManager.i.actionGetChannelMessage = (channelname, sender, message) =>
        {
			// The sender from Photon overrides any nickname inside the JSON, and newMsg carries
			// that corrected copy to listeners.
			CHAT_DATA data = JsonUtility.FromJson<CHAT_DATA>((string)message);
			data.nickname = sender;

			string newMsg = JsonUtility.ToJson(data);

			// Matched by substring, so any channel whose name contains the CHANNEL_NOTIC enum name
			// is handled as a notice channel.
			if (channelname.Contains(CHAT_CHANNEL_TYPE.CHANNEL_NOTIC.ToString()))
			{
				if (data.subtype == 1) //긴급공지
				{
					if (actionEmergencyMessage != null)
					{
						actionEmergencyMessage(data);
					}
				}
				else if (data.subtype == 2) //시스템 메시지
				{
					if (actionSystemMessage != null)
					{
						actionSystemMessage(data);
					}

				}

				// The same CHAT_DATA instance is stored in both lists.
				AddViewList(CHAT_VIEW_TYPE.MY_MOTIC, data);
                AddViewList(CHAT_VIEW_TYPE.NOTIC, data);

            }
			else
			{
				AddViewList(CHAT_VIEW_TYPE.CHANNEL, data);
			}

            // Raised for every channel message, notice or not, after it has been stored.
            if (actionGetChannelMessage != null)
            {
                actionGetChannelMessage(channelname, sender, newMsg);
            }

        };


        PhotonChatManager.i.actionGetPrivateMessage = (channelname, sender, message) =>
        {
            CHAT_DATA data = JsonUtility.FromJson<CHAT_DATA>((string)message);
            data.nickname = sender;

            string newMsg = JsonUtility.ToJson(data);

            AddViewList(CHAT_VIEW_TYPE.PRIVATE, data);

            if (actionGetPrivateMessage != null)
            {
                actionGetPrivateMessage(channelname, sender, newMsg);
            }

        };
    }

    public void Clear()
	{
		Channels.Clear();
	}

	/// <summary>
	/// action gets 0 once the channels are joined, or -1 when the Photon login result is non-zero,
	/// in which case every view list is cleared first.
	/// </summary>
	public void Connect(string[] channels, System.Action<int> action)
	{
		if (PhotonChatManager.i.isConnect)
		{
			PhotonChatManager.i.ChannelConnect(channels, () =>
			{
				bconnect = true;
				action(0);
            }, 0);
		}
		else
		{

			PhotonChatManager.i.Connect(
			    UserDataManager.i.ACC_NICK,
				ConfigManager.i.config.PHOTON_CHAT_APPID,
				(res) =>
				   {
					   if (res == 0)
					   {
						   PhotonChatManager.i.ChannelConnect(channels, () =>
						   {
							   bconnect = true;
							   action(0);
                           }, 0);
					   }
					   else
					   {
						   ChatManager.i.Clear();
						   bconnect = false;
						   action(-1);
					   }
			       });
		}
	}

	public string getChannelName()
	{
		return getChannelName(channel_id);
	}

	/// <summary>
	/// For example, id 3 gives "CHANNEL_3".
	/// </summary>
	public string getChannelName(int id)
	{
		return "CHANNEL_" + id;
	}

	/// <summary>
	/// channel_id and the CHANNEL view change only inside the callback handed to PhotonChatManager,
	/// so if that callback never runs, the old channel number and history stay.
	/// </summary>
	public void ChannelConnect(int ch_id, System.Action action)
	{
		string channelname = getChannelName(ch_id);

		PhotonChatManager.i.ChannelConnect(channelname,
			() =>
			   {
				   channel_id = ch_id;
				   ClearView(CHAT_VIEW_TYPE.CHANNEL);
				   action();
			   }, 0);
	}

	/// <summary>
	/// Local history and the connected flag are reset before Photon is asked to disconnect.
	/// </summary>
	public void DisConnect()
	{
		ChatManager.i.Clear();
		bconnect = false;
		PhotonChatManager.i.DisConnect();
	}

	/// <summary>
	/// The sender written here is replaced by the Photon sender name in the receiving handlers.
	/// </summary>
	public void SetChat(string channel, string sender, string message)
	{
		CHAT_DATA data = new CHAT_DATA(CHAT_MESSAGE_TYPE.CHAT, message);
		data.nickname = sender;

		string msg = JsonUtility.ToJson(data);

		PhotonChatManager.i.PublishMessage(channel, msg);

	}
}
