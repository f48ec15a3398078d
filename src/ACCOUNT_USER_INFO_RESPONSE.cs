/*
 * Plain serializable data holder made of one int and one list per section: game settings, account
 * main data, server, items, skills, stage progress, events and service URLs, each section typed by
 * a nested record type. Nothing here reads or checks the values; callers index into the lists and
 * interpret them. The record types mix classes and structs, which changes how an element taken
 * from a list can be edited.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// As a struct, assigning an instance copies its fields, but each list field is a reference, so
/// both copies still share the same List objects. A default instance has every list set to null, so
/// readers must check before using Count or an index.
/// </summary>
[Serializable]
public struct ACCOUNT_USER_INFO_RESPONSE {
    public int RETURN_V;
    public List<GAME_SERVICE_STATUS_INFO_DATA> GAME_SERVICE_STATUS_INFO;
    public List<USER_MAIN_INFO_DATA> USER_MAIN_INFO;
    public List<USER_SERVER_INFO_DATA> USER_SERVER_INFO;
    public List<USER_ITEM_INFO_DATA> USER_ITEM_INFO;
    public List<USER_BLOCK_SKILL_INFO_DATA> USER_BLOCK_SKILL_INFO;
    public List<USER_STAGE_NORMAL_INFO_DATA> USER_STAGE_NORMAL_INFO;
    public List<USER_STAGE_PVP_INFO_DATA> USER_STAGE_PVP_INFO;
    public List<USER_STAGE_TOWER_INFO_DATA> USER_STAGE_TOWER_INFO;
    public List<USER_STAGE_HERO_DECK_INFO_DATA> USER_STAGE_HERO_DECK_INFO;
    public List<USER_PLAY_OPEN_EVENT_INFO_DATA> USER_PLAY_OPEN_EVENT_INFO;
    public List<USER_STAGE_OPEN_EVENT_INFO_DATA> USER_STAGE_OPEN_EVENT_INFO;
    public List<SERVICE_URL_INFO_DATA> SERVICE_URL_INFO;
    public List<GAME_PLAY_OPEN_EVENT_INFO_DATA> GAME_PLAY_OPEN_EVENT_INFO;

    /// <summary>
    /// Records declared as classes are reference types: an element read from its list can have its
    /// fields changed in place, and the list sees the change.
    /// </summary>
    [Serializable]
    public class USER_SERVER_INFO_DATA
    {
        public int SERVER_ID;
        public string GAME_ID;
        public string GAME_NICK;
        public int CHANGE_NICK_NUM;
    }

    [Serializable]
    public class USER_STAGE_TOWER_INFO_DATA
    {
        public int ID;
        public int RESULT;
        public int IS_REWARD;
    }

    [Serializable]
    public class USER_STAGE_HERO_DECK_INFO_DATA
    {
        public int TYPE;
        public string HERO_INFO;
    }

    [Serializable]
    public class USER_PLAY_OPEN_EVENT_INFO_DATA
    {
        public string EVENT_UKEY;
        public int CONDITION_NUM;
    }

    /// <summary>
    /// Times in this record are kept as strings, as in the other records here, so any comparison or
    /// arithmetic on them needs a parse step first.
    /// </summary>
    [Serializable]
    public class USER_STAGE_OPEN_EVENT_INFO_DATA
    {
        public string STAGE_DAILY_START_TIME;
        public string STAGE_DAILY_END_TIME;
        public int STAGE_DAILY_RANK_NOW;
        public int STAGE_DAILY_ENTRY_NOW;
        public string STAGE_TOWER_START_TIME;
        public string STAGE_TOWER_END_TIME;
        public string STAGE_TOWER_ENEMY_INFO;
        public string STAGE_PVP_START_TIME;
        public string STAGE_PVP_END_TIME;
        public string STAGE_PVP_RANK_INFO;
    }

    /// <summary>
    /// Records declared as structs are value types: list[i].FIELD = x does not compile, and a copy
    /// read from the list must be edited and stored back with list[i] = copy for the change to
    /// stick.
    /// </summary>
    [Serializable]
    public struct GAME_PLAY_OPEN_EVENT_INFO_DATA
    {
        public string EVENT_UKEY;
        public int TYPE_OPEN;
        public string START_TIME;
        public string END_TIME;
        public int CONDITION_NUM;
        public int CONDITION_VALUE;
    }

    [Serializable]
    public struct GAME_SERVICE_STATUS_INFO_DATA
    {
        public int HERO_SLOT_MAX;
        public int RELIC_SLOT_MAX;
        public int REVIVE_ADD_MEDAL_GEM;
        public int STAGE_NOR_ENTRY_MAX;
        public int STAGE_NOR_REFRESH_TIME;
        public int NICK_CREATE_GEM;
        public int OFFLINE_GOLD_GEM;
        public int REVIVE_ABLE_NUM;
        public int HERO_REFRESH_GEM;
        public int HERO_REFRESH_RECRUIT;
        public int HERO_REFRESH_RECRUIT_MAX;
        public int RELIC_REFRESH_GEM;
        public int HERO_EQUIP_SELL_GEM;
        public int HERO_EQUIP_SELL_ENCHANT;
        public int RELIC_EQUIP_SELL_GEM;
        public int DAILY_QUEST_RESET_GEM;
        public int STAGE_PVP_CHANGE_USER_GEM;
        public int STAGE_PVP_ENTRY_MAX;
        public int STAGE_PVP_REFRESH_TIME;
        public int STAGE_PVP_PLAY_TIME;
        public int STAGE_PVP_ENTRY_RESET_GEM;
        public int STAGE_PVP_WIN_REWARD_GEM;
        public int STAGE_TOWER_ENTRY_MAX;
        public int STAGE_TOWER_REFRESH_TIME;
        public string ITEM_SLOT_EXPAND_INFO;
        public string ATTENDANCE_STREAK_REWARD_INFO;
    }

    [Serializable]
    public struct SERVICE_URL_INFO_DATA
    {
        public int TYPE;
        public string URL;
        public string TITLE;
    }

    [Serializable]
    public struct USER_BLOCK_SKILL_INFO_DATA
    {
        public int SLOT;
        public int ID;
        public int LEVEL_NOW;
        public int LIFE_TYPE;
        public string LIFE_TIME;
    }

    [Serializable]
    public struct USER_ITEM_INFO_DATA
    {
        public string UKEY;
        public int ID;
        public int CATEGORY;
        public int TYPE;
        public int GRADE;
        public int EQUIP;
        public int ENCHANT_NUM;
        public string ENCHANT_USE_CASH_1;
        public string ENCHANT_USE_CASH_2;
    }

    /// <summary>
    /// Currency and material amounts such as GEM, MEDAL and RUBY are strings, not numbers, so they
    /// must be parsed before adding or comparing; an ordinal string comparison puts "10" before
    /// "9".
    /// </summary>
    [Serializable]
    public struct USER_MAIN_INFO_DATA
    {
        public string ACC_ID;
        public string ACC_AUTH;
        public int USE_SERVER_ID;
        public int KNIGHT_LEVEL;
        public int REVIVE_NUM;
        public int REVIVE_HERO;
        public string GEM;
        public string MEDAL;
        public string RUBY;
        public string RELIC_CLOTH;
        public string RELIC_LEATHER;
        public string RELIC_IRON;
        public string RELIC_PARTS;
        public string RELIC_MINERAL;
        public string UPGRADE_TICKET;
        public string RECRUIT_TICKET;
        public int INVEN_HERO;
        public int INVEN_RELIC;
        public int STAGE_QUEST_AUTO_INFO;
        public string SHOP_BUY_HERO_EQUIP_INFO;
        public string SHOP_BUY_HERO_REFRESH_TIME;
        public string SHOP_BUY_RELIC_EQUIP_INFO;
        public string SHOP_BUY_RELIC_REFRESH_TIME;
        public int INAPP_MONTH_TYPE;
        public string INAPP_MONTH_ORDER_ID;
        public string INAPP_MONTH_START_TIME;
        public string INAPP_MONTH_END_TIME;
        /// <summary>
        /// Field names such as ATTENDACNE_ACCRUE_NUM and ACCURE_STAGE_MAX are used as written;
        /// renaming any field changes the name it carries in serialized data.
        /// </summary>
        public int ATTENDACNE_ACCRUE_NUM;
        public int TUTORIAL_IS_REWARD;
        public string ACCRUE_MEDAL;
        public string ACCURE_STAGE_MAX;
        public string ACCURE_STAGE_TOTAL;
        public int NEW_POST_NUM;
        public string ACHIEVE_KNIGHT_STATUS_INFO;
        public string ACHIEVE_PLAY_STATUS_INFO;
        public string ATTRIBUTE_STATUS_INFO;
        public string INAPP_BUY_NUM_STATUS_INFO;
        public string INAPP_BUY_NUM_STATUS_ALL_INFO;
        public string ATTENDANCE_STREAK_STATUS_INFO;
        public int ATTENDANCE_STREAK_NOW_ID;
    }

    /// <summary>
    /// NOW_STAGE_ID and LAST_STAGE_ID are plain ints, and nothing here enforces any relation
    /// between them.
    /// </summary>
    [Serializable]
    public struct USER_STAGE_NORMAL_INFO_DATA
    {
        public int TYPE_STAGE;
        public int NOW_STAGE_ID;
        public int LAST_STAGE_ID;
    }

    /// <summary>
    /// WIN, LOSE, WIN_TOTAL and PLAY_TOTAL are independent counters; nothing here keeps them
    /// consistent with each other.
    /// </summary>
    [Serializable]
    public struct USER_STAGE_PVP_INFO_DATA
    {
        public int LEAGUE;
        public int POINT;
        public int WIN;
        public int LOSE;
        public int WIN_TOTAL;
        public int PLAY_TOTAL;
    }
}
