/*
 * Declares the request and response body shapes that NetManager exchanges with its server, one
 * group of nested value types per call. Each request type wraps one inner data struct in a single
 * field, so a field-based serializer nests the payload under that field's name. That name, like
 * every field name here, works as a wire key, so renaming a field changes what is sent or read.
 * Every response type carries an int RETURN_V and may add scalars or lists of nested records. The
 * types hold no logic or shared state, and private ones can only be used inside NetManager.
 */
using System;
using System.Collections.Generic;

public partial class NetManager : MonoSingleton<NetManager>
{
	/// <summary>
	/// Sends only ACC_UKEY under STAGE_ENTRY_START_INFO, the same wrapper key
	/// PVP_ENTRY_START_INFO_POST uses, so the two bodies differ only by the PvP body's extra LEAGUE
	/// field.
	/// </summary>
	[Serializable]
	private struct DAY_STAGE_ENTRY_START_INFO_POST
	{
		[Serializable]
		public struct DAY_STAGE_ENTRY_START_INFO_DATA
		{
			public string ACC_UKEY;
		}
		public DAY_STAGE_ENTRY_START_INFO_DATA STAGE_ENTRY_START_INFO;
	}
	/// <summary>
	/// Public, so code outside NetManager can hold this reply; RETURN_V is its only field, so the
	/// caller gets nothing beyond that integer.
	/// </summary>
	[Serializable]
	public struct DAY_STAGE_ENTRY_START_INFO_RESPONSE
	{
		public int RETURN_V;
	}
	[Serializable]
	private struct DAY_STAGE_ENTRY_UPDATE_INFO_POST
	{
		[Serializable]
		public struct DAY_STAGE_ENTRY_UPDATE_INFO_DATA
		{
			public string ACC_UKEY;
			/// <summary>
			/// STAGE_NOW is the only field that sets this body apart from the start request, and it
			/// defaults to 0 when left unset.
			/// </summary>
			public int STAGE_NOW;
		}
		public DAY_STAGE_ENTRY_UPDATE_INFO_DATA STAGE_ENTRY_UPDATE_INFO;
	}
	[Serializable]
	public struct DAY_STAGE_ENTRY_UPDATE_INFO_RESPONSE
	{
		public int RETURN_V;
	}
	/// <summary>
	/// Shares the STAGE_RANK_LIST_INFO wrapper key with PVP_RANK_LIST_INFO_POST but sends no
	/// LEAGUE.
	/// </summary>
	[Serializable]
	private struct DAY_STAGE_RANK_LIST_INFO_POST
	{
		[Serializable]
		public struct DAY_STAGE_RANK_LIST_INFO_DATA
		{
			public string ACC_UKEY;
		}
		public DAY_STAGE_RANK_LIST_INFO_DATA STAGE_RANK_LIST_INFO;
	}
	/// <summary>
	/// Uses the STAGE_ENTRY_END_INFO wrapper key, as the PvP and tower end bodies do, but with
	/// different inner fields, so each end call has to serialize its own struct type.
	/// </summary>
	[Serializable]
	private struct DUNGEON_ENTRY_END_INFO_POST
	{
		[Serializable]
		public struct DUNGEON_ENTRY_END_INFO_DATA
		{
			public string ACC_UKEY;
			public int COMPLETE_TIME;
			public int TYPE_STAGE;
			/// <summary>
			/// REWARD_NUM is a string while its neighbours are ints, so a numeric count must be
			/// turned into text before it is assigned.
			/// </summary>
			public string REWARD_NUM;
			public int CLEAR_STAGE_ID;
		}
		public DUNGEON_ENTRY_END_INFO_DATA STAGE_ENTRY_END_INFO;
	}
	[Serializable]
	private struct GUILD_ATTEND_POST
	{
		[Serializable]
		public struct GUILD_ATTEND_DATA
		{
			public string ACC_UKEY;
			/// <summary>
			/// GUILD_UKEY is a long, while account and target keys in this file are strings, so the
			/// two kinds of key can't be swapped without conversion.
			/// </summary>
			public long GUILD_UKEY;
		}
		public GUILD_ATTEND_DATA GUILD_ATTEND;
	}
	[Serializable]
	private struct GUILD_ATTEND_RESPONSE
	{
		public int RETURN_V;
	}
	[Serializable]
	private struct GUILD_CREATE_POST
	{
		[Serializable]
		public struct GUILD_CREATE_DATA
		{
			public string ACC_UKEY;
			public string GUILD_NAME;
			public string GUILD_INTRO;
			public int GUILD_TYPE;
			public int GUILD_CLASS;
		}
		public GUILD_CREATE_DATA GUILD_CREATE;
	}
	/// <summary>
	/// Besides RETURN_V the reply returns USER_GEM as a string, so any arithmetic with it needs a
	/// parse first.
	/// </summary>
	[Serializable]
	private struct GUILD_CREATE_RESPONSE
	{
		public int RETURN_V;
		public string USER_GEM;
	}
	/// <summary>
	/// Wraps its data under the generic key SEND_DATA rather than a call-specific name, as
	/// GUILD_JOIN_ACCEPT_POST also does.
	/// </summary>
	[Serializable]
	private struct GUILD_GIFT_LIST_POST
	{
		[Serializable]
		public struct GUILD_GIFT_LIST_DATA
		{
			public string ACC_UKEY;
		}
		public GUILD_GIFT_LIST_DATA SEND_DATA;
	}
	[Serializable]
	private struct GUILD_GIFT_POST
	{
		[Serializable]
		public struct GUILD_GIFT_DATA
		{
			public string TARGET_UKEY;
			public string ACC_UKEY;
			public long GUILD_UKEY;
		}
		public GUILD_GIFT_DATA GUILD_GIFT;
	}
	[Serializable]
	private struct GUILD_GIFT_RESPONSE
	{
		public int RETURN_V;
	}
	[Serializable]
	private struct GUILD_JOIN_ACCEPT_POST
	{
		[Serializable]
		public struct GUILD_JOIN_ACCEPT_DATA
		{
			public string ACC_UKEY;
			public string TARGET_UKEY;
			/// <summary>
			/// ACCEPT is an int, not a bool, and defaults to 0; this type does not restrict which
			/// values may be sent.
			/// </summary>
			public int ACCEPT;
		}
		public GUILD_JOIN_ACCEPT_DATA SEND_DATA;
	}
	[Serializable]
	private struct GUILD_JOIN_ACCEPT_RESPONSE
	{
		public int RETURN_V;
	}
	[Serializable]
	private struct GUILD_JOIN_LIST_POST
	{
		[Serializable]
		public struct GUILD_JOIN_LIST_DATA
		{
			public string ACC_UKEY;
		}
		public GUILD_JOIN_LIST_DATA GUILD_JOIN_LIST;
	}
	/// <summary>
	/// GUILD_JOIN_POST and GUILD_JOIN_REQUEST_POST have different wrapper keys: this one carries
	/// GUILD_UKEY and JOIN, the other only the account key.
	/// </summary>
	[Serializable]
	private struct GUILD_JOIN_POST
	{
		[Serializable]
		public struct GUILD_JOIN_DATA
		{
			public string ACC_UKEY;
			public long GUILD_UKEY;
			public int JOIN;
		}
		public GUILD_JOIN_DATA GUILD_JOIN;
	}
	[Serializable]
	private struct GUILD_JOIN_REQUEST_POST
	{
		[Serializable]
		public struct GUILD_JOIN_REQUEST_DATA
		{
			public string ACC_UKEY;
		}
		public GUILD_JOIN_REQUEST_DATA GUILD_JOIN_REQUEST;
	}
	[Serializable]
	private struct GUILD_JOIN_RESPONSE
	{
		public int RETURN_V;
	}
	[Serializable]
	private struct GUILD_LEVEL_POST
	{
		[Serializable]
		public struct GUILD_LEVEL_DATA
		{
			public string ACC_UKEY;
			public string TARGET_UKEY;
			public int LEVEL;
		}
		public GUILD_LEVEL_DATA GUILD_LEVEL;
	}
	[Serializable]
	private struct GUILD_LEVEL_RESPONSE
	{
		public int RETURN_V;
	}
	[Serializable]
	private struct GUILD_LIST_POST
	{
		[Serializable]
		public struct GUILD_LIST_DATA
		{
			/// <summary>
			/// PAGE and GUILD_NAME travel in the same body; a GUILD_NAME left unset stays null, the
			/// default for a string field in a struct.
			/// </summary>
			public int PAGE;
			public string GUILD_NAME;
			public string ACC_UKEY;
		}
		public GUILD_LIST_DATA GUILD_LIST;
	}
	/// <summary>
	/// Unlike GUILD_CREATE_DATA this body has no GUILD_NAME, so only intro, type and class can be
	/// sent through it.
	/// </summary>
	[Serializable]
	private struct GUILD_MANAGE_POST
	{
		[Serializable]
		public struct GUILD_MANAGE_DATA
		{
			public string ACC_UKEY;
			public string GUILD_INTRO;
			public int GUILD_TYPE;
			public int GUILD_CLASS;
		}
		public GUILD_MANAGE_DATA GUILD_MANAGE;
	}
	[Serializable]
	private struct GUILD_MANAGE_RESPONSE
	{
		public int RETURN_V;
	}
	[Serializable]
	private struct GUILD_MEMBER_LIST_POST
	{
		[Serializable]
		public struct GUILD_MEMBER_LIST_DATA
		{
			public string ACC_UKEY;
		}
		public GUILD_MEMBER_LIST_DATA MEMBER_LIST;
	}
	[Serializable]
	private struct GUILD_OUT_POST
	{
		[Serializable]
		public struct GUILD_OUT_DATA
		{
			public string ACC_UKEY;
			public string TARGET_UKEY;
		}
		public GUILD_OUT_DATA GUILD_OUT;
	}
	[Serializable]
	private struct GUILD_OUT_RESPONSE
	{
		public int RETURN_V;
	}
	[Serializable]
	private struct HERO_GET_LIST_POST
	{
		[Serializable]
		public struct HERO_GET_LIST_DATA
		{
			public string ACC_UKEY;
		}
		public HERO_GET_LIST_DATA HERO_GET_LIST;
	}
	/// <summary>
	/// HERO_GET_LIST arrives as one string, not a typed list, so whatever reads it has to parse its
	/// contents separately.
	/// </summary>
	[Serializable]
	public struct HERO_GET_LIST_RESPONSE
	{
		public int RETURN_V;
		public string HERO_GET_LIST;
	}
	/// <summary>
	/// Public request type whose inner struct is named ITEM_UPGRADE_INFO_DATA; UPGRADE_ITEM_INFO is
	/// a plain string, so structured upgrade data has to be encoded as text before sending.
	/// </summary>
	[Serializable]
	public struct HERO_ITEM_UPGRADE_INFO_POST
	{
		[Serializable]
		public struct ITEM_UPGRADE_INFO_DATA
		{
			public string ACC_UKEY;
			public string ITEM_UKEY;
			public int ITEM_ID;
			public string UPGRADE_ITEM_INFO;
		}
		public ITEM_UPGRADE_INFO_DATA ITEM_UPGRADE_INFO;
	}
	[Serializable]
	private struct ITEM_ENCHANT_INFO_POST
	{
		[Serializable]
		public struct ITEM_ENCHANT_INFO_DATA
		{
			public string ACC_UKEY;
			public string ITEM_UKEY;
			public int ITEM_ID;
			public int ENCHANT_NUM;
			public string ENCHANT_USE_CASH_1;
			public string ENCHANT_USE_CASH_2;
		}
		public ITEM_ENCHANT_INFO_DATA ITEM_ENCHANT_INFO;
	}
	/// <summary>
	/// This nested ITEM_ENCHANT_INFO_DATA and the one inside ITEM_ENCHANT_INFO_POST share a simple
	/// name but are distinct types, so outside their parent struct each must be qualified. All
	/// reply fields here are strings except ENCHANT_NUM.
	/// </summary>
	[Serializable]
	public struct ITEM_ENCHANT_INFO_RESPONSE
	{
		[Serializable]
		public struct ITEM_ENCHANT_INFO_DATA
		{
			public string ITEM_UKEY;
			public int ENCHANT_NUM;
			public string ENCHANT_USE_CASH_1;
			public string ENCHANT_USE_CASH_2;
			public string MEDAL;
			public string RELIC_CLOTH;
			public string RELIC_LEATHER;
			public string RELIC_IRON;
			public string RELIC_PARTS;
			public string RELIC_MINERAL;
		}
		public int RETURN_V;
		/// <summary>
		/// The data come back as a list, so reading a single entry means checking Count before
		/// indexing.
		/// </summary>
		public List<ITEM_ENCHANT_INFO_DATA> ITEM_ENCHANT_INFO;
	}
	[Serializable]
	private struct ITEM_EQUIP_BUY_INFO_POST
	{
		[Serializable]
		public struct ITEM_EQUIP_BUY_INFO_DATA
		{
			public string ACC_UKEY;
			public string ITEM_UKEY;
			public int ITEM_ID;
		}
		public ITEM_EQUIP_BUY_INFO_DATA ITEM_EQUIP_BUY_INFO;
	}
	[Serializable]
	private struct ITEM_EQUIP_SELL_INFO_POST
	{
		[Serializable]
		public struct ITEM_EQUIP_SELL_INFO_DATA
		{
			public string ACC_UKEY;
			public string ITEM_UKEY;
			public int ITEM_ID;
		}
		public ITEM_EQUIP_SELL_INFO_DATA ITEM_EQUIP_SELL_INFO;
	}
	[Serializable]
	private struct ITEM_INAPP_INIT_INFO_POST
	{
		[Serializable]
		public struct ITEM_INAPP_INIT_INFO_DATA
		{
			public string ACC_UKEY;
			public string ORDER_ID;
		}
		public ITEM_INAPP_INIT_INFO_DATA ITEM_INAPP_INIT_INFO;
	}
	[Serializable]
	private struct ITEM_INAPP_INIT_MYCARD_POST
	{
		[Serializable]
		public struct ITEM_INAPP_INIT_MYCARD_DATA
		{
			public string ACC_UKEY;
			public string ORDER_ID;
			public string PRODUCT_ID;
			public string PRODUCT_NAME;
		}
		/// <summary>
		/// The key TELNENEX_MYCARD_AUTH must match the server as written. The response replies under
		/// TELNENEX_MYCARD_AUTH_RESP.
		/// </summary>
		public ITEM_INAPP_INIT_MYCARD_DATA TELNENEX_MYCARD_AUTH;
	}
	/// <summary>
	/// The reply's TRADE_UKEY and nested AuthCode have the same names as fields in
	/// ITEM_INAPP_PAYCOMPLATED_MYCARD_POST. ReturnCode and ReturnMsg are strings kept apart from
	/// the outer int RETURN_V.
	/// </summary>
	[Serializable]
	public struct ITEM_INAPP_INIT_MYCARD_RESPONSE
	{
		[Serializable]
		public struct ITEM_INAPP_INIT_MYCARD_DATA
		{
			/// <summary>
			/// These four keys are mixed-case, unlike the rest of the file, and serialize only with
			/// exactly this spelling.
			/// </summary>
			public string InGameSaveType;
			public string ReturnCode;
			public string ReturnMsg;
			public string AuthCode;
		}
		public int RETURN_V;
		public string TRADE_UKEY;
		public ITEM_INAPP_INIT_MYCARD_DATA TELNENEX_MYCARD_AUTH_RESP;
	}
	/// <summary>
	/// Sends under TELNENEX_MYCARD_CERTIFYING, a different key from the init call's
	/// TELNENEX_MYCARD_AUTH.
	/// </summary>
	[Serializable]
	private struct ITEM_INAPP_PAYCOMPLATED_MYCARD_POST
	{
		[Serializable]
		public struct ITEM_INAPP_PAYCOMPLATED_MYCARD_DATA
		{
			public string ACC_UKEY;
			public string AuthCode;
			public string TRADE_UKEY;
		}
		public ITEM_INAPP_PAYCOMPLATED_MYCARD_DATA TELNENEX_MYCARD_CERTIFYING;
	}
	[Serializable]
	public struct ITEM_INAPP_PAYCOMPLATED_MYCARD_RESPONSE
	{
		public int RETURN_V;
	}
	/// <summary>
	/// All seven fields are strings, including BUYDATE, so any value of another type has to be
	/// turned into text first.
	/// </summary>
	[Serializable]
	private struct ITEM_INAPP_VERIFY_INFO_POST
	{
		[Serializable]
		public struct ITEM_INAPP_VERIFY_INFO_DATA
		{
			public string ACC_UKEY;
			public string TRADE_UKEY;
			public string PURCHASEDATA;
			public string SIGNATURE;
			public string RECEIPTDATA;
			public string MARKETTID;
			public string BUYDATE;
		}
		public ITEM_INAPP_VERIFY_INFO_DATA ITEM_INAPP_VERIFY_INFO;
	}
	[Serializable]
	private struct ITEM_SHOP_ATTRIBUTE_BUY_INFO_POST
	{
		[Serializable]
		public struct ITEM_SHOP_ATTRIBUTE_BUY_INFO_DATA
		{
			public string ACC_UKEY;
			public int BUY_ID;
		}
		public ITEM_SHOP_ATTRIBUTE_BUY_INFO_DATA ITEM_SHOP_ATTRIBUTE_BUY_INFO;
	}
	[Serializable]
	private struct ITEM_SHOP_BUY_INFO_POST
	{
		[Serializable]
		public struct ITEM_SHOP_BUY_INFO_DATA
		{
			public string ACC_UKEY;
			public int BUY_ID;
		}
		public ITEM_SHOP_BUY_INFO_DATA ITEM_SHOP_BUY_INFO;
	}
	/// <summary>
	/// The purchase is described by three ints, BUY_NUM, BUY_TYPE and BUY_POS, and each defaults to
	/// 0 when left unset.
	/// </summary>
	[Serializable]
	private struct ITEM_SHOP_HERO_BUY_INFO_POST
	{
		[Serializable]
		public struct ITEM_SHOP_HERO_BUY_INFO_DATA
		{
			public string ACC_UKEY;
			public int BUY_NUM;
			public int BUY_TYPE;
			public int BUY_POS;
		}
		public ITEM_SHOP_HERO_BUY_INFO_DATA ITEM_SHOP_HERO_BUY_INFO;
	}
	[Serializable]
	public struct ITEM_SHOP_HERO_RECHARGE_INFO_POST
	{
		[Serializable]
		public struct ITEM_SHOP_HERO_RECHARGE_INFO_DATA
		{
			public string ACC_UKEY;
		}
		public ITEM_SHOP_HERO_RECHARGE_INFO_DATA ITEM_SHOP_HERO_RECHARGE_INFO;
	}
	[Serializable]
	private struct ITEM_SHOP_HERO_REFRESH_INFO_POST
	{
		[Serializable]
		public struct ITEM_SHOP_HERO_REFRESH_INFO_DATA
		{
			public string ACC_UKEY;
		}
		public ITEM_SHOP_HERO_REFRESH_INFO_DATA ITEM_SHOP_HERO_REFRESH_INFO;
	}
	[Serializable]
	private struct ITEM_SHOP_HONOR_BUY_INFO_POST
	{
		[Serializable]
		public struct ITEM_SHOP_HONOR_BUY_INFO_DATA
		{
			public string ACC_UKEY;
			public int BUY_ID;
		}
		public ITEM_SHOP_HONOR_BUY_INFO_DATA ITEM_SHOP_HONOR_BUY_INFO;
	}
	[Serializable]
	private struct ITEM_SHOP_RELIC_BUY_INFO_POST
	{
		[Serializable]
		public struct ITEM_SHOP_RELIC_BUY_INFO_DATA
		{
			public string ACC_UKEY;
			public int ITEM_ID;
			public int BUY_TYPE;
		}
		public ITEM_SHOP_RELIC_BUY_INFO_DATA ITEM_SHOP_RELIC_BUY_INFO;
	}
	/// <summary>
	/// EXIST_ITEM_INFO is a single string, so any collection has to be flattened into text before
	/// it is set.
	/// </summary>
	[Serializable]
	private struct ITEM_SHOP_RELIC_REFRESH_INFO_POST
	{
		[Serializable]
		public struct ITEM_SHOP_RELIC_REFRESH_INFO_DATA
		{
			public string ACC_UKEY;
			public string EXIST_ITEM_INFO;
		}
		public ITEM_SHOP_RELIC_REFRESH_INFO_DATA ITEM_SHOP_RELIC_REFRESH_INFO;
	}
	[Serializable]
	private struct ITEM_SLOT_EXPAND_INFO_POST
	{
		[Serializable]
		public struct ITEM_SLOT_EXPAND_INFO_DATA
		{
			public string ACC_UKEY;
			public int TYPE;
		}
		public ITEM_SLOT_EXPAND_INFO_DATA ITEM_SLOT_EXPAND_INFO;
	}
	/// <summary>
	/// The reply list mixes GEM as a string with INVEN_HERO and INVEN_RELIC as ints.
	/// </summary>
	[Serializable]
	public struct ITEM_SLOT_EXPAND_INFO_RESPONSE
	{
		[Serializable]
		public struct ITEM_SLOT_EXPAND_INFO_DATA
		{
			public string GEM;
			public int INVEN_HERO;
			public int INVEN_RELIC;
		}
		public int RETURN_V;
		public List<ITEM_SLOT_EXPAND_INFO_DATA> ITEM_SLOT_EXPAND_INFO;
	}
	[Serializable]
	public struct ITEM_UPGRADE_REFRESH_INFO_POST
	{
		[Serializable]
		public struct ITEM_UPGRADE_REFRESH_INFO_DATA
		{
			public string ACC_UKEY;
			public string ITEM_UKEY;
			public int ITEM_ID;
		}
		public ITEM_UPGRADE_REFRESH_INFO_DATA ITEM_UPGRADE_REFRESH_INFO;
	}
	/// <summary>
	/// The wrapper key GET_COUPON does not follow the type's name; only the field name is
	/// serialized, so the type can be renamed without changing the body.
	/// </summary>
	[Serializable]
	private struct NCOUPON_PAYMENT_INFO_POST
	{
		[Serializable]
		public struct GET_COUPON_DATA
		{
			public string ACC_UKEY;
			public string CAMPAIGN_NAME;
		}
		public GET_COUPON_DATA GET_COUPON;
	}
	/// <summary>
	/// Its wrapper key TUTORIAL_UPDATE_REWARD_INFO has the same name as the list field in
	/// TUTORIAL_UPDATE_REWARD_INFO_RESPONSE, so the request and the reply use one key.
	/// </summary>
	[Serializable]
	private struct NTUTORIAL_UPDATE_REWARD_INFO_POST
	{
		[Serializable]
		public struct TUTORIAL_UPDATE_REWARD_INFO_DATA
		{
			public string ACC_UKEY;
		}
		public TUTORIAL_UPDATE_REWARD_INFO_DATA TUTORIAL_UPDATE_REWARD_INFO;
	}
	/// <summary>
	/// The type name and the wrapper key are spelled differently; the body is keyed by
	/// PLAY_OPEN_EVENT_REWARD_INFO, the same name as the list in the reply below.
	/// </summary>
	[Serializable]
	private struct PLAY_OPEN_EVENT_REWARD_INFOO_POST
	{
		[Serializable]
		public struct PLAY_OPEN_EVENT_REWARD_INFO_DATA
		{
			public string ACC_UKEY;
			public string EVENT_UKEY;
		}
		public PLAY_OPEN_EVENT_REWARD_INFO_DATA PLAY_OPEN_EVENT_REWARD_INFO;
	}
	[Serializable]
	public struct PLAY_OPEN_EVENT_REWARD_INFO_RESPONSE
	{
		[Serializable]
		public struct PLAY_OPEN_EVENT_REWARD_INFO_DATA
		{
			public string EVENT_UKEY;
			public int CONDITION_NUM;
			public int NEW_POST_NUM;
		}
		public int RETURN_V;
		public List<PLAY_OPEN_EVENT_REWARD_INFO_DATA> PLAY_OPEN_EVENT_REWARD_INFO;
	}
	[Serializable]
	private struct PLAY_REVIVE_INFO_POST
	{
		[Serializable]
		public struct PLAY_REVIVE_INFO_DATA
		{
			public string ACC_UKEY;
			/// <summary>
			/// ADD_MEDAL is an int while MEDAL is a string, so moving a value between them needs a
			/// conversion.
			/// </summary>
			public int ADD_MEDAL;
			public string MEDAL;
			public int STAGE;
		}
		public PLAY_REVIVE_INFO_DATA PLAY_REVIVE_INFO;
	}
	[Serializable]
	private struct POST_DEL_INFO_POST
	{
		[Serializable]
		public struct POST_DEL_INFO_DATA
		{
			public string ACC_UKEY;
			public string POST_UKEY;
		}
		public POST_DEL_INFO_DATA POST_DEL_INFO;
	}
	[Serializable]
	private struct POST_LIST_INFO_POST
	{
		[Serializable]
		public struct POST_LIST_INFO_DATA
		{
			public string ACC_UKEY;
			/// <summary>
			/// POST_INVEN appears in both the list body and the receive body, each time as an int.
			/// </summary>
			public int POST_INVEN;
		}
		public POST_LIST_INFO_DATA POST_LIST_INFO;
	}
	[Serializable]
	private struct POST_RECV_INFO_POST
	{
		[Serializable]
		public struct POST_RECV_INFO_DATA
		{
			public string ACC_UKEY;
			public int POST_INVEN;
			public string POST_UKEY;
			/// <summary>
			/// SELECT_ITEM_ID defaults to 0 when the caller leaves it unset.
			/// </summary>
			public int SELECT_ITEM_ID;
		}
		public POST_RECV_INFO_DATA POST_RECV_INFO;
	}
	/// <summary>
	/// Wraps under STAGE_ENTRY_CHANGE_USER_INFO, a STAGE_ key like the other PvP bodies, not one
	/// starting with PVP_.
	/// </summary>
	[Serializable]
	private struct PVP_ENTRY_CHANGE_USER_INFO_POST
	{
		[Serializable]
		public struct PVP_ENTRY_CHANGE_USER_INFO_DATA
		{
			public string ACC_UKEY;
			public int LEAGUE;
		}
		public PVP_ENTRY_CHANGE_USER_INFO_DATA STAGE_ENTRY_CHANGE_USER_INFO;
	}
	/// <summary>
	/// Also keyed STAGE_ENTRY_END_INFO; it names the stage with a string STAGE_UKEY, where the
	/// tower body uses an int STAGE_ID and the dungeon body an int CLEAR_STAGE_ID.
	/// </summary>
	[Serializable]
	private struct PVP_ENTRY_END_INFO_POST
	{
		[Serializable]
		public struct PVP_ENTRY_END_INFO_DATA
		{
			public string ACC_UKEY;
			public int LEAGUE;
			public string STAGE_UKEY;
			public int RESULT;
			public int COMPLETE_TIME;
		}
		public PVP_ENTRY_END_INFO_DATA STAGE_ENTRY_END_INFO;
	}
	[Serializable]
	private struct PVP_ENTRY_RESET_INFO_POST
	{
		[Serializable]
		public struct PVP_ENTRY_RESET_INFO_DATA
		{
			public string ACC_UKEY;
		}
		public PVP_ENTRY_RESET_INFO_DATA STAGE_ENTRY_RESET_INFO;
	}
	[Serializable]
	private struct PVP_ENTRY_START_INFO_POST
	{
		[Serializable]
		public struct PVP_ENTRY_START_INFO_DATA
		{
			public string ACC_UKEY;
			public int LEAGUE;
		}
		public PVP_ENTRY_START_INFO_DATA STAGE_ENTRY_START_INFO;
	}
	[Serializable]
	private struct PVP_RANK_LIST_INFO_POST
	{
		[Serializable]
		public struct PVP_RANK_LIST_INFO_DATA
		{
			public string ACC_UKEY;
			public int LEAGUE;
		}
		public PVP_RANK_LIST_INFO_DATA STAGE_RANK_LIST_INFO;
	}
	[Serializable]
	private struct STAGE_CASH_GAIN_INFO_POST
	{
		[Serializable]
		public struct STAGE_CASH_GAIN_INFO_DATA
		{
			public string ACC_UKEY;
			public int GET_NUM;
		}
		public STAGE_CASH_GAIN_INFO_DATA STAGE_CASH_GAIN_INFO;
	}
	[Serializable]
	private struct STAGE_HERO_DECK_SAVE_INFO_POST
	{
		[Serializable]
		public struct STAGE_HERO_DECK_SAVE_INFO_DATA
		{
			public string ACC_UKEY;
			public int TYPE;
			/// <summary>
			/// HERO_DECK_INFO is a string, so a deck has to be encoded as text; TYPE is sent next
			/// to it as an int.
			/// </summary>
			public string HERO_DECK_INFO;
		}
		public STAGE_HERO_DECK_SAVE_INFO_DATA STAGE_HERO_DECK_SAVE_INFO;
	}
	[Serializable]
	public struct STAGE_HERO_DECK_SAVE_INFO_RESPONSE
	{
		public int RETURN_V;
	}
	[Serializable]
	private struct STAGE_HISTORY_LIST_INFO_POST
	{
		[Serializable]
		public struct STAGE_HISTORY_LIST_INFO_DATA
		{
			public string ACC_UKEY;
		}
		public STAGE_HISTORY_LIST_INFO_DATA STAGE_HISTORY_LIST_INFO;
	}
	[Serializable]
	private struct STAGE_OPEN_EVENT_INFO_POST
	{
		[Serializable]
		public struct STAGE_OPEN_EVENT_INFO_DATA
		{
			public string ACC_UKEY;
		}
		public STAGE_OPEN_EVENT_INFO_DATA STAGE_OPEN_EVENT_INFO;
	}
	/// <summary>
	/// Reuses three entry types nested in ACCOUNT_USER_INFO_RESPONSE, so any change to those types
	/// also changes the shape of this reply.
	/// </summary>
	[Serializable]
	public struct STAGE_OPEN_EVENT_INFO_RESPONSE
	{
		public int RETURN_V;
		public List<ACCOUNT_USER_INFO_RESPONSE.USER_PLAY_OPEN_EVENT_INFO_DATA> USER_PLAY_OPEN_EVENT_INFO;
		public List<ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_OPEN_EVENT_INFO_DATA> USER_STAGE_OPEN_EVENT_INFO;
		public List<ACCOUNT_USER_INFO_RESPONSE.GAME_PLAY_OPEN_EVENT_INFO_DATA> GAME_PLAY_OPEN_EVENT_INFO;
	}
	[Serializable]
	private struct STAGE_QUEST_AUTO_INFO_POST
	{
		[Serializable]
		public struct STAGE_QUEST_AUTO_INFO_DATA
		{
			public string ACC_UKEY;
			public int ID;
		}
		public STAGE_QUEST_AUTO_INFO_DATA STAGE_QUEST_AUTO_INFO;
	}
	[Serializable]
	public struct TCOUPON_PAYMENT_INFO_RESPONSE
	{
		public int RETURN_V;
	}
	/// <summary>
	/// Keyed STAGE_ENTRY_END_INFO with STAGE_ID, RESULT and COMPLETE_TIME; unlike the dungeon body
	/// it has no reward or stage-type field.
	/// </summary>
	[Serializable]
	private struct TOWER_ENTRY_END_INFO_POST
	{
		[Serializable]
		public struct TOWER_ENTRY_END_INFO_DATA
		{
			public string ACC_UKEY;
			public int STAGE_ID;
			public int RESULT;
			public int COMPLETE_TIME;
		}
		public TOWER_ENTRY_END_INFO_DATA STAGE_ENTRY_END_INFO;
	}
	[Serializable]
	public struct TUTORIAL_UPDATE_REWARD_INFO_RESPONSE
	{
		[Serializable]
		public struct TUTORIAL_UPDATE_REWARD_INFO_DATA
		{
			public string GEM;
			public string RUBY;
		}
		public int RETURN_V;
		public List<TUTORIAL_UPDATE_REWARD_INFO_DATA> TUTORIAL_UPDATE_REWARD_INFO;
	}
	/// <summary>
	/// SAVE_KEY has the same name and string type as the field in USER_DATA_SAVE_INFO_RESPONSE, so
	/// a key received from a save fits here unchanged.
	/// </summary>
	[Serializable]
	private struct USER_DATA_LOAD_INFO_POST
	{
		[Serializable]
		public struct USER_DATA_LOAD_INFO_DATA
		{
			public string ACC_UKEY;
			public string SAVE_KEY;
		}
		public USER_DATA_LOAD_INFO_DATA USER_DATA_LOAD_INFO;
	}
	[Serializable]
	public struct USER_DATA_LOAD_INFO_RESPONSE
	{
		[Serializable]
		public struct USER_DATA_LOAD_INFO_DATA
		{
			/// <summary>
			/// DATA comes back as one string, the same type the save request sends as its DATA
			/// field.
			/// </summary>
			public string DATA;
		}
		public int RETURN_V;
		public List<USER_DATA_LOAD_INFO_DATA> USER_DATA_LOAD_INFO;
	}
	[Serializable]
	private struct USER_DATA_SAVE_INFO_POST
	{
		[Serializable]
		public struct USER_DATA_SAVE_INFO_DATA
		{
			public string ACC_UKEY;
			public string DATA;
		}
		public USER_DATA_SAVE_INFO_DATA USER_DATA_SAVE_INFO;
	}
	[Serializable]
	public struct USER_DATA_SAVE_INFO_RESPONSE
	{
		[Serializable]
		public struct USER_DATA_SAVE_INFO_DATA
		{
			public string SAVE_KEY;
		}
		public int RETURN_V;
		public List<USER_DATA_SAVE_INFO_DATA> USER_DATA_SAVE_INFO;
	}
	/// <summary>
	/// Wraps under GET_RANK; RANK_TYPE and ORDER_TYPE are ints that default to 0, and this type
	/// does not limit their values.
	/// </summary>
	[Serializable]
	private struct WEEK_RANK_LIST_INFO_POST
	{
		[Serializable]
		public struct WEEK_RANK_LIST_INFO_DATA
		{
			public string ACC_UKEY;
			public int RANK_TYPE;
			public int ORDER_TYPE;
		}
		public WEEK_RANK_LIST_INFO_DATA GET_RANK;
	}
}
