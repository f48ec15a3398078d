/*
 * Rename popup: OK sends the typed nickname to the server and, on success, closes the popup and
 * runs the callback given to SetData; otherwise it shows the network error popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Option_Nick : MonoBehaviour
{
	public Text texttitle;
	public InputField inputNick;
	public Button buttonOk;
	public Button buttonCancle;

	System.Action actionNick;
	
	// Use this for initialization
	void Start ()
    {
		buttonOk.onClick.AddListener(()=>
		{			
			// An empty name, or one equal to the current ACC_NICK, is ignored with no message or
			// request.
			if(string.IsNullOrEmpty(inputNick.text))
			{
				return;
			}
			if(inputNick.text == MonoSingleton<UserDataManager>.i.ACC_NICK)
			{
				return;
			}	

			MonoSingleton<NetManager>.i.Net_NickName(inputNick.text, (result) =>
			{
				if(result == NET_RESULT.SUCCESS)
				{
					MonoSingleton<PopupManager>.i.BackPopup();

					actionNick();					
				}
				else
				{
					MonoSingleton<NetManager>.i.ErrorPopup(result);
				}
			});
		});
		
		buttonCancle.onClick.AddListener(()=>
		{
			MonoSingleton<PopupManager>.i.BackPopup();
		});
	}
	
    public void SetData(System.Action action)
    {
		actionNick = action;
		texttitle.text = StringManager.GetMsg(45001);
    }
}
