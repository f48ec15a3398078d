/*
 * Runs a hub panel that shows one of four child views: the slot view by default, or the shop,
 * inventory or skill view opened by its buttons. Enabling resets to the slot view and subscribes
 * to the event manager's OPEN_EVENT and BACK actions. Disabling unsubscribes and hides the child
 * views. Child screens raise BACK from their back buttons; it returns to the slot view first and
 * exits through the popup manager only when the slot view is already showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHero : MonoBehaviour
{
    public Button buttonSkill;
    public Button buttonShop;

    public GameObject objEvent;

    public Button buttonInven;

    public GameObject objSlot;

    public GameObject objBuy;
    public GameObject objInven;
    public GameObject objSkill;

    bool bstart;

    private void Awake()
    {
        if(objEvent.activeSelf)
            objEvent.SetActive(false);
    }

    private void Start()
    {

        // Each button hides the slot view and shows one child view; OnBack or re-enabling reverses
        // this.
        buttonSkill.onClick.AddListener(() =>
        {
            objSlot.SetActive(false);
            objSkill.SetActive(true);
        });

        buttonShop.onClick.AddListener(() =>
        {
            objSlot.SetActive(false);
            objBuy.SetActive(true);
        });

        buttonInven.onClick.AddListener(() =>
        {
            objSlot.SetActive(false);
            objInven.SetActive(true);
        });

        bstart = true;
        // The first OnEnable runs before Start and is skipped by bstart, so this call does the
        // first reset and subscription.
        OnEnable();
    }

    private void OnEnable()
    {
        if (!bstart)
            return;

        if (objSlot != null && !objSlot.activeInHierarchy)
            objSlot.SetActive(true);

        if (objBuy != null && objBuy.activeInHierarchy)
            objBuy.SetActive(false);

        if (objInven != null && objInven.activeInHierarchy)
            objInven.SetActive(false);

        if (objSkill != null && objSkill.activeInHierarchy)
            objSkill.SetActive(false);

        OnOpenEvent();

        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.BACK, OnBack);
    }

    private void OnDisable()
    {
        // Removing the handlers stops a disabled panel from reacting to OPEN_EVENT or BACK; the
        // IsInstance check avoids calling into a manager that does not exist.
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.BACK, OnBack);
        }

        if (objBuy != null && objBuy.activeInHierarchy)
            objBuy.SetActive(false);

        if (objInven != null && objInven.activeInHierarchy)
            objInven.SetActive(false);

        if (objSkill != null && objSkill.activeInHierarchy)
            objSkill.SetActive(false);
    }

    private void OnOpenEvent()
    {
        // The event marker shows when any one of the four hero-shop open events is active.
        bool bOpen = MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_GET)
        || MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_DROP)
        || MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_CASH)
        || MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_TIME);

        // Compared first so that SetActive is called only when the state actually changes.
        if (objEvent.activeInHierarchy != bOpen)
            objEvent.SetActive(bOpen);
    }

    private void OnBack()
    {
        // If no slot view is assigned, BACK always exits.
        if (objSlot != null && !objSlot.activeInHierarchy)
        {
            objSlot.SetActive(true);
        }
        else
        {
            MonoSingleton<PopupManager>.i.Exit();
        }

        if (objBuy != null && objBuy.activeInHierarchy)
            objBuy.SetActive(false);

        if (objInven != null && objInven.activeInHierarchy)
            objInven.SetActive(false);

        if (objSkill != null && objSkill.activeInHierarchy)
            objSkill.SetActive(false);
    }
}
