/*
 * Lists Cash-category shop entries that have a non-empty price string, using a pool of
 * UIShopCashItem copies of a hidden template. The list is rebuilt on enable and on every UPDATE
 * event while enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShopCash : MonoBehaviour
{
    public GameObject objItem;

    bool bstart = false;

    UIShopCashItem[] items = new UIShopCashItem[0];

    void Awake()
    {
        if (objItem.activeInHierarchy)
            objItem.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        // OnEnable's first call comes before Start and returns early; calling it here does the
        // first build and registers the listener.
        bstart = true;
        OnEnable();
    }

    void OnEnable()
    {
        if (!bstart) return;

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
        // Entries with an empty price string are left out, so the row count can be smaller than
        // the number of Cash entries.
        List<ShopData.Data> shopList = ShopData.i.dataList.FindAll(I => I.category_type == SHOP_CATEGORY.Cash && I.getPriceString().Length > 0);
        List<UIShopCashItem> list = new List<UIShopCashItem>();
        int i = 0;
        // The first items.Length rows are reused in order, and new clones are made only beyond
        // that. Spare rows are hidden but kept, so items never shrinks: 4 pooled and 2 entries
        // leave rows 2 and 3 hidden.
        foreach(ShopData.Data data in shopList)
        {
            UIShopCashItem obj = null;
            if (i < items.Length)
            {
                obj = items[i];
            }
            else
            {
                GameObject gameObject = Instantiate(objItem);
                gameObject.transform.SetParent(objItem.transform.parent);
                gameObject.transform.localScale = Vector3.one;
                gameObject.transform.SetAsLastSibling();
                obj = gameObject.GetComponent<UIShopCashItem>();
            }
            if (!obj.gameObject.activeInHierarchy)
                obj.gameObject.SetActive(true);
            obj.SetData(data);
            list.Add(obj);
            i = list.Count;
        }
        for (; i < items.Length; i++)
        {
            if (items[i].gameObject.activeInHierarchy)
                items[i].gameObject.SetActive(false);
            list.Add(items[i]);
        }
        items = list.ToArray();
    }

}
