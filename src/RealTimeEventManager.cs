/*
 * Schedules one-shot callbacks by real, unscaled time and runs them from one polling coroutine.
 * StartEventTimeLoop queues an entry with an absolute due time, and coroutineEvent wakes every 0.1
 * s, fires due entries, and exits once the queue is empty, while bcoroutine prevents a second
 * coroutine. OnDayRankUpdate and OnOpenEvent use IDs 1 and 2 to keep a self-rescheduling poll
 * alive: each callback queues itself again, either at once when its precondition fails or after
 * the network reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RealTimeEventManager : MonoSingleton<RealTimeEventManager>
{
    public class EventData
    {
        public int ID;
        public float time;
        public Action action;

        public EventData(int ID, float t, Action act)
        {
            this.ID = ID;
            time = t;
            action = act;
        }
    }
    List<EventData> eventList = new List<EventData>();
    /// <summary>
    /// True while coroutineEvent runs; clearing it ends the loop after the current wait.
    /// </summary>
    bool bcoroutine;

    public override void Init()
    {
        
    }

    void Start()
    {
    }


    void OnEnable()
    {
        // Resumes polling when entries are still queued after a disable, which cleared bcoroutine.
        if(eventList.Count > 0 && !bcoroutine)
        {
            StartCoroutine("coroutineEvent");
        }
    }

    void OnDisable()
    {
        bcoroutine = false;
    }

    public void OnDayRankUpdate()
    {
        // The ID check keeps at most one pending day-rank entry, so repeated calls do not stack
        // timers.
        EventData data = eventList.Find(I => I.ID == 1);
        if (data != null)
        {
            return;
        }
        StartEventTimeLoop(1, 30, () =>
        {
            if (MonoSingleton<UserDataManager>.i.day_stage > (int)MonoSingleton<UserDataManager>.i.stage)
            {
                OnDayRankUpdate();
                return;
            }
            if (GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Main))
            {
                MonoSingleton<NetManager>.i.Net_Day_Update((int)MonoSingleton<UserDataManager>.i.stage, (result) =>
                {
                    OnDayRankUpdate();
                });
            }
        });
    }

    public void OnOpenEvent()
    {
        EventData data = eventList.Find(I => I.ID == 2);
        if (data != null)
        {
            return;
        }
        StartEventTimeLoop(2, 60, () =>
        {
            if (!UIMatch.isMatch)
            {
                OnOpenEvent();
                return;
            }
            if (GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Main))
            {
                MonoSingleton<NetManager>.i.Net_Open_Event((result) =>
                {
                    if (result == NET_RESULT.SUCCESS)
                    {
                        MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                        MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.OPEN_EVENT);
                    }
                    OnOpenEvent();
                });
            }
        });
    }

    public void StartEventTimeLoop(int ID, float time, Action action)
    {
        // The due time is absolute: realtimeSinceStartup 100 plus time 30 gives 130, and
        // Time.timeScale does not affect it.
        eventList.Add(new EventData(ID, Time.realtimeSinceStartup + time, action));
        if (!bcoroutine)
        {
            StartCoroutine("coroutineEvent");
        }
    }

    IEnumerator coroutineEvent()
    {        
        bcoroutine = true;
        while (bcoroutine)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            // Iterating a copy lets callbacks add entries without breaking the enumeration; each
            // entry is removed before its action runs, so a callback can queue its own ID again.
            foreach (EventData data in eventList.ToArray())
            {
                if (data.time <= Time.realtimeSinceStartup)
                {
                    Action action = data.action;
                    eventList.Remove(data);
                    action();
                }
            }
            if(eventList.Count==0)
            {
                break;
            }
        }
        bcoroutine = false;
    }

}
