/*
 * Builds the options popup: shows the app version and wires each button to a popup, a platform
 * service or an outside link when `Start` runs. Shared state comes from singletons: `PopupManager`
 * for the popup stack, and `UserDataManager` and `ConfigManager` for the account IDs, mail address
 * and URLs. Coupon, Google Play, Facebook and mail actions all finish in callbacks or in outside
 * apps, so the popup itself never waits on them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UIPopup_Option : MonoBehaviour
{
	public Button buttonClose;
	public Button buttonCafe;
	public Button buttonNew;
	public Button buttonHelp;
	public Button buttonCoupon;
	public Button buttonAchieve;
	public Button buttonRank;
	public Button buttonMail;
	public Button buttonReward;
	public Text textVer;
	public Button buttonFaceBook;
	public Button buttonAgree;
	public Button buttonLanguage;

	void Start()
	{
		// The coupon button is switched on here whatever its state in the scene.
		buttonCoupon.gameObject.SetActive(true);
		// Rich-text color tags tint only the "ver" label, followed by the build version.
		textVer.text = "<color=#ffb46a>ver</color> " + Application.version;

		// Closing pops this popup off the `PopupManager` stack rather than destroying it.
		buttonClose.onClick.AddListener(() => { MonoSingleton<PopupManager>.i.BackPopup(); });

		// cafe
		buttonCafe.onClick.AddListener(() =>
		{
		});

		// notice
		buttonNew.onClick.AddListener(() =>
		{
		});



		// help
		buttonHelp.onClick.AddListener(() =>
		{
		});

        //cupon
        buttonCoupon.onClick.AddListener(() =>
        {
            // The coupon user ID joins the account ID, the game ID and a fixed "-1", e.g. ACC_ID
            // "123" and GAME_ID "45" give "123-45-1".
            string GAMEID = (MonoSingleton<UserDataManager>.i.ACC_ID + "-" +
                            MonoSingleton<UserDataManager>.i.server_info.GAME_ID + "-1");

            // The ID must be set before the dialog opens so that the coupon is redeemed for this
            // user.
            MonoSingleton<IGAWManager>.i.setUserId(GAMEID);
            MonoSingleton<IGAWManager>.i.showCouponDialog((result) =>
            {
                if (0 == result)//획득 success
                {
                    // A successful redemption is shown locally by raising the mail count by one
                    // and firing the SELECT event; other result codes change nothing.
                    MonoSingleton<UserDataManager>.i.CountMail++;
                    MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.SELECT);
                }
            });
        });

		//buttonAchieve
		buttonAchieve.onClick.AddListener(() =>
		{
            // When not signed in, a tap only connects: a wait popup covers the connect call and is
            // popped on any result, so the achievements screen opens on a later tap.
            if ( GooglePlayServiceManager.i.isConnect)
            {
				GooglePlayServiceManager.i.ShowAchievementsUI();
            }
            else
            {
				MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT);
                GooglePlayServiceManager.i.Connect((result) => {

					MonoSingleton<PopupManager>.i.BackPopup();
                });
            }
		});

		//buttonRank
		buttonRank.onClick.AddListener(() =>
		{
			// Same flow as achievements: signed in opens the leaderboard, otherwise a tap only
			// connects behind a wait popup.
			if ( GooglePlayServiceManager.i.isConnect)
			{
				GooglePlayServiceManager.i.ShowLeaderboardUI();
			}
			else
			{
				MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT);
				GooglePlayServiceManager.i.Connect((result) => {

					MonoSingleton<PopupManager>.i.BackPopup();
				});
			}
		});
		
		
		 //buttonMail
        buttonMail.onClick.AddListener(() =>
		{

			//compamy mail
			string mailTo			= MonoSingleton<ConfigManager>.i.config.COMPANY_MAIL;

			//title
			string title			= "버그 리포트 / 기타 문의사항";
			// Subject and body are escaped separately; the mail address is inserted as it is.
			string escapedSubject	= EscapeURL(title);
			
			// The body appends device, OS, version, account, game ID and nickname details for the
			// support reply.
			string content = "이 곳에 내용을 작성해주세요.\n\n\n\n________" + "\n\n"
				+ "Device Model : " + SystemInfo.deviceModel + "\n\n"
				+ "Device OS : " + SystemInfo.operatingSystem + "\n\n"
				+ "Version : " + Application.version + "\n\n"
				+ "Account ID : " + MonoSingleton<UserDataManager>.i.ACC_ID + "\n"
				+ "Game ID : " + MonoSingleton<UserDataManager>.i.server_info.GAME_ID + "\n"
				+ "Nick Name : " + MonoSingleton<UserDataManager>.i.server_info.GAME_NICK + "\n________";
			
			string escapedBody = EscapeURL(content);
			
			// The OS mail app is opened through a mailto link, and this popup gets no result back.
			Application.OpenURL("mailto:" + mailTo + "?subject=" + escapedSubject + "&body=" + escapedBody);
        });

        //dailyreward
        buttonReward.onClick.AddListener(() =>
        {
            // Opens the daily attendance reward popup on top of the options popup.
            MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_DAILY_ATTEND_REWARD);
        });

        // facebook
        buttonFaceBook.onClick.AddListener(() =>
        {
            // The share callback's result is not used.
            MonoSingleton<FacebookManager>.i.ShareLink((result) =>
            {

            });
        });
		
		//agree
		buttonAgree.onClick.AddListener(() =>
		{
			UIPopup_Web_View view = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Web_View>(POPUP_TYPE.POPUP_WEB_VIEW);

			// The terms file name carries the language code, e.g. code "en" gives AGREE_URL +
			// "Agree1_en.txt".
			string URL = MonoSingleton<ConfigManager>.i.config.AGREE_URL + string.Format("Agree1_{0}.txt", StringManager.getLanguageCode());

			view.Set(URL, StringManager.GetString(StringManager.STRING_TYPE.LOCAL, 20110), null);
		});
	}

	private string EscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}
}
