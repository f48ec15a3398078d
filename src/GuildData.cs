/*
 * Holds the player's guild state: identity, tribe, notice, join mode, point total, and the member,
 * applicant and gift lists. Level, experience and level data are derived on each read from the
 * total points through GuildLevelData. Each server call goes through NetManager with a callback
 * that closes the wait popup, changes local state only on success, and shows a message popup for
 * known error codes or a generic error popup otherwise. Guild_User_Info and Guild_Gift_User_Info
 * are the row types for members and received gifts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildData
{
    // 길드 SEQ 번호
    public long ID;
    // 길드 순위
    public int m_nRank;
    // 길드 속성
    public CHARACTER_TRIBE m_eTribe;
    // 길드 이름
    public string m_strName;
    // 길드 총 포인트
    public long m_lTotalPoint;
    // 길드 공지사항
    public string m_strNotice;
    // 길드 가입방식
    public GUILD_JOIN m_eJoin;
    // 길드 맴버 수
    public int m_nMemberCnt;
    // 길드 정보가 수정될 때 
    public long m_lInfoChangeTime;
	// 길드 최대 맴버 수
	public int m_nMaxMember = 30;

	// 길드원 리스트
	public List<Guild_User_Info> m_MemberList = new List<Guild_User_Info>();
    // 길드원 가입 리스트
    public List<Guild_User_Info> m_ApplyList = new List<Guild_User_Info>();
    // 마스터가 보낸 선물 수신 리스트
    public List<Guild_Gift_User_Info> m_Rcv_Gift_List = new List<Guild_Gift_User_Info>();
    // 유저가 선물한 리스트
    public List<string> m_GiftList = new List<string>();

    //-------------------------------------------------------
    // 길드 레벨
    public int      m_nLV{ get { return GuildLevelData.i.Get_Lv( m_lTotalPoint ); } }
    /// <summary>
    /// These recompute from m_lTotalPoint on every read, and m_lExpMax and m_pToolData are keyed by
    /// the derived level.
    /// </summary>
    public long     m_lExp{ get { return GuildLevelData.i.Get_Exp( m_lTotalPoint ); } }
    public long     m_lExpMax{ get { return GuildLevelData.i.Get_MaxExp( m_nLV ); } }
    public GuildLevelData.Data m_pToolData{ get { return GuildLevelData.i.GetData( m_nLV ); } }

    /// <summary>
    /// 길드에 가입 되어 있는가?
    /// </summary>
    public bool is_Guild()
	{
        // An empty member list counts as not in a guild even if a tribe is set; otherwise
        // membership means a tribe other than NONE.
        if( m_MemberList.Count < 1 ) return false;
        return m_eTribe != CHARACTER_TRIBE.NONE;
    }

    /// <summary>
    /// 길드원 정보를 가져오기
    /// </summary>
    public Guild_User_Info getUserInfo(string ACC_UKEY) 
	{
		// Returns null when no member has that key.
		return m_MemberList.Find((Guild_User_Info I) => { return I.ACC_UKEY == ACC_UKEY; } );
    }

    /// <summary>
    /// 길드 마스터 정보를 가져오기
    /// </summary>
    public Guild_User_Info getMasterInfo()
    {
        // Returns the first member graded MASTER, or null if none is loaded.
        return m_MemberList.Find( ( Guild_User_Info I ) => { return I.m_eGrade == GUILD_GRADE.MASTER; } );
    }
    public bool IS_MASTER()
    {
        // Compares the first MASTER member's key with the logged-in account's key.
        return m_MemberList.Find( (Guild_User_Info I) => { return I.m_eGrade == GUILD_GRADE.MASTER; } ).ACC_UKEY == MonoSingleton<UserDataManager>.i.ACC_UKEY;
    }

    /// <summary>
    /// 길드의 선물을 보낸 여부
    /// </summary>
    public bool IS_Gift(string ACC_UKEY) 
	{
		// True when the key is already in the sent-gift list, which Send_Gift fills on success.
		return m_GiftList.Find((string I) => { return I.Equals(ACC_UKEY); } ) != null;
	}

    //-------------------------------------------------------------------
    //-- 길드 사칙연산
    //-------------------------------------------------------------------
    /// <summary>
    /// 길드 생성
    /// </summary>
    public void Create(string strName, string strNotice, CHARACTER_TRIBE tribe, GUILD_JOIN join)
    {
		// Passes this instance with the inputs; on success every popup closes before the guild
		// popup opens.
		MonoSingleton<NetManager>.i.NetGuildCreate( strName, strNotice, join, tribe, this, (NET_RESULT result) => 
		{
			switch( result)
			{				
                case NET_RESULT.SUCCESS:
					{
						MonoSingleton<PopupManager>.i.AllClose();
						MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_GUILD);
					}
					break;
				// Known error codes show a message, and its OK button goes back one popup.
				case NET_RESULT.ERROR_1006: UIPopup_Button.ShowButtonOk( StringManager.GetMsg(50017), (UIPopup_Button.BUTTON_TYPE type) => { MonoSingleton<PopupManager>.i.BackPopup(); } ); break;
				case NET_RESULT.ERROR_1007: UIPopup_Button.ShowButtonOk( StringManager.GetMsg(50024), (UIPopup_Button.BUTTON_TYPE type) => { MonoSingleton<PopupManager>.i.BackPopup(); } ); break;
				// On GEM_LOW the yes button closes all popups and opens the cash shop tab; any
				// other button just goes back.
				case NET_RESULT.GEM_LOW: UIPopup_Button_Low_Cash.ShowButtonLowCash( StringManager.GetMsg(20011), MONEY_TYPE.GEM, (UIPopup_Button.BUTTON_TYPE bt) => { switch( bt) { case UIPopup_Button.BUTTON_TYPE.BTN_YES: MonoSingleton<PopupManager>.i.AllClose(); MonoSingleton<UIPopupMain>.i.MoveShop( UIShop.ShopMenu.cash); break; default: MonoSingleton<PopupManager>.i.BackPopup(); break; } } ); break;
				default: MonoSingleton<NetManager>.i.ErrorPopup(result); break;
			}
		});
    }
    /// <summary>
    /// 길드 정보 수정
    /// </summary>
    /// <param name="strNotice">길드 공지사항</param>
    /// <param name="tribe">길드 속성</param>
    /// <param name="join">길드 가입 방식</param>
    public void InfoChange( string strNotice, CHARACTER_TRIBE tribe, GUILD_JOIN join)
    {
        MonoSingleton<NetManager>.i.NetGuild_Manage(strNotice, join, tribe, (NET_RESULT result) =>
        {
            // The wait popup is closed before branching, so every result path starts without it.
            MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
            switch (result)
            {
                case NET_RESULT.SUCCESS:
                    {
                        // Local fields change only after the server accepts, so a failed request
                        // leaves the old settings.
                        m_eTribe = tribe;
                        m_eJoin = join;
                        m_strNotice = strNotice;

                        // A confirmation follows, and its OK goes back one popup.
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50019), (UIPopup_Button.BUTTON_TYPE button) => 
						{
							MonoSingleton<PopupManager>.i.BackPopup();
						});
                    }
                    break;
				case NET_RESULT.ERROR_1007: UIPopup_Button.ShowButtonOk( StringManager.GetMsg(50028), (UIPopup_Button.BUTTON_TYPE button) => { MonoSingleton<PopupManager>.i.BackPopup(); } ); break;
				case NET_RESULT.GEM_LOW: UIPopup_Button.ShowButtonOk( StringManager.GetMsg(50020), (UIPopup_Button.BUTTON_TYPE button) => { MonoSingleton<PopupManager>.i.BackPopup(); } ); break;
				default: MonoSingleton<NetManager>.i.ErrorPopup(result); break;
			}
        });
    }

    /// <summary>
    /// 길드 속성 버프 수치 가져오기
    /// </summary>
    public float    Get_BuffValue( GUILD_BUFF nMode, CHARACTER_TRIBE tribe)
    {
        // The buff applies only when the given tribe matches the guild's own tribe and the player
        // is in a guild.
        if( tribe == CHARACTER_TRIBE.NONE) return 0f;
        if( is_Guild()== false) return 0f;
        if( tribe != m_eTribe) return 0f;
        // Indexes BUFF by the enum value, so GUILD_BUFF values must follow that array's order.
        return m_pToolData.BUFF[(int)nMode];
    }
    //-------------------------------------------------------------------
    //-- 길드원 사칙연산
    //-------------------------------------------------------------------
    public void Load_MemberList( Action<NET_RESULT> action, bool bShowWait = false )
    {
        // The wait popup is optional here, but the callback closes POPUP_WAIT in both cases.
        if( bShowWait== true) MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT);

        MonoSingleton<NetManager>.i.NetGuildMemberList(this, (NET_RESULT result) =>
        {
            MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
            // The result is passed through unchanged, so callers handle errors themselves.
            action(result);
        });
    }
    /// <summary>
    /// 길드 선물 보내기
    /// </summary>
    public void Send_Gift(Guild_Gift_User_Info userinfo, Action<NET_RESULT> action)
    { Send_Gift(userinfo.ACC_UKEY, action); }
    /// <summary>
    /// Both public overloads reduce to the receiver's account key and share one private
    /// implementation.
    /// </summary>
    public void Send_Gift(Guild_User_Info userinfo, Action<NET_RESULT> action)
    { Send_Gift(userinfo.ACC_UKEY, action); }
    private void Send_Gift(string Rcv_User_ACC_UKEY, Action<NET_RESULT> action)
    {
        MonoSingleton<NetManager>.i.NetGuild_Send_Gift(Rcv_User_ACC_UKEY, (NET_RESULT result) =>
        {
            switch (result)
            {
                case NET_RESULT.SUCCESS:
                    {
						// On success the mail count rises and a sound plays, and the receiver is
						// recorded so IS_Gift reports true for that key.
						MonoSingleton<UserDataManager>.i.CountMail++;
        				MonoSingleton<SoundManager>.i.PlayOnAwake( new Sound_Info(SOUND_TYPE.UI, "new_message"));
                        m_GiftList.Add(Rcv_User_ACC_UKEY);
                    }
                    break;
                case NET_RESULT.ERROR_1006: UIPopup_Button.ShowButtonOk( StringManager.GetMsg(50027), (UIPopup_Button.BUTTON_TYPE button) => { MonoSingleton<PopupManager>.i.BackPopup(); } ); break;
				case NET_RESULT.ERROR_1007: UIPopup_Button.ShowButtonOk( StringManager.GetMsg(50026), (UIPopup_Button.BUTTON_TYPE button) => { MonoSingleton<PopupManager>.i.BackPopup(); } ); break;
                case NET_RESULT.ERROR_1008: UIPopup_Button.ShowButtonOk( StringManager.GetMsg(50011), (UIPopup_Button.BUTTON_TYPE button) => { MonoSingleton<PopupManager>.i.BackPopup(); } ); break;
                default: MonoSingleton<NetManager>.i.ErrorPopup(result); break;
            }
            // Here the wait popup closes after any result popup is shown, unlike the other calls.
            MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
            action(result);
        });
    }

    /// <summary>
    /// 길드원 추방하기
    /// </summary>
    public void Fire(Guild_User_Info userinfo, Action<NET_RESULT> action)
    {
        MonoSingleton<NetManager>.i.NetGuild_Member_Out(userinfo.ACC_UKEY, (NET_RESULT result) =>
        {
            MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
            switch (result)
            {
                case NET_RESULT.SUCCESS:
                    {
                        // The count and the list both drop the member locally, so no reload is
                        // needed to show the change.
                        m_nMemberCnt--;
                        m_MemberList.Remove(userinfo);
                    }
                    break;
                case NET_RESULT.ERROR_1006: UIPopup_Button.ShowButtonOk( StringManager.GetMsg(50028), (UIPopup_Button.BUTTON_TYPE button) => { MonoSingleton<PopupManager>.i.BackPopup(); } ); break;
                default: MonoSingleton<NetManager>.i.ErrorPopup(result); break;
            }
            // The callback runs for every result, after any message popup is shown.
            action(result);
        });
    }

    /// <summary>
    /// 길드원 직급 변경
    /// </summary>
    public void Grade_Change(Guild_User_Info userinfo, GUILD_GRADE eGrade, Action<NET_RESULT> action)
    {
        MonoSingleton<NetManager>.i.NetGuild_Member_Level(userinfo.ACC_UKEY, eGrade, (NET_RESULT result) =>
        {
            MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
            switch (result)
            {
                // The grade is written onto the passed object itself.
                case NET_RESULT.SUCCESS: userinfo.m_eGrade = eGrade; break;
                case NET_RESULT.ERROR_1006: UIPopup_Button.ShowButtonOk( StringManager.GetMsg(50028), (UIPopup_Button.BUTTON_TYPE button) => { MonoSingleton<PopupManager>.i.BackPopup(); } ); break;
                default: MonoSingleton<NetManager>.i.ErrorPopup(result); break;
            }
            action(result);
        });
    }

    //------------------------------------------------------------------
    //-- 가입, 탈퇴 서버 패킷
    //------------------------------------------------------------------
    /// <summary>
    /// 가입 신청 목록 받아오기
    /// </summary>
    public void Load_ApplyList(Action<NET_RESULT> action)
    {
        // Shows the wait popup that the callback then closes.
        MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT);

        MonoSingleton<NetManager>.i.NetGuild_Join_List(this, (NET_RESULT result) =>
        {
            MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
            switch (result)
            {
                case NET_RESULT.SUCCESS:
                // DATA_NULL is treated as success, so an empty applicant list is not an error for
                // the caller.
                case NET_RESULT.DATA_NULL: action(NET_RESULT.SUCCESS); break;
                // Errors show the generic popup and still pass the original result to the caller.
                default: MonoSingleton<NetManager>.i.ErrorPopup(result); action(result); break;
            }
        });
    }
    /// <summary>
    /// 가입 요청 승인/거부
    /// </summary>
	public void Apply(string target_acc_ukey, /* nMode == 1 승인 , 2 거부, 3 목록새로고침, 4 목록리셋*/ int nMode, Action<NET_RESULT> action)
    {
        MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT);

        MonoSingleton<NetManager>.i.NetGuild_Join_Accept(target_acc_ukey, nMode, (NET_RESULT result) =>
        {
            MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
            // A failed request shows an error and leaves the local lists untouched; the mode
            // branches run only on success.
            if (result != NET_RESULT.SUCCESS) { MonoSingleton<NetManager>.i.ErrorPopup(result); }
            else
            {
                switch (nMode)
                {
                    case 1: //승인
                        {
                            // Accepting removes the applicant locally and reloads members so the
                            // new member appears; if Find returns null, Remove finds nothing and
                            // returns false.
                            m_ApplyList.Remove(m_ApplyList.Find((Guild_User_Info I) => { return I.ACC_UKEY.Equals(target_acc_ukey); }));
                            Load_MemberList((NET_RESULT result2) => { }, false);
                        }
                        break;
                    case 2: //거부
                        {
                            m_ApplyList.Remove(m_ApplyList.Find((Guild_User_Info I) => { return I.ACC_UKEY.Equals(target_acc_ukey); }));
                        }
                        break;
                    case 3: //목록 새로고침
                        {
                            // Mode 3 refreshes both lists with empty callbacks; the applicant load
                            // shows its own wait popup, while the member load does not.
                            Load_ApplyList((NET_RESULT result2) => { });
                            Load_MemberList((NET_RESULT result2) => { }, false);
                        }
                        break;
                    case 4: //신청 전체 정리
                        {
                            m_ApplyList.Clear();
                        }
                        break;
                }
            }
            // The caller gets the raw result for every mode and outcome.
            action(result);
        });
    }

    //------------------------------------------------------------------
    //-- 마스터 선물
    //------------------------------------------------------------------
    /// <summary>
    /// 선물 수신 리스트 받기
    /// </summary>
    public void Rcv_Gift_List(Action<NET_RESULT> action)
    {
        MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT);
        MonoSingleton<NetManager>.i.NetGuild_Gift_List((NET_RESULT result) =>
        {
            MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
            // ErrorPopup is called for every result, SUCCESS included.
            MonoSingleton<NetManager>.i.ErrorPopup(result);
            action(result);
        });
    }
}

