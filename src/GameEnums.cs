/// <summary>
/// Integer code sets used across the game: item and material categories, animation triggers,
/// currencies, network result codes, popup kinds, publishers, targeting modes and shop categories.
/// Every member has an explicit value, so code compares the numbers, not the declaration order.
/// Some sets share numbers (MATERIAL_TYPE and MONEY_TYPE at 4 to 11, SHOP_CASH_TYPE and MONEY_TYPE
/// at 0 to 3), so a value cast between them lines up by number. Enums starting at 1 leave 0, the
/// default of an unset field, without a name.
/// </summary>
public enum ITEM_TYPE : int
{
	HERO = 1,
	RELICS = 2,
}

public enum MACHINE_PLAY : int
{
	PLAY1 = 1,
	PLAY2 = 2,
}

public enum MACHINE_TRIGGER : int
{
	IDLE = 0,
	WALK = 1,
	ATTACK = 2,
	DEATH = 9,
	UP = 10,
	DOWN = 11,
	SLEEP = 12,
	SPAWN = 13,
	RUSH = 14,
	CAST = 15,
	CAST_END = 16,
	STUN = 17,
	STOP = 18,
	KNOCKBACK = 19,
	BLOW = 20,
	/// <summary>
	/// MAX is BLOW + 1 = 21, so a table indexed by trigger and sized MAX has slots 0 to 20, of
	/// which 3 to 8 have no trigger name.
	/// </summary>
	MAX = 21,
}

public enum MATERIAL_TYPE : int
{
	NONE = 3,
	/// <summary>
	/// CLOTH through MAX match MONEY_TYPE numbers exactly (4 to 7, 9, 10, 11), so casting these
	/// values between the two enums reaches the same-named member.
	/// </summary>
	CLOTH = 4,
	LEATHER = 5,
	IRON = 6,
	PARTS = 7,
	TICKET = 9,
	RECRUIT_TICKET = 10,
	MAX = 11,
	HERO = 1,	// USER_ITEM_INFO CATEGORY, as in ITEM_TYPE
	RELICS = 2,
	GEM_SILVER = 3,	// bounds: relic prices and dungeon drops above 3 are materials; NONE, declared first, stays the name of 3
	REVIVE_SCROLL = 3,
	PORTAL_BLUE = 8,	// a relic's second buy price counts below 8 (CLOTH..PARTS)
	PORT_MILEAGE = 9,	// a relic's second enchant price counts below 9; TICKET stays the name of 9
}

public enum MISSION_RESULT : int
{
	NORMAL = 0,
	REWARD = 1,
	COMPLETE = 2,
	/// <summary>
	/// Alias of 1, so a result equal to REWARD also equals CAN_REWARD.
	/// </summary>
	CAN_REWARD = REWARD,
}

public enum MONEY_TYPE : int
{
	GOLD = 0,
	GEM = 1,
	MEDAL = 2,
	RUBY = 3,
	CLOTH = 4,
	LEATHER = 5,
	IRON = 6,
	PARTS = 7,
	TICKET = 9,
	RECRUIT_TICKET = 10,
	MAX = 11,
	/// <summary>
	/// CASH repeats GEM's 1 and WING repeats MEDAL's 2; either name compares equal, and one switch
	/// cannot list both as case labels.
	/// </summary>
	CASH = 1,
	WING = 2,
}

public enum NET_RESULT : int
{
	SUCCESS = 0,
	DATA_NULL = 100,
	SERVER_ERROR = 101,
	DATA_ERROR = 102,
	NOT_POST = 103,
	POST_NOT_DATA = 104,
	DB_ERROR = 105,
	SESSION_ERROR = 106,
	SERVICE_CHECK = 107,
	ERROR_200 = 200,
	ERROR_201 = 201,
	ERROR_202 = 202,
	ERROR_1000 = 1000,
	ERROR_1001 = 1001,
	ERROR_1002 = 1002,
	ERROR_1003 = 1003,
	ERROR_1004 = 1004,
	ERROR_1005 = 1005,
	ERROR_1006 = 1006,
	ERROR_1007 = 1007,
	ERROR_1008 = 1008,
	/// <summary>
	/// TIME_OVER and ERROR are the only negative values, so result &lt; 0 picks out just these two.
	/// </summary>
	TIME_OVER = -1,
	ERROR = -2,
	/// <summary>
	/// OK through NET_RS_SUCCESS all equal 0, so a switch may use only one of them as a case label.
	/// </summary>
	OK = SUCCESS,
	SUCESS = SUCCESS,
	SUCCEED = SUCCESS,
	NET_OK = SUCCESS,
	NET_RS_SUCCESS = SUCCESS,
	GEM_LOW = 1009,	// server codes the UI answers itself: not enough gems, unknown coupon
	NO_COUPON = 1010,
}

