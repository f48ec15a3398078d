/// <summary>
/// Kind of a skill option. BuffManager keeps one lookup per value in an array of 14, so every
/// value stays below 14.
/// </summary>
public enum SKILL_TYPE
{
    DAMAGE = 0,
    BLOCK_DAMAGE = 1,
    HEAL = 2,
    SHIELD = 3,
    BUFF = 4,
    NERF = 5,
    ACTIVE = 6,
    RESISTANCE = 7,
    IMMUNE = 8,
    STAT = 9,
    CHANGE = 10,
    GAME_BUFF = 11,
    ALLY_ALL_HEAL = 12,
}

/// <summary>
/// ACTIVE sub types, numbered as in BuffManager.dicData (3 stun to 13 slow, 23 heal). Each
/// *_CLEAR is 100 plus the effect it removes.
/// </summary>
public enum SKILL_ACTIVE_TYPE
{
    HP_LOCK = 1,        // 전멸 일보 직전
    STUN = 3,           // 기절
    AGGROS = 4,         // 도발
    PARALYSIS = 5,      // 마비
    ICE = 6,            // 빙결
    CURSE = 7,          // 저주
    KNOCKBACK = 8,      // 밀치기
    BLOW = 9,           // 격앙
    STEAL = 10,         // 흡수
    BIND = 11,          // 속박
    DAZE = 12,          // 휘청임
    SLOW = 13,          // 둔화
    HEAL = 23,          // 몬스터 공격력 n% 만큼 체력회복
    REVIVAL = 24,
    JUMP = 25,
    STUN_CLEAR = 103,
    AGGROS_CLEAR = 104,
    PARALYSIS_CLEAR = 105,
    ICE_CLEAR = 106,
    CURSE_CLEAR = 107,
    BIND_CLEAR = 111,
    DAZE_CLEAR = 112,
    SLOW_CLEAR = 113,
}

/// <summary>
/// BUFF and NERF sub types. Values found in BuffManager.dicData have an option number (DAMAGE 1,
/// HP 4, AVOIDANCE 7, ATTACK_SPEED 9, DAMAGE_ADD 12, DEFED 14); the others have none, so their
/// passive totals read 0.
/// </summary>
public enum SKILL_BUFF_TYPE
{
    DAMAGE = 1,
    DEFED_PHYSICS = 2,
    DEFED_MAGIC = 3,
    HP = 4,
    AVOIDANCE = 7,
    ATTACK_SPEED = 9,
    DAMAGE_ADD = 12,
    DEFED = 14,
    MOVE_SPEED = 19,
    CRITICAL = 20,
    CRITICAL_DAMAGE = 21,
    ATTACK_RANGE = 22,
    REVIVAL_TIME = 23,
    AVOIDANCE_MELEE = 24,
    AVOIDANCE_RANGE = 25,
    DAMAGE_LEVEL = 26,
    DEFED_LEVEL = 27,
    HP_LEVEL = 28,
}

/// <summary>
/// GAME_BUFF sub types. SPEED is option 51; the rest are options 500 to 516 (sub type = option -
/// 488). 11 (monster revival) has no name here and is UIShopItemInfo's fallback for a shop row
/// without option data.
/// </summary>
public enum SKILL_GAME_BUFF_TYPE
{
    SPEED = 0,
    QUEST_GOLD_GET = 12,
    QUEST_OPEN_GOLD = 13,
    QUEST_TIME = 14,
    QUEST_UP = 15,
    HERO_UP = 16,
    OFF_SPEED = 17,
    FIVER_UP_SPEED = 18,
    DUNGEON_MATERIAL = 19,
    TICKET = 20,
    STAGE_CLEAR_PER = 21,
    SPEED_X2 = 22,
    SPEED_X3 = 23,
    DAMAGE_X10 = 24,
    CASH_GOLD = 27,     // option 515: gold = total quest gold x value
    ADS_GOLD = 28,      // option 516
}

/// <summary>
/// RESISTANCE sub types 4 to 16, in the order of the resist fields (1 is poison and unnamed).
/// </summary>
public enum SKILL_RESISTANCE_TYPE
{
    STUN = 4,
    AGGROS = 5,
    PARALYSIS = 6,
    ICE = 7,
    CURSE = 8,
    KNOCKBACK = 9,
    BLOW = 10,
    STEAL = 11,
    BIND = 12,
    DAZE = 13,
    SLOW = 14,
    FIRE = 15,
    WATER = 16,
}

