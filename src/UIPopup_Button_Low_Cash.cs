/*
 * Popup telling the player they lack a currency. It shows the message and that currency's icon,
 * scaled down to fit a 36-unit box, and stores the click callback. The static ShowButtonLowCash
 * opens the popup and then fills it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Button_Low_Cash : UIPopup_Button
{
    [SerializeField] private Image Icon;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnPupupButtonLowCash(string text, MONEY_TYPE type, System.Action<BUTTON_TYPE> actionClick)
    {
        textMessage.text = text;

        var Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        // The icon is image id 11000 plus the currency type.
        Icon.sprite = Atlas.GetSprite(StringManager.GetImg(11000 +(int)type));
        Icon.SetNativeSize();

        // SetNativeSize sets the sprite's own size first, and the smaller ratio keeps its aspect.
        // Example: a 72 by 48 sprite gives min(0.5, 0.75) = 0.5, so it draws as 36 by 24.
        var size = Mathf.Min(36 / Icon.rectTransform.sizeDelta.x, 36 / Icon.rectTransform.sizeDelta.y);

        Icon.rectTransform.localScale = new Vector3(size, size, 1); 

        this.actionClick = actionClick;
    }

    public static void ShowButtonLowCash(string text, MONEY_TYPE type, System.Action<BUTTON_TYPE> actionClick)
    {
        var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Button_Low_Cash>(POPUP_TYPE.POPUP_BUTTON_LOW_CASH, false);
        popup.OnPupupButtonLowCash(text, type, actionClick);
    }
}
