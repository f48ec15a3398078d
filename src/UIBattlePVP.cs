/*
 * Drives the PVP battle screen. It draws one row per hero from BattlePVPManager.heroList and
 * redraws those rows on every DAMAGE event. A real-time countdown runs to the manager's playTime
 * and calls OnLose when time runs out. The back button and PopupManager's back action both ask for
 * confirmation and call OnLose only on OK. Start does the one-time setup, then sets bstart and
 * calls OnEnable itself, because Unity's first OnEnable runs before Start and returns early;
 * OnDisable removes the DAMAGE listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBattlePVP : MonoBehaviour {
	public Button buttonBack;
	public UIMoneyInfo money;
	public Text textTime;
	UIBattlePVPItem[] items;
	bool bstart = false;

	void Start () {
		buttonBack.onClick.AddListener(() => {
			UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg(20031), (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
					MonoSingleton<BattlePVPManager>.i.OnLose();
			});
		});

		items = GetComponentsInChildren<UIBattlePVPItem>();
		// Called before SetData, which reads BattlePVPManager.heroList.
		MonoSingleton<BattlePVPManager>.i.OnHeroList();
		SetData();

		StartCoroutine("coroutineTime");
		bstart = true;
		OnEnable();
	}

	private void OnEnable()
	{
		if(!bstart)			return;

		// This is an assignment, not an addition: each enable replaces whatever back action
		// PopupManager held with this screen's confirmation.
		MonoSingleton<PopupManager>.i.actionBack = () => {
			UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg(20031), (type) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type == UIPopup_Button.BUTTON_TYPE.OK)
					MonoSingleton<BattlePVPManager>.i.OnLose();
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

	void SetData()
	{
		// Rows are filled in heroList order, and heroes beyond items.Length get no row. With 5
		// rows and 3 heroes, rows 0 to 2 are filled and the loop below hides rows 3 and 4.
		int index = 0;
		foreach(HeroPVPStat stat in BattlePVPManager.heroList)
		{
			if(index >= items.Length)
				break;

			if(!items[index].gameObject.activeInHierarchy)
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
		// Before the first frame ends, the label shows the full configured length; 180 s gives
		// [03:00].
		textTime.text = string.Format("[{0:D2}:{1:D2}]", (Local_Info.PVP_PLAY_TIME_SEC / 60), (Local_Info.PVP_PLAY_TIME_SEC % 60));
		yield return new WaitForEndOfFrame();

		while(now < MonoSingleton<BattlePVPManager>.i.playTime)
		{
			// Remaining milliseconds are cut to whole seconds, so 125,400 ms left gives 125 and
			// [02:05]. The realtime wait keeps the tick at one second whatever Time.timeScale is.
			long time = (MonoSingleton<BattlePVPManager>.i.playTime - now) / 1000;
			textTime.text = string.Format("[{0:D2}:{1:D2}]", (time / 60), (time % 60));
			yield return new WaitForSecondsRealtime(1.0f);
			now = GDateTimeUTC.Now.GetTimeMilliSecond();
		}
		// This is reached once now is at or past playTime, including when playTime has already
		// passed at the first check.
		MonoSingleton<BattlePVPManager>.i.OnLose();
	}
}
