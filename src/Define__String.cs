/// <summary>
/// StringMsg ids (StringManager.GetMsg).
/// </summary>
public enum MSG_ID
{
    DAILY_QUEST_RESET = 21001,  // next to 21000, the PVP entry reset
    DRAGON_QUIT = 20032,        // next to 20031, leaving the other battles
    OFFLINE_GOLD_X2 = 30001,    // between the gem prompts 30000 and 30002
}

/// <summary>
/// StringImg ids (StringManager.GetImg), taken from the families the code reads: 200 + money,
/// 500 + material and 7000 + mail item (whose text is a format for the id).
/// </summary>
public enum IMG_ID
{
    ICON_GEM = 201,
    ICON_RUBY = 203,
    RECRUIT_TICKET = 510,
    HERO_ICON = 7001,
    RELLICS_ICON = 7002,
}

public enum MISSION_DETAIL_TYPE
{
    MATERIAL_HERO = 500,        // StringImg base; + MATERIAL_TYPE gives the material icon
}

public enum TEXT_TYPE
{
    GUI_TRIBE_ALL = 4000,       // StringUI base; + CHARACTER_TRIBE gives the tribe name
}

public static class Config
{
    public enum RELIC_MSG_TYPE
    {
        DUNGEON_ENTER_ADS = 42003,      // beside 42004, the tower's ad prompt
        DUNGEON_ENTER_NO_ADS = 46201,   // beside 46203, the tower's no-ads notice
    }

    public enum TEXT_TYPE
    {
        GUI_RELIC_CURRENT_VALUE = 5005, // "{0}/{1}" relic slots, as in UIRelicsShop
    }
}

/// <summary>
/// StringLocal ids (Resources Config/StringLocal), read before the tables are downloaded.
/// </summary>
public enum StringKey
{
    Notice = 101,
}

/// <summary>
/// StringTalk ids; mission rows name them in comple_talk.
/// </summary>
public enum TALK
{
    ACHI_NONE_TALK = 1,
    TUTO_END = 2,
}
