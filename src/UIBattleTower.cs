/*
 * Drives the tower battle screen in the same way as the PVP screen, using BattleTowerManager and
 * UIBattleTowerItem rows that are redrawn on each DAMAGE event. The back confirmation calls OnAway
 * on OK. The countdown starts from DUNGEON_PLAY_TIME_SEC and calls OnLose when playTime passes.
 * Start finishes setup, sets bstart, and then calls OnEnable itself so the back action and the
 * listener get installed on the first enable too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleTower : MonoBehaviour {
	public Button buttonBack;
	public UIMoneyInfo money;
	public Text textTime;
	UIBattleTowerItem[] items;
	bool bstart = false;

	void Start () {
		buttonBack.onClick.AddListener(() => {
			UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg(20031), (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
					MonoSingleton<BattleTowerManager>.i.OnAway();
			});
		});

		items = GetComponentsInChildren<UIBattleTowerItem>();
		// Called before SetData, which reads BattleTowerManager.heroList.
		MonoSingleton<BattleTowerManager>.i.OnHeroList();
		SetData();

		StartCoroutine("coroutineTime");

		bstart = true;
		OnEnable();
	}

	private void OnEnable()
	{
		if(!bstart)			return;

		// This assignment replaces whatever back action PopupManager held.
		MonoSingleton<PopupManager>.i.actionBack = () => {
			UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg(20031), (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
					MonoSingleton<BattleTowerManager>.i.OnAway();
			});
		};
		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.DAMAGE, SetData);
		money.UpdateMoney();
	}

	private void OnDisable()
	{
		if(MonoSingleton<EventManager>.IsInstance())
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.DAMAGE, SetData);
	}

	/// <summary>
	/// Every hero gets a row; the row greys a hero marked ben.
	/// </summary>
	void SetData()
	{
		int index = 0;
		foreach(HeroTowerStat stat in BattleTowerManager.heroList)
		{
			if(index >= items.Length)
				break;

			// Rows are activated on every pass, with no check; rows past the last hero are hidden
			// by the loop below.
			items[index].gameObject.SetActive(true);
			items[index].SetData(stat);
			++index;
		}

		for(;index < items.Length; ++index)
		{
			if(items[index].gameObject.activeInHierarchy)
				items[index].gameObject.SetActive(false);
		}
	}

	IEnumerator coroutineTime()
	{
		long now = GDateTimeUTC.Now.GetTimeMilliSecond();
		// Before the first frame ends, the label shows the full dungeon length, for example 300 s
		// as [05:00].
		textTime.text = string.Format("[{0:D2}:{1:D2}]", (Local_Info.DUNGEON_PLAY_TIME_SEC / 60), (Local_Info.DUNGEON_PLAY_TIME_SEC % 60));
		yield return new WaitForEndOfFrame();

		while(now < MonoSingleton<BattleTowerManager>.i.playTime)
		{
			// Whole seconds left, shown as minutes and seconds; 61,900 ms gives 61 and [01:01].
			long time = (MonoSingleton<BattleTowerManager>.i.playTime - now) / 1000;
			textTime.text = string.Format("[{0:D2}:{1:D2}]", (time / 60), (time % 60));
			yield return new WaitForSecondsRealtime(1.0f);
			now = GDateTimeUTC.Now.GetTimeMilliSecond();
		}
		// Running out of time ends in OnLose, not in the OnAway that the back button uses.
		MonoSingleton<BattleTowerManager>.i.OnLose();
	}
}
