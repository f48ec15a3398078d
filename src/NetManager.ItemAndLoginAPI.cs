/*
 * Sends item, shop, in-app payment, coupon and login requests to the game server and applies the
 * replies to the client's manager singletons. Every public method follows one path: build a
 * request object stamped with UserDataManager's ACC_UKEY, serialize it with JsonUtility, put it
 * under the TDATA key beside the TKEY session key, and start the NetPost coroutine with an
 * endpoint path and a callback. Each callback passes TIME_OVER or ERROR straight to the caller
 * without parsing. Otherwise it reads RETURN_V as the NET_RESULT, changes local state only on
 * SUCCESS, and then hands that result to the caller. NetLogin stores ACC_UKEY, TKEY and the cipher
 * client key on success, and the other requests here read those values when they build their
 * payloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 서버, 클라이언트간 통신 매니저
/// </summary>
public partial class NetManager : MonoSingleton<NetManager>
{
    /// <summary>
    /// 타임티켓 갱신
    /// </summary>
    /// <param name="action"></param>
    public void Net_Hero_Shop_Ticket_Refresh(Action<NET_RESULT> action)
    {
        // Only ACC_UKEY is sent, and the server answers with this account's recruit ticket count
        // and its shop refresh time.
        ITEM_SHOP_HERO_RECHARGE_INFO_POST post_data = new ITEM_SHOP_HERO_RECHARGE_INFO_POST();
        post_data.ITEM_SHOP_HERO_RECHARGE_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;

        string jsonData = JsonUtility.ToJson(post_data);

        // TKEY carries the session key stored by NetLogin and TDATA carries the JSON body; every
        // request in this class uses these two keys.
        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };
        // The trailing flag is false here and in Net_HeroGetList and Net_Equip_Enchant, and true
        // in every other method; what it changes is decided inside NetPost.
        StartCoroutine(NetPost("Item/Get_Item_Shop_Hero_Recharge_Info.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {

            // Transport failures return before any JSON is parsed, so no manager state is touched
            // on timeout or error.
            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            ITEM_SHOP_HERO_RECHARGE_INFO_ESPONSE responseData = JsonUtility.FromJson<ITEM_SHOP_HERO_RECHARGE_INFO_ESPONSE>(_result_Json);

            // RETURN_V is the server's own status code, cast directly onto NET_RESULT; any value
            // other than SUCCESS skips the updates below but is still forwarded to action.
            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            if (result == NET_RESULT.SUCCESS)
            {
                // On success the first entry of the response list is read without a length check,
                // so this code relies on the server sending at least one row.
                ITEM_SHOP_HERO_RECHARGE_INFO_ESPONSE.ITEM_SHOP_HERO_RECHARGE_INFO_DATA _data = responseData.ITEM_SHOP_HERO_RECHARGE_INFO[0];

                MoneyManager.i.SetMoney(MONEY_TYPE.RECRUIT_TICKET, _data.RECRUIT_TICKET);

                // SHOP_BUY_REFRESH_TIME arrives as a yyyyMMddHHmmss string; it is parsed into a
                // GDateTime and stored on HeroManager as milliseconds.
                GDateTime tempTime = new GDateTime(_data.SHOP_BUY_REFRESH_TIME, "yyyyMMddHHmmss");
                HeroManager.i.changTime = tempTime.GetTimeMilliSecond();

                if (OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_TIME))
                {
                    long temp = OpenEventManager.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_TIME);

                    // The event value is in minutes and changTime is in milliseconds, so it is
                    // scaled by 60 * 1000. For example, 30 becomes 1,800,000 ms, which moves the
                    // refresh moment 30 minutes earlier. Entry is gated on HERO_SHOP_CHANG_TIME,
                    // the same event the amount is read from.
                    HeroManager.i.changTime -= temp * 60 * 1000;
                }

                // Runs after the event adjustment, so the ticket check sees the final refresh
                // time, which may have been moved earlier.
                HeroManager.i.CheckTicketRefresh();
            }

            action(result);

        }, false));
    }

    /// <summary>
    /// 영웅 도감 리스트
    /// </summary>
    /// <param name="action"></param>
    public void Net_HeroGetList(Action<NET_RESULT> action)
    {
        // Fetches the hero IDs for the collection book and passes each one to HeroManager.
        HERO_GET_LIST_POST post_data = new HERO_GET_LIST_POST();
        post_data.HERO_GET_LIST.ACC_UKEY = UserDataManager.i.ACC_UKEY;

        string jsonData = JsonUtility.ToJson(post_data);

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };
        StartCoroutine(NetPost("Member/User_Hero_Get_List.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {

            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            HERO_GET_LIST_RESPONSE responseData = JsonUtility.FromJson<HERO_GET_LIST_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            if (result == NET_RESULT.SUCCESS)
            {
                // The server returns the IDs as one comma-separated string. RemoveEmptyEntries
                // drops the empty pieces left by doubled or trailing commas, so "3,,7," leads to
                // Add_BookList(3) and then Add_BookList(7), and an empty string adds nothing.
                string[] HERO_GET_LIST = responseData.HERO_GET_LIST.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < HERO_GET_LIST.Length; i++)
                {
                    HeroManager.i.Add_BookList(int.Parse(HERO_GET_LIST[i]));
                }
            }

            action(result);

        }, false));
    }

    #region 인앱 결제
    /// <summary>
    /// 인앱 결제 초기화 정보 받기
    /// </summary>
    /// <param name="action"></param>
    public void Net_InApp_Init(string order_id, Action<NET_RESULT, string> action)
    {
        // Asks the server to open a purchase for order_id and passes back the TRADE_UKEY it
        // issues; Net_InApp_Verify takes a parameter with the same name.
        ITEM_INAPP_INIT_INFO_POST post_data = new ITEM_INAPP_INIT_INFO_POST();
        post_data.ITEM_INAPP_INIT_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        post_data.ITEM_INAPP_INIT_INFO.ORDER_ID = order_id;

        string jsonData = JsonUtility.ToJson(post_data).ToString();

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };
        StartCoroutine(NetPost("Item/Get_Item_Inapp_Init_Info.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {

            if (type == NET_RESULT.TIME_OVER)
            {
                // Failures pass null for the trade key, unlike the string.Empty that non-success
                // results receive below.
                action(NET_RESULT.TIME_OVER, null);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR, null);
                return;
            }

            ITEM_INAPP_INIT_INFO_RESPONSE responseData = JsonUtility.FromJson<ITEM_INAPP_INIT_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            // Starts empty, so a non-success result, or a success with an empty list, still gives
            // the caller a non-null key.
            string TRADE_UKEY = string.Empty;

            if (result == NET_RESULT.SUCCESS)
            {
                // Unlike most methods here, this one checks the list length before reading the
                // first row.
                if (responseData.ITEM_INAPP_INIT_INFO.Count > 0)
                {
                    TRADE_UKEY = responseData.ITEM_INAPP_INIT_INFO[0].TRADE_UKEY;
                }
            }

            action(result, TRADE_UKEY);

        }, true));
    }

    /// <summary>
    /// 인앱 결제 검증
    /// </summary>
    /// <param name="action"></param>
    public void Net_InApp_Verify(string TRADE_UKEY, string PURCHASEDATA, string SIGNATURE, string RECEIPTDATA, string MARKETTID, string date, Action<NET_RESULT> action)
    {
        // Sends the store purchase payload, signature, receipt, market ID and buy date together
        // with TRADE_UKEY so the server can verify them.
        ITEM_INAPP_VERIFY_INFO_POST post_data = new ITEM_INAPP_VERIFY_INFO_POST();
        post_data.ITEM_INAPP_VERIFY_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        post_data.ITEM_INAPP_VERIFY_INFO.TRADE_UKEY = TRADE_UKEY;
        post_data.ITEM_INAPP_VERIFY_INFO.PURCHASEDATA = PURCHASEDATA;
        post_data.ITEM_INAPP_VERIFY_INFO.SIGNATURE = SIGNATURE;
        post_data.ITEM_INAPP_VERIFY_INFO.RECEIPTDATA = RECEIPTDATA;
        post_data.ITEM_INAPP_VERIFY_INFO.MARKETTID = MARKETTID;
        post_data.ITEM_INAPP_VERIFY_INFO.BUYDATE = date;

        string jsonData = JsonUtility.ToJson(post_data).ToString();

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };

        StartCoroutine(NetPost("Item/Get_Item_Inapp_Verify_Info.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {

            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            ITEM_INAPP_VERIFY_INFO_RESPONSE responseData = JsonUtility.FromJson<ITEM_INAPP_VERIFY_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            if (result == NET_RESULT.SUCCESS)
            {
                if (responseData.ITEM_INAPP_VERIFY_INFO.Count > 0)
                {
                    ITEM_INAPP_VERIFY_INFO_RESPONSE.ITEM_INAPP_VERIFY_INFO_DATA _data = responseData.ITEM_INAPP_VERIFY_INFO[0];

                    // The monthly in-app fields are copied as they arrive into UserDataManager;
                    // the start and end times are not parsed here.
                    UserDataManager.i.INAPP_MONTH_TYPE = _data.INAPP_MONTH_TYPE;
                    UserDataManager.i.INAPP_MONTH_ORDER_ID = _data.INAPP_MONTH_ORDER_ID;
                    UserDataManager.i.INAPP_MONTH_START_TIME = _data.INAPP_MONTH_START_TIME;
                    UserDataManager.i.INAPP_MONTH_END_TIME = _data.INAPP_MONTH_END_TIME;

                    // This comparison must run before CountMail is overwritten below. The sound
                    // plays whenever the server's unread count differs from the local one,
                    // including when it goes down.
                    if (UserDataManager.i.CountMail != _data.NEW_POST_NUM)
                    {
                        SoundManager.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "new_message", false), 1.0f, "mp3");
                    }

                    UserDataManager.i.CountMail = _data.NEW_POST_NUM;
                }

                // Skill additions are checked separately from the verify list above, so they are
                // applied even when that list is empty.
                if (responseData.USER_BLOCK_SKILL_ADD_INFO.Count > 0)
                {
                    SkillManager.i.SetSkill(responseData.USER_BLOCK_SKILL_ADD_INFO);
                }
            }

            action(result);

        }, true));
    }

    /// <summary>
    /// 인앱 결제 초기화 정보 받기 - mycard
    /// </summary>
    /// <param name="action"></param>
    public void Net_InApp_Init_MyCard(string ORDER_ID, string PRODUCT_ID, string PRODUCT_NAME, Action<NET_RESULT, string, string> action)
    {
        // Requests an auth code and a trade key from the payment/mycard auth endpoint, sending the
        // order ID, product ID and product name.
        ITEM_INAPP_INIT_MYCARD_POST post_data = new ITEM_INAPP_INIT_MYCARD_POST();
        post_data.TELNENEX_MYCARD_AUTH.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        post_data.TELNENEX_MYCARD_AUTH.ORDER_ID = ORDER_ID;
        post_data.TELNENEX_MYCARD_AUTH.PRODUCT_ID = PRODUCT_ID;
        post_data.TELNENEX_MYCARD_AUTH.PRODUCT_NAME = PRODUCT_NAME;

        string jsonData = JsonUtility.ToJson(post_data).ToString();

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };
        StartCoroutine(NetPost("payment/mycard/Mycard_Auth.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {
            // Declared before the failure checks, so timeout and error callbacks receive
            // string.Empty for both values rather than the null that Net_InApp_Init passes.
            string AUTH_CODE = string.Empty;
            string TRADE_UKEY = string.Empty;

            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER, AUTH_CODE, TRADE_UKEY);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR, AUTH_CODE, TRADE_UKEY);
                return;
            }

            ITEM_INAPP_INIT_MYCARD_RESPONSE responseData = JsonUtility.FromJson<ITEM_INAPP_INIT_MYCARD_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            if (result == NET_RESULT.SUCCESS)
            {
                // The auth code is read from the nested TELNENEX_MYCARD_AUTH_RESP object, while
                // TRADE_UKEY sits at the top level of the response.
                AUTH_CODE = responseData.TELNENEX_MYCARD_AUTH_RESP.AuthCode;
                TRADE_UKEY = responseData.TRADE_UKEY;
            }

            action(result, AUTH_CODE, TRADE_UKEY);

        }, true));
    }

    /// <summary>
    /// [Mycard]인앱 결제 완료 처리하기
    /// </summary>
    /// <param name="action"></param>
    public void Net_InApp_PayCompleted_MyCard(string COMPLATED_RESULT, string TRADE_UKEY, Action<NET_RESULT> action)
    {
        // Confirms a payment using an auth code and a trade key; these are the same two values
        // that Net_InApp_Init_MyCard hands to its callback.
        ITEM_INAPP_PAYCOMPLATED_MYCARD_POST post_data = new ITEM_INAPP_PAYCOMPLATED_MYCARD_POST();
        post_data.TELNENEX_MYCARD_CERTIFYING.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        post_data.TELNENEX_MYCARD_CERTIFYING.AuthCode = COMPLATED_RESULT; // AuthCode
        post_data.TELNENEX_MYCARD_CERTIFYING.TRADE_UKEY = TRADE_UKEY;

        string jsonData = JsonUtility.ToJson(post_data).ToString();

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };
        StartCoroutine(NetPost("payment/mycard/Mycard_Certifying.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {

            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            ITEM_INAPP_PAYCOMPLATED_MYCARD_RESPONSE responseData = JsonUtility.FromJson<ITEM_INAPP_PAYCOMPLATED_MYCARD_RESPONSE>(_result_Json);

            // Only the status code is read, so this call does not refresh any local currency or
            // item state.
            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            action(result);

        }, true));
    }

    #endregion

    #region [장착, 해제]
    /// <summary>
    /// 영웅,유물 장착
    /// </summary>
    /// <param name="action"></param>
    public void Net_Inven_To_Equip(ITEM_TYPE item_type, string item_ukey, int item_id, Action<NET_RESULT> action)
    {
        // Equips the hero or relic identified by item_ukey and item_id, then syncs buffs, stats,
        // medals and relic materials from the reply.
        ITEM_EQUIP_BUY_INFO_POST post_data = new ITEM_EQUIP_BUY_INFO_POST();
        post_data.ITEM_EQUIP_BUY_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        post_data.ITEM_EQUIP_BUY_INFO.ITEM_UKEY = item_ukey;
        post_data.ITEM_EQUIP_BUY_INFO.ITEM_ID = item_id;

        string jsonData = JsonUtility.ToJson(post_data);

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };

        StartCoroutine(NetPost("Item/Get_Item_Equip_Buy_Info.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {

            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            ITEM_EQUIP_BUY_INFO_RESPONSE responseData = JsonUtility.FromJson<ITEM_EQUIP_BUY_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            if (result == NET_RESULT.SUCCESS)
            {
                ITEM_EQUIP_BUY_INFO_RESPONSE.ITEM_EQUIP_BUY_INFO_DATA _data = responseData.ITEM_EQUIP_BUY_INFO[0];

                // Equipping a hero rebuilds both the hero and relic buff lists, while equipping a
                // relic rebuilds only the relic list. An item_type other than these two skips the
                // inventory change but still runs the stat and currency updates below.
                if (item_type == ITEM_TYPE.HERO)
                {
                    HeroManager.i.HeroInvenToEquip(_data.ITEM_UKEY);
                    HeroManager.i.Save();

                    BuffManager.i.UpdateHeroBuffList();
                    BuffManager.i.UpdateRelicsBuffList();
                }
                else if (item_type == ITEM_TYPE.RELICS)
                {
                    RelicsManager.i.RelicsInvenToEquip(_data.ITEM_UKEY);
                    RelicsManager.i.Save();

                    BuffManager.i.UpdateRelicsBuffList();
                }

                // Stats are recomputed after the buff lists are rebuilt, and quest progress is
                // then updated from those stats.
                HeroManager.i.SettingStat();
                QuestManager.i.UpdateStat();

                // Balances are overwritten with the server's totals rather than adjusted by a
                // difference, so the client holds whatever the server reports.
                MoneyManager.i.SetMoney(MONEY_TYPE.MEDAL, _data.MEDAL);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.CLOTH, _data.RELIC_CLOTH);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.LEATHER, _data.RELIC_LEATHER);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.IRON, _data.RELIC_IRON);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.PARTS, _data.RELIC_PARTS);
            }

            action(result);

        }, true));
    }

    /// <summary>
    /// 영웅,유물 해제
    /// </summary>
    /// <param name="action"></param>
    public void Net_Equip_To_Inven(ITEM_TYPE item_type, string item_ukey, int item_id, Action<NET_RESULT> action)
    {
        // bRun blocks a second unequip while one is in flight. The early return never invokes
        // action, so the caller gets no callback for the rejected call.
        if (bRun) return;

        bRun = true;

        ITEM_EQUIP_SELL_INFO_POST post_data = new ITEM_EQUIP_SELL_INFO_POST();
        post_data.ITEM_EQUIP_SELL_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        post_data.ITEM_EQUIP_SELL_INFO.ITEM_UKEY = item_ukey;
        post_data.ITEM_EQUIP_SELL_INFO.ITEM_ID = item_id;

        string jsonData = JsonUtility.ToJson(post_data);

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };
        StartCoroutine(NetPost("Item/Get_Item_Equip_Sell_Info.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {
            // The flag is cleared first in the callback, so every outcome, including timeout and
            // error, releases the guard before action runs.
            bRun = false;
            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            ITEM_EQUIP_SELL_INFO_RESPONSE responseData = JsonUtility.FromJson<ITEM_EQUIP_SELL_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            if (result == NET_RESULT.SUCCESS)
            {
                ITEM_EQUIP_SELL_INFO_RESPONSE.ITEM_EQUIP_SELL_INFO_DATA _data = responseData.ITEM_EQUIP_SELL_INFO[0];

                if (item_type == ITEM_TYPE.HERO)
                {
                    HeroManager.i.HeroEquipToInven(_data.ITEM_UKEY);
                    HeroManager.i.Save();

                    BuffManager.i.UpdateHeroBuffList();
                    BuffManager.i.UpdateRelicsBuffList();
                }
                else if (item_type == ITEM_TYPE.RELICS)
                {
                    RelicsManager.i.RelicsEquipToInven(_data.ITEM_UKEY);
                    RelicsManager.i.Save();

                    BuffManager.i.UpdateRelicsBuffList();
                }

                HeroManager.i.SettingStat();
                QuestManager.i.UpdateStat();

                MoneyManager.i.SetMoney(MONEY_TYPE.MEDAL, _data.MEDAL);
                // Unlike equipping, unequipping also reports a GEM balance, which is written along
                // with the medals and materials.
                MoneyManager.i.SetMoney(MONEY_TYPE.GEM, _data.GEM);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.CLOTH, _data.RELIC_CLOTH);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.LEATHER, _data.RELIC_LEATHER);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.IRON, _data.RELIC_IRON);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.PARTS, _data.RELIC_PARTS);
            }

            action(result);

        }, true));
    }
    #endregion

    #region [강화]
    /// <summary>
    /// 영웅,유물 강화
    /// </summary>
    /// <param name="action"></param>
    public void Net_Equip_Enchant(ITEM_TYPE item_type, string item_ukey, int item_id, int add_levle, string use1, string use2, Action<NET_RESULT> action)
    {
        // add_levle is sent as ENCHANT_NUM and use1 and use2 as the two cash-use strings; the
        // managers below are given the values the server sends back.
        ITEM_ENCHANT_INFO_POST post_data = new ITEM_ENCHANT_INFO_POST();
        post_data.ITEM_ENCHANT_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        post_data.ITEM_ENCHANT_INFO.ITEM_UKEY = item_ukey;
        post_data.ITEM_ENCHANT_INFO.ITEM_ID = item_id;
        post_data.ITEM_ENCHANT_INFO.ENCHANT_NUM = add_levle;
        post_data.ITEM_ENCHANT_INFO.ENCHANT_USE_CASH_1 = use1;
        post_data.ITEM_ENCHANT_INFO.ENCHANT_USE_CASH_2 = use2;

        string jsonData = JsonUtility.ToJson(post_data);

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };
        StartCoroutine(NetPost("Item/Get_Item_Enchant_Info.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {

            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            ITEM_ENCHANT_INFO_RESPONSE responseData = JsonUtility.FromJson<ITEM_ENCHANT_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            if (result == NET_RESULT.SUCCESS)
            {
                ITEM_ENCHANT_INFO_RESPONSE.ITEM_ENCHANT_INFO_DATA _data = responseData.ITEM_ENCHANT_INFO[0];

                // Heroes receive only the first cash-use value, while relics receive both. Unlike
                // equip and unequip, this method saves neither manager and does not rebuild buff
                // lists or stats.
                if (item_type == ITEM_TYPE.HERO)
                {

                    HeroManager.i.HeroEnchant(_data.ITEM_UKEY, _data.ENCHANT_NUM, _data.ENCHANT_USE_CASH_1);
                }
                else if (item_type == ITEM_TYPE.RELICS)
                {
                    RelicsManager.i.RelicsEnchant(_data.ITEM_UKEY, _data.ENCHANT_NUM, _data.ENCHANT_USE_CASH_1, _data.ENCHANT_USE_CASH_2);
                }

                // Currency and materials are written for any item_type, including values other
                // than HERO and RELICS.
                MoneyManager.i.SetMoney(MONEY_TYPE.MEDAL, _data.MEDAL);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.CLOTH, _data.RELIC_CLOTH);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.LEATHER, _data.RELIC_LEATHER);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.IRON, _data.RELIC_IRON);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.PARTS, _data.RELIC_PARTS);
            }

            action(result);

        }, false));
    }
    #endregion

    #region [슬롯 확장]
    /// <summary>
    /// 슬롯 확장
    /// </summary>
    public void Net_Equip_Slot_Expand(ITEM_TYPE item_type, Action<NET_RESULT> action)
    {
        // Buys an inventory slot expansion for the given item type, which is sent as its integer
        // enum value.
        ITEM_SLOT_EXPAND_INFO_POST post_data = new ITEM_SLOT_EXPAND_INFO_POST();
        post_data.ITEM_SLOT_EXPAND_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        post_data.ITEM_SLOT_EXPAND_INFO.TYPE = (int)item_type;

        string jsonData = JsonUtility.ToJson(post_data);

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };
        StartCoroutine(NetPost("Item/Get_Item_Slot_Expand_Info.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {

            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            ITEM_SLOT_EXPAND_INFO_RESPONSE responseData = JsonUtility.FromJson<ITEM_SLOT_EXPAND_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            if (result == NET_RESULT.SUCCESS)
            {
                ITEM_SLOT_EXPAND_INFO_RESPONSE.ITEM_SLOT_EXPAND_INFO_DATA _data = responseData.ITEM_SLOT_EXPAND_INFO[0];

                // Both the hero and the relic slot counts are overwritten from the reply,
                // whichever type was expanded, and each manager is saved after its count changes.
                MoneyManager.i.SetMoney(MONEY_TYPE.GEM, _data.GEM);
                HeroManager.i.HERO_SLOT_NUM = _data.INVEN_HERO;
                HeroManager.i.Save();

                RelicsManager.i.RELIC_SLOT_NUM = _data.INVEN_RELIC;
                RelicsManager.i.Save();
            }

            action(result);

        }, true));
    }
    #endregion

    #region [쿠폰 결제]
    /// <summary>
    /// 쿠폰 코드 입력
    /// </summary>
    /// <param name="coupon"></param>
    public void Net_Coupon_Payment(string coupon, Action<NET_RESULT> action)
    {
        // The coupon text the user entered is sent in the CAMPAIGN_NAME field.
        NCOUPON_PAYMENT_INFO_POST post_data = new NCOUPON_PAYMENT_INFO_POST();
        post_data.GET_COUPON.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        post_data.GET_COUPON.CAMPAIGN_NAME = coupon;

        string jsonData = JsonUtility.ToJson(post_data);

        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",UserDataManager.i.TKEY},
            {"TDATA",jsonData},
        };
        StartCoroutine(NetPost("item/Item_Coupon_Payment.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {

            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            // Only RETURN_V is read from the reply, so any reward the coupon grants is not applied
            // locally by this method.
            TCOUPON_PAYMENT_INFO_RESPONSE responseData = JsonUtility.FromJson<TCOUPON_PAYMENT_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            action(result);

        }, true));
    }
    #endregion

    #region 계정 체크
    /// <summary>
    /// 계정 체크
    /// </summary>
    /// <param name="ACC"></param>
    /// <param name="EMAIL"></param>
    /// <param name="action"></param>
    public void NetLogin(string ACC, string EMAIL, Action<NET_RESULT> action)
    {
        // Logs in with an account ID and email and, on success, stores the session values that
        // every other request in this class sends.
        ACCOUNT_CONFIRM_INFO_POST post_data = new ACCOUNT_CONFIRM_INFO_POST();
        post_data.ACCOUNT_CONFIRM_INFO.ACC_ID = ACC;
        // TOKEN, DEVICE_TYPE and STORE_TYPE are fixed in every login request; only ACC, EMAIL and
        // the language code change between calls.
        post_data.ACCOUNT_CONFIRM_INFO.TOKEN = "0";
        post_data.ACCOUNT_CONFIRM_INFO.ACC_EMAIL = EMAIL;
        post_data.ACCOUNT_CONFIRM_INFO.DEVICE_TYPE = 1;
        post_data.ACCOUNT_CONFIRM_INFO.STORE_TYPE = 1;
        post_data.ACCOUNT_CONFIRM_INFO.LANG = StringManager.getLanguageCode();

        // The cipher client key is cleared before the request is built, so no key from an earlier
        // session is set while this request runs. On success it is replaced by ACC_ENCRY_KEY.
        QUASAREN_DES_CIPHER.DES_ENCRYPT.CIPHER_ENCRYPT_CLIENT_KEY = string.Empty;
        string jsonData = JsonUtility.ToJson(post_data);

        // TKEY is sent empty because the session key is only known after this call succeeds.
        Dictionary<string, string> postDatas = new Dictionary<string, string>
        {
            {"TKEY",string.Empty},
            {"TDATA",jsonData},
        };

        StartCoroutine(NetPost("Member/Get_Account_Confirm_Info.aspx", postDatas, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            else if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            ACCOUNT_CONFIRM_INFO_RESPONSE responseData = JsonUtility.FromJson<ACCOUNT_CONFIRM_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)responseData.RETURN_V;

            if (result == NET_RESULT.SUCCESS)
            {
                ACCOUNT_CONFIRM_INFO_RESPONSE.ACCOUNT_CONFIRM_INFO_DATA _data = responseData.ACCOUNT_CONFIRM_INFO[0];

                // ACC_UKEY, the session key and the cipher key are stored together, and later
                // requests read ACC_UKEY and TKEY when they build their payloads.
                UserDataManager.i.ACC_UKEY = _data.ACC_UKEY;
                UserDataManager.i.TKEY = _data.ACC_SESSION_KEY;
                QUASAREN_DES_CIPHER.DES_ENCRYPT.CIPHER_ENCRYPT_CLIENT_KEY = _data.ACC_ENCRY_KEY;

                // The server's login time replaces GDateTime.Now, parsed from the same
                // yyyyMMddHHmmss form used for the shop refresh time.
                GDateTime.Now = new GDateTime(responseData.ACCOUNT_CONFIRM_INFO[0].ACC_LOGIN_TIME, "yyyyMMddHHmmss");
                
                UserDataManager.i.ACC_ID = responseData.ACCOUNT_CONFIRM_INFO[0].ACC_ID;
                // SaveAcc runs before Load, so the newly stored account values are saved before
                // user data is loaded.
                UserDataManager.i.SaveAcc();

                UserDataManager.i.Load();
            }

            action(result);
        }, true));
    }
    #endregion
}
