/*
 * Tracks dungeon entry tickets per account: a count, a refill due time in milliseconds, and a cap.
 * Load restores them from saved JSON and calls OnTicket to grant tickets earned while away, and
 * finishing a dungeon spends one unless ViewAds is set. State is saved on each change and when the
 * app loses focus or quits. Stage open and entry IDs live in two five-slot lists filled from
 * server data.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DungeonSave
{
	// 입장 시간
	public long enterTime;
	// 입장 횟수
	public int enterCount = 1;
}

public class DungeonManager : MonoSingleton<DungeonManager>
{
	public bool	ViewAds;

    // 입장 시간
    public long     enterTime;
    // 입장 횟수
    public int      enterCount = 1;
    
    // 입장 최대치
    public int      enterMax
    {
        get
        {
            // The cap is the base maximum plus the ticket buff value, truncated to int.
            int nMaxSkill = (int)MonoSingleton<BuffManager>.i.GetGameBuffValue( SKILL_GAME_BUFF_TYPE.TICKET);
            return ( Local_Info.DUNGEON_TICKET_MAX + nMaxSkill);
        }
    }

	public bool     isMax
    {
        get { return ( enterCount >= enterMax); }
    }

    private List<int>   openID = new List<int>{ 0, 0, 0, 0, 0 };
    private List<int>   enterID = new List<int>{ 0, 0, 0, 0, 0 };

	public static int dungeon_ID = 1;
	//----------------------------------------------------------------
    public int  GetOpenID( int idx) 
    {
        // Indexes at or past the list size read as 1 rather than throwing.
        return (( idx < openID.Count)? openID[idx] : 1);
    }
    public int GetEnterID(int idx)
    {
        return (( idx < enterID.Count)? enterID[idx]  : 1);
    }
    public void SetOpenID(int idx, int ID)
    {
		if( idx < openID.Count) openID[idx] = ID;
    }
    public void SetEnterID(int idx, int ID)
    {
		if( idx < enterID.Count) enterID[idx] = ID;
    }

    public void SetOpenID(List<ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_NORMAL_INFO_DATA> list)
    {
        // Both lists are reset before filling, so stage types missing from the response stay 0 and
        // types of 5 or more are dropped.
        openID = new List<int>{ 0, 0, 0, 0, 0 };
        enterID = new List<int>{ 0, 0, 0, 0, 0 };

        foreach ( var db in list)
        {
            SetOpenID(  db.TYPE_STAGE, db.LAST_STAGE_ID);
            SetEnterID( db.TYPE_STAGE, db.NOW_STAGE_ID);
        }
    }
	//------------------------------------------------------------------------

	public override void Init()
	{
		Load();
	}

	void Start()
	{
	}

	void OnApplicationQuit()
	{
		Save();
		GSaveManager.Sync();
	}
	void OnApplicationFocus(bool hasFocus)
	{
		if( hasFocus == false)
		{
			Save();
			GSaveManager.Sync();
		}
	}
	
	string saveTag
	{
		get	{ return("DungeonData_" + MonoSingleton<UserDataManager>.i.ACC_UKEY); }
	}

	void Load()
	{
		if( GSaveManager.HasKey(saveTag) == true)
		{
			string data = GSaveManager.GetString(saveTag);

			DungeonSave save = JsonUtility.FromJson<DungeonSave>(data);
			enterCount  = save.enterCount;
			enterTime	= save.enterTime;

			OnTicket();
		}
		else
		{
			// The first load for an account starts with a full set of tickets.
			enterCount  = enterMax;
			enterTime	= 0;
			
			Save();
		}
	}

	public void Save()
	{
		string data = JsonUtility.ToJson( new DungeonSave
		{
			enterCount = enterCount,
			enterTime = enterTime
		});
		GSaveManager.SetString(saveTag, data);
	}

	public void OnDungeonComplete()
	{
		if(isMax == true)
		{
			// When leaving a full state, the refill clock starts now and the next ticket is due
			// DUNGEON_TICKET_TIME_SEC seconds later; below the cap the existing clock keeps
			// running.
			enterTime = GDateTimeUTC.Now.GetTimeMilliSecond() + Local_Info.DUNGEON_TICKET_TIME_SEC * 1000L;
		}

		if( ViewAds == false)
		{
			enterCount = Mathf.Max( 0, enterCount - 1);
		}
		Save();
	}

	public void OnEnterDungeon(int ID, System.Action action)
	{
		Save();

		if( action != null)
		{
			action();
			action = null;
		}
	}
	
	public void OnTicket()
	{
		// 만렙이거나 시간이 아직 안 됐으면 종료한다
		long nowTime = GDateTimeUTC.Now.GetTimeMilliSecond();
		if(isMax == true || enterTime > nowTime) return;

		// Each pass grants one ticket and moves the due time forward one interval, so two missed
		// intervals give two tickets; with enterTime 0 below the cap it simply fills to the cap,
		// which then clears the clock.
		while( enterTime < nowTime)
		{
			enterCount++;
			enterTime += Local_Info.DUNGEON_TICKET_TIME_SEC * 1000L;

			// 목표치에 도달했으면 종료한다
			if(isMax == true)
			{
				enterTime = 0;
				break;
			}
		}
		Save();
	}
}
