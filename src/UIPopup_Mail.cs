/*
 * Runs the mailbox popup. Start wires the bulk receive and bulk delete buttons, hides the window,
 * then requests the mail list and shows the window once the server answers. SetData mirrors
 * UserDataManager.mailList into UIMailItem rows, reusing pooled rows and hiding extra ones. It
 * also runs on every UPDATE event while the popup is enabled. CheckMailCount recounts unread mail
 * into CountMail and raises SELECT so listeners can follow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UIPopup_Mail : MonoBehaviour
{
	public GameObject objPopup;
	public Button buttonGet;
	public Button buttonDelete;
	public RectTransform rectItem;

	UIMailItem[] items = new UIMailItem[0];

	private void Awake ()
	{
		// The row template stays hidden, and SetData clones it for each mail beyond the pool.
		if (rectItem.gameObject.activeInHierarchy)
			rectItem.gameObject.SetActive (false);
	}

	// Use this for initialization
	void Start ()
	{
		buttonGet.onClick.AddListener (() => {
			// When CheckGetMail fails, only message 46004 is shown, and either dialog button
			// closes it.
			if (!MonoSingleton<UserDataManager>.i.CheckGetMail ()) {
				UIPopup_Button.ShowButtonOkCancel (StringManager.GetMsg (46004), (res) => {
					MonoSingleton<PopupManager>.i.BackPopup ();
				});
				return;
			}
			// On success the rows are rebuilt, the unread count is refreshed and MONEY is raised.
			// A positive exchange_cash also shows that amount formatted into message 46100.
			MonoSingleton<NetManager>.i.Net_Mail_Recv_Info (0, "0", 0, (NET_RESULT result, int exchange_cash, List<NetManager.POST_RECV_INFO_RESPONSE.ITEM_ADD_INFO_DATA> items) => {
				if (result == NET_RESULT.SUCCESS) {
					SetData ();
					CheckMailCount ();
					MonoSingleton<EventManager>.i.OnEvent (EventManager.EVENT_ACTION.MONEY);
                    if (exchange_cash > 0)
                    {
                        string msg = string.Format(StringManager.GetMsg(46100), exchange_cash);
                        UIPopup_Button.ShowButtonOk(msg, (but_type) =>
                        {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                    }
				} else {
					MonoSingleton<NetManager>.i.ErrorPopup (result);
				}
			});
		});

		buttonDelete.onClick.AddListener (() => {
			if (!MonoSingleton<UserDataManager>.i.CheckDelMail ()) {
				UIPopup_Button.ShowButtonOkCancel (StringManager.GetMsg (46003), (res) => {
					MonoSingleton<PopupManager>.i.BackPopup ();
				});
				return;
			}
			// Only OK sends the delete request. On success, BackPopup closes the confirmation
			// after the rows are rebuilt.
			UIPopup_Button.ShowButtonOkCancel (StringManager.GetMsg (40000), (res) => {
				if (res == UIPopup_Button.BUTTON_TYPE.OK) {
					MonoSingleton<NetManager>.i.Net_Mail_Del_Info ("0", (result) => {
						if (result == NET_RESULT.SUCCESS) {
							SetData ();
							MonoSingleton<PopupManager>.i.BackPopup ();
							CheckMailCount ();
						} else {
							MonoSingleton<NetManager>.i.ErrorPopup (result);
						}
					});
				} else {
					MonoSingleton<PopupManager>.i.BackPopup ();

				}
			});
		});

		// The window stays hidden until the list request succeeds, and a failure closes this popup
		// instead.
		if (objPopup.activeInHierarchy)
			objPopup.SetActive (false);

		MonoSingleton<NetManager>.i.Net_Mail_List_Info ((result) => {
            // The sort runs before the result check, so even after a failed request the existing
            // list is reordered newest first by DATE.
            MonoSingleton<UserDataManager>.i.mailList.Sort((a, b) =>
            {
                return b.DATE.CompareTo(a.DATE);
            });
            if (result == NET_RESULT.SUCCESS) {
				objPopup.SetActive (true);
				SetData ();
			} else {
				MonoSingleton<PopupManager>.i.BackPopup ();
				MonoSingleton<NetManager>.i.ErrorPopup (result);
			}
			CheckMailCount ();
		});
	}

	void CheckMailCount ()
	{
		MonoSingleton<UserDataManager>.i.CountMail = 0;
		foreach (UserDataManager.MAIL_INFO info in MonoSingleton<UserDataManager>.i.mailList) {
			if (info.READ)
				continue;

            MonoSingleton<UserDataManager>.i.CountMail++;

            // The sound call runs once for each unread mail found.
            MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "new_message"), 1.0f, "mp3");

        }

        MonoSingleton<EventManager>.i.OnEvent (EventManager.EVENT_ACTION.SELECT);
	}

	void OnEnable ()
	{
		MonoSingleton<EventManager>.i.AddEvent (EventManager.EVENT_ACTION.UPDATE, SetData);
	}

	void OnDisable ()
	{
		MonoSingleton<EventManager>.i.RemoveEvent (EventManager.EVENT_ACTION.UPDATE, SetData);
	}

	void SetData ()
	{
		// Rows are matched to mails in list order, pooled rows first, then new clones appended at
		// the end. For example, 3 pooled rows and 5 mails clone 2 more, while 5 rows and 3 mails
		// hide the last 2 but keep them in items for reuse.
		List<UIMailItem> list = new List<UIMailItem> ();
		int count = 0;
		foreach (UserDataManager.MAIL_INFO data in MonoSingleton<UserDataManager>.i.mailList) {
			UIMailItem item = null;
			if (count < items.Length) {
				item = items [count];
			} else {
				GameObject obj = GameObject.Instantiate<GameObject> (rectItem.gameObject, rectItem.parent);
				obj.transform.SetAsLastSibling ();
				item = obj.GetComponent<UIMailItem> ();
			}

			// A clone without a UIMailItem is skipped and never pooled.
			if (item == null)
				continue;

			if (!item.gameObject.activeInHierarchy)
				item.gameObject.SetActive (true);
			
			item.SetData (data.ukey);
			list.Add (item);
			count = list.Count;
		}
		for (; count < items.Length; count++) {
			if (items [count].gameObject.activeInHierarchy)
				items [count].gameObject.SetActive (false);
			
			list.Add (items [count]);
		}

		items = list.ToArray ();
	}
}
