using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the server's time-limited events, and each event's remaining uses, for lookup by type or
/// by event key.
/// </summary>
public class OpenEventManager : MonoSingleton<OpenEventManager>
{
	// 이벤트 종류
	public enum OPEN_EVENT_TYPE
	{
		REBORN_ADD_WING				= 1,	// 환생 대장간 항아리
		HERO_SHOP_CHANG_CASH		= 2,	// 영웅 상점 가격 변경
		HERO_SHOP_CHANG_TIME		= 3,   // 영웅 상점 시간 변경
		RELICS_SHOP_CHANG_CASH		= 4,	// 유물 상점 가격 변경
		RELICS_SHOP_CHANG_TIME		= 5,	// 유물 상점 시간 변경
		DUNGEON_MATERIAL_ADD		= 6,	// 미네랄 던전 재료 추가	
		DUNGEON_ALL_ENTER			= 7,	// 차원의 개구(500배) 던전 광고 제거
		FIVER_GAGE_ADD				= 8,	// 5:5 확률 상승
		HERO_SHOP_DROP				= 9,	// 영웅상점 구매 확율 드랍 
		HERO_SHOP_GET				= 10,	// 영웅상점 영웅 획득 
		SPEEDX3_TIME_UP             = 11,	// 배속 3배 기능 
		HERO_LEVEL_UP_REWARD        = 12,   // 영웅 레벨 6% 업 
	}
	
	// 이벤트 상태값 클래스
	public class OpenEventStat
	{
		/// <summary>
		/// Key used to match use-count updates from the server to this event.
		/// </summary>
		public string	EVENT_UKEY				= string.Empty;	// 오픈 이벤트 키
		public OPEN_EVENT_TYPE	TYPE_OPEN		= OPEN_EVENT_TYPE.REBORN_ADD_WING;	// 이벤트 타입
		public string	START_TIME				= string.Empty;	// 시작시간
		public string	END_TIME				= string.Empty;	// 종료시간
        public bool     isEventEnd              = false;
		
		public int		CONDITION_NUM			= 0;			// 조건 수량
		public int		CONDITION_VALUE			= 0;			// 1회당 조건값
		public int		COUNT					= 0;
		/// <summary>
		/// Period bounds in milliseconds, filled only by UpdateStat; both stay 0 until it runs, so
		/// the event reads as closed.
		/// </summary>
		private long	start_date				= 0;
		private long	end_date				= 0;
		
		// 상태값 업데이트
		public void UpdateStat()
		{
			var sdate		= new GDateTime( START_TIME, "yyyyMMddHHmmss" );
			var edate		= new GDateTime( END_TIME, "yyyyMMddHHmmss" );
			start_date		= sdate.GetTimeMilliSecond();
			end_date		= edate.GetTimeMilliSecond();
		}
		
		// 이벤트 기간인지 체크
		public bool IsOpenEvent()
		{
			var now_date	= GDateTime.Now.GetTimeMilliSecond();
			// Half-open range: the start instant counts as open, the end instant as already
			// closed.
			if( start_date <= now_date && now_date < end_date )
			{
				return true;
			}
			return false;
		}
	}
	
	// 이벤트 리스트
	List<OpenEventStat>	eventList	= new List<OpenEventStat>();
		
	// 초기화
	public override void Init()
	{
	}
	
	/// <summary>
	/// Starts as false, so the guards in Start and SetOpenEvent launch the coroutine when no run
	/// is active; a run sets this to true and back to false when it ends.
	/// </summary>
	bool			bcoroutineOpenEvent	= false;
	
	void Start()
	{
		if( !bcoroutineOpenEvent )
		{
			StartCoroutine( "coroutineOpenEvent" );
		}
	}
	
	// 진행 중인 이벤트가 하나라도 있는지 체크
	public bool IsOpenEvent()
	{
		var isevent	= false;
		
		foreach( var i in eventList )
		{
			if( !i.IsOpenEvent() )
			{
				continue;
			}
			
			isevent	= true;
			break;
		}
		
		return isevent;
	}
	
	// 특정 이벤트 중인지 체크
	public bool IsOpenEvent( OPEN_EVENT_TYPE type )
	{
		// Find returns the first match, so if two events share a type only the earlier one in the
		// list is checked.
		var stat	= eventList.Find( I => { return I.TYPE_OPEN == type; } );
		if( stat == null )
		{
			return false;
		}
		
		if( !stat.IsOpenEvent() )
		{
			return false;
		}
		
		return true;
	}
	
	// 오픈 이벤트 카운트 개수 가져오기
	public int GetOpentEventCount( OPEN_EVENT_TYPE type )
	{
		var stat	= eventList.Find( I => { return I.TYPE_OPEN == type; } );
		if( stat == null )
		{
			return 0;
		}
		
		return stat.COUNT;
	}
	
	// 오픈 이벤트 카운트 1회당 값 가져오기
	public int GetOpentEventValue( OPEN_EVENT_TYPE type )
	{
		var stat	= eventList.Find( I => { return I.TYPE_OPEN == type; } );
		if( stat == null )
		{
			return 0;
		}
		
		return stat.CONDITION_VALUE;
	}
	
