public enum EFFECT_OBJ_TYPE
{
    NONE,
    EFFECT,
    ANIMATION,
}

public enum GUILD_BUFF
{
    DAMAGE,
    DEFED,
    HP,
    REBORN_WING,
    MAX,
}

public enum GUILD_GRADE
{
    /// <summary>
    /// NONE is -1, so a default GUILD_GRADE is NORMAL (0), not NONE.
    /// </summary>
    NONE = -1,
    NORMAL,
    MANAGER,
    MASTER,
    END,
}

public enum GUILD_JOIN
{
    AUTO,
    APPROVAL,
    END
}

public enum CHARACTER_TYPE
{
    CHARACTER,
    PORTAL,
    BOSS,
    SLEEP_BOSS,
    // WING
    GOBLIN = 100,
    BIRD,
    DOLL,
    NONE = CHARACTER,   // the plain unit, also called NONE (field default), SOLDIER and MONSTER
    SOLDIER = CHARACTER,
    MONSTER = CHARACTER,
}

public enum CHARACTER_CAMP
{
    Ally = 1, // 해당 번호는 sg2_tb_skill_attack의 ATTACK_CAMP와 동일하므로 변경 불가
    Enemy = 2,
}

/// <summary>
/// These are single bits meant to be combined with |. CHARACTER__ALL is 1|2|4|8 = 15 and leaves out
/// PORTAL (16). Without [Flags], a combination such as 3 prints as a number.
/// </summary>
public enum CHARACTER_TRIBE
{
    NONE = 0,
    HUMAN = 1, // 사람
    DEMON = 2, // 악마
    UNDEAD = 4, // 언데드
    FURRY = 8, // 털
    PORTAL = 16, // 포탈
    CHARACTER__ALL = HUMAN | DEMON | UNDEAD | FURRY,
}

public enum CHARACTER_CLASS
{
    NONE,
    MELEE,      // 근접
    DEFENSE,    // 탱커
    RANGE,      // 원거리 공격
    SUPPORT,    // 근거리 지원형
    SKY, //5
}

/// <summary>
/// 캐릭터 스킬 타입
/// </summary>
public enum CHARACTER_SKILL_TYPE
{
    NONE,

    //전투 능력치형
    DAMAGE, //공격력 증가
    DEFED_PHYSICS,
    DEFED_MAGIC,
    DEFED,
    HP,
    MOVE_SPEED,
    CRITICAL_DAMAGE, //치명타 데미지 증가
    CRITICAL,
    ATTACK_RANGE,
    ATTACK_SPEED, //10

    REVIVAL_TIME,

    //퀘스트
    QUEST_OPEN = 100,
    QUEST_GET,
    QUEST_UP,

    //윙 충전 심기
    WING_PLUSE,

    //던전 메테리얼 가격 할인
    DUNGEON_MATERIAL,

    GAME_SPEED = 200,
    GAME_SPEED_X5,
}

public enum ATTACK_TYPE
{
    NORMAL = 1,
    BULLET,
    RUSH,
    BOMB,
}

public enum BULLET_MOVE_TYPE
{
    TARGET = 1,
    STRAIGHT,
    CURVE,
}

public enum ATTACK_RANGE_TYPE
{
    NONE,
    MELEE,              //근거리
    RANGE,              //원거리
}

public enum ATTACK_CLASS_TYPE
{
    GROUND = 1,
    SKY = 2,
    TYPE1 = GROUND,
    TYPE2 = SKY,
}

public enum ATTACK_COLLIDER_TYPE
{
    NORMAL = 1,
    WIDE = 2,
    THROUGH = 3,
}

public enum ATTACK_TRIGGER
{
    NORMAL,
    TIME
}

public enum ANIMATION_TRIGGER
{
    IDLE,
    WALK,
    ATTACK,
    ATTACK1,
    ATTACK2,
    CAST,
    CAST_END,
    SKILL1,
    SKILL2,
    DEATH,
    UP,
    DOWN,
    SLEEP,
    SPAWN,
    /// <summary>
    /// MAX is 14, the count of triggers declared before it.
    /// </summary>
    MAX,
    ATTACK7 = SKILL2,   // last trigger (8) before DEATH that plays as an attack; SKILL2 stays its name
    ATTACK9 = SKILL2,
}

public enum DIRECTION
{
    RIGHT = 1,
    LEFT,
}

public enum DAMAGE_TYPE
{
    NONE,
    PHYSICAL,   //물리
    MAGIC,      //마법
}

public enum DAY_TYPE
{
    /// <summary>
    /// Sunday = 0 through Saturday = 6 matches System.DayOfWeek, so a cast works in both
    /// directions. ALL (7) has no DayOfWeek counterpart.
    /// </summary>
    Sunday,
    Monday,
    Tuesday,
    Wednesday,
    Thursday,
    Friday,
    Saturday,
    ALL,
}

public enum DRAGON_RESULT
{
    WIN,
    LOSE,
}

public enum DUNGEON_RESULT
{
    WIN,
    LOSE,
}

public enum EFFECT_TYPE
{
    NORMAL, //움직이는 오브젝트 같은거
    SKILL, //발동형 스킬
    BUFF, //증가형 스킬
    HIT, //맞을때 발생하는거
}

public enum ILLUST_TYPE
{
    YUI_NOMAL,
    YUI_SMILE,
}
