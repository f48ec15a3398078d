/*
 * Dispatches game events by enum slot. Parameterless events are queued by OnEvent, deduplicated,
 * and fired in the next LateUpdate, while object events fire at once through OnEventObject. A
 * separate dictionary of keyed timers, driven by one coroutine, runs each action once its
 * real-time deadline passes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EventManager : MonoSingleton<EventManager>
{
	public enum EVENT_ACTION
	{
		MONEY,
		UPDATE,
		BACK,
		ENTER,
		DAMAGE,
		REVIVE,
		TOUCH,
		GET,
		SELECT,
		CANCEL,
		UP_MENU,
		FIVER,
		OPEN_EVENT,
		REBORN,
		MAX
	}
	
	/// <summary>
	/// One multicast delegate per EVENT_ACTION value, with MAX giving the array size.
	/// </summary>
	System.Action[] actionEvents = new System.Action[(int)EVENT_ACTION.MAX];
	System.Action<object>[] actionObjEvents = new System.Action<object>[(int)EVENT_ACTION.MAX];
	public override void Init()
	{
		for( int i=0; i<actionEvents.Length; ++i)
		{
			// A no-op handler in each slot lets LateUpdate invoke any queued event without a null
			// check, even after every handler is removed.
			actionEvents[i] = ()=> { };
		}

		if( eventList.Count > 0) eventList.Clear();
	}

	List<EVENT_ACTION> eventList = new List<EVENT_ACTION>();
	void LateUpdate()
	{
		if( eventList.Count == 0) return;

		// 이벤트 발생하면서 리스트가 수정될 수 있으므로, 임시로 이전
		var exeList = new List<EVENT_ACTION>(eventList);
		// Events raised by handlers land in the cleared list and fire on the next frame.
		eventList.Clear();
		foreach( var db in exeList)
		{
			actionEvents[(int)db]();
		}
	}

	public void AddEvent(EVENT_ACTION evt, System.Action action)
	{
		actionEvents[(int)evt] += action;
	}
	public void RemoveEvent(EVENT_ACTION evt, System.Action action)
	{
		actionEvents[(int)evt] -= action;
	}
	public void OnEvent(EVENT_ACTION evt)
	{
		// A repeat request before the next LateUpdate is ignored, so each event fires at most once
		// per frame.
		if( eventList.Contains(evt)== true) return;
		eventList.Add(evt);
	}
	public void AddEventObject(EVENT_ACTION evt, System.Action<object> action)
	{
		actionObjEvents[(int)evt] += action;
	}
	public void RemoveEventObject(EVENT_ACTION evt, System.Action<object> action)
	{
		actionObjEvents[(int)evt] -= action;
	}
	public void OnEventObject(EVENT_ACTION evt, object obj)
	{
		int eValue = (int)evt;
		// These slots start null, unlike the queued ones, so an event with no handler is skipped.
		if(actionObjEvents[eValue] != null)
		{
			actionObjEvents[eValue](obj);
		}
	}

	//---------------------------------------------------------
	public bool Back_Pressed()
    {
		// BACK is reported as consumed in both branches, with or without a handler.
		if( actionEvents[(int)EVENT_ACTION.BACK ] == null) return true;
		OnEvent(EVENT_ACTION.BACK);
		return true;
    }

	//--------------------------------------------------------

    private IEnumerator ienum;
    class EventTimerStat
    {
        public float time;
        public System.Action act;
    }
    Dictionary<int, EventTimerStat> dicEventTimer = new Dictionary<int, EventTimerStat>();
    public void OnEventTimer(int key, float time, System.Action action)
    {
        // Re-arming an existing key replaces its deadline and action, so only the last call per
        // key runs.
        if( dicEventTimer.ContainsKey( key)== false) { dicEventTimer[key] = new EventTimerStat(); }
        EventTimerStat stat = dicEventTimer[key];

        stat.time = Time.realtimeSinceStartup + time;
        stat.act = action;

        // The cached enumerator is cleared when the dictionary empties, so the next timer builds a
        // fresh one.
        if( ienum == null) { ienum = coroutineEventTimer();}
        StartCoroutine(ienum);
    }
    IEnumerator coroutineEventTimer()
    {
        while( dicEventTimer.Count > 0)
        {
            List<int> deleteList = new List<int>();
            foreach( var db in dicEventTimer)
            {
                if( db.Value.time > Time.realtimeSinceStartup) continue;
                // Actions run after the dictionary enumeration, so an action may call
                // OnEventTimer with any key.
                deleteList.Add(db.Key);
            }
            foreach( var db in deleteList)
            {
                EventTimerStat stat;
                // The check again skips entries that an earlier action in this pass removed or
                // re-armed to a later time.
                if( dicEventTimer.TryGetValue(db, out stat) == false || stat.time > Time.realtimeSinceStartup) continue;
                System.Action act = stat.act;
                dicEventTimer.Remove(db);
                act();
            }

            yield return new WaitForEndOfFrame();
        }
        ienum = null;
    }

}