// ---------------------------------------------------------------------
// 길드원 정보
// ---------------------------------------------------------------------
public class Guild_User_Info
{
    // 계정 SEQ 번호
    public string ACC_UKEY = string.Empty;
	// 길드원 이름
	public string m_strName;
    // 길드원 등급
    public GUILD_GRADE m_eGrade = GUILD_GRADE.NONE;
	// 길드원 레벨
	public int m_nLV;
    // 길드원 누적 포인트
    public long m_lPoint;
    // 마스터가 보냈는가?
	public bool m_bGift;

    /// <summary>
    /// 등급에 따른 선물 갯수
    /// </summary>
    public int getMaxGiftCnt()
    {
        // Managers and the master get 10 gifts; every other grade, NONE included, gets 5.
        switch (m_eGrade)
        {
            case GUILD_GRADE.MANAGER: return 10;
            case GUILD_GRADE.MASTER: return 10;
        }
        return 5;
    }
}

// ---------------------------------------------------------------------
// 길드원 선물 결과물
// ---------------------------------------------------------------------
public class Guild_Gift_User_Info
{
    /// <summary>
    /// Defaults describe a gift of 10 gems until other values are set.
    /// </summary>
    public string ACC_UKEY = string.Empty;
    // 길드원 이름
    public string m_strName;
    // 선물 종류
    public MONEY_TYPE m_eMoneyType = MONEY_TYPE.GEM;
    // 받은 갯수
    public int m_nCnt = 10;
    // 받은 날짜
    public string m_strDate;
}
