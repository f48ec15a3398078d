/*
 * These NetManager methods call account and mail endpoints, and they all follow the same pattern.
 * Each one fills a request object with UserDataManager.i.ACC_UKEY and its own fields, serializes
 * it with JsonUtility into TDATA, and posts it with TKEY through the NetPost coroutine. Each
 * callback returns TIME_OVER or ERROR right away without touching state. Otherwise it parses the
 * response and casts RETURN_V to NET_RESULT. Local managers are updated only when that result is
 * OK, and the action is invoked once on every path. NetUserInfo refreshes the whole account
 * snapshot across many singleton managers, while the mail methods keep UserDataManager's mail
 * store and CountMail in step with the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using DG.Tweening;

public partial class NetManager : MonoSingleton<NetManager>
{
    /// <summary>
    /// 계정 상세 정보 조회
    /// </summary>
    public void NetUserInfo(Action<NET_RESULT> action)
    {
        // The two INAPP_BUY_NUM strings start empty so the loop below can tell whether to prepend
        // a comma, and the request is sent with empty strings when no limited products exist.
        ACCOUNT_USER_INFO_POST _post = new ACCOUNT_USER_INFO_POST();
        _post.ACCOUNT_USER_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        _post.ACCOUNT_USER_INFO.INAPP_BUY_NUM_INFO = string.Empty;
        _post.ACCOUNT_USER_INFO.INAPP_BUY_NUM_ALL_INFO = string.Empty;

        // _shopList holds the Item-category entries of dataList. _limitShopList holds shopList
        // entries that have a positive purchase limit, excluding the MONTH purchase type.
        var _shopList = ShopData.i.dataList.FindAll(I => I.category_type == SHOP_CATEGORY.Item);
        var _limitShopList = ShopData.i.shopList.FindAll(I => I.BUY_NUM_LIMIT > 0 && I.TYPE_PURCHASE != ShopData.PURCHASE_TYPE.MONTH);

        // Each limited ORDER_ID lands in exactly one of two comma lists. It goes to
        // INAPP_BUY_NUM_ALL_INFO when an Item-category entry has the same order_id, otherwise to
        // INAPP_BUY_NUM_INFO. For example, if A matches an item and B and C do not, the result is
        // ALL_INFO "A" and INFO "B,C".
        foreach (var _limit in _limitShopList)
        {
            var _shopData = _shopList.Find(I => I.order_id == _limit.ORDER_ID);
            if (_shopData != null)
            {
                if (string.IsNullOrEmpty(_post.ACCOUNT_USER_INFO.INAPP_BUY_NUM_ALL_INFO))
                    _post.ACCOUNT_USER_INFO.INAPP_BUY_NUM_ALL_INFO = _limit.ORDER_ID;
                else
                    _post.ACCOUNT_USER_INFO.INAPP_BUY_NUM_ALL_INFO += "," + _limit.ORDER_ID;
            }
            else
            {
                if (string.IsNullOrEmpty(_post.ACCOUNT_USER_INFO.INAPP_BUY_NUM_INFO))
                    _post.ACCOUNT_USER_INFO.INAPP_BUY_NUM_INFO = _limit.ORDER_ID;
                else
                    _post.ACCOUNT_USER_INFO.INAPP_BUY_NUM_INFO += "," + _limit.ORDER_ID;
            }
        }
        // The whole post object, including the nested ACCOUNT_USER_INFO block, becomes the TDATA
        // form value.
        string TDATA = JsonUtility.ToJson(_post);

        // Every request in this class sends the same two form fields: the session TKEY and the
        // JSON payload.
        Dictionary<string, string> _data = new Dictionary<string, string>()
        {
            { "TKEY",  UserDataManager.i.TKEY },
            { "TDATA", TDATA },
        };
        // The callback receives the transport outcome plus the raw JSON body, and the body is only
        // parsed after the transport checks pass.
        StartCoroutine(NetPost("Member/Get_Account_User_Info.aspx", _data,
            (type, _result_Json) =>
            {
                // 타임 종료
                if (type == NET_RESULT.TIME_OVER)
                {
                    // On timeout nothing is parsed and no manager is touched, so the client keeps
                    // its previous account state.
                    action.Invoke(NET_RESULT.TIME_OVER);
                    return;
                }
                if (type == NET_RESULT.ERROR)
                {
                    action.Invoke(NET_RESULT.ERROR);
                    return;
                }
                // RETURN_V is the server-side status. Non-OK values skip every update below but
                // are still passed to the action at the end.
                ACCOUNT_USER_INFO_RESPONSE _response = JsonUtility.FromJson<ACCOUNT_USER_INFO_RESPONSE>(_result_Json);
                NET_RESULT _result = (NET_RESULT)_response.RETURN_V;
                if (_result == NET_RESULT.OK)
                {
                    // Only the first GAME_SERVICE_STATUS_INFO row is read. It supplies
                    // server-driven prices, limits and timers that are copied into Local_Info.
                    ACCOUNT_USER_INFO_RESPONSE.GAME_SERVICE_STATUS_INFO_DATA _gameSet = _response.GAME_SERVICE_STATUS_INFO[0];
                    Local_Info.HERO_SLOT_MAX = _gameSet.HERO_SLOT_MAX;
                    Local_Info.HERO_SELL_CASH = _gameSet.HERO_EQUIP_SELL_GEM;
                    Local_Info.HERO_EQUIP_SELL_ENCHANT = _gameSet.HERO_EQUIP_SELL_ENCHANT;
                    Local_Info.HERO_REFRESH_GEM = _gameSet.HERO_REFRESH_GEM;
                    Local_Info.HERO_REFRESH_RECRUIT_MAX = _gameSet.HERO_REFRESH_RECRUIT_MAX;

                    Local_Info.RELIC_SLOT_MAX = _gameSet.RELIC_SLOT_MAX;
                    Local_Info.RELIC_CHANG_CASH = _gameSet.RELIC_REFRESH_GEM;
                    Local_Info.RELIC_SELL_CASH = _gameSet.RELIC_EQUIP_SELL_GEM;

                    Local_Info.DAILY_QUEST_RESET_CASH = _gameSet.DAILY_QUEST_RESET_GEM;
                    // The server sends this refresh time in minutes and Local_Info stores seconds,
                    // so 30 becomes 1800. PVP play time and tower refresh time below are converted
                    // the same way.
                    Local_Info.DUNGEON_TICKET_TIME_SEC = _gameSet.STAGE_NOR_REFRESH_TIME * 60;
                    Local_Info.DUNGEON_TICKET_MAX = _gameSet.STAGE_NOR_ENTRY_MAX;
                    Local_Info.NICK_CREATE_GEM = _gameSet.NICK_CREATE_GEM;
                    Local_Info.OFFLINE_GOLD_GEM = _gameSet.OFFLINE_GOLD_GEM;
                    Local_Info.REVIVE_ABLE_NUM = _gameSet.REVIVE_ABLE_NUM;

                    Local_Info.PVP_ENTER_MAX = _gameSet.STAGE_PVP_ENTRY_MAX;
                    Local_Info.PVP_CHANGE_USER_CASH = _gameSet.STAGE_PVP_CHANGE_USER_GEM;
                    Local_Info.PVP_PLAY_TIME_SEC = _gameSet.STAGE_PVP_PLAY_TIME * 60;
                    Local_Info.PVP_ENTER_RESET_CASH = _gameSet.STAGE_PVP_ENTRY_RESET_GEM;

                    Local_Info.TOWER_ENTER_MAX = _gameSet.STAGE_TOWER_ENTRY_MAX;
                    Local_Info.TOWER_ENTER_REFRESH_TIME_SEC = _gameSet.STAGE_TOWER_REFRESH_TIME * 60;

                    // Item slot expansion prices arrive as one value that
                    // Local_Info.SetItemSlotBuyCash interprets.
                    Local_Info.SetItemSlotBuyCash(_gameSet.ITEM_SLOT_EXPAND_INFO);

                    // Only the first USER_MAIN_INFO row is used as the player's account record.
                    ACCOUNT_USER_INFO_RESPONSE.USER_MAIN_INFO_DATA _user = _response.USER_MAIN_INFO[0];
                    UserDataManager.i.ACC_ID = _user.ACC_ID;
                    UserDataManager.i.level = _user.KNIGHT_LEVEL;
                    UserDataManager.i.revive_num = _user.REVIVE_NUM;
                    UserDataManager.i.tribe_index = _user.REVIVE_HERO;
                    // REVIVE_HERO is turned into a single-bit tribe value: 0 stays 0, and n maps
                    // to 1 << (n - 1). So 1 gives 1 and 3 gives 4. The raw index is kept
                    // separately in tribe_index.
                    UserDataManager.i.tribe = (CHARACTER_TRIBE)(_user.REVIVE_HERO == 0 ? 0 : 1 << (_user.REVIVE_HERO - 1));
                    UserDataManager.i.ACCRUE_DAY = _user.ATTENDACNE_ACCRUE_NUM;
                    // The server sends the flag as an integer, and only 1 counts as true.
                    UserDataManager.i.TUTORIAL_IS_REWARD = _user.TUTORIAL_IS_REWARD == 1 ? true : false;
                    UserDataManager.i.big_accrue_wing = new CustomBigInteger(_user.ACCRUE_MEDAL);
                    UserDataManager.i.accure_stage_max = _user.ACCURE_STAGE_MAX;
                    UserDataManager.i.accure_stage_total = _user.ACCURE_STAGE_TOTAL;
                    UserDataManager.i.INAPP_MONTH_TYPE = _user.INAPP_MONTH_TYPE;
                    UserDataManager.i.INAPP_MONTH_ORDER_ID = _user.INAPP_MONTH_ORDER_ID;
                    UserDataManager.i.INAPP_MONTH_START_TIME = _user.INAPP_MONTH_START_TIME;
                    UserDataManager.i.INAPP_MONTH_END_TIME = _user.INAPP_MONTH_END_TIME;

                    // The comparison runs before CountMail is overwritten, so it sees the previous
                    // count. Any change, up or down, plays the new-message sound.
                    if (UserDataManager.i.CountMail != _user.NEW_POST_NUM)
                    {
                        SoundManager.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "new_message", false), 1f, "mp3");
                    }
                    UserDataManager.i.CountMail = _user.NEW_POST_NUM;
                    //상점 구매 횟수 저장
                    UserDataManager.i.SetShopPrimium(_user.ATTRIBUTE_STATUS_INFO);

                    UserDataManager.i.SERVER_ID = _user.USE_SERVER_ID;
                    // server_list must be assigned before the lookup further down, which finds the
                    // nickname by SERVER_ID.
                    UserDataManager.i.server_list = _response.USER_SERVER_INFO;

                    // The knight and play achievement status strings are passed under ids 1 and 2
                    // respectively.
                    MissionManager.i.SetAchievements(1, _user.ACHIEVE_KNIGHT_STATUS_INFO);
                    MissionManager.i.SetAchievements(2, _user.ACHIEVE_PLAY_STATUS_INFO);

                    // The nickname comes from the server_list entry whose SERVER_ID equals the
                    // USE_SERVER_ID assigned just above, so this must stay after both assignments.
                    var _setData = UserDataManager.i.server_list.Find(I => I.SERVER_ID == UserDataManager.i.SERVER_ID);
                    UserDataManager.i.ACC_NICK = _setData.GAME_NICK;
                    // Save runs after the nickname is set, so the persisted user data includes it.
                    UserDataManager.i.Save();

                    // Balances are replaced with the server's totals rather than added to.
                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, _user.GEM);
                    MoneyManager.i.SetMoney(MONEY_TYPE.MEDAL, _user.MEDAL);
                    MoneyManager.i.SetMoney(MONEY_TYPE.RUBY, _user.RUBY);

                    MaterialManager.i.SetMaterial(MATERIAL_TYPE.CLOTH, _user.RELIC_CLOTH);
                    MaterialManager.i.SetMaterial(MATERIAL_TYPE.LEATHER, _user.RELIC_LEATHER);
                    MaterialManager.i.SetMaterial(MATERIAL_TYPE.IRON, _user.RELIC_IRON);
                    MaterialManager.i.SetMaterial(MATERIAL_TYPE.PARTS, _user.RELIC_PARTS);

                    MoneyManager.i.SetMoney(MONEY_TYPE.TICKET, _user.UPGRADE_TICKET);
                    MoneyManager.i.SetMoney(MONEY_TYPE.RECRUIT_TICKET, _user.RECRUIT_TICKET);

                    // Inventory slot counts come from the user row, while the slot maximums came
                    // from the game settings row above.
                    HeroManager.i.HERO_SLOT_NUM = _user.INVEN_HERO;
                    RelicsManager.i.RELIC_SLOT_NUM = _user.INVEN_RELIC;

                    // Open events are loaded before the shop timers below, because those timers
                    // query IsOpenEvent and GetOpentEventValue.
                    OpenEventManager.i.SetOpenEvent(_response.GAME_PLAY_OPEN_EVENT_INFO);
                    OpenEventManager.i.SetOpenEventCount(_response.USER_PLAY_OPEN_EVENT_INFO);

                    //ChangeShopData
                    if (!string.IsNullOrEmpty(_user.SHOP_BUY_HERO_EQUIP_INFO))
                    {
                        // The hero shop contents and timer are refreshed only when the server sent
                        // hero shop data. changTime is parsed from a yyyyMMddHHmmss string into
                        // milliseconds and shortened by the event's minutes, so a value of 10
                        // subtracts 600000.
                        HeroManager.i.HeroShopRefresh(_user.SHOP_BUY_HERO_EQUIP_INFO);
                        var time = new GDateTime(_user.SHOP_BUY_HERO_REFRESH_TIME, "yyyyMMddHHmmss");
                        HeroManager.i.changTime = time.GetTimeMilliSecond();
                        // The condition and the amount both use HERO_SHOP_CHANG_TIME. The relic
                        // branch uses the same type for both.
                        if (OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_TIME))
                        {
                            var minutes = OpenEventManager.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_TIME);
                            HeroManager.i.changTime -= (minutes * 60) * 1000;
                        }
                    }

                    // USER_ITEM_INFO mixes heroes and relics, and CATEGORY splits them. Heroes are
                    // set, sorted and saved in that order.
                    var heroList = _response.USER_ITEM_INFO.FindAll(I => I.CATEGORY == (int)MATERIAL_TYPE.HERO);
                    HeroManager.i.SetHero(heroList);
                    HeroManager.i.OnHeroSort();
                    HeroManager.i.Save();

                    SkillManager.i.SetSkill(_response.USER_BLOCK_SKILL_INFO);

                    // Relic shop contents and relic refresh time are checked separately. A missing
                    // refresh time resets changTime to 0 instead of keeping an old value.
                    if (!string.IsNullOrEmpty(_user.SHOP_BUY_RELIC_EQUIP_INFO))
                    {
                        RelicsManager.i.RelicsShopRefresh(_user.SHOP_BUY_RELIC_EQUIP_INFO);
                    }
                    if (!string.IsNullOrEmpty(_user.SHOP_BUY_RELIC_REFRESH_TIME))
                    {
                        var time = new GDateTime(_user.SHOP_BUY_RELIC_REFRESH_TIME, "yyyyMMddHHmmss");
                        RelicsManager.i.changTime = time.GetTimeMilliSecond();
                        if (OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_TIME))
                        {
                            var minutes = OpenEventManager.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_TIME);
                            RelicsManager.i.changTime -= (minutes * 60) * 1000;
                        }
                    }
                    else
                    {
                        RelicsManager.i.changTime = 0;
                    }

                    // ClearRelics runs before the server's relic items are applied with SetRelics
                    // and then saved.
                    RelicsManager.i.ClearRelics();
                    var relicsList = _response.USER_ITEM_INFO.FindAll(I => I.CATEGORY == (int)MATERIAL_TYPE.RELICS);
                    RelicsManager.i.SetRelics(relicsList);
                    RelicsManager.i.Save();

                    // The buff list is rebuilt after heroes and relics have both been loaded.
                    BuffManager.i.UpdateBuffList();

                    HeroManager.i.CheckTicketRefresh();

                    // PVP league and tower stage data come from their own response lists. Each
                    // deck entry is then applied by its TYPE.
                    UserDataManager.i.SetPvpLeague(_response.USER_STAGE_PVP_INFO);
                    UserDataManager.i.SetTowerStage(_response.USER_STAGE_TOWER_INFO);
                    foreach (var deck_hero in _response.USER_STAGE_HERO_DECK_INFO)
                    {
                        HeroManager.i.SetHeroPveDeck(deck_hero.TYPE, deck_hero.HERO_INFO);
                    }
                    // match_info, PVP rank and tower enemy key are updated only when the list has
                    // at least one element. Otherwise the previous values stay.
                    if (_response.USER_STAGE_OPEN_EVENT_INFO != null && _response.USER_STAGE_OPEN_EVENT_INFO.Count > 0)
                    {
                        UserDataManager.i.match_info = _response.USER_STAGE_OPEN_EVENT_INFO[0];
                        UserDataManager.i.SetPvpRank(UserDataManager.i.match_info.STAGE_PVP_RANK_INFO);
                        UserDataManager.i.SetTowerStageKey(UserDataManager.i.match_info.STAGE_TOWER_ENEMY_INFO);
                    }
                    DungeonManager.i.SetOpenID(_response.USER_STAGE_NORMAL_INFO);

                    // Both purchase-count strings, matching the two lists sent in the request, go
                    // through the same SetInappLimit.
                    ShopManager.i.SetInappLimit(_user.INAPP_BUY_NUM_STATUS_INFO);
                    ShopManager.i.SetInappLimit(_user.INAPP_BUY_NUM_STATUS_ALL_INFO);

                    // Attendance streak reward definitions come from the game settings row, while
                    // the player's progress and current id come from the user row.
                    RewardManager.i.SetRewardData(_gameSet.ATTENDANCE_STREAK_REWARD_INFO);
                    RewardManager.i.SetRewardStat(_user.ATTENDANCE_STREAK_STATUS_INFO, _user.ATTENDANCE_STREAK_NOW_ID);
                }
                // The action runs after all state updates and receives the server's result even
                // when it is not OK.
                action.Invoke(_result);
            }, true));
    }

    /// <summary>
    /// 닉네임 설정
    /// </summary>
    /// <param name="nickName"></param>
    /// <param name="action"></param>
    public void Net_NickName(string nickName, Action<NET_RESULT> action)
    {
        // The request carries the account key and the requested nickname. Validation is left to
        // the server's RETURN_V.
        NICK_CREATE_INFO_POST _post = new NICK_CREATE_INFO_POST();
        _post.NICK_CREATE_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        _post.NICK_CREATE_INFO.GAME_NICK = nickName;

        string TDATA = JsonUtility.ToJson(_post);

        Dictionary<string, string> _data = new Dictionary<string, string>()
        {
            { "TKEY",  UserDataManager.i.TKEY },
            { "TDATA", TDATA },
        };
        StartCoroutine(NetPost("Community/Get_Nick_Create_Info.aspx", _data,
            (type, _result_Json) =>
            {
                // 타임 종료
                if (type == NET_RESULT.TIME_OVER)
                {
                    action.Invoke(NET_RESULT.TIME_OVER);
                    return;
                }
                if (type == NET_RESULT.ERROR)
                {
                    action.Invoke(NET_RESULT.ERROR);
                    return;
                }
                // On OK the first NICK_CREATE_INFO row gives the new gem total, the accepted
                // nickname and the change count.
                NICK_CREATE_INFO_RESPONSE _response = JsonUtility.FromJson<NICK_CREATE_INFO_RESPONSE>(_result_Json);
                NET_RESULT _result = (NET_RESULT)_response.RETURN_V;
                if (_result == NET_RESULT.OK)
                {
                    NICK_CREATE_INFO_RESPONSE.NICK_CREATE_INFO_DATA _success = _response.NICK_CREATE_INFO[0];

                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, _success.GEM);

                    UserDataManager.i.ACC_NICK = _success.GAME_NICK;

                    // The nickname is written both to ACC_NICK and to server_info, together with
                    // CHANGE_NICK_NUM, before saving.
                    UserDataManager.i.server_info.GAME_NICK = _success.GAME_NICK;
                    UserDataManager.i.server_info.CHANGE_NICK_NUM = _success.CHANGE_NICK_NUM;

                    UserDataManager.i.Save();
                }
                action.Invoke(_result);
            }, true));
    }

    /// <summary>
    /// 튜토리얼완료 보상받기
    /// </summary>
    /// <param name="action"></param>
    public void Net_Tutorial_Reward(Action<NET_RESULT> action)
    {
        // The tutorial reward request needs only the account key.
        NTUTORIAL_UPDATE_REWARD_INFO_POST _post = new NTUTORIAL_UPDATE_REWARD_INFO_POST();
        _post.TUTORIAL_UPDATE_REWARD_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;

        string TDATA = JsonUtility.ToJson(_post);

        Dictionary<string, string> _data = new Dictionary<string, string>()
        {
            { "TKEY",  UserDataManager.i.TKEY },
            { "TDATA", TDATA },
        };
        StartCoroutine(NetPost("Community/Get_Tutorial_Update_Reward_Info.aspx", _data,
            (type, _result_Json) =>
            {
                // 타임 종료
                if (type == NET_RESULT.TIME_OVER)
                {
                    action.Invoke(NET_RESULT.TIME_OVER);
                    return;
                }
                if (type == NET_RESULT.ERROR)
                {
                    action.Invoke(NET_RESULT.ERROR);
                    return;
                }
                TUTORIAL_UPDATE_REWARD_INFO_RESPONSE _response = JsonUtility.FromJson<TUTORIAL_UPDATE_REWARD_INFO_RESPONSE>(_result_Json);
                NET_RESULT _result = (NET_RESULT)_response.RETURN_V;
                if (_result == NET_RESULT.OK)
                {
                    // The response gives the new GEM and RUBY totals, which replace the local
                    // balances.
                    TUTORIAL_UPDATE_REWARD_INFO_RESPONSE.TUTORIAL_UPDATE_REWARD_INFO_DATA _success = _response.TUTORIAL_UPDATE_REWARD_INFO[0];

                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, _success.GEM);
                    MoneyManager.i.SetMoney(MONEY_TYPE.RUBY, _success.RUBY);

                    // The local flag is set to match what the server now reports, so a later
                    // NetUserInfo reads TUTORIAL_IS_REWARD as 1 consistently.
                    UserDataManager.i.TUTORIAL_IS_REWARD = true;
                    UserDataManager.i.Save();
                }
                action.Invoke(_result);
            }, true));
    }

    /// <summary>
    /// 우편 받기
    /// </summary>
    /// <param name="action"></param>
    public void Net_Mail_List_Info(Action<NET_RESULT> action)
    {
        // The mail list request needs only the account key, and the server returns the full list.
        POST_LIST_INFO_POST _post = new POST_LIST_INFO_POST();
        _post.POST_LIST_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;

        string TDATA = JsonUtility.ToJson(_post);

        Dictionary<string, string> _data = new Dictionary<string, string>()
        {
            { "TKEY",  UserDataManager.i.TKEY },
            { "TDATA", TDATA },
        };
        StartCoroutine(NetPost("Community/Get_Post_list_Info.aspx", _data,
            (type, _result_Json) =>
            {
                // 타임 종료
                if (type == NET_RESULT.TIME_OVER)
                {
                    action.Invoke(NET_RESULT.TIME_OVER);
                    return;
                }
                if (type == NET_RESULT.ERROR)
                {
                    action.Invoke(NET_RESULT.ERROR);
                    return;
                }
                POST_LIST_INFO_RESPONSE _response = JsonUtility.FromJson<POST_LIST_INFO_RESPONSE>(_result_Json);
                NET_RESULT _result = (NET_RESULT)_response.RETURN_V;
                // Expired mail is filtered on the client. The local time is formatted as
                // yyyyMMddHHmmss and parsed to a long, and since the digits run from the largest
                // unit to the smallest, numeric order matches time order. Entries whose
                // P_DELETE_TIME is at or before now are removed before the rest goes to AddMail.
                if (_result == NET_RESULT.OK)
                {
                    // 만료된 우편 지우기
                    var _date = long.Parse(DateTime.Now.ToString("yyyyMMddHHmmss"));

                    // 만료기간 지나서 지워야할 우편들.
                    _response.POST_LIST_INFO.RemoveAll(I => long.Parse(I.P_DELETE_TIME) <= _date);

                    // 우편 추가
                    UserDataManager.i.AddMail(_response.POST_LIST_INFO);
                }
                // On non-OK results AddMail is skipped and the existing local mail is left
                // unchanged.
                action.Invoke(_result);
            }, true));
    }

    /// <summary>
    /// 우편 아이템 한개 받기 + 읽음 처리
    /// </summary>
    /// <param name="action"></param>
    public void Net_Mail_Recv_Info(int POST_INVEN, string POST_UKEY, int SELECT_ITEM_ID, Action<NET_RESULT, int, List<POST_RECV_INFO_RESPONSE.ITEM_ADD_INFO_DATA>> action)
    {
        // POST_INVEN, POST_UKEY and SELECT_ITEM_ID are forwarded unchanged, so the server decides
        // which mail and which item are received.
        POST_RECV_INFO_POST _post = new POST_RECV_INFO_POST();
        _post.POST_RECV_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        _post.POST_RECV_INFO.POST_INVEN = POST_INVEN;
        _post.POST_RECV_INFO.POST_UKEY = POST_UKEY;
        _post.POST_RECV_INFO.SELECT_ITEM_ID = SELECT_ITEM_ID;

        string TDATA = JsonUtility.ToJson(_post);

        Dictionary<string, string> _data = new Dictionary<string, string>()
        {
            { "TKEY",  UserDataManager.i.TKEY },
            { "TDATA", TDATA },
        };
        StartCoroutine(NetPost("Community/Get_Post_Recv_Info.aspx", _data,
            (type, _result_Json) =>
            {
                // 타임 종료
                if (type == NET_RESULT.TIME_OVER)
                {
                    // Failure paths report zero returned gems and a null item list, so callers
                    // must handle a null list.
                    action.Invoke(NET_RESULT.TIME_OVER, 0, null);
                    return;
                }
                if (type == NET_RESULT.ERROR)
                {
                    action.Invoke(NET_RESULT.ERROR, 0, null);
                    return;
                }
                POST_RECV_INFO_RESPONSE _response = JsonUtility.FromJson<POST_RECV_INFO_RESPONSE>(_result_Json);
                NET_RESULT _result = (NET_RESULT)_response.RETURN_V;
                // reset_gem stays 0 unless a POST_RECV_INFO row arrives.
                int reset_gem = 0;
                if (_result == NET_RESULT.OK)
                {
                    if (_response.ITEM_ADD_INFO.Count > 0)
                    {
                        // Only hero and relic categories create local entries here. An EQUIP of 0
                        // maps to NOT_EQUIP and anything else to SLOT_1. Other categories stay in
                        // the list for the caller only.
                        foreach (var _success in _response.ITEM_ADD_INFO)
                        {
                            if (_success.CATEGORY == (int)MATERIAL_TYPE.HERO)
                            {
                                HeroManager.i.SetHero(_success.UKEY, _success.ID, _success.GRADE, 0, _success.EQUIP == 0 ? SLOT_TYPE.NOT_EQUIP : SLOT_TYPE.SLOT_1, "0");
                            }
                            else if (_success.CATEGORY == (int)MATERIAL_TYPE.RELICS)
                            {
                                RelicsManager.i.SetRelics(_success.UKEY, _success.ID, _success.GRADE, 0, _success.EQUIP == 0 ? SLOT_TYPE.NOT_EQUIP : SLOT_TYPE.SLOT_1, "0", "0");
                            }
                        }
                    }
                    if (_response.POST_RECV_INFO.Count > 0)
                    {
                        // 읽음 처리
                        var _successMail = _response.POST_RECV_INFO[0];
                        // POST_READ_UKEY_INFO is a comma list of mail keys. A string of one
                        // character or fewer is ignored, and keys with no local mail are skipped.
                        if (!string.IsNullOrEmpty(_successMail.POST_READ_UKEY_INFO) && _successMail.POST_READ_UKEY_INFO.Length > 1)
                        {
                            var _readList = _successMail.POST_READ_UKEY_INFO.Split(',');
                            foreach (var _read in _readList)
                            {
                                var _mailData = UserDataManager.i.GetMailData(_read);
                                if (_mailData != null)
                                    _mailData.READ = true;

                            }
                        }
                        // 돌아가는 젬
                        reset_gem = _successMail.ITEM_RELIC_EXCHANGE_GEM;
                        // The received mail reports full balances, which overwrite the local money
                        // and material totals.
                        MoneyManager.i.SetMoney(MONEY_TYPE.GEM, _successMail.GEM);
                        MoneyManager.i.SetMoney(MONEY_TYPE.MEDAL, _successMail.MEDAL);
                        MoneyManager.i.SetMoney(MONEY_TYPE.RUBY, _successMail.RUBY);

                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.CLOTH, _successMail.RELIC_CLOTH);
                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.IRON, _successMail.RELIC_IRON);
                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.LEATHER, _successMail.RELIC_LEATHER);
                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.PARTS, _successMail.RELIC_PARTS);

                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.TICKET, _successMail.UPGRADE_TICKET);
                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.RECRUIT_TICKET, _successMail.RECRUIT_TICKET);

                        // 뽑기 정보
                        switch (_successMail.GACHA_TYPE)
                        {
                            // For GACHA_TYPE values 4 through 7, a synthetic entry is appended
                            // with CATEGORY 3, ID set to the type and GRADE set to the amount. It
                            // is added after the hero and relic loop, so no manager applies it; it
                            // only reaches the caller.
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                POST_RECV_INFO_RESPONSE.ITEM_ADD_INFO_DATA gacha_data = new POST_RECV_INFO_RESPONSE.ITEM_ADD_INFO_DATA()
                                {
                                    CATEGORY = 3,
                                    ID = _successMail.GACHA_TYPE,
                                    GRADE = _successMail.GACHA_AMOUNT,
                                };
                                _response.ITEM_ADD_INFO.Add(gacha_data);
                                break;
                        }
                    }

                    // On OK the caller gets reset_gem and the item list, including any synthetic
                    // entry. Non-OK results give a null list.
                    action.Invoke(_result, reset_gem, _response.ITEM_ADD_INFO);
                }
                else
                    action.Invoke(_result, reset_gem, null);
            }, true));
    }

    /// <summary>
    /// 우편 삭제
    /// </summary>
    /// <param name="action"></param>
    public void Net_Mail_Del_Info(string ukey, Action<NET_RESULT> action)
    {
        // Deletion sends one POST_UKEY, and the server answers with the keys it actually removed.
        POST_DEL_INFO_POST _post = new POST_DEL_INFO_POST();
        _post.POST_DEL_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        _post.POST_DEL_INFO.POST_UKEY = ukey;

        string TDATA = JsonUtility.ToJson(_post);

        Dictionary<string, string> _data = new Dictionary<string, string>()
        {
            { "TKEY",  UserDataManager.i.TKEY },
            { "TDATA", TDATA },
        };
        StartCoroutine(NetPost("Community/Get_Post_Del_Info.aspx", _data,
            (type, _result_Json) =>
            {
                // 타임 종료
                if (type == NET_RESULT.TIME_OVER)
                {
                    action.Invoke(NET_RESULT.TIME_OVER);
                    return;
                }
                if (type == NET_RESULT.ERROR)
                {
                    action.Invoke(NET_RESULT.ERROR);
                    return;
                }
                POST_DEL_INFO_RESPONSE _response = JsonUtility.FromJson<POST_DEL_INFO_RESPONSE>(_result_Json);
                NET_RESULT _result = (NET_RESULT)_response.RETURN_V;
                if (_result == NET_RESULT.OK)
                {
                    // Each key in the comma-separated POST_DEL_UKEY_INFO is removed locally.
                    // CountMail then takes the server's NEW_POST_NUM, and the sound plays on any
                    // change, as in NetUserInfo.
                    if (_response.POST_DEL_INFO.Count > 0)
                    {
                        var _success = _response.POST_DEL_INFO[0];
                        var _successArray = _success.POST_DEL_UKEY_INFO.Split(',');
                        foreach (var _key in _successArray)
                        {
                            UserDataManager.i.RemoveMail(_key);
                        }
                        if (UserDataManager.i.CountMail != _success.NEW_POST_NUM)
                        {
                            SoundManager.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "new_message", false), 1f, "mp3");
                        }
                        UserDataManager.i.CountMail = _success.NEW_POST_NUM;
                    }
                }
                // The result is reported whether or not any deletion rows were returned.
                action.Invoke(_result);
            }, true));
    }
}
