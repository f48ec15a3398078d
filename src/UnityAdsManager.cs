/*
 * Shows Unity Ads videos and reports the outcome to one caller callback at a time. Start
 * initializes Ads with the id and test flag from the config. Each ShowAd overload refuses to show
 * and opens the OK popup 50030 when no ad is ready. HandleShowResult logs the result, calls
 * GAdMobManager.ShowInterstitial on failure, and forwards only finished or skipped results to the
 * stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Security.Cryptography;
using System;

public class UnityAdsManager : MonoSingleton<UnityAdsManager>
{
	/// <summary>
	/// Callback of the latest ShowAd call; HandleShowResult sets it to null after forwarding one
	/// finished or skipped result.
	/// </summary>
	private System.Action<ShowResult> actionResult = (ShowResult a) => { };

	public bool isReady
	{
		get
		{
			return Advertisement.IsReady();
		}
	}

	public override void Init()
	{
	}

	void Start()
    {
		if (Advertisement.isSupported)
		{
			Advertisement.Initialize(MonoSingleton<ConfigManager>.i.config.UNITYADS_ID, MonoSingleton<ConfigManager>.i.config.UNITYADS_TEST_MODE);
		}
	}

	public void ShowAd(System.Action<ShowResult> action)
	{
		if (! isReady)
		{
            UIPopup_Button.ShowButtonOk(50030, (UIPopup_Button.BUTTON_TYPE type) =>
            {
                MonoSingleton<PopupManager>.i.BackPopup();
            });

			return;
		}

		LogManager.Log("ShowAd ---");
		actionResult = action;

		Advertisement.Show(new ShowOptions { resultCallback = HandleShowResult });
	}

	public void ShowAd(string placementId, System.Action<ShowResult> action)
	{
		if (!isReady)
		{
			UIPopup_Button.ShowButtonOk(50030, (UIPopup_Button.BUTTON_TYPE type) =>
			{
				MonoSingleton<PopupManager>.i.BackPopup();
			});

			return;
		}

		LogManager.Log("ShowAd placementId : " + placementId);

		actionResult = action;
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResult;
		Advertisement.Show(placementId, options);
	}

	void HandleShowResult(ShowResult result)
	{
		if(result == ShowResult.Finished)
		{
			LogManager.Log("Video completed - Offer a reward to the player");
		}
		else if(result == ShowResult.Skipped)
		{
			LogManager.LogWarning("Video was skipped - Do NOT reward the player");
		}
		else if(result == ShowResult.Failed)
		{
			MonoSingleton<GAdMobManager>.i.ShowInterstitial();
			LogManager.LogError("Video failed to show");
		}

        switch (result)
        {
            case ShowResult.Finished:
			case ShowResult.Skipped:
				{
					actionResult.Invoke(result);
					actionResult = null;
				}
				break;

			// Failed results never reach the caller: the callback stays set and the player only
			// sees the popup.
			default:
				{
					UIPopup_Button.ShowButtonOk(50030, (UIPopup_Button.BUTTON_TYPE type) =>
					{
						MonoSingleton<PopupManager>.i.BackPopup();
					});
				}
				break;
		}
    }
}
