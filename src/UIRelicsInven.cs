/*
 * Relic inventory panel: one pooled UIRelicsInvenItem for each relic ID whose count in
 * RelicsManager.invenCount is above zero, plus the slot-count text. It refreshes on enable and on
 * each UPDATE event. Its back button raises BACK, which UIRelics handles by returning to its slot
 * view. Entries are cloned from a hidden template and reused in the same way as on the relic slot
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class UIRelicsInven : MonoBehaviour
{
    public Button buttonBack;
    public Text textState;
    public RectTransform rectItem;
    bool bstart;

    UIRelicsInvenItem[] items = new UIRelicsInvenItem[0];

    void Awake()
    {
        // The template stays hidden; only its clones are shown.
        if (rectItem != null && rectItem.gameObject.activeSelf)
        {
            rectItem.gameObject.SetActive(false);
        }
    }
    
    void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.BACK);
        });

        bstart = true;
        // Repeats the first OnEnable, which ran before Start while bstart was still false.
        OnEnable();
    }
    void OnEnable()
    {
        if (!bstart)
        {
            return;
        }
        SetData();

        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
    }
    
    void OnDisable()
    {
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
        }
    }
    void SetData()
    {
        if(rectItem == null)
        {
            return;
        }

        List<UIRelicsInvenItem> items_ = new List<UIRelicsInvenItem>();
        int n = 0;
        foreach (var item in MonoSingleton<RelicsManager>.i.invenCount)
        {
            // IDs with a zero or negative count get no entry.
            if( item.Value <= 0 )
            {
                continue;
            }

            UIRelicsInvenItem ui = null;
            if (n < items.Length)
            {
                ui = items[n];
            }
            else
            {
                var obj = GameObject.Instantiate(rectItem.gameObject, rectItem.parent);
                obj.transform.SetAsLastSibling();
                ui = obj.GetComponent<UIRelicsInvenItem>();
            }
            if(ui == null)
            {
                continue;
            }

            if (!ui.gameObject.activeInHierarchy)
            {
                ui.gameObject.SetActive(true);
            }

            // Looks up the record for this ID in RelicsInvenList; List.Find returns null when
            // nothing matches.
            var data = MonoSingleton<RelicsManager>.i.RelicsInvenList.Find((RelicsInven I) => { return I.ID == item.Key; } );
            ui.SetData(data, item.Value);
            items_.Add(ui);
            // n counts only filled entries; the rest are hidden below but kept for reuse.
            n = items_.Count;
        }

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

        // Shows the same used-and-total slot text as the relic slot screen.
        textState.text = string.Format(StringManager.GetGUI((int)Config.TEXT_TYPE.GUI_RELIC_CURRENT_VALUE), MonoSingleton<RelicsManager>.i.CountSlot, MonoSingleton<RelicsManager>.i.RELIC_SLOT_NUM);
    }
}
