/*
 * Builds the Premium-category shop list. It reuses pooled UIShopPremiumItem rows and clones the
 * hidden template when more are needed; unlike the Item list it applies no ad filter.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIShopPremium : MonoBehaviour
{
    public GameObject objItem;

    /// <summary>
    /// Rows kept across calls; surplus rows are hidden but stay in the array for reuse.
    /// </summary>
    UIShopPremiumItem[] items = new UIShopPremiumItem[0];

    private void Awake()
    {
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
        List<ShopData.Data> data = ShopData.i.dataList.FindAll((I) => { return I.category_type == SHOP_CATEGORY.Premium; });

        List<UIShopPremiumItem> uilist = new List<UIShopPremiumItem>();

        int cnt = 0;

        for (int i = 0; i < data.Count; i++)
        {
            UIShopPremiumItem info = null;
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
                info = obj.GetComponent<UIShopPremiumItem>();
            }
            // A clone copies the template's inactive state, so it is switched on before SetData
            // fills it.
            if (info.gameObject.activeInHierarchy == false)
            {
                info.gameObject.SetActive(true);
            }
            info.SetData(data[i]);
            uilist.Add(info);

            cnt = uilist.Count;
        }

        // Hides rows beyond the current entry count: 4 pooled rows and 2 entries leave rows 2 and
        // 3 hidden.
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
