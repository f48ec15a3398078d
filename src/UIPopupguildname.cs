/*
 * Guild-name input popup built on the shared button popup; the no-argument helper only opens it,
 * while the two-argument helper also puts the given text in the input field and stores the
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupguildname : UIPopup_Button
{
    public InputField inputID;
    public Text txtErrorMsg;

    public void OnUIPopupGuildSearchReset(string text, System.Action<BUTTON_TYPE> actionClick)
    {
        this.inputID.text = text;
        this.actionClick = actionClick;
    }

    public static UIPopupguildname ShowUIPopupGuildName(string text, System.Action<BUTTON_TYPE> actionClick)
    {
        UIPopupguildname popup = ShowUIPopupGuildName();        
        popup.OnUIPopupGuildSearchReset(text, actionClick);
        return popup;
    }
    public static UIPopupguildname ShowUIPopupGuildName()
    {
        UIPopupguildname popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupguildname>(POPUP_TYPE.POPUP_INPUT_SEARCH_GUILD, true, null);
        return popup;
    }
}
