/*
 * Runs the PVP league lobby: a ticket counter, a countdown to the next entry, and one
 * UIPVPLeagueInfo row per entry in the user's pvp_rank_list. Rows are cached in Awake, the back
 * button calls OnMatch on the parent UIMatch, and Start calls OnEnable itself once bstart is set.
 * Each enable redraws through SetData and listens for UPDATE. The countdown coroutine guards
 * itself with bcoroutine. When entries reach their maximum, it shows a fixed text and saves user
 * data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPVPLeague : MonoBehaviour {
	public Button buttonBack;
	public Text textTiket;
	public Text textTime;

	UIMatch match;
	UIPVPLeagueInfo[] infos;
	bool bstart = false;
	/// <summary>
	/// True while coroutineTime runs; SetData checks it so that only one countdown is started.
	/// </summary>
	bool bcoroutine = false;

	private void Awake()
	{
		infos = GetComponentsInChildren<UIPVPLeagueInfo>();
	}

	void Start()
	{
		match = GetComponentInParent<UIMatch>();
		buttonBack.onClick.AddListener(() => {
			match.OnMatch();
		});
		
		bstart = true;
		OnEnable();
	}

	void OnEnable()
	{
		if(!bstart)
			return;

		// Unity stops coroutines when the GameObject is deactivated but does not clear this flag.
		// Clearing it here lets SetData start a fresh countdown.
		if(bcoroutine)
		{
			bcoroutine = false;
			StopCoroutine("coroutineTime");
		}

		SetData();
		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
	}

	void OnDisable()
	{
		if(MonoSingleton<EventManager>.IsInstance())
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
	}

	void SetData()
	{
		textTiket.text = string.Format(StringManager.GetGUI(6502), 
			MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM, Local_Info.PVP_ENTER_MAX);
		
		// When entries are full, the fixed text replaces the timer. Otherwise the countdown is
		// started unless one is already running.
		if(MonoSingleton<UserDataManager>.i.isPVPEnterMax)
		{
			textTime.text = StringManager.GetGUI(2011);
		}
		else
		{
			if(!bcoroutine)
				StartCoroutine("coroutineTime");
		}
		
		// This is the last valid index of pvp_rank_list. With 2 ranks it is 1, so infos[0] and
		// infos[1] are filled and every later row is hidden; an empty list gives -1 and hides all
		// rows.
		int maxrank = MonoSingleton<UserDataManager>.i.pvp_rank_list.Count-1;
		for (int i = infos.Length-1; i > -1; -- i)
		{
			if(i > maxrank)
				infos[i].gameObject.SetActive(false);
			else
			{
				UserDataManager.PVP_RANK stat = MonoSingleton<UserDataManager>.i.pvp_rank_list[i];
				infos[i].gameObject.SetActive(true);
				infos[i].SetData(stat.league, stat.rank);
			}
		}
	}

	IEnumerator coroutineTime()
	{
		bcoroutine = true;
		while(!MonoSingleton<UserDataManager>.i.isPVPEnterMax)
		{
			// Seconds until PVP_ENTER_TIME, shown as hours, minutes and seconds: 3725 s gives
			// 01:02:05.
			int sec = (int)((MonoSingleton<UserDataManager>.i.PVP_ENTER_TIME - GDateTimeUTC.Now.GetTimeMilliSecond())/1000);
			textTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (sec/3600), ((sec/60)%60), sec%60);
			yield return new WaitForSecondsRealtime(1.0f);
			int before = MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM;
			// The entry count is compared before and after CheckPVPEnter, so the ticket text is
			// redrawn only when the count changed.
			MonoSingleton<UserDataManager>.i.CheckPVPEnter();
			if(before != MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM)
			{
				textTiket.text = string.Format(StringManager.GetGUI(6502), 
					MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM, Local_Info.PVP_ENTER_MAX);
			}	
		}
		// Reached once entries are full: the final count and fixed text are shown, user data is
		// saved, and the flag is cleared.
		textTiket.text = string.Format(StringManager.GetGUI(6502), 
			MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM, Local_Info.PVP_ENTER_MAX);
		textTime.text = StringManager.GetGUI(2011);
		MonoSingleton<UserDataManager>.i.Save();
		bcoroutine = false;
	}

	IEnumerator coroutineOpenEvent()
	{
		yield break;
	}
}
