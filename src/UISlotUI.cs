/*
 * UIHeroSlot keeps one UIHeroItem per hero in HeroManager.heroList, cloned from a hidden template
 * and reused across refreshes. While more slots can be bought, it moves the slot-purchase entry to
 * the end of the list. It rebuilds on UPDATE and BACK events and refreshes item stat buttons on
 * MONEY events, but only while enabled. UIHeroSlotBuy shows the gem price of the next hero slot
 * and asks the server to expand slots after confirmation.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class UIHeroSlot : MonoBehaviour
{
    public RectTransform rectItem;
    public RectTransform rectSlot;

    bool bstart = false;
    UIHeroItem[] items = new UIHeroItem[0];

    void Awake( )
    {
        if (rectItem != null && rectItem.gameObject.activeInHierarchy == true) rectItem.gameObject.SetActive(false);
        if (rectSlot != null && rectSlot.gameObject.activeInHierarchy == true) rectSlot.gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        bstart = true;

        OnEnable();
    }

    void OnEnable()
    {
        if (bstart == false) return;

        SetData();

        EventManager.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
        EventManager.i.AddEvent(EventManager.EVENT_ACTION.BACK, SetData);
        EventManager.i.AddEvent(EventManager.EVENT_ACTION.MONEY, UpdateStatButton);
    }

    void OnDisable()
    {
        if( EventManager.IsInstance()== true)
        {
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.BACK, SetData);
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.MONEY, UpdateStatButton);
        }
    }

    /// <summary>
    /// Reuses rows in order and clones more only when heroes outnumber them. Rows past the hero
    /// count are hidden but kept, so items never shrinks. Example: 5 rows and 3 heroes show rows
    /// 0–2 and hide 3–4, while 7 heroes add 2 clones.
    /// </summary>
    public void SetData()
    {
        if (rectItem == null) return;

        List<UIHeroItem> list = new List<UIHeroItem>();

        int index = 0;

        foreach (var hero in HeroManager.i.heroList)
        {
            UIHeroItem item = null;

            if (index < items.Length)
                item = items[index];
            else
            {
                GameObject obj = Instantiate(rectItem.gameObject, rectItem.parent);
                obj.transform.SetAsLastSibling();

                item = obj.GetComponent<UIHeroItem>();
            }

            if (item == null) continue;

            if (item.gameObject.activeInHierarchy == false) item.gameObject.SetActive(true);

            item.SetData(hero);

            list.Add(item);

            index = list.Count;
        }

        for (; index < items.Length; index++)
        {
            UIHeroItem item = items[index];

            if (item.gameObject.activeInHierarchy == true)  item.gameObject.SetActive(false);

            list.Add(item);
        }

        items = list.ToArray();

        if ( rectSlot!= null)
        {

            if (HeroManager.i.isSlotMax == false)
            {
                rectSlot.gameObject.SetActive(true);
                // Moved to last sibling after the clones so the buy entry stays at the end of the
                // list.
                rectSlot.SetAsLastSibling();
            }
            else
                rectSlot.gameObject.SetActive(false);
        }
    }

    void UpdateStatButton()
    {
        foreach (var item in items)
        {
            // Hidden pooled rows are skipped.
            if( item.gameObject.activeInHierarchy == false) continue;

            item.UpdateStatButton();
        }
    }

}

public class UIHeroSlotBuy : MonoBehaviour
{
    public UnityEngine.UI.Button buttonSlot;
    public UnityEngine.UI.Text textTitle;
    public UnityEngine.UI.Text textCash;

    // Start is called before the first frame update
    void Start()
    {
        // The price is for the slot after the current HERO_SLOT_NUM.
        int cash = Local_Info.GetHeroSlotCash(HeroManager.i.HERO_SLOT_NUM + 1);

        textTitle.text = StringManager.GetGUI(2012);
        textCash.text = cash.ToString();

        buttonSlot.onClick.AddListener(() =>
        {
            UIPopup_Button_Cash.ShowButtonCash(StringManager.GetMsg(20002), MONEY_TYPE.GEM, cash, (type) =>
            {
                PopupManager.i.BackPopup();
                if (type == UIPopup_Button.BUTTON_TYPE.YES)
                {
                    NetManager.i.Net_Equip_Slot_Expand(ITEM_TYPE.HERO, (result) =>
                    {
                        if( result == NET_RESULT.SUCCESS)
                        {
                            // Reassigning the captured cash updates the label and also the price
                            // the next click offers.
                            cash = Local_Info.GetHeroSlotCash(HeroManager.i.HERO_SLOT_NUM + 1);
                            textCash.text = cash.ToString();

                            EventManager.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                            EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                        }
                        else
                            NetManager.i.ErrorPopup(result);
                    });
                }
            });
        });
    }
}
