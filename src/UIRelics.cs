/*
 * Relic slot screen. It lists the relics in RelicsManager.RelicsList in pooled UIRelicsItem copies
 * of a hidden template, shows the used and total slot counts, and keeps an add-slot tile at the
 * end until the slots are full. The shop and inventory buttons swap the slot view for a sub-panel.
 * The shared BACK event then returns to the slot view, or exits the popup if the slot view is
 * already showing. The UPDATE, OPEN_EVENT and BACK subscriptions last while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIRelics : MonoBehaviour
{
    public Button buttonShop;
    public GameObject objEvent;
    public Button buttonInven;
    public Text textState;
    public RectTransform rectItem;
    public RectTransform rectSlot;
    public GameObject objSlot;
    public GameObject objShop;
    public GameObject objInven;
    bool bstart;

    UIRelicsItem[] items = new UIRelicsItem[0];

    void Awake()
    {
        // The item template and slot template start hidden; SetData clones or activates them as
        // needed.
        if (rectItem != null && rectItem.gameObject.activeInHierarchy)
        {
            rectItem.gameObject.SetActive(false);
        }
        if(rectSlot != null && rectSlot.gameObject.activeInHierarchy)
        {
            rectSlot.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        buttonInven.onClick.AddListener(() =>
        {
        });
        buttonShop.onClick.AddListener(() =>
        {
            objSlot.SetActive(false);
            objShop.SetActive(true);
        });
        buttonInven.onClick.AddListener(() =>
        {
            objSlot.SetActive(false);
            objInven.SetActive(true);
        });

        bstart = true;
        // The first OnEnable ran before Start with bstart false, so it is repeated here to fill
        // the list and subscribe.
        OnEnable();
    }
    void OnEnable()
    {
        if (!bstart)
        {
            return;
        }
        SetData();
        OnOpenEvent();

        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData );
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.BACK, OnBack);
    }
    
    void OnDisable()
    {
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);

            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.BACK, OnBack);
        }
    }
    void OnOpenEvent()
    {
        bool bEvent = MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_CASH);
        // The badge shows when either relic-shop event is open.
        bEvent |= MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_TIME);

        if (objEvent.activeInHierarchy != bEvent)
        {
            objEvent.SetActive(bEvent);
        }
    }
    void OnBack()
    {
        // A hidden slot view means a sub-panel is open, so back returns to the slots; otherwise
        // back leaves the popup. In both cases both sub-panels are then hidden and the list is
        // refreshed.
        if(objSlot != null && !objSlot.activeInHierarchy)
        {
            objSlot.SetActive(true);
        }
        else
        {
            MonoSingleton<PopupManager>.i.Exit();
        }
        
        if( objShop != null && objShop.activeInHierarchy)
        {
            objShop.SetActive(false);
        }
        if(objInven!=null && objInven.activeInHierarchy)
        {
            objInven.SetActive(false);
        }

        SetData();
    }

    void SetData()
    {
        // Without a template there is nothing to clone, so the screen is left as it is.
        if(rectItem == null)
        {
            return;
        }
        
        textState.text = string.Format(StringManager.GetGUI((int)Config.TEXT_TYPE.GUI_RELIC_CURRENT_VALUE), MonoSingleton<RelicsManager>.i.CountSlot, MonoSingleton<RelicsManager>.i.RELIC_SLOT_NUM);

        List<UIRelicsItem> items_ = new List<UIRelicsItem>();
        int n = 0;
        // Existing pool entries are reused in order, and new ones are cloned under the template's
        // parent. Clones of the hidden template start inactive, which is why each filled entry is
        // activated below. n counts only filled entries.
        foreach (var item in MonoSingleton<RelicsManager>.i.RelicsList)
        {
            UIRelicsItem ui = null;
            if (n < items.Length)
            {
                ui = items[n];
            }
            else
            {
                var obj = GameObject.Instantiate(rectItem.gameObject, rectItem.parent);
                obj.transform.SetAsLastSibling();
                ui = obj.GetComponent<UIRelicsItem>();
            }
            if(ui == null)
            {
                continue;
            }

            if (!ui.gameObject.activeInHierarchy)
            {
                ui.gameObject.SetActive(true);
            }

            ui.SetData(item);
            items_.Add(ui);

            n = items_.Count;
        }

        // Unused entries are hidden but kept. With 5 pooled entries and 3 relics, entries 3 and 4
        // are hidden; a later list of 7 reuses all 5 entries and clones 2 more.
        for (; n < items.Length; ++n)
        {
            var ui = items[n];
            if (ui.gameObject.activeInHierarchy)
            {
                ui.gameObject.SetActive(false);
            }
            items_.Add(ui);
        }
        items = items_.ToArray();

        if (rectSlot != null)
        {
            if (!MonoSingleton<RelicsManager>.i.isSlotMax)
            {
                rectSlot.gameObject.SetActive(true);
                // The add-slot tile moves to the end so it follows every relic.
                rectSlot.SetAsLastSibling();
            }
            else
            {
                rectSlot.gameObject.SetActive(false);
            }
        }
    }
}
