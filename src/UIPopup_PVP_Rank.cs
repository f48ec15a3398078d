/*
 * PVP ranking popup. On enable it fetches the ranking list of the chosen league, reusing the last
 * result for 30 seconds. It draws one row per entry by reusing earlier rows or cloning a hidden
 * template row. A failed request closes the popup and shows an error message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ECore;

public class UIPopup_PVP_Rank : MonoBehaviour
{
    public GameObject objPopup = null;
    public UIMoneyInfo money = null;

    public Button buttonClose = null;

    public RectTransform rectItem = null;

    /// <summary>
    /// Rows created so far, in order. Rows beyond the current list stay in the array, hidden, so
    /// later lists can reuse them.
    /// </summary>
    UIPVP_RankItem[] items = new UIPVP_RankItem[0];

    private bool bstart = false;
    private int league = 3;

    void Awake()
    {
        // The template row stays hidden; only its clones are shown.
        rectItem.gameObject.SetActive(false);
        objPopup.SetActive(false);
    }

    void Start()
    {
        // 닫기
        buttonClose.onClick.AddListener(() =>
        {
            MonoSingleton<PopupManager>.i.BackPopup();
        });

        // The first OnEnable runs before Start and returns early. Calling it here lets a
        // SetData(league) call made before Start apply to the first request.
        bstart = true;
        OnEnable();
    }

    /// <summary>
    /// Static, so the 30-second cache spans every instance and survives closing. It is set only on
    /// success, so a failed fetch retries on the next open. Within the window, rank_list is shown
    /// without a request when the league is the same as the cached one.
    /// </summary>
    static float open_time = 0;
    static int open_league = -1;

    void OnEnable()
    {
        if (bstart == false)
            return;

        if(open_time < Time.realtimeSinceStartup || open_league != league)
        {
            // The league is captured so the cache records the league that was actually requested,
            // even if league changes before the reply.
            int reqLeague = league;
            MonoSingleton<NetManager>.i.Net_PVP_RankList(reqLeague, (result) =>
            {
                if (result == NET_RESULT.SUCCESS)
                {
                    open_time = Time.realtimeSinceStartup + 30;
                    open_league = reqLeague;
                    objPopup.SetActive(true);
                    SetData();
                }
                else
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(1001), (a) =>
                    {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });
                }
            });
        }
        else
        {
            objPopup.SetActive(true);
            SetData();
        }
    }

    /// <summary>
    /// Only stores the league; the next OnEnable uses it.
    /// </summary>
    public void SetData(int league)
    {
        this.league = league;
    }

    void SetData()
    {
        var newitems = new List<UIPVP_RankItem>();
        int index = 0;

        // For example, with 5 rows from earlier and 3 entries now, rows 0 to 2 are refilled, rows
        // 3 and 4 are hidden, and the array keeps all 5.
        foreach (var data in MonoSingleton<UserDataManager>.i.rank_list)
        {
            UIPVP_RankItem item = null;
            if (index < items.Length)
            {
                item = items[index];
            }
            else
            {
                // Clones go under the template's parent, after the existing siblings, so the
                // on-screen order follows the list order.
                var obj = Instantiate(rectItem.gameObject, rectItem.parent);
                obj.transform.SetAsLastSibling();
                item = obj.GetComponent<UIPVP_RankItem>();
            }

            if (item == null)
                continue;

            if (item.gameObject.activeInHierarchy == false)
                item.gameObject.SetActive(true);

            item.SetData(data);
            newitems.Add(item);
            // index follows the number of rows actually used, so a skipped null item does not
            // advance it.
            index = newitems.Count;
        }

        for (int i = index; i < items.Length; ++i)
        {
            if (items[i].gameObject.activeInHierarchy)
                items[i].gameObject.SetActive(false);

            newitems.Add(items[i]);
        }
        items = newitems.ToArray();
    }
}
