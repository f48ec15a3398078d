using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.EventSystems;

/// <summary>
/// One row in the mail list. Both buttons open the same detail popup, and only one of them is
/// shown, depending on the read state.
/// </summary>
public class UIMailItem : MonoBehaviour
{
	public Button buttonClose;
	public Button buttonOpen;
	public Text textTitle;
	public Text textDate;

	private UserDataManager.MAIL_INFO data;

	// Use this for initialization
	void Start ()
	{
		buttonClose.onClick.AddListener (() => {
			MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Mail_Info> (POPUP_TYPE.POPUP_MAIL_INFO, false, data);
		});

		buttonOpen.onClick.AddListener (() => {
			MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Mail_Info> (POPUP_TYPE.POPUP_MAIL_INFO, false, data);
		});
	}
	
	public void SetData (string ukey)
	{
		data = MonoSingleton<UserDataManager>.i.GetMailData (ukey);
		
		textTitle.text = data.TITLE;
		// The date is shown as the year on one line and month-day below it, for example
		// "2024\n3-7".
		System.DateTime time = GDateTime.GetDateTimeString (data.P_CREATE_TIME);
		textDate.text = string.Format ("{0}\n{1}-{2}", 
				time.Year,
				time.Month.ToString (),
				time.Day.ToString ()); 
		
		// unread is true when the mail is still unread, so the open button shows for unread
		// mail and the close button for read mail.
		bool unread = !data.READ;
		if (buttonClose.gameObject.activeInHierarchy != !unread)
			buttonClose.gameObject.SetActive (!unread);
		if (buttonOpen.gameObject.activeInHierarchy != unread)
			buttonOpen.gameObject.SetActive (unread);

	}
}
