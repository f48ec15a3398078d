/*
 * Lists selectable heroes for the grade passed as popup data and reports the chosen one. SetData
 * reuses existing item rows or clones new ones from a hidden template, and OnSelect sends the
 * row's hero data with a SELECT event and closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 팝업 영웅 선택
/// </summary>
public class UIPopupHeroSelect : MonoBehaviour {

    public GameObject objItem;

    UIHeroSelectItem[] items = new UIHeroSelectItem[0];
    
    void Start () {
        objItem.SetActive(false);

        SetData();
    }

    public void OnSelect(UIHeroSelectItem item)
    {
        EventManager.i.OnEventObject(EventManager.EVENT_ACTION.SELECT, item.heroData);
        PopupManager.i.BackPopup();
    }

    void SetData()
    {
        // 타입 HERO_UPGRADE, HERO_SYNTHESIS
        int grad = (int)PopupManager.i.GetPopupItem(POPUP_TYPE.POPUP_HERO_SELECT).data;

        List<UIHeroSelectItem> list = new List<UIHeroSelectItem>();
        
        int count = 0;
        List<HeroData.Data> listdata = HeroData.i.dataList.FindAll(I=>I.STAR == grad);
        foreach (HeroData.Data data in listdata)
        {
            if (data.TRIBE == CHARACTER_TRIBE.NONE)
                continue;

            UIHeroSelectItem item = null;
            // Existing rows are reused first; further ones are cloned under the template's parent
            // and placed last.
            if (count < items.Length)
            {
                item = items[count];
            }
            else
            {
                GameObject obj = Instantiate(objItem, objItem.transform.parent);
                obj.transform.SetAsLastSibling();
                item = obj.GetComponent<UIHeroSelectItem>();
            }

            if (item == null)
                continue;

            if (!item.gameObject.activeInHierarchy)
                item.gameObject.SetActive(true);

            item.SetData(data);
            list.Add(item);
            count = list.Count;
        }

        // 나머지 오브젝트 숨기기
        for (; count < this.items.Length; ++count)
        {
            // Surplus rows from an earlier fill are hidden but kept in the array so a later fill
            // can reuse them.
            if (this.items[count].gameObject.activeInHierarchy)
                this.items[count].gameObject.SetActive(false);

            list.Add(this.items[count]);
        }

        items = list.ToArray();
    }
}