	// 오픈 이벤트 가져오기
	public OpenEventStat GetOpentEventStat( OPEN_EVENT_TYPE type )
	{
		var stat	= eventList.Find( I => { return I.TYPE_OPEN == type; } );
		return stat;
	}
	
	// 오픈 이벤트 사용 횟수 알림
	public void UserOpenEvent( OPEN_EVENT_TYPE type )
	{		
		var stat	= eventList.Find( I => { return I.TYPE_OPEN == type; } );
		if( stat == null )
		{
			return;
		}
		
		// Clamped at 0, so spending a use past the limit never makes the count negative.
		stat.COUNT	= Mathf.Max( 0, stat.COUNT - 1 );
	}
	
	// 로비에 진입할 때 이벤트 정보 갱신(계정 정보)
	public void SetOpenEvent( List<ACCOUNT_USER_INFO_RESPONSE.GAME_PLAY_OPEN_EVENT_INFO_DATA> open_event_list )
	{
		if( open_event_list == null )
		{
			return;
		}
		
		// A non-null list replaces every event, and local use counts reset to CONDITION_NUM; a
		// null list keeps the old state.
		eventList.Clear();
		
		foreach( ACCOUNT_USER_INFO_RESPONSE.GAME_PLAY_OPEN_EVENT_INFO_DATA data in open_event_list )
		{
			var stat			= new OpenEventStat();
			stat.EVENT_UKEY		= data.EVENT_UKEY;
			// The server's number is cast to the enum as it stands, so an unknown number gives a
			// value with no named member.
			stat.TYPE_OPEN		= ( OPEN_EVENT_TYPE )data.TYPE_OPEN;
			stat.START_TIME		= data.START_TIME;
			stat.END_TIME		= data.END_TIME;
			stat.CONDITION_NUM	= data.CONDITION_NUM;
			stat.CONDITION_VALUE = data.CONDITION_VALUE;
			stat.COUNT			= stat.CONDITION_NUM;
			
			stat.UpdateStat();
			
			eventList.Add( stat );
		}
		
		if( !bcoroutineOpenEvent )
		{
			StartCoroutine( "coroutineOpenEvent" );
		}
	}
	
	// 특정 이벤트 남은 사용 카운트 갱신
	public void SetOpenEventCount( string event_key, int use_count )
	{
		var stat	= eventList.Find( I => { return I.EVENT_UKEY == event_key; } );
		if( stat == null )
		{
			return;
		}
		
		// use_count is the number already used, so remaining = CONDITION_NUM - used, e.g. 5
		// allowed and 2 used leaves 3, never below 0.
		stat.COUNT	= Mathf.Max( 0, stat.CONDITION_NUM - use_count );
	}
	
	// 갱신
	public void SetOpenEventCount( List<ACCOUNT_USER_INFO_RESPONSE.USER_PLAY_OPEN_EVENT_INFO_DATA> event_num_list )
	{
		if( event_num_list.IsNullOrEmpty() )
		{
			return;
		}
		
		foreach( var data in event_num_list )
		{
			var stat	= eventList.Find( I => { return I.EVENT_UKEY == data.EVENT_UKEY; } );
			if( stat == null )
			{
				continue;
			}
			
			// Here the item's CONDITION_NUM is the used count, not the limit.
			stat.COUNT	= Mathf.Max( 0, stat.CONDITION_NUM - data.CONDITION_NUM );
		}
	}
	
	// 갱신
	public void SetOpenEventCount( List<NetManager.PLAY_REVIVE_INFO_RESPONSE.USER_PLAY_OPEN_EVENT_INFO_DATA> event_num_list )
	{
		if( event_num_list.IsNullOrEmpty() )
		{
			return;
		}
		
		foreach( var data in event_num_list )
		{
			var stat	= eventList.Find( I => { return I.EVENT_UKEY == data.EVENT_UKEY; } );
			if( stat == null )
			{
				continue;
			}
			
			stat.COUNT	= Mathf.Max( 0, stat.CONDITION_NUM - data.CONDITION_NUM );
		}
	}
	
	// 이벤트 리셋 코루틴
	IEnumerator coroutineOpenEvent()
	{
		bcoroutineOpenEvent		= true;
		
		// Checks every 60 real seconds; WaitForSecondsRealtime ignores Time.timeScale.
		while( bcoroutineOpenEvent )
		{
			bool isevent	= false;
			
			foreach( var i in eventList )
			{
				// 이벤트 중이면 Pass
				if( i.IsOpenEvent() )
				{
					isevent	= true;
					continue;
				}
				
				// 이벤트 시간이 지났다면 처리
				else if( !i.isEventEnd )
				{
					// 이벤트 종료됨
					i.isEventEnd	= true;
					
					// 이벤트 매니저에 알림
					EventManager.i.OnEvent( EventManager.EVENT_ACTION.OPEN_EVENT );
				}
				
			}
			
			// 판정상 이벤트가 없음
			if( !isevent )
			{
				// With no open event left, the loop stops instead of polling forever.
				bcoroutineOpenEvent	= false;
				break;
			}
			
			yield return new WaitForSecondsRealtime( 60f );
		}
		
		bcoroutineOpenEvent		= false;
	}
}
