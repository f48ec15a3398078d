/*
 * Popup that asks the user to confirm a payment, showing the message, the price and the icon of
 * the money type. ShowButtonCash opens POPUP_BUTTON_CASH and fills it, and its int overload first
 * resolves the message id with GetMsg.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using DG.Tweening;

/// 팝업
public class UIPopup_Button_Cash : UIPopup_Button
{
	public Image imageCash;
	public Text textCash;

	public UIPopup_Button_Cash()
	{
	}

	void Start()
	{

	}

	public void OnPupupButtonCash(string text, MONEY_TYPE type, int cash, Action<BUTTON_TYPE> actionClick)
	{
		textMessage.text = text;
		textCash.text = cash.ToString();
		this.actionClick = actionClick;

		SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
		// The icon key is GetImg of 200 plus the money type value, so type value 2 reads key 202.
		imageCash.sprite = atlas.GetSprite(StringManager.GetImg(200 + (int)type));
		imageCash.SetNativeSize();
	}

	public static void ShowButtonCash(int text_id, MONEY_TYPE type, int cash, Action<BUTTON_TYPE> actionClick)
	{
		ShowButtonCash(StringManager.GetMsg(text_id), type, cash, actionClick);
	}

	public static void ShowButtonCash(string text, MONEY_TYPE type, int cash, Action<BUTTON_TYPE> actionClick)
	{
		UIPopup_Button_Cash ui = PopupManager.i.ShowPopup<UIPopup_Button_Cash>(POPUP_TYPE.POPUP_BUTTON_CASH, false);
		ui.OnPupupButtonCash(text , type, cash, actionClick);
	}
}