internal enum NEW_NAME : int
{
	POST = 0,
	CHAT = 1,
	RIGHT_MENU_MAIN = 2,
	QUEST = 3,
	/// <summary>
	/// END is 4, one past QUEST, equal to the count of entries before it.
	/// </summary>
	END = 4,
}

public enum PIVOT_TYPE : int
{
	BODY = 1,
	ROOT = 2,
	HEAD = 3,
	SPINE_POINT = 4,
}

public enum POPUP_TYPE : int
{
	/// <summary>
	/// Values run 0 to 84 without gaps; each is written out, so an insertion renumbers nothing, and
	/// the next free value is 85.
	/// </summary>
	NONE = 0,
	POPUP_BUTTON_OK = 1,
	POPUP_BUTTON_OKCANCEL = 2,
	POPUP_BUTTON_CASH = 3,
	POPUP_BUTTON_HERO_BUY = 4,
	POPUP_BUTTON_HERO_BUY_INVEN = 5,
	POPUP_BUTTON_HERO_SELL = 6,
	POPUP_WAIT = 7,
	POPUP_INPUT_ID = 8,
	POPUP_OPTION = 9,
	POPUP_OPTION_INFO = 10,
	POPUP_OPTION_BGM = 11,
	POPUP_OPTION_ACCOUNT = 12,
	POPUP_OPTION_REVIEW = 13,
	POPUP_OPTION_SAVE = 14,
	POPUP_OPTION_LOAD = 15,
	POPUP_HERO_BOOK = 16,
	POPUP_RELICS_BOOK = 17,
	POPUP_DAILY_QUEST = 18,
	POPUP_DAILY_QUESET_RESET = 19,
	POPUP_QUEST_INFO = 20,
	POPUP_FIVER = 21,
	POPUP_MAIL = 22,
	POPUP_MAIL_INFO = 23,
	POPUP_FADE_IN = 24,
	POPUP_FADE_OUT = 25,
	POPUP_BUTTON_RELICS_BUY = 26,
	POPUP_BUTTON_RELICS_BUY_INVEN = 27,
	POPUP_BUTTON_RELICS_SELL = 28,
	POPUP_HERO_INFO = 29,
	POPUP_HERO_SELECT = 30,
	POPUP_HERO_DEC_INFO = 31,
	POPUP_DUNGEON_RESULT = 32,
	POPUP_RELICS_INFO = 33,
	POPUP_REBORN = 34,
	POPUP_USER_INFO = 35,
	POPUP_PVP_ENTER = 36,
	POPUP_PVP_RANK = 37,
	POPUP_PVP_REWARD = 38,
	POPUP_PVP_RESULT = 39,
	POPUP_PVP_TEAM = 40,
	POPUP_DAY_RANK = 41,
	POPUP_TOWER_ENTER = 42,
	POPUP_TOWER_TEAM = 43,
	POPUP_TOWER_RESULT = 44,
	POPUP_ACHIEVEMENTS = 45,
	POPUP_CHAT = 46,
	POPUP_BOOK = 47,
	POPUP_HERO_GET = 48,
	POPUP_ALL_RANK = 49,
	POPUP_DUNGEON_INFO = 50,
	POPUP_DAY_REWARD = 51,
	POPUP_TOWER_INFO = 52,
	POPUP_OFFLINE = 53,
	POPUP_MACRO = 54,
	POPUP_OPTION_NICK = 55,
	POPUP_SKILL_INFO = 56,
	POPUP_SKILL_SLOT = 57,
	POPUP_ACTIVE_NOTIC = 58,
	POPUP_SHOP_BUY = 59,
	POPUP_LINK_NOTICE = 60,
	POPUP_WEB_VIEW = 61,
	POPUP_INPUT_NICKNAME = 62,
	POPUP_TUTORIAL = 63,
	POPUP_USER_AGREE = 64,
	POPUP_DAILY_ATTEND_REWARD = 65,
	POPUP_DRAGON_RESULT = 66,
	POPUP_OPTION_LANGUAGE = 67,
	POPUP_OPTION_LOCALIZE = 68,
	POPUP_LOGIN = 69,
	POPUP_BUTTON_ADS = 70,
	POPUP_BUTTON_LOW_CASH = 71,
	POPUP_INPUT_COUPON = 72,
	POPUP_HERO_GACHA = 73,
	POPUP_TRIBE_VALUE = 74,
	POPUP_TALK = 75,
	POPUP_GET_ITEM = 76,
	POPUP_GUILD = 77,
	POPUP_GUILD_JOIN = 78,
	POPUP_INPUT_SEARCH_GUILD = 79,
	POPUP_BUTTON_GUILD_MEMBER_GRADE_CHANGE = 80,
	POPUP_BUTTON_GET_CASH = 81,
	POPUP_OPTION_LANGUAGE_GLOBAL = 82,
	POPUP_PHOTON_CHAT = 83,
	POPUP_SHOP_BUY_MYCARD = 84,
}