/// <summary>
/// IMMUNE sub types, same order as resistance but starting at 3.
/// </summary>
public enum SKILL_IMMUNE_TYPE
{
    STUN = 3,
    AGGROS = 4,
    PARALYSIS = 5,
    ICE = 6,
    CURSE = 7,
    KNOCKBACK = 8,
    BLOW = 9,
    STEAL = 10,
    BIND = 11,
    DAZE = 12,
    SLOW = 13,
}

/// <summary>
/// SHIELD sub types; SHIELD_HP is option 89's life_hp_per shield.
/// </summary>
public enum SKILL_SHIELD_TYPE
{
    SHIELD_HP = 1,
    MELEE_INVINCIBILITY = 2,
    MAGIC_INVINCIBILITY = 3,
    MELEE_DECREASE = 4,
    MAGIC_DECREASE = 5,
    INVINCIBILITY = 6,
    DAMAGE_DECREASE = 7,
}

/// <summary>
/// STAT sub types; 1 and 2 are the attack and defence options of dicData, so these start at 3.
/// </summary>
public enum SKILL_STAT_TYPE
{
    HIDING = 3,
    DETECT = 4,
    Unseal = 5,
}

public enum SKILL_DAMAGE_TYPE
{
    NONE = 0,
    DOT = 1,
}

/// <summary>
/// Same numbers as the block skills of SkillData.SKILL_TYPE (ARRAY 1, STONE 4, BOLT 5).
/// </summary>
public enum SKILL_BLOCK_DAMAGE_TYPE
{
    ARROW = 1,
    STONE = 4,
    BOLT = 5,
}

/// <summary>
/// Named after the HeroData fields holding the skill key to run instead of the option.
/// </summary>
public enum SKILL_KEY_TYPE
{
    NONE = 0,
    normal_action_skil_key = 1,
    super_action_skil_key = 2,
}

/// <summary>
/// Hero skill table codes (Hero_skill_datas target_selection).
/// </summary>
public enum SKILL_TARGET_SELECTION_TYPE
{
    TRIBE = 1,
    RANGE = 2,
    HP = 3,
    DAMAGE = 4,
    DEFENSE = 5,
}

/// <summary>
/// Hero skill table code; any other value sorts lowest first.
/// </summary>
public enum SKILL_TARGET_SELECTION_VALUE_TYPE
{
    MAX = 1,
}

/// <summary>
/// Hero skill table code; BASE uses the caster's attack range instead of skill_hero_range.
/// </summary>
public enum SKILL_RANGE_TYPE
{
    BASE = 1,
}

/// <summary>
/// Bits shared with CHARACTER_TRIBE (HUMAN to PORTAL), then the hero skill table's codes 7 to 9.
/// ALL is the four hero tribes, like CHARACTER_TRIBE.CHARACTER__ALL.
/// </summary>
[System.Flags]
public enum TARGET_TRIBE
{
    NONE = 0,
    HUMAN = 1,
    DEMON = 2,
    UNDEAD = 4,
    FURRY = 8,
    PORTAL = 16,
    MELEE = 32,
    RANGE = 64,
    BOSS = 128,
    ALL = HUMAN | DEMON | UNDEAD | FURRY,
}

public enum TARGET_TYPE
{
    TARGET = 0,
    OWNER = 1,
    SELF = 2,
}

/// <summary>
/// Hero skill table codes (target_choice_array).
/// </summary>
public enum TARGET_CHOICE
{
    SELF = 1,
    TARGET = 2,
    ALLY = 3,
    ENEMY = 4,
}

public enum VALUE_TYPE
{
    NONE = 0,
    DAMAGE = 1,
    HP = 2,
}

/// <summary>
/// Option numbers that also get the guild buff: those of SKILL_BUFF_TYPE DAMAGE (BUFF 1), DEFED
/// (BUFF 14) and HP (BUFF 4) in BuffManager.dicData.
/// </summary>
public enum ARK_PASSIVE
{
    DAMAGE = 37,
    DEFENCE = 2,
    HP = 39,
}
