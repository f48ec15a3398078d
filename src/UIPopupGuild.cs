/*
 * Builds the guild popup, whose tab bar depends on the player's guild grade and whose tabs are
 * each drawn by one serializable panel struct: guild summary, member list, guild settings, join
 * applications, and a misc tab with its own sub-menus. State_Change is the single entry point for
 * switching tabs; it hides every other panel and calls the chosen panel's Init, which usually
 * draws at once from the cached data in UserDataManager's guild object and then redraws when a
 * network reload calls back. The list panels share one pattern: they grow or shrink the children
 * of a container to match a data list, then hand each child its entry together with a callback
 * that redraws the panel. Public methods with no callers shown here take tab, tribe, join-state
 * and page indexes as ints and pass them on to the panel structs or the network calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPopupGuild : MonoBehaviour
{
    /// <summary>
    /// Tab ids; their int values are the nState values passed to State_Change, so MAIN is 0 and ETC
    /// is 4.
    /// </summary>
    public enum GUILDTAB
    {
        NONE = -1,      // 로딩씬에서
        MAIN,           // 메인
        MEMBER,         // 멤버
        MNG_GUILD,      // 길드조정
        MNG_APPLY,      // 가입승인
        ETC,            // 기타
        END
    }

    /// <summary>
    /// Summary tab, filled entirely from the cached guild data with no network call.
    /// </summary>
    [Serializable]
    struct UIMAIN
    {
        public GameObject objActive;

        public Image imgTribeIcon;          // 부족 아이콘
        public Text txtTribeName;           // 부족 이름
        public Text txtGuildName;           // 길드 이름
        public Text txtGuildExp;            // 길드 경험치
        public Text txtMemberCnt;           // 길드 인원수
        public Text txtNotice;              // 길드 공지사항
        public Text txtMyInfo;              // 내 정보

        public Text txtBuff;                // 길드 버프 정보
        public ScrollRect pScroll;

        /// <summary>
        /// Scrolls the panel back to the top before drawing, so reopening the tab starts at the
        /// first line.
        /// </summary>
        public void Init()
        { 
            pScroll.verticalNormalizedPosition = 1f;
            setData();
        }

        public void setData()
        {
            objActive.SetActive(true);

            GuildData pGuild = MonoSingleton<UserDataManager>.i.m_pGuild;
            
            SpriteAtlas pAtlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");         // 길드 엠블럼
            // A guild with no tribe falls back to the "profile" sprite; otherwise the sprite name
            // is looked up from string id 5000 plus the tribe value.
            imgTribeIcon.sprite = pAtlas.GetSprite(pGuild.m_eTribe == CHARACTER_TRIBE.NONE ? "profile" : StringManager.GetImg(5000 + (int)pGuild.m_eTribe));
            imgTribeIcon.SetNativeSize();

            txtTribeName.text = StringManager.GetTribeName(pGuild.m_eTribe);            // 부족 이름
            txtGuildName.text = string.Format("LV.{0} {1}", pGuild.m_nLV, pGuild.m_strName);    // 길드 이름

            txtGuildExp.text = string.Format(StringManager.GetGUI(60020), pGuild.m_lExp, pGuild.m_lExpMax, string.Format("{0:N2}", (double)pGuild.m_lExp/(double)pGuild.m_lExpMax));    // {0}/{1} ({2}%)

            txtMemberCnt.text = string.Format("{0}/{1}", pGuild.m_nMemberCnt, pGuild.m_nMaxMember);

            txtNotice.text = pGuild.m_strNotice;

            // Looks the local account up in the guild's member data to show its grade name and its
            // points, which are formatted with thousands separators, e.g. 12345 becomes "12,345".
            Guild_User_Info pUser = pGuild.getUserInfo(MonoSingleton<UserDataManager>.i.ACC_UKEY);
            txtMyInfo.text = string.Format("-{0}\n-{1}", 
                string.Format(StringManager.GetGUI(60022), StringManager.GetGuildGradeName(pUser.m_eGrade, false)), 
                string.Format(StringManager.GetGUI(60026), pUser.m_lPoint.ToString("#,##0")));

            txtBuff.text = GuildLevelData.i.Get_BuffInfo(pGuild.m_eTribe, pGuild.m_nLV);
        }
    }
    
    /// <summary>
    /// Member list tab; each row is a list item that gets the member, whether the viewer is master,
    /// and whether a gift can still be sent to that member.
    /// </summary>
    [Serializable]
    struct UIMEMBER
    {
        public GameObject objActive;

        public UIGuild_Member_list_item listprefab;
        public Transform listPanal;
        public ScrollRect pScroll;

        public Text txtCnt;

        /// <summary>
        /// Draws at once from the cached member list, then asks for a reload and draws again only
        /// when the reload succeeds.
        /// </summary>
        public void Init()
        {
            pScroll.verticalNormalizedPosition = 1f;
            setData();
            MonoSingleton<UserDataManager>.i.m_pGuild.Load_MemberList(LoadMemberListResult, false);
        }

        private void LoadMemberListResult(NET_RESULT result)
        {
            if(result == NET_RESULT.SUCCESS)
            {
                setData();
            }
        }
        
        public void setData()
        {
            objActive.SetActive(true);
            GuildData pGuild = MonoSingleton<UserDataManager>.i.m_pGuild;
            Guild_User_Info pUser = pGuild.getUserInfo(MonoSingleton<UserDataManager>.i.ACC_UKEY);
            int nMax = pUser.getMaxGiftCnt();
            // Remaining gifts are the grade's maximum minus gifts already sent, e.g. a maximum of
            // 5 with 2 in m_GiftList shows 3 of 5.
            txtCnt.text = string.Format(StringManager.GetGUI(60047), nMax - pGuild.m_GiftList.Count, nMax);  // 선물가능 : -{0}/{1}

            // 초기화
            int nChildCnt = listPanal.childCount;
            int nMemberCnt = pGuild.m_MemberList.Count;

            // Matches the row count to the member count: 2 rows for 5 members instantiates 3 more
            // at the end; 5 rows for 3 members destroys the rows at indexes 4 and 3. An empty list
            // removes every row.
            int nChange = nChildCnt - nMemberCnt;
            if (nChange < 0)
            {
                nChange *= -1;
                for (int i = 0; i < nChange; ++i)
                {
                    Instantiate(listprefab, listPanal);
                }
            }
            else
            {
                // Turns the count into the index of the last child, so removal starts from the end
                // and rows 0 to nMemberCnt-1 are kept for reuse. Unity's Destroy takes effect
                // after the frame, so the fill loop below only touches indexes that stay.
                --nChildCnt;
                for (int i = 0; i < nChange; ++i)
                {
                    Destroy(listPanal.GetChild(nChildCnt).gameObject);
                    --nChildCnt;
                }
            }

            bool isMaster = pGuild.IS_MASTER();
            for (int i = 0; i < nMemberCnt; ++i)
            {
                UIGuild_Member_list_item pItem = listPanal.GetChild(i).GetComponent<UIGuild_Member_list_item>();
                Guild_User_Info pTarget = pGuild.m_MemberList[i];

                // Gifting is offered for a row only when IS_Gift reports no gift sent to that
                // account yet.
                pItem.setData(pTarget, isMaster, pGuild.IS_Gift(pTarget.ACC_UKEY) == false, item_CB);
            }            
        }

        /// <summary>
        /// Called by a row after its own action so the whole list and the gift count are redrawn.
        /// </summary>
        void item_CB(GameObject item)
        {
            setData();
        }
    }
    
    /// <summary>
    /// Guild settings tab (master only in m_memberTabList); holds the selected tribe position and
    /// join state until Change_GuildInfo sends them.
    /// </summary>
    [Serializable]
    struct UIMNGGUILD
    {
        public GameObject objActive;

        public InputField inputNotice;
        
        
        /// <summary>
        /// Tribe buttons, indexed by the positions used by getTribe and getTribePos.
        /// </summary>
        public GameObject[] tribes;
        [HideInInspector]
        public int nSelectTribe;

        public GameObject[] joinstate;
        [HideInInspector]
        public int nSelectJoinState;

        public void Init()
        {
            inputNotice.text = string.Empty;

            // Join state is stored as the GUILD_JOIN int and also indexes joinstate, so that array
            // must follow the enum order.
            nSelectJoinState = (int)MonoSingleton<UserDataManager>.i.m_pGuild.m_eJoin;
            nSelectTribe = getTribePos(MonoSingleton<UserDataManager>.i.m_pGuild.m_eTribe);

            setData();
        }
                
        /// <summary>
        /// Maps a button position back to a tribe: 1 to 3 give DEMON, UNDEAD and FURRY, and 0 or
        /// any other value gives HUMAN.
        /// </summary>
        public CHARACTER_TRIBE getTribe()
        {
            switch(nSelectTribe)
            {
                case 1: return CHARACTER_TRIBE.DEMON;
                case 2: return CHARACTER_TRIBE.UNDEAD;
                case 3: return CHARACTER_TRIBE.FURRY;
            }
                        
            return CHARACTER_TRIBE.HUMAN;
        }

        /// <summary>
        /// Inverse of getTribe; HUMAN, NONE and any tribe not listed all map to position 0.
        /// </summary>
        public int getTribePos(CHARACTER_TRIBE tribe)
        {
            switch (tribe)
            {
                case CHARACTER_TRIBE.DEMON: return 1;
                case CHARACTER_TRIBE.UNDEAD: return 2;
                case CHARACTER_TRIBE.FURRY: return 3;
            }


            return 0;
        }

        public void setData()
        {
            objActive.SetActive(true);

            setTribe(nSelectTribe);
            setJoinState(nSelectJoinState);
        }

        /// <summary>
        /// Stores the choice and grays every tribe button except the one at nPos; a position
        /// outside the array leaves all of them gray.
        /// </summary>
        public void setTribe(int nPos)
        {
            nSelectTribe = nPos;

            for (int i = tribes.Length-1; i > -1; --i)
            {
                PopupManager.SetGray(tribes[i].transform, i == nPos ? false : true, false, 0xF29322);
            }
        }

        /// <summary>
        /// Same highlighting for the join state buttons, with a different tint argument.
        /// </summary>
        public void setJoinState(int nPos)
        {
            nSelectJoinState = nPos;

            for (int i = joinstate.Length-1; i > -1; --i)
            {
                PopupManager.SetGray(joinstate[i].transform, i == nPos ? false : true, false, 0xFFFFFF);
            }
        }
    }
       
    /// <summary>
    /// Join application list, rebuilt with the same row-matching steps as the member list.
    /// </summary>
    [Serializable]
    struct UIMNGAPPLY
    {
        public GameObject objActive;

        public UIGuild_Apply_User_list_item listprefab;
        public Transform listPanal;
        public ScrollRect pScroll;

        public Text txtCnt;

        public void Init()
        {
            pScroll.verticalNormalizedPosition = 1f;
            setData();
            MonoSingleton<UserDataManager>.i.m_pGuild.Load_ApplyList(Load);
        }

        /// <summary>
        /// Redraws whatever the result, so a failed reload still shows the cached applications.
        /// </summary>
        public void Load(NET_RESULT result)
        {
            setData();
        }

        public void setData()
        {
            objActive.SetActive(true);

            GuildData pGuild = MonoSingleton<UserDataManager>.i.m_pGuild;
            txtCnt.text = string.Format(StringManager.GetGUI(60057), pGuild.m_nMemberCnt, pGuild.m_nMaxMember);    // 길드 가입 승인 (멤버 수 {0}/{1})

            // 초기화
            int nChildCnt = listPanal.childCount;
            int nMemberCnt = pGuild.m_ApplyList.Count;

            int nChange = nChildCnt - nMemberCnt;
            if (nChange < 0)
            {
                nChange *= -1;
                for (int i = 0; i < nChange; ++i)
                {
                    Instantiate(listprefab, listPanal);
                }
            }
            else
            {
                --nChildCnt;
                for (int i = 0; i < nChange; ++i)
                {
                    Destroy(listPanal.GetChild(nChildCnt).gameObject);
                    --nChildCnt;
                }
            }

            // Each row gets the applicant and a callback that redraws the list after that row's
            // action.
            for (int i = 0; i < nMemberCnt; ++i)
            {
                UIGuild_Apply_User_list_item pItem       = listPanal.GetChild(i).GetComponent<UIGuild_Apply_User_list_item>();
                Guild_User_Info              pTarget     = pGuild.m_ApplyList[i];

                pItem.setData(pTarget, item_CB);
            }
        }

        void item_CB(GameObject item)
        {
            setData();
        }
    }

    /// <summary>
    /// Misc tab with sub-menus; objUIs holds one panel per Menu value, indexed by that value.
    /// </summary>
    [Serializable]
    struct UIETC
    {
        public enum Menu
        {
            MAIN = 0,
            REV_GIFT,
            GUILD_LIST,
            SECESSION,      // 탈퇴
            END
        }

        public GameObject objActive;

        public GameObject[] objUIs;
        public Menu eMenuState;

        public Button btnAttendance;

        public UIGuild_Rcv_Gift_list_item listprefab;
        public Transform listPanal;
        public ScrollRect pScroll;

        public Text txtCnt;

        public UIGuild_list_item pGuildlist_prefab;
        public Transform tfGuildlist_Panal;
        public Text txtGuildlist_Page;
        public ScrollRect pGuildlist_Scroll;
        public List<GuildData> pGuildList;

        public void Init()
        {
            StateChange(Menu.MAIN);

            setData();
        }

        /// <summary>
        /// Shows only the objUIs panel whose index equals the menu value. The guild list and
        /// received gifts wait for their network callbacks before drawing; every other menu draws
        /// at once.
        /// </summary>
        public void StateChange(Menu eMode)
        {
            eMenuState = eMode;
            for(int i = objUIs.Length -1; i > -1; --i)
            {
                objUIs[i].SetActive(i == (int)eMode);
            }

            pGuildlist_Scroll.verticalNormalizedPosition = 1f;
            // SECESSION falls to the default branch, where setData has no case for it, so only its
            // panel is shown.
            switch (eMenuState)
            {
                case Menu.GUILD_LIST:
                    MonoSingleton<UserDataManager>.i.Search_Init(Load_GuildList);
                    break;
                case Menu.REV_GIFT:
                    MonoSingleton<UserDataManager>.i.m_pGuild.Rcv_Gift_List(Load_Rcv_Gift);
                    break;
                default:
                    setData();
                    break;
            }
        }

        public void setData()
        {
            switch (eMenuState)
            {
                case Menu.MAIN:         set_Main();     break;
                case Menu.REV_GIFT:     set_Rcv_Gift(); break;             
                case Menu.GUILD_LIST:   set_GuildList();    break;
            }
        }

        /// <summary>
        /// Grays the attendance button when the stored attendance time falls on the same year,
        /// month and day as the current local date.
        /// </summary>
        void set_Main()
        {
            objActive.SetActive(true);
            
            DateTime pDate      = GDateTimeUTC.GetDateMilliTime(MonoSingleton<UserDataManager>.i.m_lAttendanceTime);
            DateTime pTodate    = DateTime.Now;
            
            bool isToday = pDate.Year == pTodate.Year && pDate.Month == pTodate.Month && pDate.Day == pTodate.Day;

            PopupManager.SetGray(btnAttendance.transform, isToday, true, 0xFFFFFF);
        }

        void Load_Rcv_Gift(NET_RESULT result)
        {
            if(result == NET_RESULT.SUCCESS)
            {
                set_Rcv_Gift();
            }
        }
        /// <summary>
        /// Fills the received-gift list with the same row-matching steps, showing the same
        /// remaining-gift count as the member tab.
        /// </summary>
        void set_Rcv_Gift()
        {
            GuildData pGuild = MonoSingleton<UserDataManager>.i.m_pGuild;
            Guild_User_Info pUser = pGuild.getUserInfo(MonoSingleton<UserDataManager>.i.ACC_UKEY);
            int nMax = pUser.getMaxGiftCnt();
            txtCnt.text = string.Format(StringManager.GetGUI(60047), nMax - pGuild.m_GiftList.Count, nMax);  // 선물가능 : -{0}/{1}

            // 초기화
            int nChildCnt = listPanal.childCount;
            int nRcvCnt = pGuild.m_Rcv_Gift_List.Count;

            int nChange = nChildCnt - nRcvCnt;
            if (nChange < 0)
            {
                nChange *= -1;
                for (int i = 0; i < nChange; ++i)
                {
                    Instantiate(listprefab, listPanal);
                }
            }
            else
            {
                --nChildCnt;
                for (int i = 0; i < nChange; ++i)
                {
                    Destroy(listPanal.GetChild(nChildCnt).gameObject);
                    --nChildCnt;
                }
            }

            for (int i = 0; i < nRcvCnt; ++i)
            {
                UIGuild_Rcv_Gift_list_item pItem = listPanal.GetChild(i).GetComponent<UIGuild_Rcv_Gift_list_item>();
                Guild_Gift_User_Info pTarget = pGuild.m_Rcv_Gift_List[i];

                pItem.setData(pTarget, item_CB);
            }
        }

        /// <summary>
        /// Rebuilds the guild search rows from pGuildList, which Load_GuildList sets before this
        /// runs.
        /// </summary>
        void set_GuildList()
        {
            // 초기화
            int nChildCnt = tfGuildlist_Panal.childCount;
            int nGuildCnt = pGuildList.Count;

            int nChange = nChildCnt - nGuildCnt;
            if (nChange < 0)
            {
                nChange *= -1;
                for (int i = 0; i < nChange; ++i)
                {
                    Instantiate(pGuildlist_prefab, tfGuildlist_Panal);
                }
            }
            else
            {
                --nChildCnt;
                for (int i = 0; i < nChange; ++i)
                {
                    Destroy(tfGuildlist_Panal.GetChild(nChildCnt).gameObject);
                    --nChildCnt;
                }
            }

            for (int i = 0; i < nGuildCnt; ++i)
            {
                UIGuild_list_item pGuildlist = tfGuildlist_Panal.GetChild(i).GetComponent<UIGuild_list_item>();
                pGuildlist.setData(pGuildList[i], true, null);
            }

            // Page text is the title followed by current page and last page, e.g. "title(2/7)".
            txtGuildlist_Page.text = string.Format("{0}({1}/{2})", StringManager.GetGUI(60004), MonoSingleton<UserDataManager>.i.nGuildListPage, MonoSingleton<UserDataManager>.i.nGuildListPageMax);
        }

        /// <summary>
        /// Shared callback for the first search, page changes and name searches: keeps the list,
        /// scrolls to the top and redraws the current menu.
        /// </summary>
        public void Load_GuildList(List<GuildData> pGuildList)
        {
            this.pGuildList = pGuildList;
            pGuildlist_Scroll.verticalNormalizedPosition = 1f;
            setData();
        }

        void item_CB(GameObject item)
        {
            setData();
        }
    }

    /// <summary>
    /// One tab-bar object per guild grade, indexed by the grade value; in each bar, child i stands
    /// for the tab at index i of that grade's entry in m_memberTabList.
    /// </summary>
    [SerializeField] GameObject[]   m_tabbacks;
    [SerializeField] GameObject[]   m_tabups;

    [SerializeField] UIMAIN         m_MainUI;
    [SerializeField] UIMEMBER       m_MemberUI;
    [SerializeField] UIMNGGUILD     m_MngGuildUI;
    [SerializeField] UIMNGAPPLY     m_MngApplyUI;
    [SerializeField] UIETC          m_EtcUI;

    /// <summary>
    /// Tabs offered per grade, indexed by grade value; the order must match the child order of the
    /// matching tab bars.
    /// </summary>
    GUILDTAB[][] m_memberTabList = new GUILDTAB[][]
    {
        // 신입
        new GUILDTAB[]
        {
            GUILDTAB.MAIN,        
            GUILDTAB.MEMBER,
            GUILDTAB.ETC
        },
        // 멤버
        new GUILDTAB[]
        {
            GUILDTAB.MAIN,
            GUILDTAB.MEMBER,
            GUILDTAB.MNG_APPLY,
            GUILDTAB.ETC
        },
        // 마스터
        new GUILDTAB[]
        {
            GUILDTAB.MAIN,
            GUILDTAB.MEMBER,
            GUILDTAB.MNG_GUILD,
            GUILDTAB.MNG_APPLY,
            GUILDTAB.ETC
        },
    };

    /// <summary>
    /// Starts as NONE so the first State_Change(0) call is not skipped by the same-tab check.
    /// </summary>
    GUILDTAB m_eTab = GUILDTAB.NONE;
        
	// Use this for initialization
	void Awake ()
    {
        // Opens on the MAIN tab.
        State_Change(0);       
	}

    public void State_Change(int nState)
    {
        // Selecting the tab already open does nothing, so no reload is sent.
        if (m_eTab == (GUILDTAB)nState)
            return;
        Guild_User_Info pUserInfo = MonoSingleton<UserDataManager>.i.m_pGuild.getUserInfo(MonoSingleton<UserDataManager>.i.ACC_UKEY);
        // Walks every grade from MASTER down to 0, showing only the bars for the local account's
        // grade and hiding the others.
        for (GUILD_GRADE eGrade = GUILD_GRADE.MASTER; (int)eGrade > -1; --eGrade)
        {
            if (eGrade == pUserInfo.m_eGrade)
            {
                Transform tfback = m_tabbacks[(int)eGrade].transform;
                Transform tfup = m_tabups[(int)eGrade].transform;
                
                m_tabbacks[(int)eGrade].SetActive(true);
                m_tabups[(int)eGrade].SetActive(true);
                GUILDTAB[] pArray = m_memberTabList[(int)eGrade];
                for (int i = pArray.Length - 1; i > -1; --i)
                {
                    // For the selected tab the "up" child is shown and its "back" child hidden;
                    // e.g. a master choosing MNG_APPLY (3) shows up child 3, whose entry is
                    // MNG_APPLY.
                    tfback.GetChild(i).gameObject.SetActive(!(pArray[i] == (GUILDTAB)nState));
                    tfup.GetChild(i).gameObject.SetActive(pArray[i] == (GUILDTAB)nState);
                }
            }
            else
            {
                m_tabbacks[(int)eGrade].SetActive(false);
                m_tabups[(int)eGrade].SetActive(false);
            }            
        }

        // The switch hides the four other panels and runs Init on the chosen one; NONE, END or any
        // other value hides nothing and opens nothing.
        m_eTab = (GUILDTAB)nState;
        switch(m_eTab)
        {
            case GUILDTAB.MAIN:
                m_MemberUI.objActive.SetActive(false);
                m_MngGuildUI.objActive.SetActive(false);
                m_MngApplyUI.objActive.SetActive(false);
                m_EtcUI.objActive.SetActive(false);
                m_MainUI.Init();
                break;
            case GUILDTAB.MEMBER:
                m_MainUI.objActive.SetActive(false);
                m_MngGuildUI.objActive.SetActive(false);
                m_MngApplyUI.objActive.SetActive(false);
                m_EtcUI.objActive.SetActive(false);
                m_MemberUI.Init();
                break;            
            case GUILDTAB.MNG_GUILD:
                m_MainUI.objActive.SetActive(false);
                m_MemberUI.objActive.SetActive(false);
                m_MngApplyUI.objActive.SetActive(false);
                m_EtcUI.objActive.SetActive(false);
                m_MngGuildUI.Init();
                break;            
            case GUILDTAB.MNG_APPLY:
                m_MainUI.objActive.SetActive(false);
                m_MemberUI.objActive.SetActive(false);
                m_MngGuildUI.objActive.SetActive(false);
                m_EtcUI.objActive.SetActive(false);
                m_MngApplyUI.Init();
                break;
            case GUILDTAB.ETC:
                m_MainUI.objActive.SetActive(false);
                m_MemberUI.objActive.SetActive(false);
                m_MngGuildUI.objActive.SetActive(false);
                m_MngApplyUI.objActive.SetActive(false);
                m_EtcUI.Init();                
                break;
        }
    }

    /// <summary>
    /// Inside an ETC sub-menu, back returns to the ETC main menu; everywhere else it closes the
    /// popup.
    /// </summary>
    public void Back()
    {
        if (m_eTab == GUILDTAB.ETC)
        {
            if (m_EtcUI.eMenuState != UIETC.Menu.MAIN)
            {
                m_EtcUI.StateChange(UIETC.Menu.MAIN);
                return;
            }
        }
        
        Close();
    }
    void Close()
    {
        MonoSingleton<PopupManager>.i.BackPopup();
    }

    public void SelectTribe(int nPos)
    {
        m_MngGuildUI.setTribe(nPos);
    }

    public void SelectJoinState(int nPos)
    {
        m_MngGuildUI.setJoinState(nPos);
    }

    public void Change_GuildInfo()
    {
        // Refuses the change with a message while m_lInfoChangeTime minus the current millisecond
        // time, divided by 1000, is above zero.
        if((MonoSingleton<UserDataManager>.i.m_pGuild.m_lInfoChangeTime - GDateTimeUTC.Now.GetTimeMilliSecond()) / 1000 > 0)
        {
            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50020), (UIPopup_Button.BUTTON_TYPE button) =>
            {
                MonoSingleton<PopupManager>.i.BackPopup();
            });
            return;
        }

        // Sends the notice text, the tribe mapped from the selected position and the join state
        // cast back from its stored int.
        MonoSingleton<UserDataManager>.i.m_pGuild.InfoChange(m_MngGuildUI.inputNotice.text, m_MngGuildUI.getTribe(), (GUILD_JOIN)m_MngGuildUI.nSelectJoinState);
    }

    public void Apply_User_All_Delete()
    {
        GuildData pGuild = MonoSingleton<UserDataManager>.i.m_pGuild;
        // Sends the Apply request with the arguments shown and redraws the application list only
        // on success.
        pGuild.Apply("0", 4, (result) =>
        {
            if(result == NET_RESULT.SUCCESS)
            {
                m_MngApplyUI.setData();
            }
        });                
    }

    #region 탭 기타
    public void Attendance()
    {
        MonoSingleton<NetManager>.i.NetGuild_Attend_Member(new Action<NET_RESULT>(result => 
        {
            // Reward type and count for the popup come from the guild's level data, read once the
            // response arrives.
            GuildLevelData.Data pTool = MonoSingleton<UserDataManager>.i.m_pGuild.m_pToolData;
            switch (result)
            {
                case NET_RESULT.SUCCESS:    // 출석체크 성공
                    // On success the mail count goes up by one and the attendance time is set to
                    // now, so set_Main grays the button.
                    MonoSingleton<UserDataManager>.i.CountMail += 1;
                    MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "new_message", false), 1f, "mp3");
                    MonoSingleton<UserDataManager>.i.m_lAttendanceTime = GDateTimeUTC.Now.GetTimeMilliSecond();
                    m_EtcUI.setData();

                    UIPopup_Button_Rcv_Cash.ShowButtonCash(50016, pTool.ATTEND_TYPE, pTool.ATTEND_CNT, (UIPopup_Button.BUTTON_TYPE btn) =>
                    {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });
                    break;
                // Already attended: the time is also stamped so the button grays without a new
                // request.
                case NET_RESULT.ERROR_1006: // 1006 이미 출석체크 함 
                    MonoSingleton<UserDataManager>.i.m_lAttendanceTime = GDateTimeUTC.Now.GetTimeMilliSecond();
                    m_EtcUI.setData();
                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50029), (UIPopup_Button.BUTTON_TYPE button) =>
                    {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });
                    break;
                // This error only shows a message; any result not listed here does nothing.
                case NET_RESULT.ERROR_1007: // 길드 부족 체크
                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50026), (UIPopup_Button.BUTTON_TYPE button) =>
                    {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });
                    break;
            }
        }));
    }

    public void Rcv_GiftList()
    {
        m_EtcUI.StateChange(UIETC.Menu.REV_GIFT);
    }

    public void GuildList()
    {
        m_EtcUI.StateChange(UIETC.Menu.GUILD_LIST);
    }

    /// <summary>
    /// The popup closes whatever the result of the request.
    /// </summary>
    public void Secession()
    {
        MonoSingleton<UserDataManager>.i.Guild_Secession((result) =>
        {
            Close();            
        });
    }

    /// <summary>
    /// nMode is passed through to the page change as is; the new page arrives through
    /// Load_GuildList.
    /// </summary>
    public void ListLoad(int nMode)
    {
        MonoSingleton<UserDataManager>.i.GuildList_PageChange(nMode, m_EtcUI.Load_GuildList);
    }

    /// <summary>
    /// Search results are drawn by the same Load_GuildList callback as the paged list.
    /// </summary>
    public void Search_Guild()
    {
        MonoSingleton<UserDataManager>.i.Search_Guild(m_EtcUI.Load_GuildList);
    }

    #endregion
}
