/*
 * Coupon-code popup opened through PopupManager; the static helper opens it, then sets the message
 * text and the callback that receives the pressed button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupCoupon : UIPopup_Button
{
    public InputField inputID;

    public void OnUIPopupCouponReset(string text, System.Action<BUTTON_TYPE> actionClick)
    {
        this.textMessage.text = text;
        this.actionClick = actionClick;
    }

    public static UIPopupCoupon ShowUIPopupCoupon(string text, System.Action<BUTTON_TYPE> actionClick)
    {
        UIPopupCoupon popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupCoupon>(POPUP_TYPE.POPUP_INPUT_COUPON, true, null);
        popup.OnUIPopupCouponReset(text, actionClick);
        return popup;
    }    
}
