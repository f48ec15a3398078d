/*
 * Shop root that tells the main popup when the shop opens or closes and exits on back. It selects
 * a tab by turning on the child Toggle whose index matches a ShopMenu value, which needs Start to
 * have filled toggles first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShop : MonoBehaviour
{
    public enum ShopMenu
    {
        ruby,
        premium,
        item,
        cash,
    }
    Toggle[] toggles = null;
    public UIPopupMain uimain = null;
    const int START_IDX = 2;

    void Start()
    {
        toggles = GetComponentsInChildren<Toggle>();
    }

    void OnEnable()
    {
        if (gameObject.activeSelf)
            uimain.OnShop(true);
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.BACK, OnBack);
        }
    }
    void OnDisable()
    {
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.BACK, OnBack);
        }
        // activeSelf is false only when this object itself was switched off, so deactivating a
        // parent does not report a close.
        if (!gameObject.activeSelf)
            uimain.OnShop(false);
    }

    void OnBack()
    {
        MonoSingleton<PopupManager>.i.Exit();
    }

    public void StateChange(ShopMenu eMenu)
    {
        toggles[(int)eMenu].isOn = true;
    }
}
