/*
 * Options menu popup that wires buttons for closing, external pages, coupon redemption, Google
 * Play achievements and leaderboards, the daily reward and the terms web view. Start shows the
 * version, makes the coupon button visible and hides the Facebook button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Option_Locallize : MonoBehaviour
{
	public Button buttonClose;
	public Button buttonNew;
	public Button buttonHelp;
	public Button buttonCoupon;
	public Button buttonAchieve;
	public Button buttonRank;
	public Button buttonShare;
	public Button buttonReward;
	public Text textVer;
	public Button buttonFaceBook;
	public Button buttonAgree;
	public Button buttonLanguage;

	// Use this for initialization
	void Start ()
    {
		buttonCoupon.gameObject.SetActive(true);
		buttonFaceBook.gameObject.SetActive(false);
		textVer.text =  "<color=#ffb46a>ver</color> " + Application.version;

		buttonClose.onClick.AddListener(()=>
		{
			MonoSingleton<PopupManager>.i.BackPopup();
		});		
		
		buttonNew.onClick.AddListener(()=>
		{
			string url = "fb://page/0000000000000000";

			Application.OpenURL(url);
		});			
		
		buttonHelp.onClick.AddListener(()=>
		{
		});	
		
		// The coupon popup stays open through input errors and server rejections, and closes only
		// on success or on a non-OK button.
		buttonCoupon.onClick.AddListener(()=>
		{
			UIPopupCoupon popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupCoupon>(POPUP_TYPE.POPUP_INPUT_COUPON, true);
			popup.OnUIPopupCouponReset(StringManager.GetMsg(46102), new System.Action<UIPopup_Button.BUTTON_TYPE>((type) =>
			{
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
				{
					// The code is read when OK is pressed, through the captured popup reference.
					string code = popup.inputID.text;
					// An empty code shows message 46102 in an OK-only popup and returns, leaving
					// the coupon popup open for another try.
					if(code.Length < 1)
					{
						UIPopup_Button.ShowButtonOk(StringManager.GetMsg(46102), (type2) =>
						{
							MonoSingleton<PopupManager>.i.BackPopup();
						});
						return;
					}
					MonoSingleton<NetManager>.i.Net_Coupon_Payment(code, (result) => 
					{
						switch(result)
						{
							case (NET_RESULT.SUCCESS):
							{
								// On success the coupon popup is closed, the mail count goes up by
								// one and a SELECT event is raised before the success message
								// shows.
								MonoSingleton<PopupManager>.i.BackPopup();
								MonoSingleton<UserDataManager>.i.CountMail += 1;
								MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.SELECT);								
								UIPopup_Button.ShowButtonOk(StringManager.GetMsg(46103), (type2) =>
								{
									MonoSingleton<PopupManager>.i.BackPopup();
								});
							}							
							break;
							// Database errors and unknown coupons get their own messages (46104,
							// 46105); any other result goes to NetManager's generic error popup.
							case (NET_RESULT.DB_ERROR):
							{
								UIPopup_Button.ShowButtonOk(StringManager.GetMsg(46104), (type2) =>
								{
									MonoSingleton<PopupManager>.i.BackPopup();
								});
							}							
							break;
							case (NET_RESULT.NO_COUPON):
							{
								UIPopup_Button.ShowButtonOk(StringManager.GetMsg(46105), (type2) =>
								{
									MonoSingleton<PopupManager>.i.BackPopup();
								});
							}							
							break;
							default:
							{
								MonoSingleton<NetManager>.i.ErrorPopup(result);
							}
							break;
						}
					});
				}
				else
				{
					MonoSingleton<PopupManager>.i.BackPopup();
				}
			}
				));

			
		});		
		
		buttonAchieve.onClick.AddListener(()=>
		{
			// When not connected, a wait popup covers the connect attempt and is closed whatever
			// the result; the achievements UI is not opened then, so the player must press again.
			if(GooglePlayServiceManager.i.isConnect)
			{
				GooglePlayServiceManager.i.ShowAchievementsUI();
			}
			else
			{
				MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT, null);
				GooglePlayServiceManager.i.Connect((result) =>
				{
					MonoSingleton<PopupManager>.i.BackPopup();
				});
			}
		});
		
		buttonRank.onClick.AddListener(()=>
		{
			if(GooglePlayServiceManager.i.isConnect)
			{
				GooglePlayServiceManager.i.ShowLeaderboardUI();
			}
			else
			{
				MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT, null);
				GooglePlayServiceManager.i.Connect((result) =>
				{
					MonoSingleton<PopupManager>.i.BackPopup();
				});
			}			
		});
		
		buttonShare.onClick.AddListener(()=>
		{
			Application.OpenURL("https://page.example/main/");
		});
		
		buttonReward.onClick.AddListener(()=>
		{
			MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_DAILY_ATTEND_REWARD, null);
		});	
		
		buttonFaceBook.onClick.AddListener(()=>
		{
			string faceBookURL = string.Empty;
			// The current language index picks a regional page: traditional Chinese and Thai have
			// their own, and every other language falls back to the main page.
			switch((StringManager.LANGUAGE)StringManager.iLanguage)
			{
				case StringManager.LANGUAGE.zh_TW:
					faceBookURL = "https://page.example/tw/";
					break;
				case StringManager.LANGUAGE.TH:
					faceBookURL = "https://page.example/th/";
					break;
				default:
					faceBookURL = "https://page.example/main/";
					break;
			}
			Application.OpenURL(faceBookURL);
		});		
		
		buttonAgree.onClick.AddListener(()=>
		{			
			UIPopup_Web_View popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Web_View>(POPUP_TYPE.POPUP_WEB_VIEW, false);

			// The terms file name is built from the language code, e.g. a code of en gives
			// Agree1_en.txt appended to AGREE_URL; the title is local string 20110.
			popup.Set(MonoSingleton<ConfigManager>.i.config.AGREE_URL + string.Format("Agree1_{0}.txt", StringManager.getLanguageCode()), StringManager.GetString(StringManager.STRING_TYPE.LOCAL, 20110));
		});
	}

	private string EscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}
}
