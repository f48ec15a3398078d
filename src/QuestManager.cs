/*
 * Runs idle gold quests. QuestStat holds each quest's level, unlock and automation flags and its
 * timer, with costs and payouts derived from QuestData rows and BuffManager percentages.
 * QuestManager keeps them in one list, saved as JSON per account. Load merges saved state with the
 * data table and pays out the time that passed while away; after that a per-frame coroutine pays
 * each running quest when its delay expires. The purchase methods spend gold to open, automate or
 * level quests, then save and raise a MONEY event. Loops that stop at the first unopened quest
 * expect opened quests to come first in list order.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class QuestStat
{
	public int		ID;
	public double	level;
	public double	get_gold;
	public bool		open;
	public double	open_gold;
	public double	up_get_gold;
	public bool		auto;
	public double	auto_gold;
	public long		datetime;
	public float	delaytime;
	
	public UIQuestItem	uiItem;
	public bool			stop;

    public QuestStat() { }

    /// <summary>
    /// Copies every field except uiItem.
    /// </summary>
    public QuestStat( QuestStat stat )
    {
        this.ID             = stat.ID;
        this.level          = stat.level;
        this.get_gold       = stat.get_gold;
        this.open           = stat.open;
        this.open_gold      = stat.open_gold;
        this.up_get_gold    = stat.up_get_gold;
        this.auto           = stat.auto;
        this.auto_gold      = stat.auto_gold;
        this.datetime       = stat.datetime;
        this.delaytime      = stat.delaytime;
        this.stop           = stat.stop;
    }
	
	/// <summary>
	/// datetime is in milliseconds and delaytime in seconds: datetime 10000 with delaytime 2.5 is
	/// ready once UTC time reaches 12500.
	/// </summary>
	public bool isWaitReTime	{ get { return datetime + ( long )( delaytime * 1000f ) <= GDateTimeUTC.GetDateMilliSecondTime(); } }
	
	public void UpdateStat()
	{
		var data		= QuestData.i.GetData( ID );
		
		up_get_gold		= data.UP_GET_VALUE;
		// Grows linearly per level: GET_VALUE 100, UP_GET_VALUE 10 and level 5 give 140.
		get_gold		= data.GET_VALUE + ( level - 1.0 ) * up_get_gold;
		
		// 버프
		get_gold		+= get_gold * ( MonoSingleton<BuffManager>.i.GetGameBuffValue( SKILL_GAME_BUFF_TYPE.QUEST_GOLD_GET, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE ) * 0.01 );
		// Subtracting the remainder drops the fraction; with a 25 percent buff the 140 above
		// becomes 175, and a result such as 175.6 would be cut to 175.
		get_gold		-= get_gold % 1.0;
		
		// Dividing by the buff lowers the cost without reaching zero: OPEN_VALUE 1000 with a buff
		// of 25 costs 1000 × 100 / 125 = 800.
		open_gold		= data.OPEN_VALUE * ( 100.0 / ( 100.0 + MonoSingleton<BuffManager>.i.GetGameBuffValue( SKILL_GAME_BUFF_TYPE.QUEST_OPEN_GOLD, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE ) ) );
		open_gold		-= open_gold % 1.0;
		
		var timeBuff			= MonoSingleton<BuffManager>.i.GetGameBuffValue( SKILL_GAME_BUFF_TYPE.QUEST_TIME, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE );
		// Same division as the open cost: TIME_SEC 10 with a buff of 25 waits 8 seconds.
		delaytime		= ( float )( data.TIME_SEC * ( 100.0 / ( 100.0 + timeBuff ) ) );
		auto_gold		= data.AUTO_VALUE2;
	}

    public void UpdateStatLevel() {
        var data = QuestData.i.GetData( ID );

        up_get_gold = data.UP_GET_VALUE;
        // Uses table values with no buffs. Adding get_gold to itself leaves twice the linear
        // value, so the example above gives 280, and the open cost and delay are the raw table
        // values.
        get_gold = data.GET_VALUE + ( level - 1.0 ) * up_get_gold;
        get_gold += get_gold;
        get_gold -= get_gold % 1.0;

        open_gold = data.OPEN_VALUE;
        delaytime = data.TIME_SEC;
        auto_gold = data.AUTO_VALUE2;
    }
}

[Serializable]
public class QuestSave
{
	public List<QuestStat>	quests	= new List<QuestStat>();
}

public class QuestManager : MonoSingleton<QuestManager>
{
	List<QuestStat>	quests			= new List<QuestStat>();
	public List<QuestStat>	questList		{ get { return quests; } }
	
	QuestStat		_questStat		= null;
	public QuestStat	stateLastAuto	{ get { return _questStat; } }
	
	QuestData.Data	_questData		= null;
	public QuestData.Data	dataLastAuto	{ get { return _questData; } }
	
	/// <summary>
	/// Load overwrites this with each data row's ID in turn, which leaves the ID of the last row in
	/// QuestData.dataList.
	/// </summary>
	[HideInInspector] public	int					questEndID		= 1;	// 마지막 퀘스트 ID
	/// <summary>
	/// Starts at 1.0 so it is never zero; CheckGoldMax resets it the same way.
	/// </summary>
	[HideInInspector] public	double				totalGold		= 1.0;	// 오픈되어 있는 퀘스트의 총 골드량(1.0은 기본값)
	/// <summary>
	/// Recent payouts for display; AddShowGold keeps no more than eleven entries.
	/// </summary>
	[HideInInspector] public	Queue<double>	queueGold		= new Queue<double>();	// 보이는 수급량(골드)
	
	// 퀘스트ID에 해당하는 퀘스트 상태 정보를 리턴한다.
	public QuestStat GetData( int ID )
	{
		return quests.Find(I => { return I.ID == ID; } );
	}
	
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
	
	void OnApplicationFocus( bool hasFocus )
	{
		// Writes the list and flushes storage whenever the app loses focus, not only on quit.
		if( !hasFocus ) 
		{
			Save();
			GSaveManager.Sync();
		}
	}
	
	// 초기화
	public void Clear()
	{
		// Resets every quest to closed, manual, stopped and level 1, without saving. UpdateStat
		// runs first for the buffed gold, then open_gold and delaytime are overwritten with the
		// raw table values.
		foreach( var i in quests )
		{
			var data		= QuestData.i.GetData( i.ID );
			
			i.auto			= false;
			i.level			= 1;
			i.UpdateStat();
			
			i.open			= false;
			i.open_gold		= data.OPEN_VALUE;
			
			i.auto			= false;
			
			i.datetime		= GDateTimeUTC.Now.GetTimeMilliSecond();
			i.delaytime		= data.TIME_SEC;
			i.stop			= true;
		}
		
		CheckGoldMax();
		LastOpenCheck();
	}
	
	/// <summary>
	/// Keyed by account, so each account reads and writes its own quest list.
	/// </summary>
	string		saveTag	{ get { return "QuestData_" + MonoSingleton<UserDataManager>.i.ACC_UKEY; } }
	
	void Load()
	{
		if( GSaveManager.HasKey( saveTag ) )
		{
			var json	= GSaveManager.GetString( saveTag );
			var data	= JsonUtility.FromJson<QuestSave>( json );
			if( data != null && data.quests != null )
			{
				quests		= data.quests;
			}
		}
		
		// Quests in the table but missing from the save are appended closed and stopped, so the
		// list keeps the saved order followed by new entries.
		foreach( var data in QuestData.i.dataList )
		{
			questEndID		= data.ID;
			var stat		= quests.Find( I => { return I.ID == data.ID; } );
			if( stat == null )
			{
				stat							= new QuestStat();
				stat.ID							= data.ID;
				stat.level						= 1;
				stat.UpdateStat();
				
				stat.open						= false;
				stat.open_gold					= data.OPEN_VALUE;
				
				stat.auto						= false;
				
				stat.datetime					= GDateTimeUTC.Now.GetTimeMilliSecond();
				stat.delaytime					= data.TIME_SEC;
				stat.stop						= true;
				
				quests.Add( stat );
			}
			
			// 오토 상태이면 정지 해제
			if( stat.auto && stat.stop )
			{
				stat.stop				= false;
			}
			
			// 골드량 체크
			if( stat.open )
			{
				// Adds the saved get_gold of open quests onto the starting 1.0; it is not
				// recomputed from the table here.
				totalGold	+= stat.get_gold;
			}
		}
		
		// Writes the list only when no save existed before.
		if( !GSaveManager.HasKey( saveTag ) )
		{
			Save();
		}
		
		// Pays out the time that passed since the saved timestamps.
		UpdateAllCheck();
		LastOpenCheck();
	}
	
	public void Save()
	{
		var save		= new QuestSave();
		save.quests		= quests;
		
		var json		= JsonUtility.ToJson( save );
		GSaveManager.SetString( saveTag, json );
	}
	
	// 갱신
	public void UpdateStat()
	{
		foreach( var i in quests )
		{
			i.UpdateStat();
		}
	}
	
	// 퀘스트ID를 오픈하기 위해 필요한 골드를 리턴
	public double GetOpenGold( int ID )
	{
		// Sums open_gold of every unopened quest with an ID up to and including ID: with quest 2
		// (500) and quest 3 (800) closed, GetOpenGold(3) is 1300.
		var list	= quests.FindAll( I => { return !I.open && !( I.ID > ID ); } );
		double gold	= 0.0;
		
		foreach( var i in list )
		{
			gold	+= i.open_gold;
		}
		
		return gold;
	}
	
	IEnumerator		ienumTime;
	
	// 코루틴 돌리기
	public void StartRealTime()
	{
		// The same enumerator is reused until EndRealTime clears it, so the first start after a
		// stop builds a fresh one.
		if( ienumTime == null )
		{
			ienumTime	= coroutinQuest();
		}
		
		StartCoroutine( ienumTime );
	}
	
	// 코루틴 멈추기
	public void EndRealTime()
	{
		if( ienumTime != null )
		{
			StopCoroutine( ienumTime );
			ienumTime	= null;
		}
	}
	
	IEnumerator	coroutinQuest()
	{
		while( true )
		{
			// Runs every frame; the scan ends at the first unopened quest, so quests after it in
			// list order are not paid here.
			foreach( var i in quests )
			{
				if( !i.open )
				{
					break;
				}
				else if( i.stop )
				{
					continue;
				}
				
				if( i.isWaitReTime )
				{
					UpdateCheck( i );
				}
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	void LastOpenCheck()
	{
		// The first quest in list order that is not automated becomes the next automation target;
		// both fields stay null when every quest is automated.
		_questStat	= null;
		_questData	= null;
		
		foreach( var state in questList )
		{
			if( state.auto )
			{
				continue;
			}
			
			_questStat	= state;
			_questData	= QuestData.i.GetData( state.ID );
			break;
		}
	}
	
	public void UpdateCheck( QuestStat stat )
	{
		if( !stat.open )
		{
			return;
		}
		
		var now		= GDateTimeUTC.Now.GetTimeMilliSecond();
		var delay	= ( long )( stat.delaytime * 1000f );
		
		if( stat.datetime + delay <= now )
		{
			// Counts whole elapsed periods: datetime 0, delay 2000 and now 7000 give 3, and
			// datetime moves to 6000 so the 1000 ms remainder counts toward the next period.
			long getcount	= ( now - stat.datetime ) / delay;
			
			stat.datetime	+= getcount * delay;
			
			// A manual quest pays for one period however many passed, though datetime has already
			// skipped all of them; an automated quest pays for every period.
			if( getcount > 1 && !stat.auto )
			{
				getcount	= 1;
			}
			
			var getvalue	= getcount * stat.get_gold;
			if( getvalue > 0 )
			{
				// The gold credited has its fraction removed, while AddShowGold below receives the
				// value before truncation.
				MonoSingleton<MoneyManager>.i.PluseMoney( MONEY_TYPE.GOLD,  getvalue  - getvalue % 1.0 );
				
				if( MonoSingleton<EventManager>.IsInstance() ) { MonoSingleton<EventManager>.i.OnEvent( EventManager.EVENT_ACTION.MONEY ); }
				
				// 수급량을 띄우기 위해 표시하는 큐
				MonoSingleton<QuestManager>.i.AddShowGold( getvalue );
			}
			
			if( stat.datetime >= now )
			{
				stat.datetime	= now;
			}
			
			// A manual quest stops after paying and stays idle until restarted; an automated one
			// keeps running.
			stat.stop			= !stat.auto;
		}
	}
	public void UpdateAllCheck()
	{
		// Same period arithmetic as UpdateCheck, summed over the leading open, running quests and
		// credited as one payment followed by a save; stop flags and the display queue are left as
		// they are.
		double allgold	= 0;
		foreach( var stat in quests )
		{
			if( !stat.open )
			{
				break;
			}
			else if( stat.stop )
			{
				continue;
			}
			
			var now		= GDateTimeUTC.Now.GetTimeMilliSecond();
			var delay	= ( long )( stat.delaytime * 1000f );
			
			if( stat.datetime + delay <= now )
			{
				long getcount	= ( now - stat.datetime ) / delay;
				
				stat.datetime	+= getcount * delay;
				
				if( getcount > 1 && !stat.auto )
				{
					getcount	= 1;
				}
				
				var getvalue	= getcount * stat.get_gold;
				allgold		+= getvalue;
			}
		}
		if( allgold > 0 )
		{
			MonoSingleton<MoneyManager>.i.PluseMoney( MONEY_TYPE.GOLD,  allgold );
			MonoSingleton<EventManager>.i.OnEvent( EventManager.EVENT_ACTION.MONEY );
			Save();
		}
	}
	
	// 골드 총합 재계산
	public void CheckGoldMax()
	{
		// Rebuilt from scratch: 1.0 plus get_gold of each quest up to the first unopened one, with
		// a floor of 1.
		totalGold	= 1.0;
		
		foreach( var i in quests )
		{
			if( !i.open )
			{
				break;
			}
			
			totalGold	+= i.get_gold;
		}
		
		if( totalGold <= 0 )
		{
			totalGold	= 1;
		}
	}
	
	// 포스언락 처리
	public void QuestOpen( QuestStat stat, System.Action action )
	{
		// 퀘스트 언락
		var list	= quests.FindAll( I => { return !stat.open && !( I.ID > stat.ID ); } );
		
		// Candidates go in list order: each unopened one is opened and charged while gold covers
		// its open_gold, and the first it cannot afford ends the pass.
		foreach( var i in list )
		{
			if( i.open )
			{
				continue;
			}
			
			var money	= MonoSingleton<MoneyManager>.i.GetDouble( MONEY_TYPE.GOLD );
			if( i.open_gold > money )
			{
				break;
			}
			
			i.open	= true;
			// Opening restarts the timer, so the first payout comes one full delay later.
			i.datetime		= GDateTimeUTC.Now.GetTimeMilliSecond();
			MonoSingleton<MoneyManager>.i.MinusMoney( MONEY_TYPE.GOLD, i.open_gold );
		}
		
		// 자동 퀘스트 언락
		list		= quests.FindAll( I => { return !stat.auto && !( I.ID > stat.ID ); } );
		
		// Buys automation the same way with auto_gold, from the gold left after the opening pass.
		foreach( var i in list )
		{
			if( i.auto )
			{
				continue;
			}

			var money	= MonoSingleton<MoneyManager>.i.GetDouble( MONEY_TYPE.GOLD );
            if ( i.auto_gold > money )
			{
				break;
			}
			
			i.auto	= true;
			// A stopped quest's timer restarts from now; a running one keeps its current period.
			if( i.stop )
			{
				i.datetime		= GDateTimeUTC.Now.GetTimeMilliSecond();
			}
			i.stop			= false;
			MonoSingleton<MoneyManager>.i.MinusMoney( MONEY_TYPE.GOLD, i.auto_gold );
		}
		
		CheckGoldMax();
		Save();
		
		MonoSingleton<EventManager>.i.OnEvent( EventManager.EVENT_ACTION.MONEY );
		LastOpenCheck();
		
		if( action != null ) { action(); }
	}

    // 자동 퀘스트 처리
    public void QuestAuto( MONEY_TYPE type, QuestStat stat, System.Action action )
	{
		stat.auto	= true;
		if( stat.stop )
		{
			stat.datetime	= GDateTimeUTC.Now.GetTimeMilliSecond();
		}
		stat.stop	= false;
		
		// Needs dataLastAuto to be set, that is, LastOpenCheck found a quest that is not
		// automated. The currency type picks AUTO_VALUE or AUTO_VALUE2, and any other type charges
		// nothing.
		if( type == dataLastAuto.auto_type )
		{
			MonoSingleton<MoneyManager>.i.MinusMoney( dataLastAuto.auto_type, dataLastAuto.AUTO_VALUE );
		}
		else if( type == dataLastAuto.auto_type2 )
		{
			MonoSingleton<MoneyManager>.i.MinusMoney( dataLastAuto.auto_type2, dataLastAuto.AUTO_VALUE2 );
		}
		
		MonoSingleton<EventManager>.i.OnEvent( EventManager.EVENT_ACTION.MONEY );
		
		Save();
		
		LastOpenCheck();
		
		if( action != null ) { action(); }
	}
	
	// 포스레벨업 처리
	public void QuestLevelUp( QuestStat stat, double addLevel, System.Action<int> action )
	{
		var data			= QuestData.i.GetData( stat.ID );
		
		// 버프
		var buffvalue		= MonoSingleton<BuffManager>.i.GetGameBuffValue( SKILL_GAME_BUFF_TYPE.QUEST_UP, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE );
		var buffwork		= ( 100 / ( 100 + buffvalue ) );
		
		// Cost of all the levels bought at once, then scaled by the buff factor, truncated and
		// held to at least 1: level 5, addLevel 3 and UP_USE_VALUE 10 give 180 before the buff.
		var value			= GetGoldMax( stat.level, addLevel, data.UP_USE_VALUE );
		value				= GMath.Max( 1, value * buffwork );
		value				-= value % 1.0;
		
		var money			= MonoSingleton<MoneyManager>.i.GetDouble( MONEY_TYPE.GOLD );
		if( value > money )
		{
			LogManager.Log( string.Format( "<color=#ff00ff>QuestLevelUp gold({0}) > money({1})</color>", value, money ) );
			action(-1);
			return;
		}
		
		// Level and gold change only after the balance check passes; totalGold takes just the
		// change in this quest's get_gold instead of a full CheckGoldMax.
		stat.level				+= addLevel;
		var last				= stat.get_gold;
		stat.UpdateStat();
		
		totalGold				+= stat.get_gold - last;
		
		MonoSingleton<MoneyManager>.i.MinusMoney( MONEY_TYPE.GOLD, value );
		
		Save();
		
		MonoSingleton<EventManager>.i.OnEvent( EventManager.EVENT_ACTION.MONEY );
		
		MonoSingleton<SoundManager>.i.PlayOnAwake( new Sound_Info( SOUND_TYPE.UI, "Quest_Coins_up", false ), 1, "mp3" );
		
		if( action != null ) { action(0); }
	}
	
	// 다중 poleLevel 골드 계산
	// level : 시작 레벨
	// levelUp : 증가할 레벨
	// gold : 기본 골드
	public double GetGoldMax( double level, double levelUp, double gold )
	{
		double	beginLevel	= level;
		double	endLevel	= level + levelUp - 1;
		// Sum of an arithmetic series, gold × (level + … + level+levelUp−1): level 5 and levelUp 3
		// give 5+6+7 = 18, so gold 10 costs 180.
		double	value		= gold * ( ( beginLevel + endLevel ) * levelUp / 2 );
		
		return value;
	}
	
	// 퀘스트 ID를 자동으로 오픈 시킴
	public void QuestAutoOpen( int ID )
	{
		// Marks the quest automated and restarts its timer, without charging gold or changing open
		// or stop.
		var stat		= questList.Find(I => { return I.ID == ID; } );
		if( stat != null )
		{
			stat.auto		= true;
			stat.datetime	= GDateTimeUTC.Now.GetTimeMilliSecond();
			LastOpenCheck();
			QuestManager.i.Save();
		}
	}
	
	// 보이는 수급량 처리
	public void AddShowGold( double gold )
	{
		// Drops the oldest entry only when more than ten are held, so up to eleven remain after
		// the enqueue.
		if( queueGold.Count > 10 ) { queueGold.Dequeue(); }
		queueGold.Enqueue( gold );
		
		if( MonoSingleton<EventManager>.IsInstance() ) { MonoSingleton<EventManager>.i.OnEvent( EventManager.EVENT_ACTION.GET ); }
	}
}
