/*
 * Popup showing a received item through a UIGetItemIcon. ShowGetItem opens the popup and then
 * calls OnGetItem, which hides the message group, fills the icon with the type and count, and
 * stores the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_GetItem : UIPopup_Button
{
    [SerializeField] private UIGetItemIcon item = null;

    public static void ShowGetItem(MONEY_TYPE type, int nCnt, System.Action<BUTTON_TYPE> actionClick )
    {
        var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_GetItem>(POPUP_TYPE.POPUP_GET_ITEM, false);
        popup.OnGetItem(type, nCnt, actionClick);
    }

    public void OnGetItem(MONEY_TYPE type, int nCnt, System.Action<BUTTON_TYPE> actionClick )
    {
        // The message text is not used here, so its whole parent group is hidden.
        textMessage.transform.parent.gameObject.SetActive(false);
        item.SetData(type, nCnt);

        this.actionClick = actionClick;
    }
}
