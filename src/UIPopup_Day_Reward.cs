/*
 * Popup that lists every reward tier in DBData.dayList, one pooled row per tier. Start wires the
 * close button, refreshes the money display and builds the list once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPopup_Day_Reward : MonoBehaviour
{
	public Button buttonClose;
	public UIMoneyInfo money;
	public RectTransform rectItem;

	private UIDay_RewardItem[] items = new UIDay_RewardItem[0];

	void Awake()
	{
		// Hides the template row so only its clones appear.
		if (rectItem != null && rectItem.gameObject.activeInHierarchy)
		{
			rectItem.gameObject.SetActive(false);
		}
	}

	void Start()
	{
		buttonClose.onClick.AddListener(() => {
			PopupManager.i.BackPopup();
		});
		money.UpdateMoney();

		SetData();
	}

	/// <summary>
	/// Reuses pooled rows, clones the hidden template when more are needed, and hides leftover
	/// rows. It is called only from Start, so the list shows dayList as it was at the first
	/// display.
	/// </summary>
	private void SetData()
	{
		List<UIDay_RewardItem> itemList = new List<UIDay_RewardItem>();
		int count = 0;
		foreach (DBData.DayRankData data in DBData.i.dayList)
		{
			UIDay_RewardItem ui = null;
			if (count < items.Length)
			{
				ui = items[count];
			}
			else
			{
				GameObject go = Instantiate(rectItem.gameObject, rectItem.parent) as GameObject;
				go.transform.SetAsLastSibling();
				ui = go.GetComponent<UIDay_RewardItem>();
			}
			if (ui == null)
				continue;

			if (ui.gameObject.activeInHierarchy == false)
				ui.gameObject.SetActive(true);
			ui.SetData(data);
			itemList.Add(ui);
			count = itemList.Count;
		}

		// Leftover rows are hidden but kept in the array for reuse.
		for (; count < items.Length; ++count)
		{
			if (items[count].gameObject.activeInHierarchy)
				items[count].gameObject.SetActive(false);
			itemList.Add(items[count]);
		}
		items = itemList.ToArray();
	}
}
