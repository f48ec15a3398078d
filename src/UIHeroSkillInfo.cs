/*
 * Lists the skills a hero has opened in the parent hero popup, reusing or cloning a hidden
 * template row. Start reads the popup's heroStat and hero data, then SetData fills the rows.
 * SetData runs again on every later enable. Rows beyond the opened count stay pooled but inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHeroSkillInfo : MonoBehaviour
{
    public RectTransform rectItem;

    UIHeroSkillInfoItem[] items = new UIHeroSkillInfoItem[0];
    UIPopupHeroInfo heroInfo;
    HeroStat stat;
    HeroData.Data heroData;
    bool bstart;

    // Use this for initialization
    private void Awake()
    {
        // The template stays hidden, so clones start inactive and are switched on only when
        // filled.
        if(rectItem != null && rectItem.gameObject.activeInHierarchy == true)
        {
            rectItem.gameObject.SetActive(false);
        }

        heroInfo = transform.GetComponentInParent<UIPopupHeroInfo>();
    }

    void Start()
    {
        // Start runs after Awake has found the popup, so heroStat is read from it here.
        stat = heroInfo.heroStat;
        heroData = HeroData.i.GetData(stat.ID);

        bstart = true;
        OnEnable();
    }

    private void OnEnable()
    {
        if (!bstart)
        {
            return;
        }

        SetData();
    }

    public void SetData()
    {
        if (rectItem == null)
        {
            return;
        }

        List<UIHeroSkillInfoItem> ilist = new List<UIHeroSkillInfoItem>();

        int iCnt = 0;
        var data = HeroOpenSkillData.i.GetDataList(heroData.SKILL_ID);

        foreach(var item in data)
        {
            // The loop stops at the first entry whose open_grade is above STAR; no entry after it
            // is shown.
            if(item.open_grade > heroData.STAR)
            {
                break;
            }

            UIHeroSkillInfoItem t_item = null;

            // Existing rows are reused first, and a new clone is made only past the end of items.
            if (iCnt < items.Length)
            {
                t_item = items[iCnt];
            }
            else
            {
                var obj = Instantiate(rectItem.gameObject, rectItem.parent);
                obj.transform.SetAsLastSibling();
                t_item = obj.GetComponent<UIHeroSkillInfoItem>();
            }

            // A clone without the row component is skipped and never added to the pool.
            if (t_item == null)
            {
                continue;
            }

            if (t_item.gameObject.activeInHierarchy == false)
            {
                t_item.gameObject.SetActive(true);
            }
            t_item.SetData(item, stat);
            ilist.Add(t_item);
            iCnt = ilist.Count;
        }

        // Leftover rows are hidden but appended to ilist, so items keeps the whole pool for the
        // next call.
        for (; iCnt < items.Length; iCnt++)
        {
            var obj = items[iCnt];
            if (obj.gameObject.activeInHierarchy)
            {
                obj.gameObject.SetActive(false);
            }
            ilist.Add(obj);
        }

        items = ilist.ToArray();
    }
}
