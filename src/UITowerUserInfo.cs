/*
 * Lays a hero list across the child UITowerHeroIcon components in order and counts the icons whose
 * isCheckHero is true. Icons beyond the list get null data, and positions at or past count are
 * flagged closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITowerUserInfo : MonoBehaviour
{
    UITowerHeroIcon[] heros;

    [HideInInspector]
    public int selectCount;
    void Awake()
    {
        heros = GetComponentsInChildren<UITowerHeroIcon>();
    }

	void Start ()
    {

    }	

    public void SetDate(List<HeroStat> list, int count, TowerData.ADMITTED_BAN_TYPE type = TowerData.ADMITTED_BAN_TYPE.NONE, System.Action action = null)
    {
        // selectCount covers only icons given a hero, and heroes beyond the number of icons are
        // dropped.
        selectCount = 0;

        int idx = 0;
        foreach(var item in list)
        {
            if (idx >= heros.Length)
                break;

            if (!heros[idx].gameObject.activeInHierarchy)
                heros[idx].gameObject.SetActive(true);

            heros[idx].SetData(item, idx < count, type);
            heros[idx].actionOnClick    = action;

            if (heros[idx].isCheckHero)
            {
                selectCount++;
            }

            idx++;
        }

        for (; idx < heros.Length; ++idx)
        {
            heros[idx].SetData(null, idx < count, type);
            heros[idx].actionOnClick    = action;
        }
    }
}
