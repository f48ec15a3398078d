/*
 * Ad prompt variant of the button popup: ShowButtonAds opens POPUP_BUTTON_ADS with false as
 * ShowPopup's second argument, then sets only the message and the click callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using DG.Tweening;

using UnityEngine.Advertisements;

public class UIPopup_Button_Ads : UIPopup_Button
{
	public UIPopup_Button_Ads()
	{
	}

	void Start()
	{

	}


	public void OnPupupButtonAds(string text,Action<BUTTON_TYPE> actionClick)
	{
		textMessage.text = text;
		this.actionClick = actionClick;
	}

	public static void ShowButtonAds(string text, Action<BUTTON_TYPE> actionClick)
	{
		UIPopup_Button_Ads ui = PopupManager.i.ShowPopup<UIPopup_Button_Ads>(POPUP_TYPE.POPUP_BUTTON_ADS, false);
		ui.OnPupupButtonAds(text, actionClick);
	}
}
