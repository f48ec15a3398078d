/*
 * Builds the Item-category shop list, one UIShopItemInfo per ShopData entry. It reuses pooled rows
 * or clones a hidden template row, and skips ad-priced entries when ConfigManager's NO_ADS is set.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIShopItem : MonoBehaviour
{
    public GameObject objItem;

    /// <summary>
    /// Pool of rows built so far. SetData keeps surplus rows here so they can be reused rather than
    /// destroyed.
    /// </summary>
    UIShopItemInfo[] items = new UIShopItemInfo[0];

    private void Awake()
    {
        // Keeps the template from showing as a row; its clones start inactive and are switched on
        // in SetData.
        if (objItem.activeInHierarchy == true)
        {
            objItem.SetActive(false);
        }
    }
    private void Start()
    {
        SetData();
    }

    void SetData()
    {
        List<ShopData.Data> data = ShopData.i.dataList.FindAll((I) => { return I.category_type == SHOP_CATEGORY.Item; });

        List<UIShopItemInfo> uilist = new List<UIShopItemInfo>();

        int cnt = 0;

        for (int i = 0; i < data.Count; i++)
        {
            UIShopItemInfo info = null;

            if ((MonoSingleton<ConfigManager>.i.NO_ADS == true) && 
                (data[i].cash_type == SHOP_CASH_TYPE.ADS))
                continue;
            
            if (cnt < items.Length)
            {
                info = items[cnt];
            }
            else
            {
                GameObject obj = UnityEngine.Object.Instantiate(objItem);
                obj.transform.SetParent(objItem.transform.parent);
                obj.transform.localScale = Vector3.one;
                obj.transform.SetAsLastSibling();
                info = obj.GetComponent<UIShopItemInfo>();
            }
            if (info.gameObject.activeInHierarchy == false)
            {
                info.gameObject.SetActive(true);
            }
            info.SetData(data[i]);
            uilist.Add(info);

            // cnt counts the rows in use, so leftover pooled rows start at this index. Example:
            // with 5 pooled rows and 3 entries, rows 0 to 2 are filled, rows 3 and 4 are hidden,
            // and items keeps all 5.
            cnt = uilist.Count;
        }

        for (; cnt < items.Length; cnt++)
        {
            if (items[cnt].gameObject.activeInHierarchy == true)
            {
                items[cnt].gameObject.SetActive(false);
            }
            uilist.Add(items[cnt]);
        }
        items = uilist.ToArray();
    }
}
