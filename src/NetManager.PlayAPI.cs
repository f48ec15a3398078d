/*
 * Sends the game's play-related requests to the server and applies the replies to the client's
 * managers. Every public method follows one pattern: fill a request object with the account key
 * from UserDataManager and the caller's arguments, serialize it with JsonUtility as TDATA next to
 * UserDataManager's TKEY, and start the NetPost coroutine on the endpoint. The reply callback
 * forwards TIME_OVER and ERROR unchanged. Otherwise it parses the JSON, casts RETURN_V to
 * NET_RESULT, changes manager state only on SUCCESS, and then invokes the caller's action exactly
 * once. The nested structs at the end give reply layouts for JsonUtility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public partial class NetManager :MonoSingleton<NetManager> {

    #region REVIVE

    /// <summary>
    /// Reports a revive and rebuilds local progress from the reply; cash is sent as ADD_MEDAL and
    /// wing as MEDAL. On success it overwrites level, revive count, hero choice, accrued totals,
    /// mail count, PvP rank, open-event counts and currencies, then rebuilds hero decks. The action
    /// gets the server's result either way.
    /// </summary>
    public void Net_Revive_Enter(int cash , string wing, int stage , Action<NET_RESULT> action)
    {
        PLAY_REVIVE_INFO_POST POST = new PLAY_REVIVE_INFO_POST();
        POST.PLAY_REVIVE_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.PLAY_REVIVE_INFO.ADD_MEDAL = cash;
        POST.PLAY_REVIVE_INFO.MEDAL = wing;
        POST.PLAY_REVIVE_INFO.STAGE = stage;

        // JsonUtility writes the public fields of the request, so the field names of the nested
        // PLAY_REVIVE_INFO object become the JSON keys the endpoint reads.
        string POST_Data = JsonUtility.ToJson(POST);

        // The POST carries two form fields: TKEY holds UserDataManager's value unchanged and TDATA
        // holds the request JSON. Every request below uses the same two-field shape.
        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        // NetPost reports TIME_OVER or ERROR through type, and the body is then not read. Any
        // other type means _result_Json holds the reply to parse.
        StartCoroutine(NetPost("Community/Get_Play_Revive_Info.aspx", TempList , (NET_RESULT type, string _result_Json) =>
        {
            // Timeouts and errors reach the caller unchanged and leave all local state untouched.
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                // Only this request logs the raw reply before parsing it.
                LogManager.Log(_result_Json);
                PLAY_REVIVE_INFO_RESPONSE response = JsonUtility.FromJson<PLAY_REVIVE_INFO_RESPONSE>(_result_Json);
                // RETURN_V is the server's status code, cast straight to NET_RESULT. A number with
                // no named member becomes an unnamed enum value, which fails the SUCCESS check, so
                // no state changes and the action receives it as is.
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if (result == NET_RESULT.SUCCESS)
                {
                    // Only the first entry is read, so a successful reply must carry at least one.
                    PLAY_REVIVE_INFO_RESPONSE.PLAY_REVIVE_INFO_DATA data = response.PLAY_REVIVE_INFO[0];

                    // Max keeps the highest stage ever revived at: reviving at 30 after 45 leaves
                    // 45.
                    UserDataManager.i.revive_stage = Mathf.Max(UserDataManager.i.revive_stage, stage);
                    UserDataManager.i.level = data.KNIGHT_LEVEL;
                    UserDataManager.i.revive_num = data.REVIVE_NUM;
                    UserDataManager.i.tribe_index = data.REVIVE_HERO;
                    // REVIVE_HERO is a 1-based index turned into a single flag bit, and 0 means no
                    // tribe: 1 gives 1<<0 = 1, 3 gives 1<<2 = 4.
                    UserDataManager.i.tribe = (CHARACTER_TRIBE)(data.REVIVE_HERO == 0 ? 0 : 1 << (data.REVIVE_HERO - 1));
                    UserDataManager.i.big_accrue_wing = new CustomBigInteger(data.ACCRUE_MEDAL);
                    UserDataManager.i.accure_stage_max = data.ACCURE_STAGE_MAX;
                    UserDataManager.i.accure_stage_total = data.ACCURE_STAGE_TOTAL;

                    // This comparison must run before CountMail is overwritten. The new-message
                    // sound plays only when the server count differs from the stored one, whether
                    // it went up or down.
                    if (UserDataManager.i.CountMail != data.NEW_POST_NUM)
                    {
                        SoundManager.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "new_message"));
                    }
                    UserDataManager.i.CountMail = data.NEW_POST_NUM;

                    UserDataManager.i.SetPvpRank(data.STAGE_PVP_RANK_INFO);

                    OpenEventManager.i.SetOpenEventCount(response.USER_PLAY_OPEN_EVENT_INFO);

                    // GEM and MEDAL are parsed through CustomBigInteger and stored as doubles, so
                    // they keep only the precision a double holds.
                    CustomBigInteger temp = new CustomBigInteger(data.GEM);
                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, temp.DoubleValue());
                    temp = new CustomBigInteger(data.MEDAL);
                    MoneyManager.i.SetMoney(MONEY_TYPE.MEDAL, temp.DoubleValue());
                    // Gold is zeroed on every successful revive rather than taken from the reply.
                    MoneyManager.i.SetMoney(MONEY_TYPE.GOLD, 0);

                    //초기화
                    HeroManager.i.Revive();
                    // The decks are applied after the reset above, each by its TYPE. A deck absent
                    // from the reply stays as Revive left it.
                    foreach (PLAY_REVIVE_INFO_RESPONSE.USER_STAGE_HERO_DECK_INFO_DATA deck_hero in response.USER_STAGE_HERO_DECK_INFO)
                    {
                        HeroManager.i.SetHeroPveDeck(deck_hero.TYPE, deck_hero.HERO_INFO);
                    }
                }
                // Runs for every parsed reply, successful or not, after the state updates, so the
                // caller already sees the new values.
                action(result);
            }
        }));
    }

    #endregion

    #region 일간 출석

    /// <summary>
    /// Claims the attendance reward with the given ID. On success the reply's reward info and mail
    /// count are stored.
    /// </summary>
    public void Net_Attend_Reward(int ID , Action<NET_RESULT> action)
    {
        DAILY_ATTEND_REWARD_INFO_POST POST = new DAILY_ATTEND_REWARD_INFO_POST();
        POST.DAILY_ATTEND_REWARD_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.DAILY_ATTEND_REWARD_INFO.ID = ID;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        StartCoroutine(NetPost("Community/Get_Daily_Attend_Reward_Info.aspx", TempList, (NET_RESULT type , string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                DAILY_ATTEND_REWARD_INFO_RESPONSE response = JsonUtility.FromJson<DAILY_ATTEND_REWARD_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if (result == NET_RESULT.SUCCESS)
                {
                    DAILY_ATTEND_REWARD_INFO_RESPONSE.DAILY_ATTEND_REWARD_INFO_DATA data = response.DAILY_ATTEND_REWARD_INFO[0];
                    
                    // The reply's ATTEND_REWARD_ID_INFO goes to RewardManager as it is; the ID
                    // argument is not used locally.
                    RewardManager.i.SetRewardComplete(data.ATTEND_REWARD_ID_INFO);
                    // Unlike revive and tower completion, this replaces the mail count without
                    // playing the new-message sound.
                    UserDataManager.i.CountMail = data.NEW_POST_NUM;
                }

                action(result);
            }
        }));
    }

    #endregion

    #region 상점 구매
    /// <summary>
    /// Buys shop item BUY_ID; the only local effect is the gem balance from the reply.
    /// </summary>
    public void Net_Shop_Buy_Item(int BUY_ID, Action<NET_RESULT> action)
    {
        ITEM_SHOP_BUY_INFO_POST POST = new ITEM_SHOP_BUY_INFO_POST();
        POST.ITEM_SHOP_BUY_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.ITEM_SHOP_BUY_INFO.BUY_ID = BUY_ID;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        StartCoroutine(NetPost("Item/Get_Item_Shop_Buy_Info.aspx", TempList, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                ITEM_SHOP_BUY_INFO_RESPONSE response = JsonUtility.FromJson<ITEM_SHOP_BUY_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                // This call checks the list length, so a success with an empty list still reaches
                // the action but changes nothing.
                if (result == NET_RESULT.SUCCESS && response.ITEM_SHOP_BUY_INFO.Count > 0)
                {
                    // GEM is passed to SetMoney as received, without the CustomBigInteger parsing
                    // the revive reply uses.
                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, response.ITEM_SHOP_BUY_INFO[0].GEM);
                }

                action(result);
            }
        }));
    }

    #endregion

    #region 프리미엄 상품 구매
    /// <summary>
    /// Buys premium product BUY_ID. On success it updates gems and records the level the server
    /// reports for that product.
    /// </summary>
    public void Net_Shop_Buy_Primium(int BUY_ID, Action<NET_RESULT> action)
    {
        ITEM_SHOP_ATTRIBUTE_BUY_INFO_POST POST = new ITEM_SHOP_ATTRIBUTE_BUY_INFO_POST();
        POST.ITEM_SHOP_ATTRIBUTE_BUY_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.ITEM_SHOP_ATTRIBUTE_BUY_INFO.BUY_ID = BUY_ID;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        StartCoroutine(NetPost("Item/Get_Item_Shop_Attribute_Buy_Info.aspx", TempList, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                ITEM_SHOP_ATTRIBUTE_BUY_INFO_RESPONSE response = JsonUtility.FromJson<ITEM_SHOP_ATTRIBUTE_BUY_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if (result == NET_RESULT.SUCCESS && response.ITEM_SHOP_ATTRIBUTE_BUY_INFO.Count > 0)
                {
                    var data = response.ITEM_SHOP_ATTRIBUTE_BUY_INFO[0];
                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, data.GEM);
                    // The reply's BUY_ID and LEVEL_NOW are used rather than the argument, so the
                    // stored level follows the server.
                    UserDataManager.i.SetShopPrimium(data.BUY_ID, data.LEVEL_NOW);
                }
                action(result);
            }
        }));

    }

    #endregion

    #region 루비 상점 구매
    /// <summary>
    /// Buys from the ruby shop. Besides updating balances, it registers the new heroes and relics
    /// in the reply and passes that same list to the action; on TIME_OVER or ERROR the action
    /// receives null instead.
    /// </summary>
    public void Net_Shop_Buy_Ruby(int BUY_ID, Action<NET_RESULT, List<ITEM_SHOP_HONOR_BUY_INFO_RESPONSE.ITEM_ADD_INFO_DATA>> action)
    {
        ITEM_SHOP_HONOR_BUY_INFO_POST POST = new ITEM_SHOP_HONOR_BUY_INFO_POST();
        POST.ITEM_SHOP_HONOR_BUY_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.ITEM_SHOP_HONOR_BUY_INFO.BUY_ID = BUY_ID;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        StartCoroutine(NetPost("Item/Get_Item_Shop_Honor_Buy_Info.aspx", TempList, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER, null);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR, null);
            else
            {
                ITEM_SHOP_HONOR_BUY_INFO_RESPONSE response = JsonUtility.FromJson<ITEM_SHOP_HONOR_BUY_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if (result == NET_RESULT.SUCCESS)
                {
                    // The ruby and medal balances and the four relic materials are overwritten
                    // from the first balance entry. If that list is empty they keep their old
                    // values.
                    if(response.ITEM_SHOP_HONOR_BUY_INFO.Count > 0)
                    {
                        var data = response.ITEM_SHOP_HONOR_BUY_INFO[0];
                        MoneyManager.i.SetMoney(MONEY_TYPE.RUBY, data.RUBY);
                        MoneyManager.i.SetMoney(MONEY_TYPE.MEDAL, data.MEDAL);

                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.CLOTH, data.RELIC_CLOTH);
                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.LEATHER, data.RELIC_LEATHER);
                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.IRON, data.RELIC_IRON);
                        MaterialManager.i.SetMaterial(MATERIAL_TYPE.PARTS, data.RELIC_PARTS);
                    }

                    if(response.ITEM_ADD_INFO.Count > 0)
                    {
                        // Each added item is routed by CATEGORY: 1 goes to HeroManager and 2 to
                        // RelicsManager. Any other category is skipped here but still reaches the
                        // action in the list.
                        foreach(var temp in response.ITEM_ADD_INFO)
                        {
                            
                            //히어로
                            if(temp.CATEGORY == 1)
                            {
                                // EQUIP 0 puts the new item in SLOT_TYPE.INVEN and any other value
                                // in SLOT_TYPE.EQUAL; the remaining arguments are fixed at 0 and
                                // "0".
                                HeroManager.i.SetHero(temp.UKEY, temp.ID, temp.GRADE, 0, (temp.EQUIP == 0 ? SLOT_TYPE.INVEN : SLOT_TYPE.EQUAL), "0");
                            }
                            //유물
                            else if(temp.CATEGORY == 2)
                            {
                                RelicsManager.i.SetRelics(temp.UKEY, temp.ID, temp.GRADE, 0, (temp.EQUIP == 0 ? SLOT_TYPE.INVEN : SLOT_TYPE.EQUAL), "0", "0");
                            }
                        }
                    }
                }

                // The list is passed even when RETURN_V is not SUCCESS, holding whatever
                // JsonUtility parsed.
                action(result, response.ITEM_ADD_INFO);
            }
        }));
    }

    #endregion

    #region 블럭 스킬 업그레이드
    /// <summary>
    /// Upgrades block skill ID. On success the reply's ID and LEVEL_NOW set the skill level and its
    /// GEM sets the balance.
    /// </summary>
    public void Net_Block_Skill_Upgrade(int ID, Action<NET_RESULT> action)
    {
        BLOCK_SKILL_UPGRADE_INFO_POST POST = new BLOCK_SKILL_UPGRADE_INFO_POST();
        POST.BLOCK_SKILL_UPGRADE_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.BLOCK_SKILL_UPGRADE_INFO.ID = ID;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        StartCoroutine(NetPost("Item/Get_Block_Skill_Upgrade_Info.aspx", TempList, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                BLOCK_SKILL_UPGRADE_INFO_RESPONSE response = JsonUtility.FromJson<BLOCK_SKILL_UPGRADE_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if (result == NET_RESULT.SUCCESS)
                {
                    var data = response.BLOCK_SKILL_UPGRADE_INFO[0];
                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, data.GEM);
                    SkillManager.i.SetSkillLevel(data.ID, data.LEVEL_NOW);
                }

                action(result);
            }
        }));
    }

    #endregion
    #region 블럭 스킬 슬롯

    /// <summary>
    /// Puts block skill ID into SLOT. On success the reply decides both the slot stored in
    /// SkillManager and the gem balance, so the stored slot follows the server even if it differs
    /// from the request.
    /// </summary>
    public void Net_Block_Skill_Slot(int ID , int SLOT ,Action<NET_RESULT> action)
    {
        BLOCK_SKILL_EQUIP_INFO_POST POST = new BLOCK_SKILL_EQUIP_INFO_POST();
        POST.BLOCK_SKILL_EQUIP_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.BLOCK_SKILL_EQUIP_INFO.SLOT = SLOT;
        POST.BLOCK_SKILL_EQUIP_INFO.ID = ID;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        StartCoroutine(NetPost("Item/Get_Block_Skill_Equip_Info.aspx", TempList, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                BLOCK_SKILL_EQUIP_INFO_RESPONSE response = JsonUtility.FromJson<BLOCK_SKILL_EQUIP_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if (result == NET_RESULT.SUCCESS)
                {
                    var data = response.BLOCK_SKILL_EQUIP_INFO[0];
                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, data.GEM);
                    SkillManager.i.SetSkillSlot(data.ID, data.SLOT);
                }

                action(result);
            }
        }));
    }

    #endregion

    #region 퀘스트 닫기 열기
    /// <summary>
    /// Turns on automatic handling for quest ID. On success the reply's ID goes to QuestManager and
    /// its GEM sets the balance.
    /// </summary>
    public void Net_Quest_Auto_Open(int ID , Action<NET_RESULT> action)
    {
        STAGE_QUEST_AUTO_INFO_POST POST = new STAGE_QUEST_AUTO_INFO_POST();
        POST.STAGE_QUEST_AUTO_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.STAGE_QUEST_AUTO_INFO.ID = ID;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Quest_Auto_Info.aspx", TempList, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                STAGE_QUEST_AUTO_INFO_RESPONSE response = JsonUtility.FromJson<STAGE_QUEST_AUTO_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if(result == NET_RESULT.SUCCESS)
                {
                    var data = response.STAGE_QUEST_AUTO_INFO[0];
                    QuestManager.i.QuestAutoOpen(data.ID);
                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, data.GEM);
                }

                action(result);
            }
        }));
    }

    #endregion

    #region 캐시얻기
    /// <summary>
    /// Reports cash gained in a stage, sent as GET_NUM; only the gem balance is updated from the
    /// reply.
    /// </summary>
    public void Net_Cash_Gain(int cash , Action<NET_RESULT> action)
    {
        STAGE_CASH_GAIN_INFO_POST POST = new STAGE_CASH_GAIN_INFO_POST();
        POST.STAGE_CASH_GAIN_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.STAGE_CASH_GAIN_INFO.GET_NUM = cash;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };
        // Passes false as NetPost's last argument, as the tower request does; the other requests
        // here leave that parameter at its default.
        StartCoroutine(NetPost("Stage/Get_Stage_Cash_Gain_Info.aspx", TempList, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                STAGE_CASH_GAIN_INFO_RESPONSE response = JsonUtility.FromJson<STAGE_CASH_GAIN_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if(result == NET_RESULT.SUCCESS)
                {
                    var data = response.STAGE_CASH_GAIN_INFO[0];
                    MoneyManager.i.SetMoney(MONEY_TYPE.GEM, data.GEM);
                }
                action(result);
            }
        } , false));
    }

    #endregion

    #region 던전 입장

    /// <summary>
    /// Reports a finished dungeon run: SEC is sent as COMPLETE_TIME, stage_type as TYPE_STAGE,
    /// material as the REWARD_NUM string and stage_local_id as CLEAR_STAGE_ID. On success the four
    /// relic material counts are replaced with the reply's values.
    /// </summary>
    public void Net_Dungeon_Complete( int SEC , int stage_type , string material , int stage_local_id, Action<NET_RESULT> action)
    {
        DUNGEON_ENTRY_END_INFO_POST POST = new DUNGEON_ENTRY_END_INFO_POST();
        // The dungeon request and reply both keep their data under the STAGE_ENTRY_END_INFO key,
        // the same key the tower request uses.
        POST.STAGE_ENTRY_END_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.STAGE_ENTRY_END_INFO.COMPLETE_TIME = SEC;
        POST.STAGE_ENTRY_END_INFO.TYPE_STAGE = stage_type;
        POST.STAGE_ENTRY_END_INFO.REWARD_NUM = material;
        POST.STAGE_ENTRY_END_INFO.CLEAR_STAGE_ID = stage_local_id;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Entry_End_Info.aspx", TempList, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                DUNGEON_ENTRY_END_INFO_RESPONSE response = JsonUtility.FromJson<DUNGEON_ENTRY_END_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if(result  ==NET_RESULT.SUCCESS)
                {
                    DUNGEON_ENTRY_END_INFO_RESPONSE.DUNGEON_ENTRY_END_INFO_DATA data = response.STAGE_ENTRY_END_INFO[0];

                    MaterialManager.i.SetMaterial(MATERIAL_TYPE.CLOTH, data.RELIC_CLOTH);
                    MaterialManager.i.SetMaterial(MATERIAL_TYPE.LEATHER, data.RELIC_LEATHER);
                    MaterialManager.i.SetMaterial(MATERIAL_TYPE.IRON, data.RELIC_IRON);
                    MaterialManager.i.SetMaterial(MATERIAL_TYPE.PARTS, data.RELIC_PARTS);
                }

                action(result);
            }
        }));
    }

    #endregion

    #region 타워 오브 바벨

    /// <summary>
    /// Reports a tower result: stage is sent as STAGE_ID, t_res as its integer value and play_time
    /// as COMPLETE_TIME. On success the whole reply entry goes to UserDataManager.SetTowerStage,
    /// the mail count is refreshed with the same sound rule as revive, and EventManager raises
    /// SELECT before the action runs.
    /// </summary>
    public void Net_Tower_Complete(int stage, BattleTowerManager.TOWER_RESULT t_res, int play_time, Action<NET_RESULT> action)
    {

        TOWER_ENTRY_END_INFO_POST POST = new TOWER_ENTRY_END_INFO_POST();
        POST.STAGE_ENTRY_END_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        POST.STAGE_ENTRY_END_INFO.STAGE_ID = stage;
        // The enum is sent by its underlying number, so reordering TOWER_RESULT members changes
        // what the server receives.
        POST.STAGE_ENTRY_END_INFO.RESULT = (int)t_res;
        POST.STAGE_ENTRY_END_INFO.COMPLETE_TIME = play_time;

        string POST_Data = JsonUtility.ToJson(POST);

        Dictionary<string, string> TempList = new Dictionary<string, string>() {
            {"TKEY" , UserDataManager.i.TKEY },
            {"TDATA" , POST_Data }
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Tower_Entry_End_Info.aspx", TempList, (NET_RESULT type, string _result_Json) =>
        {
            if (type == NET_RESULT.TIME_OVER) action(NET_RESULT.TIME_OVER);
            else if (type == NET_RESULT.ERROR) action(NET_RESULT.ERROR);
            else
            {
                TOWER_ENTRY_END_INFO_RESPONSE response = JsonUtility.FromJson<TOWER_ENTRY_END_INFO_RESPONSE>(_result_Json);
                NET_RESULT result = (NET_RESULT)response.RETURN_V;

                if(result == NET_RESULT.SUCCESS)
                {
                    TOWER_ENTRY_END_INFO_RESPONSE.TOWER_ENTRY_END_INFO_DATA data = response.STAGE_ENTRY_END_INFO[0];

                    UserDataManager.i.SetTowerStage(data);

                    if (UserDataManager.i.CountMail != data.NEW_POST_NUM)
                    {
                        SoundManager.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "new_message"));
                    }
                    UserDataManager.i.CountMail = data.NEW_POST_NUM;

                    // Raised after the tower data and mail count are stored, so listeners of
                    // SELECT see the updated values.
                    EventManager.i.OnEvent(EventManager.EVENT_ACTION.SELECT);
                }
                action(result);
            }
        }, false));
    }

    #endregion

    #region 랭킹

    /// <summary>
    /// Reply layout of the ranking request. JsonUtility fills fields by exact name, so each field
    /// name must match the server's JSON key; keys with no matching field are ignored.
    /// </summary>
    [Serializable]
    public struct RANK_LIST_ALL_INFO_RESPONSE
    {
        public int RETURN_V;
        public List<RANK_LIST_ALL_INFO_DATA> RANK_LIST_ALL_INFO;
        public List<RANK_LIST_MY_INFO_DATA> RANK_LIST_MY_INFO;
        public List<RANK_LIST_ALL_INFO_DATA> WEEKLY_RANK_LIST;
        public List<RANK_LIST_MY_INFO_DATA> WEEKLY_RANK_MY;
        public List<RANK_REWARD_LIST_INFO_DATA> REWARD_LIST;
        public long REMAIN_MIN;



        /// <summary>
        /// Nested types need [Serializable] for JsonUtility to fill the lists. The all and my
        /// entries have the same fields but remain separate types.
        /// </summary>
        [Serializable]
        public struct RANK_LIST_ALL_INFO_DATA
        {
            public int RANK;
            public string NICK;
            public string SCORE;
        }
        [Serializable]
        public struct RANK_LIST_MY_INFO_DATA
        {
            public int RANK;
            public string NICK;
            public string SCORE;
        }
        [Serializable]
        public class RANK_REWARD_LIST_INFO_DATA
        {
            public int START_RANK;
            public int END_RANK;
            /// <summary>
            /// ITEM_LIST is kept as raw text; nothing here splits it.
            /// </summary>
            public string ITEM_LIST;
        }
    }

    #endregion

    #region 길드

    /// <summary>
    /// Guild reply layouts, private to NetManager and parsed by JsonUtility the same way. A key
    /// missing from the reply leaves its field at the value a new instance has.
    /// </summary>
    [Serializable]
    private struct GUILD_LIST_RESPONSE
    {
        public int RETURN_V;
        public List<GUILD_LIST_DATA> GUILD_LIST;
        public List<GUILD_LIST_PAGE_DATA> GUILD_ATTR;

        [Serializable] public class GUILD_LIST_DATA
        {
            public long GUILD_UKEY;
            public int GUILD_CLASS;
            public int GUILD_LEVEL;
            public long GUILD_POINT;
            public string GUILD_NAME;
            public string GUILD_INTRO;
            public int GUILD_TYPE;
            public int MEMBER_NUMS;
        }

        [Serializable] public class GUILD_LIST_PAGE_DATA
        {
            public int GUILD_NUMS;
            public int USER_MAXS;
        }

    }


    [Serializable]
    private struct GUILD_MEMBER_LIST_RESPONSE
    {
        public int RETURN_V;
        public List<GUILD_MEMBER_LIST_DATA> MEMBER_LIST;

        [Serializable] public class GUILD_MEMBER_LIST_DATA
        {
            public string ACC_UKEY;
            public int MEMBER_LEVEL;
            public string GAME_NICK;
            public int GUILD_POINTS;
            public int CNT;
            public int KNIGHT_LEVEL;
        }
    }

    [Serializable]
    private struct GUILD_JOIN_REQUEST_RESPONSE
    {
        public int RETURN_V;
        public List<GUILD_JOIN_REQUEST_DATA> GUILD_JOIN_REQUEST;

        /// <summary>
        /// Has the same fields as GUILD_LIST_DATA but is declared separately for the join-request
        /// reply.
        /// </summary>
        [Serializable] public class GUILD_JOIN_REQUEST_DATA
        {
            public long GUILD_UKEY;
            public int GUILD_CLASS;
            public int GUILD_LEVEL;
            public long GUILD_POINT;
            public string GUILD_NAME;
            public string GUILD_INTRO;
            public int GUILD_TYPE;
            public int MEMBER_NUMS;
        }

    }

    [Serializable]
    private partial struct GUILD_JOIN_LIST_RESPONSE
    {
        public int RETURN_V;
        public List<GUILD_JOIN_LIST_DATA> GUILD_JOIN_LIST;
        public int MEMBER_NUMS;
    }

    #endregion 길드
}
