/*
 * Popup announcing a currency amount, with a message, the amount and the currency's icon. The
 * overload taking a message id resolves it through StringManager.GetMsg and then calls the string
 * overload. That overload opens the popup and fills it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Button_Rcv_Cash : UIPopup_Button
{
    public Image imageCash;
    public Text textCash;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnPupupButtonCash(string text, MONEY_TYPE type, int cash, System.Action<BUTTON_TYPE> actionClick)
    {
        textMessage.text = text;
        textCash.text = cash.ToString();
        this.actionClick = actionClick;

        var Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        
        // The currency icon is image id 200 plus the type, drawn at the sprite's native size.
        imageCash.sprite = Atlas.GetSprite(StringManager.GetImg((int)(200 +type)));
        imageCash.SetNativeSize();
    }

    public static void ShowButtonCash(int text_id, MONEY_TYPE type, int cash, System.Action<BUTTON_TYPE> actionClick)
    {
        ShowButtonCash(StringManager.GetMsg(text_id), type, cash, actionClick);
    }
    public static void ShowButtonCash(string text, MONEY_TYPE type, int cash, System.Action<BUTTON_TYPE> actionClick)
    {
        var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Button_Rcv_Cash>(POPUP_TYPE.POPUP_BUTTON_GET_CASH, false);
        popup.OnPupupButtonCash(text, type, cash, actionClick);
    }
}
