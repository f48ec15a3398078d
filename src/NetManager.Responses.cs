/*
 * Declares the payload shapes NetManager exchanges with its game server, with no logic of their
 * own. Most response types pair an int RETURN_V with one or more lists of per-record data classes
 * or structs, and the *_POST types wrap a single request record under one named field. Every type
 * is marked [System.Serializable] and has only public fields, so Unity serialization can fill or
 * write them; it binds fields by name, so each field name is also the payload key. Amounts such as
 * GEM, MEDAL, RUBY and the RELIC_* counts are strings in most types and ints in a few. Several
 * fields pack many values into one delimited string that callers split themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Net.NetworkInformation;
using System.Security.Policy;
using Facebook.Unity;

public partial class NetManager : MonoSingleton<NetManager> {
    #region [Structure of guild member join list response]

    #region GUILD_JOIN_LIST_RESPONSE Structure
    private partial struct GUILD_JOIN_LIST_RESPONSE
    {
        /// <summary>
        /// One member entry of a guild join list, holding the member key, display nick and
        /// KNIGHT_LEVEL; it is a class, so a list of them holds references that can be edited in
        /// place.
        /// </summary>
        [System.Serializable]
        public class GUILD_JOIN_LIST_DATA
        {
            public string MEMBER_UKEY;
            public string GAME_NICK;
            public int KNIGHT_LEVEL;
        }
    }
    #endregion

    #endregion

    #region [Structure of guild gift list]

    #region GUILD_GIFT_LIST_RESPONSE Structure
    /// <summary>
    /// Private to NetManager, so only code inside this partial class can name it; it carries the
    /// status code and the list of gift entries.
    /// </summary>
    [System.Serializable]
    private struct GUILD_GIFT_LIST_RESPONSE
    {
        [System.Serializable]
        public class GUILD_GIFT_LIST_DATA
        {
            //다이아몬드를 선물해줄 유저 유키
            public string ACC_UKEY;
            public string GAME_NICK; ///GAME NICK
            /// <summary>
            /// The date is kept as the raw string from the payload; no date type or format is
            /// applied here, so any comparison or display parsing happens in the caller.
            /// </summary>
            public string GIFT_DATE;
            /// <summary>
            /// GEM is an int in this entry, while most shop and reward payloads below carry GEM as
            /// a string, so values from the two kinds cannot be assigned to each other without
            /// conversion.
            /// </summary>
            public int GEM;
        }
        /// <summary>
        /// Status code of the call; it is an int and starts at 0 in a default-constructed struct,
        /// so a caller can only tell a real result from an unfilled one by whether the list was
        /// populated.
        /// </summary>
        public int RETURN_V;
        // Guild list
        public List<GUILD_GIFT_LIST_DATA> GUILD_GIFT_LIST;
    }
    #endregion

    #endregion

    #region [Shop 정보 불러오기 구조]
    #region Item shop response structure
    /// <summary>
    /// Result of a hero shop purchase: one list with the purchase outcome and updated balances,
    /// plus a list of items added to the inventory by that purchase.
    /// </summary>
    [System.Serializable]
    public struct ITEM_SHOP_HERO_BUY_INFO_RESPONSE
    {
        [System.Serializable]
        public class ITEM_SHOP_HERO_BUY_INFO_DATA
        {
            public int HERO_BUY_SUCC;
            public int BUY_NUM;
            public int BUY_TYPE; /// 구매유형 : 0 -> 모두 구입, 1 -> 1종류 구입
            /// <summary>
            /// One string rather than a list; if it follows the pattern in its comment, a value
            /// like "12:1-34:2-56:3" splits on '-' into three entries and each entry splits on ':'
            /// into two parts.
            /// </summary>
            public string BUY_EQUIP_UPDATE_INFO; /// 새로구매 상점에 나온 물품 [#:#-#:#-#:#]
            /// <summary>
            /// GEM and MEDAL come back as strings, so a caller that adds them to numeric balances
            /// must parse them first and decide what to do when parsing fails.
            /// </summary>
            public string GEM;
            public string MEDAL;
        }
        /// <summary>
        /// This nested item class has the same fields as the ITEM_ADD_INFO_DATA classes nested in
        /// the upgrade, post receive, relic buy and honor buy responses, but each is its own type,
        /// so a list of one cannot be passed where another is expected without copying field by
        /// field.
        /// </summary>
        [System.Serializable]
        public class ITEM_ADD_INFO_DATA
        {
            public string UKEY; /// 아이템 유키
            public int ID; /// 아이템 ID
            public int CATEGORY; /// 분류
            public int TYPE; /// 장비류
            public int GRADE; /// 등급
            public int EQUIP; /// 장착여부
            public int ENCHANT_NUM; /// 인챈트 숫자
        }
        /// <summary>
        /// Because the response is a struct, copying it copies the list references only: both
        /// copies then share the same List objects, and a default copy has null lists.
        /// </summary>
        public int RETURN_V;
        public List<ITEM_SHOP_HERO_BUY_INFO_DATA> ITEM_SHOP_HERO_BUY_INFO;
        public List<ITEM_ADD_INFO_DATA> ITEM_ADD_INFO;
    }

    /// <summary>
    /// Refresh result of the hero shop: new gem and recruit ticket balances, the refreshed shop
    /// contents and the next refresh time, all as strings.
    /// </summary>
    [System.Serializable]
    public struct ITEM_SHOP_HERO_REFRESH_INFORESPONSE
    {
        [System.Serializable]
        public class ITEM_SHOP_HERO_REFRESH_INFO_DATA
        {
            public string GEM;
            public string RECRUIT_TICKET;
            public string SHOP_BUY_EQUIP_INFO;
            /// <summary>
            /// A time kept as an unparsed string; the caller turns it into a countdown or date.
            /// </summary>
            public string SHOP_BUY_REFRESH_TIME;
        }

        public int RETURN_V;
        public List<ITEM_SHOP_HERO_REFRESH_INFO_DATA> ITEM_SHOP_HERO_REFRESH_INFO;
    }


    /// <summary>
    /// Result of an item upgrade: the new RUBY and MEDAL balances, the keys of items consumed, and
    /// the items produced, in two separate lists.
    /// </summary>
    [System.Serializable]
    public struct ITEM_UPGRADE_INFO_ESPONSE
    {
        [System.Serializable]
        public class ITEM_UPGRADE_INFO_DATA
        {
            public string RUBY;
            public string MEDAL;
            /// <summary>
            /// Keys of the items the upgrade consumed, packed into one string for the caller to
            /// split and remove from its local inventory.
            /// </summary>
            public string DEL_ITEM_UKEY_INFO;
        }
        /// <summary>
        /// Same field set as the other ITEM_ADD_INFO_DATA classes, yet a distinct nested type of
        /// this response.
        /// </summary>
        [System.Serializable]
        public class ITEM_ADD_INFO_DATA
        {
            public string UKEY; /// 아이템 유키
            public int ID; /// 아이템 ID
            public int CATEGORY; /// 분류
            public int TYPE; /// 장비류
            public int GRADE; /// 등급
            public int EQUIP; /// 장착여부
            public int ENCHANT_NUM; /// 인챈트 숫자
        }
        public int RETURN_V;
        public List<ITEM_UPGRADE_INFO_DATA> ITEM_UPGRADE_INFO;
        public List<ITEM_ADD_INFO_DATA> ITEM_ADD_INFO;
    }
    /// <summary>
    /// Carries only the new GEM balance after an upgrade refresh, as a string.
    /// </summary>
    [System.Serializable]
    public struct ITEM_UPGRADE_REFRESH_INFO_ESPONSE
    {
        [System.Serializable]
        public class ITEM_UPGRADE_REFRESH_INFO_DATA
        {
            public string GEM;
        }

        public int RETURN_V;
        public List<ITEM_UPGRADE_REFRESH_INFO_DATA> ITEM_UPGRADE_REFRESH_INFO;
    }

    /// <summary>
    /// Recharge result of the hero shop, giving the new recruit ticket count and the next refresh
    /// time.
    /// </summary>
    [System.Serializable]
    public struct ITEM_SHOP_HERO_RECHARGE_INFO_ESPONSE
    {
        [System.Serializable]
        public class ITEM_SHOP_HERO_RECHARGE_INFO_DATA
        {
            public string RECRUIT_TICKET;
            public string SHOP_BUY_REFRESH_TIME;
        }

        public int RETURN_V;
        public List<ITEM_SHOP_HERO_RECHARGE_INFO_DATA> ITEM_SHOP_HERO_RECHARGE_INFO;
    }

    /// <summary>
    /// Start of an in-app purchase: the server returns a TRADE_UKEY that the verify response later
    /// echoes back.
    /// </summary>
    [System.Serializable]
    public struct ITEM_INAPP_INIT_INFO_RESPONSE
    {
        [System.Serializable]
        public class ITEM_INAPP_INIT_INFO_DATA
        {
            public string TRADE_UKEY;
        }

        public int RETURN_V;
        public List<ITEM_INAPP_INIT_INFO_DATA> ITEM_INAPP_INIT_INFO;
    }
    /// <summary>
    /// Verification result of an in-app purchase, plus any block skills that purchase granted, in a
    /// second list.
    /// </summary>
    [System.Serializable]
    public struct ITEM_INAPP_VERIFY_INFO_RESPONSE
    {
        [System.Serializable]
        public class ITEM_INAPP_VERIFY_INFO_DATA
        {
            /// <summary>
            /// Stored as a string even though its comment gives numeric states, so checks compare
            /// against "0" and "1" rather than ints.
            /// </summary>
            public string PAYMENT_STATE; // 결제의 승인 및 거부 여부 (0: Pending purchase, 1: Purchased)
            public string TRADE_UKEY; //거래 키
            public string PRODUCT_ID; // 인앱결제 아이템 ID
            /// <summary>
            /// Unlike PAYMENT_STATE this flag is an int, so the two fields need different
            /// comparisons.
            /// </summary>
            public int INAPP_MONTH_TYPE; ////  0: 인앱 월결제 아님 1: 월결제
            public string INAPP_MONTH_ORDER_ID; // GPA.0000-0000-0000-00000 형태로 발급되며 월결제 언서 검색을 할 주문 번호
            public string INAPP_MONTH_START_TIME; //월결제 ***와 같이 갱신되는 월결제정액제 정확한 시작 시간
            public string INAPP_MONTH_END_TIME;///월결제 ***와 같이 갱신되는 월결제정액제 정확한 종료 시간
            /// <summary>
            /// Count of new mail after the purchase, letting the caller update a mail badge without
            /// a separate request.
            /// </summary>
            public int NEW_POST_NUM;
        }
        /// <summary>
        /// A block skill added by the purchase; SLOT and ID match the fields of
        /// BLOCK_SKILL_EQUIP_INFO_DATA below, and LEVEL_NOW gives its current level.
        /// </summary>
        [System.Serializable]
        public class USER_BLOCK_SKILL_ADD_INFO_DATA
        {
            public int SLOT; //스킬 장착 슬롯
            public int ID; //스킬ID
            public int LEVEL_NOW; //스킬 현재 레벨
            public int LIFE_TYPE;	/// 지속 유형 : 0 -> 일회성 , 1 -> 일정기간
            /// <summary>
            /// Kept as a raw string and only meaningful for a timed LIFE_TYPE; how it is read is up
            /// to the caller.
            /// </summary>
            public string LIFE_TIME;
        }
        public int RETURN_V;
        public List<ITEM_INAPP_VERIFY_INFO_DATA> ITEM_INAPP_VERIFY_INFO;
        public List<USER_BLOCK_SKILL_ADD_INFO_DATA> USER_BLOCK_SKILL_ADD_INFO;
    }
    /// <summary>
    /// Equipment purchase result: the key of the bought item and the new medal and relic balances,
    /// all as strings.
    /// </summary>
    [System.Serializable]
    public struct ITEM_EQUIP_BUY_INFO_RESPONSE
    {
        [System.Serializable]
        public class ITEM_EQUIP_BUY_INFO_DATA
        {
            public string ITEM_UKEY;
            public string MEDAL;
            public string RELIC_CLOTH;
            public string RELIC_LEATHER;
            public string RELIC_IRON;
            public string RELIC_PARTS;
            public string RELIC_MINERAL;
        }
        public int RETURN_V;
        public List<ITEM_EQUIP_BUY_INFO_DATA> ITEM_EQUIP_BUY_INFO;
    }
    #endregion

    #region Item Equip Sell Info Response
    /// <summary>
    /// Equipment sale result: same balances as the buy response plus GEM, and ITEM_UKEY names the
    /// sold item.
    /// </summary>
    [System.Serializable]
    public struct ITEM_EQUIP_SELL_INFO_RESPONSE
    {
        [System.Serializable]
        public class ITEM_EQUIP_SELL_INFO_DATA
        {
            public string ITEM_UKEY;
            public string GEM;
            public string MEDAL;
            public string RELIC_CLOTH;
            public string RELIC_LEATHER;
            public string RELIC_IRON;
            public string RELIC_PARTS;
            public string RELIC_MINERAL;

        }
        public int RETURN_V;
        public List<ITEM_EQUIP_SELL_INFO_DATA> ITEM_EQUIP_SELL_INFO;
    }
    #endregion

    #region Post List Info Response
    /// <summary>
    /// Mailbox listing; each entry is one post with its type, claim and read flags, text,
    /// attachments and times.
    /// </summary>
    [System.Serializable]
    public struct POST_LIST_INFO_RESPONSE
    {
        [System.Serializable]
        public class POST_LIST_INFO_DATA
        {
            public string P_UKEY; //포스트 기본키
            public int P_TYPE; //포스트유형 - 1 : 개인와 2: 공지사항
            /// <summary>
            /// P_INVEN and P_READ are ints used as flags, while the creation and deletion times
            /// below are raw strings.
            /// </summary>
            public int P_INVEN; //수령여부
            public string P_TITLE; //포스트 제목
            public string P_CONTENTS; //포스트 내용
            /// <summary>
            /// Attachments arrive as one string; what they grant shows up only in
            /// POST_RECV_INFO_RESPONSE when the post is claimed.
            /// </summary>
            public string P_ATTACH_INFO; //첨부 정보
            public int P_READ; //READ 읽기
            public string P_CREATE_TIME; //생성일시
            public string P_DELETE_TIME; //삭제일시
        }
        public int RETURN_V;
        public List<POST_LIST_INFO_DATA> POST_LIST_INFO;
    }
    #endregion

    #region Post Receive Info Response
    /// <summary>
    /// Result of claiming mail: updated balances, a gacha outcome, and the items added to the
    /// inventory by the claim.
    /// </summary>
    [System.Serializable]
    public struct POST_RECV_INFO_RESPONSE
    {
        [System.Serializable]
        public class POST_RECV_INFO_DATA
        {
            /// <summary>
            /// An int, unlike GEM, MEDAL and RUBY below, which are strings in this same entry.
            /// </summary>
            public int ITEM_RELIC_EXCHANGE_GEM;
            /// <summary>
            /// Keys of the posts that were read by this claim, packed into one string.
            /// </summary>
            public string POST_READ_UKEY_INFO;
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
            public int GACHA_TYPE; // 0. 일반가차 , 1. 포인트가차, 2.절대영웅가차
            public int GACHA_AMOUNT; //가차 당첨 장비수
        }

        [System.Serializable]
        public class ITEM_ADD_INFO_DATA
        {
            public string UKEY; /// 아이템 유키
            public int ID; /// 아이템 ID
            public int CATEGORY; /// 분류
            public int TYPE; /// 장비류
            public int GRADE; /// 등급
            public int EQUIP; /// 장착여부
            public int ENCHANT_NUM; /// 인챈트 숫자
        }


        public int RETURN_V;
        public List<POST_RECV_INFO_DATA> POST_RECV_INFO;
        public List<ITEM_ADD_INFO_DATA> ITEM_ADD_INFO;
    }
    #endregion

    #region Post Delete Info Response
    /// <summary>
    /// Result of deleting mail: the deleted keys packed into one string and the new unread mail
    /// count.
    /// </summary>
    [System.Serializable]
    public struct POST_DEL_INFO_RESPONSE
    {
        [System.Serializable]
        public class POST_DEL_INFO_DATA
        {
            public string POST_DEL_UKEY_INFO;
            public int NEW_POST_NUM;
        }
        public int RETURN_V;
        public List<POST_DEL_INFO_DATA> POST_DEL_INFO;
    }
    #endregion

    #region Pvp entry start info Response
    /// <summary>
    /// pvp entry start info response structure
    /// </summary>
    [System.Serializable]
    public struct PVP_ENTRY_START_INFO_RESPONSE
    {
        /// <summary>
        /// Match data returned when a PvP entry starts: the player's own standing, the opponent's
        /// standing, and the opponent's deck.
        /// </summary>
        [System.Serializable]
        public class PVP_ENTRY_START_INFO_DATA
        {
            public string STAGE_CREATE_UKEY;
            public int USER_RANK; ///---유저의 랭크
            /// <summary>
            /// The percentile fields are strings while the rank itself is an int, so rank and
            /// percentile need different handling.
            /// </summary>
            public string USER_RANK_PER;
            public int USER_POINT;
            public int USER_WIN;
            public int USER_LOSE;
            public int USER_PLAY_TOTAL;
            public string PVP_USER_NICK;/// 상대의 유저닉명
            public int PVP_USER_RANK;///---상대의 랭크
            public string PVP_USER_RANK_PER;/// 상대의 랭크%
            public int PVP_USER_POINT;
            public int PVP_USER_WIN;/// 상대가 이긴 횟수
            public int PVP_USER_LOSE;/// 상대가 진 횟수
            public string PVP_USER_ACCRUE_MEDAL;/// 누적 메달
            public int PVP_REVIVE_HERO;
            /// <summary>
            /// If it follows its comment, a deck like "101;5-102;3-..." splits on '-' into six hero
            /// slots, each split on ';' into ID and level.
            /// </summary>
            public string PVP_USER_HERO_DECK;/// 상대의 영웅 [ID;level-ID;level-ID;level-ID;level-ID;level-ID;level]
        }
        public int RETURN_V;
        /// <summary>
        /// The list is keyed STAGE_ENTRY_START_INFO, not by the type's PVP name, because the field
        /// name is the key it binds to.
        /// </summary>
        public List<PVP_ENTRY_START_INFO_DATA> STAGE_ENTRY_START_INFO;
    }
    #endregion

    #region Pvp entry end info Response
    /// <summary>
    /// pvp entry end info response structure
    /// </summary>
    [System.Serializable]
    public struct PVP_ENTRY_END_INFO_RESPONSE
    {
        /// <summary>
        /// Outcome of a finished PvP match: new GEM balance, rank and point totals, and the points
        /// won and lost.
        /// </summary>
        [System.Serializable]
        public class PVP_ENTRY_END_INFO_DATA
        {
            public string GEM;
            public int RANK;
            public int POINT;
            public int WIN_POINT;
            public int LOSE_POINT;
        }
        public int RETURN_V;
        /// <summary>
        /// This key, STAGE_ENTRY_END_INFO, is also used by the dungeon and tower end responses;
        /// which element type is filled depends only on which response struct the caller
        /// deserializes into.
        /// </summary>
        public List<PVP_ENTRY_END_INFO_DATA> STAGE_ENTRY_END_INFO;
    }
    #endregion
    #region /// Generic entry change user info response

    /// <summary>
    /// A new opponent drawn for the same entry, at a GEM cost; the fields match the opponent half
    /// of the start payload.
    /// </summary>
    [System.Serializable]
    public struct PVP_ENTRY_CHANGE_USER_INFO_RESPONSE
    {
        [System.Serializable]
        public class PVP_ENTRY_CHANGE_USER_INFO_DATA
        {
            public string GEM;
            public string PVP_USER_NICK; /// 상대의 유저닉
            public int PVP_USER_RANK;/// 상대의 랭크
            /// <summary>
            /// Spelled PVE_USER_RANK_PER here but PVP_USER_RANK_PER in the start payload, so code
            /// copying values between the two must use each name as it stands.
            /// </summary>
            public string PVE_USER_RANK_PER; /// 상대의 랭크%
            public int PVP_USER_POINT;
            public int PVP_USER_WIN; /// 상대가 이긴 횟수
            public int PVP_USER_LOSE; /// 상대가 진 횟수
            public string PVP_USER_ACCRUE_MEDAL; /// 누적 메달
            public int PVP_REVIVE_HERO;
            public string PVP_USER_HERO_DECK; /// 상대의 영웅 [ID;level-ID;level-ID;level-ID;level-ID;level-ID;level]
        }
        public int RETURN_V;
        public List<PVP_ENTRY_CHANGE_USER_INFO_DATA> STAGE_ENTRY_CHANGE_USER_INFO;
    }
    #endregion
    #region /// Generic entry reset info response

    /// <summary>
    /// Carries only the GEM balance after an entry reset.
    /// </summary>
    [System.Serializable]
    public struct PVP_ENTRY_RESET_INFO_RESPONSE
    {
        [System.Serializable]
        public class PVP_ENTRY_RESET_INFO_DATA
        {
            public string GEM;
        }
        public int RETURN_V;
        public List<PVP_ENTRY_RESET_INFO_DATA> STAGE_ENTRY_RESET_INFO;
    }
    #endregion

    #region Pvp rank list info response
    /// <summary>
    /// Pvp ranking(top 10) info response structure
    /// </summary>
    [System.Serializable]
    public struct PVP_RANK_LIST_INFO_RESPONSE
    {
        /// <summary>
        /// Top of the PvP ranking; each entry has rank, nick, record and the hero info as one
        /// string.
        /// </summary>
        [System.Serializable]
        public class PVP_RANK_LIST_INFO_DATA
        {
            public int RANK;/// 현재 랭킹
            public string NICK; /// 닉네임
            public int POINT; /// 포인트
            public int WIN; /// 승
            public int LOSE; /// 패
            public string ACCRUE_MEDAL; /// 누적메달
            /// <summary>
            /// Hero info is one packed string; its layout is not given here.
            /// </summary>
            public string HERO_INFO; /// 영웅정보
        }
        public int RETURN_V;
        public List<PVP_RANK_LIST_INFO_DATA> RANK_LIST_INFO;
    }
    #endregion

    #region stage history Response
    /// <summary>
    /// stage history info response structure
    /// </summary>
    [System.Serializable]
    public struct HISTORY_LIST_INFO_RESPONSE
    {
        /// <summary>
        /// History entry with the same standing fields as the rank list minus HERO_INFO.
        /// </summary>
        [System.Serializable]
        public class HISTORY_LIST_INFO_DATA
        {
            public int RANK; /// 랭킹
            public string NICK; /// 닉네임
            public int POINT; /// 포인트
            public int WIN; /// 승리수
            public int LOSE; /// 패배수
            public string ACCRUE_MEDAL; /// 누적메달수
        }
        public int RETURN_V;
        public List<HISTORY_LIST_INFO_DATA> HISTORY_LIST_INFO;
    }
    #endregion

    #region Item shop relic parts buy Response
    /// <summary>
    /// item shop relic buy response structure
    /// </summary>
    [System.Serializable]
    public struct ITEM_SHOP_RELIC_BUY_INFO_RESPONSE
    {

        /// <summary>
        /// Relic shop purchase result: ITEM_ID identifies what was bought, the relic balances
        /// follow as strings, and bought items come in a separate list.
        /// </summary>
        [System.Serializable]
        public class ITEM_SHOP_RELIC_BUY_INFO_DATA
        {
            /// <summary>
            /// info which relic parts is bought
            /// </summary>
            public int ITEM_ID;
            /// <summary>
            /// Each relic kind is a separate string balance; the same five fields recur in the
            /// equip, sell, post receive, honor and dungeon payloads.
            /// </summary>
            public string RELIC_CLOTH;
            public string RELIC_LEATHER;
            public string RELIC_IRON;
            public string RELIC_PARTS;
            public string RELIC_MINERAL;
        }
        [System.Serializable]
        public class ITEM_ADD_INFO_DATA
        {
            public string UKEY; /// 아이템 유키
            public int ID; /// 아이템 ID
            public int CATEGORY; /// 분류
            public int TYPE; /// 장비류
            public int GRADE; /// 등급
            public int EQUIP; /// 장착여부
            public int ENCHANT_NUM; /// 인챈트 숫자
        }

        public int RETURN_V;
        public List<ITEM_SHOP_RELIC_BUY_INFO_DATA> ITEM_SHOP_RELIC_BUY_INFO;
        public List<ITEM_ADD_INFO_DATA> ITEM_ADD_INFO;
    }
    #endregion

    #region Item shop relic refresh Response
    /// <summary>
    /// item shop refresh response structure
    /// </summary>
    [System.Serializable]
    public struct ITEM_SHOP_RELIC_REFRESH_INFO_RESPONSE
    {
        /// <summary>
        /// Relic shop refresh result: GEM balance, new shop contents and next refresh time, all as
        /// strings.
        /// </summary>
        [System.Serializable]
        public class ITEM_SHOP_RELIC_REFRESH_INFO_DATA
        {
            public string GEM;
            public string SHOP_BUY_EQUIP_INFO;
            public string SHOP_BUY_REFRESH_TIME;
        }
        public int RETURN_V;
        public List<ITEM_SHOP_RELIC_REFRESH_INFO_DATA> ITEM_SHOP_RELIC_REFRESH_INFO;
    }
    #endregion

    #region Play revive info Response
    /// <summary>
    /// Play revive info response structure
    /// </summary>
    [System.Serializable]
    public struct PLAY_REVIVE_INFO_RESPONSE
    {
        /// <summary>
        /// Result of a revive: player progress and balances, the stored stage decks and event
        /// progress, each in its own list.
        /// </summary>
        [System.Serializable]
        public class PLAY_REVIVE_INFO_DATA
        {
            public int KNIGHT_LEVEL;
            public int REVIVE_NUM;/// 부활 횟수
            public int REVIVE_HERO;/// 영웅
            public string ACCRUE_MEDAL;/// 누적메달
            public string ACCURE_STAGE_MAX;/// 누적 최대 단계
            public string ACCURE_STAGE_TOTAL;/// 누적 총단계
            public string GEM;
            public string MEDAL;
            public int NEW_POST_NUM;/// 새로운 우편의 수
            /// <summary>
            /// If it follows its comment, "12;3;1500;20;7;2" gives rank 12, top 3 percent, 1500
            /// points, 20 wins, 7 losses and 2 tries; rank 0 means unranked.
            /// </summary>
            public string STAGE_PVP_RANK_INFO;/// 0;0;0;0;0;0 순으로 [pvp 랭킹(랭킹 아닐경우 0);랭킹 %(올림);pvp 현재 포인트;pvp 현재 승;pvp 현재 패;pvp 현재 도전횟수(랭킹 아닐경우 0)]
        }

        /// <summary>
        /// One stored stage deck; TYPE is an int and HERO_INFO holds the deck as a packed string.
        /// </summary>
        [System.Serializable]
        public class USER_STAGE_HERO_DECK_INFO_DATA
        {
            public int TYPE; /// 스테이지 보유 덱 영웅 [0-ID;level-ID;level-ID;level-ID;level-ID;level-ID;level][1-ID;level-ID;level-ID;level-ID;level-ID;level-ID;level][2-ID;level-ID;level-ID;level-ID;level-ID;level-ID;level]
            public string HERO_INFO; /// 스테이지 보유 덱 영웅정보 [0-ID;level-ID;level-ID;level-ID;level-ID;level-ID;level][1-ID;level-ID;level-ID;level-ID;level-ID;level-ID;level][2-ID;level-ID;level-ID;level-ID;level-ID;level-ID;level]
        }
        /// <summary>
        /// Progress of one open event: its key and the condition count reached.
        /// </summary>
        [System.Serializable]
        public class USER_PLAY_OPEN_EVENT_INFO_DATA
        {
            public string EVENT_UKEY;
            public int CONDITION_NUM;
        }

        public int RETURN_V;

        /// <summary>
        /// Three separate lists; the revive list and the two others are not linked by any key in
        /// these types, so callers read them independently.
        /// </summary>
        public List<PLAY_REVIVE_INFO_DATA> PLAY_REVIVE_INFO;

        public List<USER_STAGE_HERO_DECK_INFO_DATA> USER_STAGE_HERO_DECK_INFO;
        public List<USER_PLAY_OPEN_EVENT_INFO_DATA> USER_PLAY_OPEN_EVENT_INFO;
    }
    #endregion

    #region Item shop buy response
    /// <summary>
    /// Generic shop purchase; only the new GEM balance comes back.
    /// </summary>
    [System.Serializable]
    public struct ITEM_SHOP_BUY_INFO_RESPONSE
    {
        [System.Serializable]
        public class ITEM_SHOP_BUY_INFO_DATA
        {
            public string GEM;
        }
        public int RETURN_V;
        public List<ITEM_SHOP_BUY_INFO_DATA> ITEM_SHOP_BUY_INFO;
    }
    #endregion

    #region Item shop attribute package buy Response
    /// <summary>
    /// item shop attribute package buy response structure
    /// </summary>
    [System.Serializable]
    public struct ITEM_SHOP_ATTRIBUTE_BUY_INFO_RESPONSE
    {
        /// <summary>
        /// Attribute package purchase: new GEM balance, which package was bought and its level now.
        /// </summary>
        [System.Serializable]
        public class ITEM_SHOP_ATTRIBUTE_BUY_INFO_DATA
        {
            public string GEM;
            public int BUY_ID;
            public int LEVEL_NOW;
        }
        public int RETURN_V;
        public List<ITEM_SHOP_ATTRIBUTE_BUY_INFO_DATA> ITEM_SHOP_ATTRIBUTE_BUY_INFO;
    }
    #endregion

    #region Item shop honor relic buy response
    /// <summary>
    /// item shop honor relic buy response structure
    /// </summary>
    [System.Serializable]
    public struct ITEM_SHOP_HONOR_BUY_INFO_RESPONSE
    {
        /// <summary>
        /// Honor shop purchase, paid in RUBY; returns the new balances and the added items in a
        /// separate list.
        /// </summary>
        [System.Serializable]
        public class ITEM_SHOP_HONOR_BUY_INFO_DATA
        {
            public string RUBY;
            public int BUY_ID;
            public string MEDAL;
            public string RELIC_CLOTH;
            public string RELIC_LEATHER;
            public string RELIC_IRON;
            public string RELIC_PARTS;
            public string RELIC_MINERAL;
        }

        /// <summary>
        /// Another distinct ITEM_ADD_INFO_DATA type with the shared field set.
        /// </summary>
        [System.Serializable]
        public class ITEM_ADD_INFO_DATA
        {
            public string UKEY; /// 아이템 유키
            public int ID; /// 아이템 ID
            public int CATEGORY; /// 분류
            public int TYPE; /// 장비류
            public int GRADE; /// 등급
            public int EQUIP; /// 장착여부
            public int ENCHANT_NUM; /// 인챈트 숫자
        }

        public int RETURN_V;
        public List<ITEM_SHOP_HONOR_BUY_INFO_DATA> ITEM_SHOP_HONOR_BUY_INFO;
        public List<ITEM_ADD_INFO_DATA> ITEM_ADD_INFO;
    }
    #endregion
    #endregion

    #region [Stage Gem Asset]
    #region Stage quest auto Response
    /// <summary>
    /// Stage quest auto info response structure
    /// </summary>
    [System.Serializable]
    public struct STAGE_QUEST_AUTO_INFO_RESPONSE
    {
        /// <summary>
        /// Auto quest result: quest ID and GEM, here an int rather than a string.
        /// </summary>
        [System.Serializable]
        public class STAGE_QUEST_AUTO_INFO_DATA
        {
            public int ID;
            public int GEM;
        }
        public int RETURN_V;
        public List<STAGE_QUEST_AUTO_INFO_DATA> STAGE_QUEST_AUTO_INFO;
    }
    #endregion

    #region Stage quest cash gain Response
    /// <summary>
    /// stage quest cash gain info response structure
    /// </summary>
    [System.Serializable]
    public struct STAGE_CASH_GAIN_INFO_RESPONSE
    {
        /// <summary>
        /// Cash gain result carrying GEM as an int.
        /// </summary>
        [System.Serializable]
        public class STAGE_CASH_GAIN_INFO_DATA
        {
            public int GEM;
        }
        public int RETURN_V;
        public List<STAGE_CASH_GAIN_INFO_DATA> STAGE_CASH_GAIN_INFO;
    }
    #endregion

    #region dungeon entry end info Response
    /// <summary>
    /// dungeon entry end info response structure
    /// </summary>
    [System.Serializable]
    public struct DUNGEON_ENTRY_END_INFO_RESPONSE
    {
        /// <summary>
        /// Dungeon end result: the five relic balances after the run, as strings.
        /// </summary>
        [System.Serializable]
        public class DUNGEON_ENTRY_END_INFO_DATA
        {
            public string RELIC_CLOTH;
            public string RELIC_LEATHER;
            public string RELIC_IRON;
            public string RELIC_PARTS;
            public string RELIC_MINERAL;
        }
        public int RETURN_V;
        /// <summary>
        /// Shares the STAGE_ENTRY_END_INFO key with the PvP and tower end responses.
        /// </summary>
        public List<DUNGEON_ENTRY_END_INFO_DATA> STAGE_ENTRY_END_INFO;
    }
    #endregion

    #region tower entry end info Response
    /// <summary>
    /// tower entry end info response structure
    /// </summary>
    [System.Serializable]
    public struct TOWER_ENTRY_END_INFO_RESPONSE
    {
        /// <summary>
        /// Tower end result; RESULT and IS_REWARD are ints whose values are not spelled out here,
        /// and NEW_POST_NUM gives the mail count after the run.
        /// </summary>
        [System.Serializable]
        public class TOWER_ENTRY_END_INFO_DATA
        {
            public int STAGE_ID;
            public int RESULT;
            public int IS_REWARD;
            public int NEW_POST_NUM;
        }
        public int RETURN_V;
        public List<TOWER_ENTRY_END_INFO_DATA> STAGE_ENTRY_END_INFO;
    }
    #endregion

    #endregion

    #region [업적 정보 가져올 때 구조]

    #region achieve rank list info 구조
    /// <summary>
    /// Request body for the ranking list, private to NetManager; it wraps one data record rather
    /// than a list, so it serializes as one object under the ACCRUE_RANK_LIST_INFO key.
    /// </summary>
    [System.Serializable]
    private struct ACCRUE_RANK_LIST_INFO_POST
    {
        /// <summary>
        /// Nested as a struct, so assigning it copies all four fields; the three int codes take the
        /// values listed in their comments.
        /// </summary>
        [System.Serializable]
        public struct ACCRUE_RANK_LIST_INFO_DATA
        {
            /// <summary>
            /// 유저 고유번호
            /// </summary>
            public string ACC_UKEY;
            /// <summary>
            /// 랭크 유형 [0: 당일, 1:통합]
            /// </summary>
            public int RANK_TYPE;
            /// <summary>
            /// 순위 정렬 유형 [0: 누적메달. 1: 총스테이지, 2: 최대스테이지]
            /// </summary>
            public int ORDER_TYPE;
            /// <summary>
            /// 신분 단계 [0: 전체, 1: 왕자, 2: 왕, 3: 황제]
            /// </summary>
            public int SCORE_TYPE;
        }
        /// <summary>
        /// 업적 순위 리스트 받기(누적 메달 순)
        /// </summary>
        public ACCRUE_RANK_LIST_INFO_DATA ACCRUE_RANK_LIST_INFO;
    }
    #endregion

    #region accrue rank user info 구조
    /// <summary>
    /// Request body for one ranked user's details, private to NetManager, wrapping a single record.
    /// </summary>
    [System.Serializable]
    private struct ACCRUE_RANK_USER_INFO_POST
    {
        [System.Serializable]
        public struct ACCRUE_RANK_USER_INFO_DATA
        {
            /// <summary>
            /// 유저 고유번호
            /// </summary>
            public string ACC_UKEY;
            /// <summary>
            /// 해당 유저 닉네임
            /// </summary>
            public string USER_NICK;
        }
        public ACCRUE_RANK_USER_INFO_DATA ACCRUE_RANK_USER_INFO;
    }
    /// <summary>
    /// Details of a ranked user; it reuses the nested name ACCRUE_RANK_USER_INFO_DATA, but that is
    /// a separate struct from the request's.
    /// </summary>
    [System.Serializable]
    public struct ACCRUE_RANK_USER_INFO_RESPONSE
    {
        /// <summary>
        /// A struct element inside a List, so list[i].USER_NICK = x does not compile; edit a copy
        /// and write the whole element back.
        /// </summary>
        [System.Serializable]
        public struct ACCRUE_RANK_USER_INFO_DATA
        {
            /// <summary>
            /// 닉네임
            /// </summary>
            public string USER_NICK;
            /// <summary>
            /// 누적 메달
            /// </summary>
            public string ACCRUE_MEDAL;
            /// <summary>
            /// 영웅 장비 아이템 리스트 ITEM_ID;GRADE;ENCHANT_NUM-ITEM_ID;GRADE;ENCHANT_NUM
            /// </summary>
            public string HERO_EQUIP_ITEM_INFO;
        }
        public int RETURN_V;
        public List<ACCRUE_RANK_USER_INFO_DATA> ACCRUE_RANK_USER_INFO;
    }
    #endregion

    #region achieve reward info 구조
    /// <summary>
    /// Request body for an achievement reward; unlike the other request wrappers it is public, so
    /// code outside NetManager can build it.
    /// </summary>
    [System.Serializable]
    public struct ACHIEVE_REWARD_INFO_POST
    {
        [System.Serializable]
        public struct ACHIEVE_REWARD_INFO_DATA
        {
            /// <summary>
            /// 유저 고유번호
            /// </summary>
            public string ACC_UKEY;
            /// <summary>
            /// 완료 보상 유형 [0: LV_MEDAL, 1: LV_STAGE_MAX, 2: LV_STAGE_TOTAL]
            /// </summary>
            public int TYPE;
            /// <summary>
            /// 보상 ID
            /// </summary>
            public int REWARD_ID;
        }
        public ACHIEVE_REWARD_INFO_DATA ACHIEVE_REWARD_INFO;
    }
    /// <summary>
    /// Achievement reward result: new GEM and RUBY balances as strings and the reward ID that was
    /// granted.
    /// </summary>
    [System.Serializable]
    public struct ACHIEVE_REWARD_INFO_RESPONSE
    {
        [System.Serializable]
        public struct ACHIEVE_REWARD_INFO_DATA
        {
            /// <summary>
            /// 다이아몬드
            /// </summary>
            public string GEM;
            /// <summary>
            /// 루비
            /// </summary>
            public string RUBY;
            /// <summary>
            /// 재화 보상 ID
            /// </summary>
            public int REWARD_ID;
        }
        public int RETURN_V;
        public List<ACHIEVE_REWARD_INFO_DATA> ACHIEVE_REWARD_INFO;
    }
    #endregion
    #endregion

    #region [블록 스킬 정보 가져올 때 구조]

    #region skill block equip Response structure
    /// <summary>
    /// Request body for equipping a block skill into one slot, wrapping a single record.
    /// </summary>
    [System.Serializable]
    private struct BLOCK_SKILL_EQUIP_INFO_POST
    {
        [System.Serializable]
        public struct BLOCK_SKILL_EQUIP_INFO_DATA
        {
            public string ACC_UKEY; /// 유저의 고유번호
            public int SLOT; /// 스킬 장착 슬롯 (0/1/2)
            public int ID; /// 스킬 ID
        }
        public BLOCK_SKILL_EQUIP_INFO_DATA BLOCK_SKILL_EQUIP_INFO;
    }
    #endregion
    /// <summary>
    /// Equip result: GEM cost paid, and the slot and skill now equipped, as struct elements.
    /// </summary>
    [System.Serializable]
    public struct BLOCK_SKILL_EQUIP_INFO_RESPONSE
    {
        [System.Serializable]
        public struct BLOCK_SKILL_EQUIP_INFO_DATA
        {
            public string GEM; /// 다이아 구입가
            public int SLOT; /// 스킬 장착 슬롯 (0/1/2)
            public int ID; /// 스킬ID
        }

        public int RETURN_V;
        public List<BLOCK_SKILL_EQUIP_INFO_DATA> BLOCK_SKILL_EQUIP_INFO;
    }

    #region skill block upgrade Response structure
    /// <summary>
    /// Request body for upgrading a block skill, wrapping a single record.
    /// </summary>
    [System.Serializable]
    private struct BLOCK_SKILL_UPGRADE_INFO_POST
    {
        [System.Serializable]
        public struct BLOCK_SKILL_UPGRADE_INFO_DATA
        {
            public string ACC_UKEY; 	/// 유저의 고유번호
            public int ID; /// 스킬 ID
        }
        public BLOCK_SKILL_UPGRADE_INFO_DATA BLOCK_SKILL_UPGRADE_INFO;
    }
    /// <summary>
    /// Upgrade result: GEM cost, skill ID and its level after the upgrade.
    /// </summary>
    [System.Serializable]
    public struct BLOCK_SKILL_UPGRADE_INFO_RESPONSE
    {
        [System.Serializable]
        public struct BLOCK_SKILL_UPGRADE_INFO_DATA
        {
            public string GEM; /// 다이아 구입가
            public int ID; /// 스킬ID
            public int LEVEL_NOW; /// 현재레벨
        }
        public int RETURN_V;
        public List<BLOCK_SKILL_UPGRADE_INFO_DATA> BLOCK_SKILL_UPGRADE_INFO;
    }
    #endregion

    #endregion

    #region [일일출석 불러올 때 구조]

    #region daily attendance reward Response structure
    /// <summary>
    /// Request body for claiming a daily attendance reward, wrapping a single record.
    /// </summary>
    [System.Serializable]
    private struct DAILY_ATTEND_REWARD_INFO_POST
    {
        [System.Serializable]
        public struct DAILY_ATTEND_REWARD_INFO_DATA
        {
            public string ACC_UKEY; /// 유저의 고유번호
            public int ID; /// 출석 ID
        }
        public DAILY_ATTEND_REWARD_INFO_DATA DAILY_ATTEND_REWARD_INFO;
    }
    #endregion
    /// <summary>
    /// Attendance claim result: the rewards received and the new mail count.
    /// </summary>
    [System.Serializable]
    public struct DAILY_ATTEND_REWARD_INFO_RESPONSE
    {
        [System.Serializable]
        public struct DAILY_ATTEND_REWARD_INFO_DATA
        {
            /// <summary>
            /// The reward IDs arrive as one packed string for the caller to split.
            /// </summary>
            public string ATTEND_REWARD_ID_INFO; //출석하여 받은 보상 [#, #,..]
            public int NEW_POST_NUM;
        }



        public int RETURN_V;
        public List<DAILY_ATTEND_REWARD_INFO_DATA> DAILY_ATTEND_REWARD_INFO;
    }
    #endregion

    #region [일일 임무 정보 불러올 때 구조]

    #region Daily quest reset info structure
    /// <summary>
    /// Request body for resetting daily quests, wrapping user key and nick.
    /// </summary>
    [System.Serializable]
    private struct DAILY_QUEST_RESET_INFO_POST
    {
        [System.Serializable]
        public struct DAILY_QUEST_RESET_INFO_DATA
        {
            /// <summary>
            /// 유저 고유번호
            /// </summary>
            public string ACC_UKEY;
            /// <summary>
            /// 닉네임
            /// </summary>
            public string USER_NICK;
        }
        public DAILY_QUEST_RESET_INFO_DATA DAILY_QUEST_RESET_INFO;
    }
    /// <summary>
    /// Reset result; only the GEM balance after the reset comes back.
    /// </summary>
    [System.Serializable]
    public struct DAILY_QUEST_RESET_INFO_RESPONSE
    {
        [System.Serializable]
        public struct DAILY_QUEST_RESET_INFO_DATA
        {
            /// <summary>
            /// 다이아몬드
            /// </summary>
            public string GEM;
        }
        public int RETURN_V;
        public List<DAILY_QUEST_RESET_INFO_DATA> DAILY_QUEST_RESET_INFO;
    }
    #endregion
    #region Daily reward info
    /// <summary>
    /// Request body for a daily quest reward, wrapping user key and reward ID.
    /// </summary>
    [System.Serializable]
    private struct DAILY_QUEST_REWARD_INFO_POST
    {
        [System.Serializable]
        public struct DAILY_QUEST_REWARD_INFO_DATA
        {
            /// <summary>
            /// 유저 고유번호
            /// </summary>
            public string ACC_UKEY;
            /// <summary>
            /// 일일 보상 ID
            /// </summary>
            public int REWARD_ID;
        }
        public DAILY_QUEST_REWARD_INFO_DATA DAILY_QUEST_REWARD_INFO;
    }
    /// <summary>
    /// Daily reward result: GEM and RUBY balances as strings, the granted reward ID and the new
    /// mail count.
    /// </summary>
    [System.Serializable]
    public struct DAILY_QUEST_REWARD_INFO_RESPONSE
    {
        [System.Serializable]
        public struct DAILY_QUEST_REWARD_INFO_DATA
        {
            /// <summary>
            /// 다이아몬드
            /// </summary>
            public string GEM;
            /// <summary>
            /// 루비
            /// </summary>
            public string RUBY;
            /// <summary>
            /// 일일 재화 보상 ID
            /// </summary>
            public int REWARD_ID;
            /// <summary>
            /// 신규 우편의 수
            /// </summary>
            public int NEW_POST_NUM;
        }
        public int RETURN_V;
        public List<DAILY_QUEST_REWARD_INFO_DATA> DAILY_QUEST_REWARD_INFO;
    }
    #endregion

    #endregion

    #region [일일 순위 리스트-상위 5위를 불러 올 때 구조]

    #region 일일 순위 리스트 Response
    /// <summary>
    /// Daily ranking list; each entry is a struct carrying rank, nick, chosen revive hero and
    /// points.
    /// </summary>
    [System.Serializable]
    public struct DAY_RANK_LIST_INFO_RESPONSE
    {
        [System.Serializable]
        public struct DAY_RANK_LIST_INFO_DATA
        {
            /// <summary>
            /// 일일 랭킹[0:10위권밖]
            /// </summary>
            public int RANK;
            /// <summary>
            /// 닉네임
            /// </summary>
            public string NICK;
            /// <summary>
            /// 부활 영웅 ID[0:선택안함]
            /// </summary>
            public int REVIVE_HERO;
            /// <summary>
            /// 포인트
            /// </summary>
            public int POINT;
        }
        /// <summary>
        /// As elsewhere, a default-constructed response has RETURN_V 0 and a null RANK_LIST_INFO
        /// until it is filled.
        /// </summary>
        public int RETURN_V;
        public List<DAY_RANK_LIST_INFO_DATA> RANK_LIST_INFO;
    }
    #endregion

    #endregion
}
