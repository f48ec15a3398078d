/// <summary>
/// Where a hero or relic sits; the server's EQUIP is 0 for the inventory and 1 for a slot. The
/// code names the same two places several ways.
/// </summary>
public enum SLOT_TYPE
{
    INVEN = 0,
    EQUIP = 1,
    NOT_EQUIP = INVEN,
    EQUAL = EQUIP,
    SLOT_1 = EQUIP,
    RELIC = EQUIP,
}

/// <summary>
/// Indexes GResourcePath.Sounds_Path, which has 5 entries; 3 and 4 are unnamed.
/// </summary>
public enum SOUND_TYPE
{
    EFFECT = 0,
    UI = 1,
    BGM = 2,
}

/// <summary>
/// PlayerPrefs "LOGINTYPE": 1 enables the Google Play calls, 3 (also the default) hides the
/// linked-account icon. USERTYPE writes the same key.
/// </summary>
public enum LOGIN_TYPE
{
    GOOGLE = 1,
    FACEBOOK = 2,
    GUEST = 3,
    IOS = 4,
}

public enum USERTYPE
{
    GOOGLE = 1,
    FACEBOOK = 2,
    GUEST = 3,
    IOS = 4,
}

/// <summary>
/// Option slots per shop row; each takes two table cells.
/// </summary>
public enum OPTION_SLOT
{
    MAX = 1,
}

public enum POOL_TYPE
{
    START_SAVE_0 = 1,   // passed as the count of clones made in advance
}

/// <summary>
/// Mail attachment TYPE: 2 is an item (hero, relic, ticket...), 1 a currency.
/// </summary>
public enum RES_TYPE
{
    ITEM = 2,
}

public static class Shop
{
    /// <summary>
    /// Relic shop BUY_TYPE, numbered like the hero shop's BUY_POS (2 inventory, 1 slot).
    /// </summary>
    public enum TYPE
    {
        RELICS = 1,
        INVEN = 2,
    }
}
