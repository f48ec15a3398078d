/*
 * Popup that lists the daily rankings. Each time it is enabled it fetches the list from the
 * server, unless a fetch succeeded less than 30 seconds earlier; in that case it redraws from
 * UserDataManager.day_rank_list. Rows are pooled: existing ones are reused, clones of a hidden
 * template are added, and surplus rows are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DAY_RANK_LIST_INFO_DATA = NetManager.DAY_RANK_LIST_INFO_RESPONSE.DAY_RANK_LIST_INFO_DATA;

public class UIPopup_Day_Rank : MonoBehaviour
{
	public GameObject objPopup;
	public UIMoneyInfo money;
	public Button buttonClose;
	public RectTransform rectItem;

	/// <summary>
	/// Static, so the 30-second limit holds even when the popup object is destroyed and created
	/// again. Because it starts at 0, the first open always fetches.
	/// </summary>
	private static float open_time = 0;

    /// <summary>
    /// OnEnable runs before Start on the first activation. This flag makes that first call do
    /// nothing, and Start then calls OnEnable itself once its listener is set up.
    /// </summary>
    private bool bstart = false;
	private UIDay_RankItem[] items = new UIDay_RankItem[0];

	void Awake()
	{
		rectItem.gameObject.SetActive(false);
		objPopup.SetActive(false);
	}

	void Start()
	{
		buttonClose.onClick.AddListener(() => {
			PopupManager.i.BackPopup();
		});

		bstart = true;
		OnEnable();
	}

	void OnEnable()
	{
        if (bstart == false)
            return;
		if (open_time < Time.realtimeSinceStartup)
        {
            NetManager.i.Net_Day_RankList((result) => {
                if (result == NET_RESULT.SUCCESS)
                {
                    // The timestamp is set only on success, so after a failure the next open tries
                    // again.
                    open_time = Time.realtimeSinceStartup + 30.0f;
                    objPopup.SetActive(true);
                    SetData();
                }
                else
                {
                    // On failure the popup is closed and a message is shown. Its OK handler calls
                    // BackPopup again.
                    PopupManager.i.BackPopup();

                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(1001), type => {
                        PopupManager.i.BackPopup();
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

	void OnDisable()
	{
		
	}

	/// <summary>
	/// Reuses pooled rows in order and clones the template when more are needed. For example, with
	/// 5 pooled rows and 3 entries, rows 0–2 are filled, rows 3–4 are hidden, and the array stays
	/// at 5.
	/// </summary>
	private void SetData()
	{
		List<UIDay_RankItem> itemList = new List<UIDay_RankItem>();
		int count = 0;
		foreach (DAY_RANK_LIST_INFO_DATA item in UserDataManager.i.day_rank_list)
		{
			UIDay_RankItem ui = null;
			if (count < items.Length)
			{
				ui = items[count];
			}
			else
			{
				// The clone is placed beside the template. SetAsLastSibling keeps the rows in list
				// order.
				GameObject go = Instantiate(rectItem.gameObject, rectItem.parent) as GameObject;
				go.transform.SetAsLastSibling();
				ui = go.GetComponent<UIDay_RankItem>();
			}
			if (ui == null)
				continue;

			if (ui.gameObject.activeInHierarchy == false)
				ui.gameObject.SetActive(true);
			ui.SetData(item);
			itemList.Add(ui);
			// count follows itemList, so the pool index moves forward only when a row was actually
			// filled.
			count = itemList.Count;
		}

		for (; count < items.Length; ++count)
		{
			if (items[count].gameObject.activeInHierarchy)
				items[count].gameObject.SetActive(false);
			itemList.Add(items[count]);
		}
		items = itemList.ToArray();
	}
}
