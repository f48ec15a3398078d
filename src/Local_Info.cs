using System.Collections.Generic;

/// <summary>
/// Limits and prices of the game. The server sends most of them at login (NetManager.NetUserInfo, minutes already
/// turned into seconds); the ones it does not send keep the client values below.
/// </summary>
public static class Local_Info
{
    // From the server (GAME_SERVICE_STATUS_INFO).
    public static int HERO_SLOT_MAX;
    public static int HERO_SELL_CASH;
    public static int HERO_EQUIP_SELL_ENCHANT;
    public static int HERO_REFRESH_GEM;
    public static int HERO_REFRESH_RECRUIT_MAX;
    public static int RELIC_SLOT_MAX;
    public static int RELIC_CHANG_CASH;
    public static int RELIC_SELL_CASH;
    public static int DAILY_QUEST_RESET_CASH;
    public static int DUNGEON_TICKET_TIME_SEC;
    public static int DUNGEON_TICKET_MAX;
    public static int NICK_CREATE_GEM;
    public static int OFFLINE_GOLD_GEM;
    public static int REVIVE_ABLE_NUM;
    public static int PVP_ENTER_MAX;
    public static int PVP_CHANGE_USER_CASH;
    public static int PVP_PLAY_TIME_SEC;
    public static int PVP_ENTER_RESET_CASH;
    public static int TOWER_ENTER_MAX;
    public static int TOWER_ENTER_REFRESH_TIME_SEC;

    // Client values.
    public static int STAR_MAX = 5;                             // hero grades; hero_level_up_data has one column per star
    public static int RELIC_SLOT_MIN = 10;                      // relic slots of a new account
    public static int HERO_PLAY_MIN = 1;                        // heroes that must stay unsold
    public static int DAY_ENTER_TIME = 24 * 60;                 // minutes after a rebirth the daily challenge stays open
    public static int DUNGEON_PLAY_TIME_SEC = 180;
    public static int PVP_ENTER_REFRESH_TIME_SEC = 30 * 60;
    public static double MONSTER_LEVEL_PER = 0.1;               // monster stats grow by this factor per level
    public static int[] RELIC_BUY_MAT_S = { 10, 20, 40, 80, 160 };  // materials of a relic by STAR - 1

    // Slot expansion prices by slot number, for heroes and for relics.
    static SortedDictionary<int, int> heroSlotCash = new SortedDictionary<int, int>();
    static SortedDictionary<int, int> relicSlotCash = new SortedDictionary<int, int>();

    /// <summary>
    /// Reads ITEM_SLOT_EXPAND_INFO: "type,slot,gem|..." with type 1 for hero slots and 2 for relic slots (the
    /// ITEM_TYPE values Net_Equip_Slot_Expand sends). A slot with no entry of its own costs what the nearest listed
    /// slot below it costs.
    /// </summary>
    public static void SetItemSlotBuyCash(string info)
    {
        heroSlotCash.Clear();
        relicSlotCash.Clear();
        if (string.IsNullOrEmpty(info))
            return;

        foreach (string item in info.Split('|'))
        {
            string[] values = item.Split(',');
            int type, slot, cash;
            if (values.Length < 3 || !int.TryParse(values[0], out type) || !int.TryParse(values[1], out slot) || !int.TryParse(values[2], out cash))
                continue;

            if (type == (int)ITEM_TYPE.HERO)
                heroSlotCash[slot] = cash;
            else if (type == (int)ITEM_TYPE.RELICS)
                relicSlotCash[slot] = cash;
        }
    }

    public static int GetHeroSlotCash(int slot)
    {
        return GetSlotCash(heroSlotCash, slot);
    }

    public static int GetRelicSlotCash(int slot)
    {
        return GetSlotCash(relicSlotCash, slot);
    }

    static int GetSlotCash(SortedDictionary<int, int> prices, int slot)
    {
        int cash = 0;
        foreach (KeyValuePair<int, int> price in prices)
        {
            if (price.Key > slot)
                break;
            cash = price.Value;
        }
        return cash;
    }
}
