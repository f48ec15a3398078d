/*
 * Sends guild and hero-shop requests to the game server and applies each reply to client state.
 * Every public method follows the same path: it fills a typed POST object with the current account
 * key from UserDataManager, serializes it with JsonUtility, and pairs it with TKEY in a form-field
 * dictionary ("TKEY", "TDATA") for NetPost, which is run as a coroutine. The callback given to
 * NetPost handles TIME_OVER and ERROR by calling the caller's action at once without parsing
 * anything. Otherwise it parses the matching response type, casts RETURN_V to NET_RESULT, and on
 * SUCCESS updates GuildData, UserDataManager, MoneyManager or HeroManager. The action is invoked
 * only after those updates, so a handler already sees the new state, while code that runs right
 * after a Net call returns still sees the old state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Store;



public partial class NetManager : MonoSingleton<NetManager>
{
    //길드가입
    public void NetGuildJoin(GuildData pGuild, int nMode, Action<NET_RESULT> action)
    {
        // nMode is copied unchanged into JOIN, and the server alone decides what each value means.
        // pGuild supplies only its ID; the guild object itself is not modified by this request.
        GUILD_JOIN_POST gmp = new GUILD_JOIN_POST();
        gmp.GUILD_JOIN.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY; //접속 accukey
        gmp.GUILD_JOIN.GUILD_UKEY = pGuild.ID;
        gmp.GUILD_JOIN.JOIN = nMode;

        string jdata = JsonUtility.ToJson(gmp);
        // The session TKEY travels as its own form field beside the JSON body in TDATA, and every
        // request in this class uses these same two keys.
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        // The final true is passed straight to NetPost. Net_Hero_Shop_Buy is the one place that
        // forwards a caller-supplied flag there instead.
        StartCoroutine(NetPost("Guild/Guild_Join.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            // On a timeout or error there is no reply to parse, so the method returns early and
            // the caller's action gets that code directly.
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {
           
                //error : 이상데이터
                action(NET_RESULT.ERROR);
                
                return;
            }

            // Only RETURN_V is read from the reply, and it is cast directly to NET_RESULT. No
            // local guild data changes here, so any list shown for the guild stays as it was until
            // it is fetched again.
            GUILD_CREATE_RESPONSE res = JsonUtility.FromJson<GUILD_CREATE_RESPONSE>(_result_Json);

            action((NET_RESULT)res.RETURN_V);

        },true));
    }

    //길드멤버리스트
    public void NetGuildMemberList(GuildData pGuild, Action<NET_RESULT> action)
    {
        // Only the caller's account key is sent, so the server chooses which guild's members to
        // return. pGuild is used only as the target that receives the result.
        GUILD_MEMBER_LIST_POST gmp = new GUILD_MEMBER_LIST_POST();
        gmp.MEMBER_LIST.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY; //접속 accukey
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Member_List.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }

            GUILD_MEMBER_LIST_RESPONSE res = JsonUtility.FromJson<GUILD_MEMBER_LIST_RESPONSE>(_result_Json);
            NET_RESULT type_ = (NET_RESULT)res.RETURN_V;
            if (type_ == NET_RESULT.SUCCESS)
            {
                // Both lists are cleared before they are rebuilt so repeated calls do not pile up
                // duplicates. On any non-SUCCESS code neither list is touched and the previous
                // contents remain.
                pGuild.m_MemberList.Clear();
                pGuild.m_GiftList.Clear();
                int nCnt = res.MEMBER_LIST.Count;
                for (int i = 0; i < nCnt; i++)
                {
                    GUILD_MEMBER_LIST_RESPONSE.GUILD_MEMBER_LIST_DATA member = res.MEMBER_LIST[i];
                    // A member counts as gift-eligible only when CNT is exactly 1. For example,
                    // CNT 1 puts that ACC_UKEY into m_GiftList and sets m_bGift true, while CNT 0
                    // or 2 leaves it out and sets m_bGift false.
                    bool bRcv = (member.CNT == 1);
                    if(bRcv)                    
                        pGuild.m_GiftList.Add(member.ACC_UKEY);

                    pGuild.m_MemberList.Add(new Guild_User_Info()
                    {
                        ACC_UKEY = member.ACC_UKEY,
                        m_strName= member.GAME_NICK,
                        m_nLV = member.KNIGHT_LEVEL,
                        m_eGrade = getGrade(member.MEMBER_LEVEL),
                        m_lPoint = member.GUILD_POINTS,
                        m_bGift = bRcv
                    });
                }

            }

            // The server's code reaches the caller even when it is not SUCCESS, so the caller must
            // tell failure apart from an empty result.
            action(type_);

        },true));
    }

    //길드 요청리스트
    public void NetGuildJoinRequest(Action<NET_RESULT> action)
    {
        GUILD_JOIN_REQUEST_POST gmp = new GUILD_JOIN_REQUEST_POST();
        gmp.GUILD_JOIN_REQUEST.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY; //접속 accukey
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Join_Request.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }

            GUILD_JOIN_REQUEST_RESPONSE res = JsonUtility.FromJson<GUILD_JOIN_REQUEST_RESPONSE>(_result_Json);
            NET_RESULT type_ = (NET_RESULT)res.RETURN_V;
            if (type_ == NET_RESULT.SUCCESS)
            {
                // This is the list UserDataManager holds. It is cleared and refilled in place, so
                // anything holding the same list reference sees the new contents.
                List<GuildData> pList = MonoSingleton<UserDataManager>.i.m_pJoinGuild;
                pList.Clear();
                int nCnt = res.GUILD_JOIN_REQUEST.Count;
                for (int i = 0; i < nCnt; i++)
                {
                    GUILD_JOIN_REQUEST_RESPONSE.GUILD_JOIN_REQUEST_DATA data = res.GUILD_JOIN_REQUEST[i];
                    pList.Add(new GuildData()
                    {
                        ID = data.GUILD_UKEY,
                        m_eTribe = getTribe(data.GUILD_CLASS),
                        m_strName = data.GUILD_NAME,
                        m_lTotalPoint = data.GUILD_POINT,
                        m_strNotice = data.GUILD_INTRO,
                        m_nMemberCnt = data.MEMBER_NUMS,
                        m_eJoin = getJoin(data.GUILD_TYPE),
                        m_nMaxMember = 30
                       
                    });
                }

            }

            action(type_);

        },true));
    }

    //길드 선물보내기
    public void NetGuild_Send_Gift(string Rcv_User_ACC_UKEY, Action<NET_RESULT> action)
    {
        GUILD_GIFT_POST gmp = new GUILD_GIFT_POST();
        gmp.GUILD_GIFT.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY; //접속 accukey
        gmp.GUILD_GIFT.TARGET_UKEY = Rcv_User_ACC_UKEY; //선물받을 UKEY
        // This reads the ID of UserDataManager's current guild, so m_pGuild must already be set
        // before a gift is sent.
        gmp.GUILD_GIFT.GUILD_UKEY = MonoSingleton<UserDataManager>.i.m_pGuild.ID; //길드 ID
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Send_Gift.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }

            GUILD_GIFT_RESPONSE res = JsonUtility.FromJson<GUILD_GIFT_RESPONSE>(_result_Json);
            // As with the other action-only requests, nothing local changes on success, and any
            // gift or member list must be fetched again to reflect the change.
            action((NET_RESULT)res.RETURN_V);

        },true));
    }


    // 길드강퇴
    public void NetGuild_Member_Out(string Rcv_User_ACC_UKEY, Action<NET_RESULT> action)
    {
        GUILD_OUT_POST gmp = new GUILD_OUT_POST();
        gmp.GUILD_OUT.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY; //접속 accukey
        // The target key goes into TARGET_UKEY while ACC_UKEY stays the requester, so the server
        // can check the requester's rights against the target.
        gmp.GUILD_OUT.TARGET_UKEY = Rcv_User_ACC_UKEY; //강퇴 UKEY
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Member_Out.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }

            GUILD_OUT_RESPONSE res = JsonUtility.FromJson<GUILD_OUT_RESPONSE>(_result_Json);
            // The member list is not edited here on success, so the removed player stays in
            // m_MemberList until NetGuildMemberList runs again.
            action((NET_RESULT)res.RETURN_V);

        },true));
    }

    // 길드 직위변경
    public void NetGuild_Member_Level(string Rcv_User_ACC_UKEY, GUILD_GRADE eGrade, Action<NET_RESULT> action)
    {
        GUILD_LEVEL_POST gmp = new GUILD_LEVEL_POST();
        gmp.GUILD_LEVEL.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY; //접속 accukey
        gmp.GUILD_LEVEL.TARGET_UKEY = Rcv_User_ACC_UKEY; //직위변경 UKEY
        // The client enum is converted to the server's level value before sending. It is the
        // mirror of the mapping used when the member list is parsed.
        gmp.GUILD_LEVEL.LEVEL = getGrade(eGrade);
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Member_Level.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }

            GUILD_LEVEL_RESPONSE res = JsonUtility.FromJson<GUILD_LEVEL_RESPONSE>(_result_Json);
            // No member's m_eGrade is updated locally, so the new rank appears only after the
            // member list is reloaded.
            action((NET_RESULT)res.RETURN_V);

        },true));
    }


    //길드 수정
    public void NetGuild_Manage(string notice,GUILD_JOIN eJoin,CHARACTER_TRIBE eTribe, Action<NET_RESULT> action)
    {
        GUILD_MANAGE_POST gmp = new GUILD_MANAGE_POST();
        gmp.GUILD_MANAGE.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        // The notice text is sent as it is given. The join mode and tribe are converted through
        // getJoin and getTribe, the same helpers used when guild data is read back.
        gmp.GUILD_MANAGE.GUILD_INTRO = notice;
        gmp.GUILD_MANAGE.GUILD_TYPE = getJoin(eJoin);
        gmp.GUILD_MANAGE.GUILD_CLASS = getTribe(eTribe);
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Manage.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }

            GUILD_MANAGE_RESPONSE res = JsonUtility.FromJson<GUILD_MANAGE_RESPONSE>(_result_Json);
            // The local GuildData keeps its old notice, join mode and tribe after a successful
            // edit, because this callback writes nothing back.
            action((NET_RESULT)res.RETURN_V);

        },true));
    }


    // 길드 가입자리스트
   
    public void NetGuild_Join_List(GuildData pGuild, Action<NET_RESULT> action)
    {
        GUILD_JOIN_LIST_POST gmp = new GUILD_JOIN_LIST_POST();
        // Only the account key is sent. pGuild receives the applicant list but is not used to pick
        // the guild on the server.
        gmp.GUILD_JOIN_LIST.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Join_List.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }
            
            GUILD_JOIN_LIST_RESPONSE res = JsonUtility.FromJson<GUILD_JOIN_LIST_RESPONSE>(_result_Json);
            NET_RESULT type_ = (NET_RESULT)res.RETURN_V;
            // SUCCESS rebuilds m_ApplyList from the reply, and DATA_NULL clears it so an empty
            // server list shows as empty. Every other code leaves the previous list unchanged.
            switch (type_)
            {
                case NET_RESULT.SUCCESS:
                    pGuild.m_ApplyList.Clear();                    
                    int nCnt = res.GUILD_JOIN_LIST.Count;
                    for (int i = 0; i < nCnt; i++)
                    {
                        GUILD_JOIN_LIST_RESPONSE.GUILD_JOIN_LIST_DATA data = res.GUILD_JOIN_LIST[i];
                        // Applicant entries fill only the key, level and name. Grade, point and
                        // gift fields keep whatever defaults Guild_User_Info gives them.
                        pGuild.m_ApplyList.Add(new Guild_User_Info()
                        {
                            ACC_UKEY = data.MEMBER_UKEY,                           
                            m_nLV = data.KNIGHT_LEVEL,
                            m_strName = data.GAME_NICK
                        });

                    }                    

                    // The member count is written to UserDataManager's current guild and not to
                    // pGuild. A caller who passes a different GuildData will not see this count on
                    // that object.
                    MonoSingleton<UserDataManager>.i.m_pGuild.m_nMemberCnt = res.MEMBER_NUMS;


                    break;
                case NET_RESULT.DATA_NULL:
                    pGuild.m_ApplyList.Clear();
                    break;
            }

            // The raw server code is forwarded, including DATA_NULL, so the caller can tell "no
            // applicants" apart from a failure.
            action(type_);


        },true));
    }

    // 출석체크
    public void NetGuild_Attend_Member(Action<NET_RESULT> action)
    {
        GUILD_ATTEND_POST gmp = new GUILD_ATTEND_POST();
        gmp.GUILD_ATTEND.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        // Like the gift request, this needs UserDataManager's m_pGuild to be set, because its ID
        // is sent as GUILD_UKEY.
        gmp.GUILD_ATTEND.GUILD_UKEY = MonoSingleton<UserDataManager>.i.m_pGuild.ID;
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Attend_Member.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }

            GUILD_ATTEND_RESPONSE res = JsonUtility.FromJson<GUILD_ATTEND_RESPONSE>(_result_Json);
            action((NET_RESULT)res.RETURN_V);

        },true));
    }

    // 길드가입승인

    public void NetGuild_Join_Accept(string target_ACC_UKTY, int nMode, Action<NET_RESULT> action)
    {
        GUILD_JOIN_ACCEPT_POST gmp = new GUILD_JOIN_ACCEPT_POST();
        gmp.SEND_DATA.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        gmp.SEND_DATA.TARGET_UKEY = target_ACC_UKTY;
        // nMode is sent as ACCEPT unchanged. The applicant list is not edited locally, so
        // m_ApplyList still holds the target until NetGuild_Join_List runs again.
        gmp.SEND_DATA.ACCEPT = nMode;

        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Join_Accept.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }

            GUILD_JOIN_ACCEPT_RESPONSE res = JsonUtility.FromJson<GUILD_JOIN_ACCEPT_RESPONSE>(_result_Json);
            action((NET_RESULT)res.RETURN_V);

        },true));
    }


    // 길드등급관리에서 선물가능한 멤버의 정보를 가져오기
    public void NetGuild_Gift_List(Action<NET_RESULT> action)
    {
        GUILD_GIFT_LIST_POST gmp = new GUILD_GIFT_LIST_POST();
        gmp.SEND_DATA.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY; //접속 accukey
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Guild/Guild_Gift_List.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {

                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }

            GUILD_GIFT_LIST_RESPONSE res = JsonUtility.FromJson<GUILD_GIFT_LIST_RESPONSE>(_result_Json);
            NET_RESULT type_ = (NET_RESULT)res.RETURN_V;
            if (type_ == NET_RESULT.SUCCESS)
            {
                // Received-gift entries always go to UserDataManager's current guild. The list is
                // cleared first, and only on SUCCESS.
                GuildData pData = MonoSingleton<UserDataManager>.i.m_pGuild;
                pData.m_Rcv_Gift_List.Clear();
                int nCnt = res.GUILD_GIFT_LIST.Count;
                for (int i = 0; i < nCnt; i++)
                {
                    GUILD_GIFT_LIST_RESPONSE.GUILD_GIFT_LIST_DATA data = res.GUILD_GIFT_LIST[i];
                    pData.m_Rcv_Gift_List.Add(new Guild_Gift_User_Info()
                    {
                        ACC_UKEY = data.ACC_UKEY,
                        m_strName = data.GAME_NICK,
                        m_strDate = data.GIFT_DATE,
                        m_nCnt = data.GEM
                    });
                }

            }

            action(type_);

        },true));
    }


    //영웅상점 구매
    public void Net_Hero_Shop_Buy(int index, int buy_type, bool inven, bool popup,  Action<NET_RESULT, bool, string> action)
    {
        ITEM_SHOP_HERO_BUY_INFO_POST gmp = new ITEM_SHOP_HERO_BUY_INFO_POST();
        gmp.ITEM_SHOP_HERO_BUY_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        gmp.ITEM_SHOP_HERO_BUY_INFO.BUY_NUM = index;
        gmp.ITEM_SHOP_HERO_BUY_INFO.BUY_TYPE = buy_type;
        // The purchase position is encoded as 2 when inven is true and 1 otherwise. For example,
        // Net_Hero_Shop_Buy(3, 1, true, …) sends BUY_NUM 3, BUY_TYPE 1 and BUY_POS 2.
        gmp.ITEM_SHOP_HERO_BUY_INFO.BUY_POS = inven ? 2 : 1;
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        // The caller's popup flag is passed to NetPost in place of the constant true that the
        // other requests use.
        StartCoroutine(NetPost("Item/Get_Item_Shop_Hero_Buy_Info.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER, false, "0");
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {
                //error : 이상데이터
                action(NET_RESULT.ERROR, false, "0");

                return;
            }
            ITEM_SHOP_HERO_BUY_INFO_RESPONSE res = JsonUtility.FromJson<ITEM_SHOP_HERO_BUY_INFO_RESPONSE>(_result_Json);
            NET_RESULT rsType = (NET_RESULT)res.RETURN_V;

            bool bResult = false;
            string medal = "0";


            if (rsType == NET_RESULT.SUCCESS)
            {
                // Only the first element of the purchase data is read, so a SUCCESS reply is
                // expected to carry at least one entry.
                ITEM_SHOP_HERO_BUY_INFO_RESPONSE.ITEM_SHOP_HERO_BUY_INFO_DATA data = res.ITEM_SHOP_HERO_BUY_INFO[0];

                // The gem balance is replaced with the server's absolute value rather than having
                // the price subtracted, so the client follows the server's count.
                MonoSingleton<MoneyManager>.i.SetMoney(MONEY_TYPE.GEM, data.GEM);
                medal = data.MEDAL;
                // RETURN_V can be SUCCESS while HERO_BUY_SUCC is not 1. In that case bResult is
                // false, yet the gem and shop updates below still run.
                bResult = (data.HERO_BUY_SUCC == 1);
                MonoSingleton<HeroManager>.i.SetHeroShopRefresh(data.BUY_NUM, data.BUY_EQUIP_UPDATE_INFO);

                // Each granted item is placed in EQUIP when its EQUIP field is 1 and in INVEN
                // otherwise. For example, EQUIP 0 goes to inventory.
                foreach (ITEM_SHOP_HERO_BUY_INFO_RESPONSE.ITEM_ADD_INFO_DATA adata in res.ITEM_ADD_INFO)
                {
                    MonoSingleton<HeroManager>.i.HeroShopBuy(adata.UKEY, adata.ID, adata.GRADE, adata.EQUIP == 1 ? SLOT_TYPE.EQUIP : SLOT_TYPE.INVEN);
                    
                }

                // Save runs once, after all granted items and the shop refresh are applied, so the
                // stored state holds the whole purchase.
                MonoSingleton<HeroManager>.i.Save();
            }

            action(rsType, bResult, medal);

        },popup));
    }


    //영웅상점 새로고침 구매
    public void Net_Hero_Shop_Refresh(Action<NET_RESULT> action)
    {
        ITEM_SHOP_HERO_REFRESH_INFO_POST gmp = new ITEM_SHOP_HERO_REFRESH_INFO_POST();
        gmp.ITEM_SHOP_HERO_REFRESH_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Item/Get_Item_Shop_Hero_Refresh_Info.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {
                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }
            ITEM_SHOP_HERO_REFRESH_INFORESPONSE res = JsonUtility.FromJson<ITEM_SHOP_HERO_REFRESH_INFORESPONSE>(_result_Json);
            NET_RESULT rsType = (NET_RESULT)res.RETURN_V;
            if (rsType == NET_RESULT.SUCCESS)
            {
                ITEM_SHOP_HERO_REFRESH_INFORESPONSE.ITEM_SHOP_HERO_REFRESH_INFO_DATA data = res.ITEM_SHOP_HERO_REFRESH_INFO[0];
                // Both gems and recruit tickets are overwritten with the server's values, because
                // the refresh may be paid with either.
                MonoSingleton<MoneyManager>.i.SetMoney(MONEY_TYPE.GEM, data.GEM);
                MonoSingleton<MoneyManager>.i.SetMoney(MONEY_TYPE.RECRUIT_TICKET, data.RECRUIT_TICKET);
                
                // An empty or null equip string skips the shop refresh, and the current shop
                // contents stay as they are.
                if (!string.IsNullOrEmpty(data.SHOP_BUY_EQUIP_INFO))
                {
                    MonoSingleton<HeroManager>.i.HeroShopRefresh(data.SHOP_BUY_EQUIP_INFO);
                }
                if (!string.IsNullOrEmpty(data.SHOP_BUY_REFRESH_TIME))
                {
                    // The server time is parsed as a compact timestamp with no separators, for
                    // example 20240101093000 for 09:30:00, and then stored as milliseconds in
                    // changTime.
                    GDateTime gTime = new GDateTime(data.SHOP_BUY_REFRESH_TIME, "yyyyMMddHHmmss");
                    MonoSingleton<HeroManager>.i.changTime = gTime.GetTimeMilliSecond();

                    //이벤트로 인한 체크
                    if (MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_TIME))
                    {
                        long _time = MonoSingleton<OpenEventManager>.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_TIME);
                        // Multiplying by 60*1000 treats the event value as minutes. For example, a
                        // value of 30 subtracts 1,800,000 ms, which moves the next refresh 30
                        // minutes earlier.
                        MonoSingleton<HeroManager>.i.changTime -= (_time * 60 * 1000);
                    }
                }
                else
                {
                    // With no refresh time in the reply, changTime is reset to 0 instead of
                    // keeping a stale time.
                    MonoSingleton<HeroManager>.i.changTime = 0;
                }

                // Save runs before CheckTicketRefresh, so the new changTime and shop contents are
                // stored before the ticket check reads them.
                MonoSingleton<HeroManager>.i.Save();

                MonoSingleton<HeroManager>.i.CheckTicketRefresh();
            }

            action(rsType);

        },true));
    }

    //영웅 합성
    public void Net_Hero_Upgrade(string ukey, int item_id, List<string> deleteList, Action<NET_RESULT, string, SLOT_TYPE> action)
    {
        HERO_ITEM_UPGRADE_INFO_POST gmp = new HERO_ITEM_UPGRADE_INFO_POST();
        gmp.ITEM_UPGRADE_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        gmp.ITEM_UPGRADE_INFO.ITEM_UKEY = ukey;
        gmp.ITEM_UPGRADE_INFO.ITEM_ID = item_id;

        // The keys to consume are joined with commas. For example, ["a","b","c"] becomes "a,b,c",
        // and an empty list sends an empty string.
        string del = string.Empty;
        foreach (string key in deleteList)
        {
            // A comma is added only after text has been written, so the result never starts with a
            // separator.
            if (!string.IsNullOrEmpty(del))
            {
                del += ",";
            }

            del += key;
        }

        gmp.ITEM_UPGRADE_INFO.UPGRADE_ITEM_INFO = del;

        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Item/Get_Item_Upgrade_Info.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER, string.Empty, SLOT_TYPE.INVEN);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {
                //error : 이상데이터
                action(NET_RESULT.ERROR, string.Empty, SLOT_TYPE.INVEN);

                return;
            }
            ITEM_UPGRADE_INFO_ESPONSE res = JsonUtility.FromJson<ITEM_UPGRADE_INFO_ESPONSE>(_result_Json);
            NET_RESULT rsType = (NET_RESULT)res.RETURN_V;
            if (rsType == NET_RESULT.SUCCESS)
            {
                ITEM_UPGRADE_INFO_ESPONSE.ITEM_UPGRADE_INFO_DATA data = res.ITEM_UPGRADE_INFO[0];
                // Ruby and medal balances are overwritten with the server's totals after the
                // merge.
                MonoSingleton<MoneyManager>.i.SetMoney(MONEY_TYPE.RUBY, data.RUBY);
                MonoSingleton<MoneyManager>.i.SetMoney(MONEY_TYPE.MEDAL, data.MEDAL);

                // The server's comma-separated list of consumed items is split, and each key is
                // removed from the inventory slot.
                string[] eqLists = data.DEL_ITEM_UKEY_INFO.Split(',');
                foreach (string eq in eqLists)
                {
                    MonoSingleton<HeroManager>.i.HeroRemove(SLOT_TYPE.INVEN, eq);
                }

                // The base item is removed from the EQUIP slot using the key the caller passed in,
                // not a key from the reply.
                MonoSingleton<HeroManager>.i.HeroRemove(SLOT_TYPE.EQUIP, ukey);

                string upkey = string.Empty;
                SLOT_TYPE upTy = SLOT_TYPE.INVEN;
                // When the reply lists several new items, only the last one's key and slot are
                // returned to the caller. If it lists none, the caller gets an empty key and
                // INVEN.
                foreach (ITEM_UPGRADE_INFO_ESPONSE.ITEM_ADD_INFO_DATA adata in res.ITEM_ADD_INFO)
                {
                    upkey = adata.UKEY;
                    upTy = adata.EQUIP == 1 ? SLOT_TYPE.EQUIP : SLOT_TYPE.INVEN;
                    MonoSingleton<HeroManager>.i.SetHero(adata.UKEY, adata.ID, adata.GRADE, 0, upTy, "0");
                }


                // On SUCCESS the action is called here with the new item's key and slot, and the
                // else branch covers every other code.
                action(rsType, upkey, upTy);
            }

            else
            {
                // On any non-SUCCESS code no items are removed or added locally, and the caller
                // gets an empty key and INVEN.
                action(rsType, string.Empty, SLOT_TYPE.INVEN);
            }

        },true));
    }

    //영웅 합성 refresh
    public void Net_Hero_Upgrade_refresh(string ukey, int item_id, Action<NET_RESULT> action)
    {
        ITEM_UPGRADE_REFRESH_INFO_POST gmp = new ITEM_UPGRADE_REFRESH_INFO_POST();
        gmp.ITEM_UPGRADE_REFRESH_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        gmp.ITEM_UPGRADE_REFRESH_INFO.ITEM_UKEY = ukey;
        // Only the item key and ID are sent, with no list of consumed items, unlike the merge
        // request above.
        gmp.ITEM_UPGRADE_REFRESH_INFO.ITEM_ID = item_id;

        string jdata = JsonUtility.ToJson(gmp);
        Dictionary<string, string> dicParam = new Dictionary<string, string>() { { "TKEY", MonoSingleton<UserDataManager>.i.TKEY }, { "TDATA", jdata } };

        StartCoroutine(NetPost("Item/Get_Item_Upgrade_Refresh_Info.aspx", dicParam, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                //time - 네트워크 통신 Time over
                action(NET_RESULT.TIME_OVER);
                return;
            }

            else if (type == NET_RESULT.ERROR)
            {
                //error : 이상데이터
                action(NET_RESULT.ERROR);

                return;
            }
            ITEM_UPGRADE_REFRESH_INFO_ESPONSE res = JsonUtility.FromJson<ITEM_UPGRADE_REFRESH_INFO_ESPONSE>(_result_Json);
            NET_RESULT rsType = (NET_RESULT)res.RETURN_V;

            if (rsType == NET_RESULT.SUCCESS)
            {
                // Only the gem balance is updated from this reply, with the first data element
                // read on SUCCESS. No hero entries change here.
                ITEM_UPGRADE_REFRESH_INFO_ESPONSE.ITEM_UPGRADE_REFRESH_INFO_DATA data = res.ITEM_UPGRADE_REFRESH_INFO[0];
                MonoSingleton<MoneyManager>.i.SetMoney(MONEY_TYPE.GEM, data.GEM);
            }

            // The server code is passed on unchanged for both success and failure.
            action(rsType);

        },true));
    }
}
