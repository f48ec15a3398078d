/*
 * Builds the Ruby-category shop list from ShopData. It reuses pooled UIShopRubyItem rows or clones
 * the hidden template row, and hides any rows left over.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIShopRuby : MonoBehaviour
{
    public GameObject objItem;

    /// <summary>
    /// Pool kept between calls; Start runs SetData once.
    /// </summary>
    UIShopRubyItem[] items = new UIShopRubyItem[0];

    private void Awake()
    {
        if (objItem.activeInHierarchy == true)
        {
            // Keeps the template row itself out of the visible list.
            objItem.SetActive(false);
        }
    }
    private void Start()
    {
        SetData();
    }

    void SetData()
    {
        List<ShopData.Data> data = ShopData.i.dataList.FindAll((I) => { return I.category_type == SHOP_CATEGORY.Ruby; });

        List<UIShopRubyItem> uilist = new List<UIShopRubyItem>();

        int cnt = 0;

        for (int i = 0; i < data.Count; i++)
        {
            UIShopRubyItem info = null;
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
                info = obj.GetComponent<UIShopRubyItem>();
            }
            if (info.gameObject.activeInHierarchy == false)
            {
                info.gameObject.SetActive(true);
            }
            info.SetData(data[i]);
            uilist.Add(info);

            // cnt tracks filled rows, so the loop below hides the rest: 6 pooled rows and 4 Ruby
            // entries leave rows 4 and 5 hidden but still pooled.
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
