/*
 * Lists every Block-category shop entry, reusing a pool of UIShopBlockItem copies made from a
 * hidden template.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIShopBlock : MonoBehaviour
{
    public GameObject objItem;

    UIShopBlockItem[] items = new UIShopBlockItem[0];

    void Awake()
    {
        // objItem serves only as a template; copies are placed beside it under the same parent.
        if (objItem.activeInHierarchy)
            objItem.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        SetData();
    }

    /// <summary>
    /// Runs once, from Start. Pooled items are reused in order, and clones are added only past the
    /// pool's end; leftover items are hidden but kept. With 5 pooled and 3 entries, items 0 to 2
    /// are refilled, items 3 and 4 are hidden, and the array still holds 5.
    /// </summary>
    void SetData()
    {
        List<ShopData.Data> shopList = ShopData.i.dataList.FindAll(I => I.category_type == SHOP_CATEGORY.Block);
        List<UIShopBlockItem> list = new List<UIShopBlockItem>();
        int i = 0;
        foreach(ShopData.Data data in shopList)
        {
            UIShopBlockItem obj = null;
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
                obj = gameObject.GetComponent<UIShopBlockItem>();
            }
            if (!obj.gameObject.activeInHierarchy)
                obj.gameObject.SetActive(true);
            obj.SetData(data);
            list.Add(obj);
            i = list.Count;
        }
        for(; i < items.Length; i++)
        {
            if (items[i].gameObject.activeInHierarchy)
                items[i].gameObject.SetActive(false);
            list.Add(items[i]);
        }

        items = list.ToArray();
    }

}
