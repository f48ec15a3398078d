/*
 * PVP reward popup. SetData titles it with the league and lists that league's reward tiers from
 * PVPData. It reuses row objects from earlier calls and clones a hidden template when more are
 * needed. Rows that are not needed are hidden but kept for later calls.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using ECore;

public class UIPopup_PVP_Reward : MonoBehaviour
{
    public Button buttonClose = null;
    public Text textLeague = null;

    public UIMoneyInfo money = null;

    public RectTransform rectItem = null;

    UIPVP_RewardItem[] items = new UIPVP_RewardItem[0];


    void Awake()
    {
        // The template is hidden so that only its clones appear.
        if (rectItem != null)
        {
            if (rectItem.gameObject.activeInHierarchy == true)
                rectItem.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        //close
        buttonClose.onClick.AddListener(() =>
        {
            MonoSingleton<PopupManager>.i.BackPopup();
        });

        money.UpdateMoney();
    }

    /// <summary>
    /// Rows are filled immediately, so callers call this after ShowPopup, as UIPopup_PVP_Enter
    /// does.
    /// </summary>
    public void SetData(int league)
    {
        textLeague.text = String.Format(StringManager.GetGUI(6012), league);

        var newitems = new List<UIPVP_RewardItem>();
        int index = 0;

        List<PVPData.RewardData> reward_list = PVPData.i.GetLeagueList(league);

        foreach (var data in reward_list)
        {
            UIPVP_RewardItem item = null;
            // Rows from earlier calls are reused by position; a new row is cloned only once the
            // existing ones run out.
            if (index < items.Length)
            {
                item = items[index];
            }
            else
            {
                var obj = Instantiate(rectItem.gameObject, rectItem.parent);
                obj.transform.SetAsLastSibling();
                item = obj.GetComponent<UIPVP_RewardItem>();
            }

            if (item == null)
                continue;

            if (item.gameObject.activeInHierarchy == false)
                item.gameObject.SetActive(true);

            item.SetData(data);
            newitems.Add(item);
            index = newitems.Count;
        }

        // For example, with 6 rows from earlier and 4 tiers now, rows 4 and 5 are hidden and stay
        // at the end of the array.
        for (int i = index; i < items.Length; ++i)
        {
            if (items[i].gameObject.activeInHierarchy)
                items[i].gameObject.SetActive(false);

            newitems.Add(items[i]);
        }
        items = newitems.ToArray();

    }
    
}