public enum POS_TYPE : int
{
	OFFSET = 1,
	RANDOM = 2,
	GROUND = 3,
}

public enum PUBLICHER_CODE : int
{
	ALL = 0,
	LORDALIX = 1,
	VELNETOR = 2,
	WELVARIX = 3,
	/// <summary>
	/// ETC (10000) lies outside 0 to 8, so it is no index into a table of length MAX.
	/// </summary>
	ETC = 10000,
	GOOGLE = 4,	// GOOGLE..NAVER index ShopData's order_price, MAX is its length
	AMAZON = 5,
	KAKAO = 6,
	PAY_LETTER = 7,
	NAVER = 8,
	MAX = 9,
}

public enum REBORN_HERO_BUFF : int
{
	DEFED = 1,
	DAMAGE = 2,
	HP = 3,
	CRITICAL = 4,
}

public enum RELICS_TRIBE_TYPE : int
{
	ALLY = 0,
	ENEMY = 1,
	HERO = 2,
}

public enum RESISTANT_TYPE : int
{
	NONE = 0,
	PHYSICS = 1,
	MAGIC = 2,
}

public enum RUSH_ATTACK_TYPE : int
{
	TARGET = 1,
	COLLIDER = 2,
}

public enum RUSH_MOVE_TYPE : int
{
	TARGET_BODY = 1,
	TARGET_X = 2,
	DISTANCE = 3,
}

public enum SEARCH_TARGET_TYPE : int
{
	TARGET = 1,
	COLLIDER = 2,
	BOUNDBOX = 3,
	ALL = 4,
	HP = 5,
	DAMAGE = 6,
	DEFAND = 7,
}

public enum SEARCH_TYPE : int
{
	NONE = 0,
	ENEMY = 1,
	ALLY = 2,
	/// <summary>
	/// Members other than NONE are distinct bits, so ENEMY | ALLY gives 3 and ENEMY | OWNER gives 5
	/// without matching a single member.
	/// </summary>
	OWNER = 4,
}

public enum SHOP_BUY_RESULT : int
{
	MARKET = 0,
	MYCARD = 1,
	CANCEL = 2,
}

public enum SHOP_CASH_TYPE : int
{
	GOLD = 0,
	CASH = 1,
	WING = 2,
	RUBY = 3,
	/// <summary>
	/// ADS (4) and MONEY (5) have no same-named money: cast to MONEY_TYPE they become CLOTH and
	/// LEATHER.
	/// </summary>
	ADS = 4,
	MONEY = 5,
}

public enum SHOP_CATEGORY : int
{
	Premium = 0,
	Item = 1,
	Cash = 2,
	Ruby = 3,
	Block = 4,
}

public enum SHOP_ITEM : int
{
	Relics_Gacha = 1,
	Hero_Gacha = 2,
	Relics = 3,
	Hero = 4,
}
