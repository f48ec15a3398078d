/*
 * Builds the relic list by cloning a hidden template row once per relic, after sorting the relics.
 * Clones are pooled in infos by position: a later SetData call reuses existing rows in order,
 * creates only the extra rows it needs, and hides but keeps any rows left over.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBookRelics : MonoBehaviour
{
    public GameObject objItem;
    

    UIRelicsBookInfo[] infos = new UIRelicsBookInfo[0];

    void Start()
    {
        objItem.SetActive(false);
        SetData();
    }

    void SetData()
    {
        List<UIRelicsBookInfo> listitem = new List<UIRelicsBookInfo>();
        int index = 0;
        // Comparing b to a gives descending order: higher STAR first, then higher GROUP_ID within
        // a star, then higher grad within a group. For example, a STAR 3 relic comes before any
        // STAR 2 relic whatever its group.
        List<RelicsData.Data> list = RelicsData.i.GetSort((a,b) =>
        {
            if (b.STAR == a.STAR)
            {
                if(b.GROUP_ID == a.GROUP_ID)
                {
                    return b.grad.CompareTo(a.grad);
                }
                else
                {
                    return b.GROUP_ID.CompareTo(a.GROUP_ID);
                }
            }
            else
            {
                return b.STAR.CompareTo(a.STAR);
            }
        });
        foreach (RelicsData.Data data in list)
        {
            // Rows already in infos are reused in order; new clones are made only once the pool
            // runs out.
            UIRelicsBookInfo info = null;
            if (index < infos.Length)
            {
                info = infos[index];
            }
            else
            {
                GameObject obj = Instantiate(objItem);
                obj.transform.SetParent(objItem.transform.parent);
                obj.transform.localScale = objItem.transform.localScale;

                info = obj.GetComponent<UIRelicsBookInfo>();
            }

            if (!info.gameObject.activeInHierarchy)
                info.gameObject.SetActive(true);

            info.SetDate(data);
            
            listitem.Add(info);
            index = listitem.Count;
        }

        // Rows from a longer earlier list are hidden but appended again, so the pool never
        // shrinks.
        while (index < infos.Length)
        {
            UIRelicsBookInfo info = infos[index];
            if (info.gameObject.activeInHierarchy)
                info.gameObject.SetActive(false);

            listitem.Add(info);
            index = listitem.Count;
        }

        infos = listitem.ToArray();
    }
}
