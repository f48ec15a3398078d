/*
 * Account panel of the options popup: lists the user's game servers in child slots and links the
 * current account to Google or Facebook. Linking connects to the platform first, then calls
 * `NetAccountLinked` with the old account ID. Only on server success is the login type stored in
 * `PlayerPrefs` for the next launch.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPopup_Option_Account : MonoBehaviour
{
    /// <summary>
    /// Slots are filled by index in `SetData`.
    /// </summary>
    private UIServerInfo[] infos;
	[SerializeField] private GameObject[]			Accounts;
	[SerializeField] private GameObject				AccountLinked;

	void Awake()
	{
		// Without an argument, `GetComponentsInChildren` finds only active objects, so slots
		// inactive at `Awake` never receive server data.
		infos		= GetComponentsInChildren<UIServerInfo>();

	}

	public void NetGoogleAccountChange()
	{

		GooglePlayServiceManager.i.Connect((result) =>
		{
			// Only result 0 counts as connected; any other code is shown in a message, and its OK
			// button pops the popup.
			if (0 == result)
			{
				string preAccID = MonoSingleton<UserDataManager>.i.ACC_ID;

				// The old account ID is linked to the Google ID and email; a failed response
				// leaves the stored login type as it was.
				MonoSingleton<NetManager>.i.NetAccountLinked(preAccID, GooglePlayServiceManager.i.id, GooglePlayServiceManager.i.email, (res) =>
				{
					if (NET_RESULT.SUCCESS == res)
					{
						//계정 변경 시 자동 로그인 활성화
						PlayerPrefs.SetInt("LOGINTYPE", (int)USERTYPE.GOOGLE);
						// Saved at once so the login type survives even if the app is closed.
						PlayerPrefs.Save();
					}
				});
			}
			else
			{
				UIPopup_Button.ShowButtonOk(string.Format(StringManager.GetMsg(46202), result), (btn) =>
				{
					MonoSingleton<PopupManager>.i.BackPopup();
				});
			}
		});
	}


	public void NetIOSAccountChange()
	{
		GooglePlayServiceManager.i.Connect((result) =>
		{
			if (0 == result)
			{
				string pre_acc_id = MonoSingleton<UserDataManager>.i.ACC_ID;

				// Same flow as the Google link, but with an empty email and the IOS login type.
				MonoSingleton<NetManager>.i.NetAccountLinked(pre_acc_id, GooglePlayServiceManager.i.id, string.Empty, (res) =>
				{
					if (NET_RESULT.SUCCESS == res)
					{
						PlayerPrefs.SetInt("LOGINTYPE", (int)USERTYPE.IOS);
						PlayerPrefs.Save();
					}
				});
			}
			else
			{
				UIPopup_Button.ShowButtonOk(string.Format(StringManager.GetMsg(46202), result), (btn) =>
				{
					MonoSingleton<PopupManager>.i.BackPopup();
				});
			}
		});
	}


	public void NetFaceBookAccountChange()
	{
		MonoSingleton<FacebookManager>.i.Login();
	}

    void Start ()
    {

		// `GetInt` returns 0 when the key is missing, so accounts that never stored a login type
		// also hide the linked marker.
		if (PlayerPrefs.GetInt("LOGINTYPE") != (int)USERTYPE.FACEBOOK)
		{
			//비활성화
			AccountLinked.SetActive(false);
		}

		// Expects at least three entries; index 1 is left in its scene state.
		Accounts[0].SetActive(true);
		Accounts[2].SetActive(true);

		SetData();

    }

    /// <summary>
    /// Fills slots in server order and hides the rest, e.g. 2 servers and 4 slots show slots 0–1
    /// and hide 2–3; servers beyond the slot count are dropped.
    /// </summary>
    void SetData()
    {
        int index = 0;

        foreach (ACCOUNT_USER_INFO_RESPONSE.USER_SERVER_INFO_DATA info in MonoSingleton<UserDataManager>.i.server_list)
        {
            if (index >= infos.Length)
                break;

            UIServerInfo ui = infos[index];

            infos[index].gameObject.SetActive(true);

            ui.SetData(info.SERVER_ID, info.GAME_ID, info.GAME_NICK);
            index++;
        }

        for (; index < infos.Length; index++)
            infos[index].gameObject.SetActive(false);
    }
}
