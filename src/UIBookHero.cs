/*
 * Builds a list of hero rows by cloning a hidden template, one row per hero, from grade 4 down to
 * grade 1. Rows are kept in infos and reused by position on a later SetData call, so only missing
 * rows are instantiated and leftover rows are hidden but kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBookHero : MonoBehaviour
{
    public GameObject objItem;

    UIHeroBookInfo[] infos = new UIHeroBookInfo[0];


    void Start()
    {
        // The template itself stays hidden; only its clones are shown, and each clone copies its
        // parent and scale.
        objItem.SetActive(false);
        SetData();
    }

    void SetData()
    {
        List<UIHeroBookInfo> listitem = new List<UIHeroBookInfo>();
        int index = 0;
        // Walking grades from 4 down puts higher grades first in the list.
        for (int i = 4; i >= 1; --i)
        {
            foreach (HeroData.Data data in HeroData.i.GetGradeData(i))
            {
                UIHeroBookInfo info = null;
                if (index < infos.Length)
                {
                    info = infos[index];
                }
                else
                {
                    GameObject obj = Instantiate(objItem);
                    obj.transform.SetParent(objItem.transform.parent);
                    obj.transform.localScale = objItem.transform.localScale;

                    info = obj.GetComponent<UIHeroBookInfo>();
                }

                if(!info.gameObject.activeInHierarchy)
                    info.gameObject.SetActive(true);

                info.SetDate(data);
                
                listitem.Add(info);
                index = listitem.Count;
            }

            while (index < infos.Length)
            {
                UIHeroBookInfo info = infos[index];
                if (info.gameObject.activeInHierarchy)
                    info.gameObject.SetActive(false);

                listitem.Add(info);
                index = listitem.Count;
            }
        }

        infos = listitem.ToArray();
    }
}
