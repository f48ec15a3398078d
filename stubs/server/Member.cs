// Part of the stand-in for the game's server: the Member/ calls (login or account creation, the account's full state,
// the hero book, account linking) and the helpers every handler uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        public const int DATA_NULL = 100, DATA_ERROR = 102, DB_ERROR = 105, SESSION_ERROR = 106,
                         E1001 = 1001, E1005 = 1005, E1006 = 1006, E1007 = 1007, E1008 = 1008, GEM_LOW = 1009, NO_COUPON = 1010;
        static readonly string[] RelicMoney = { "RELIC_CLOTH", "RELIC_LEATHER", "RELIC_IRON", "RELIC_PARTS", "RELIC_MINERAL" };

        public static Dictionary<string, Func<Req, object>> Routes()
        {
            var all = new Dictionary<string, Func<Req, object>>(StringComparer.OrdinalIgnoreCase);
            foreach (var table in new[] { MemberRoutes, CommunityRoutes, GuildRoutes, ItemRoutes, StageRoutes })
                foreach (var r in table) all[r.Key] = r.Value;
            return all;
        }

        public static object Fail(int code) { return new { RETURN_V = code }; }

        // A response row: the given fields plus the named currencies of the account, as strings.
        static JObject Row(Account a, object fields, params string[] money)
        {
            JObject j = JObject.FromObject(fields);
            foreach (string m in money) j[m] = a.M(m);
            return j;
        }

        static object AddInfo(Item i)
        {
            return new { i.UKEY, i.ID, i.CATEGORY, TYPE = i.CATEGORY, i.GRADE, i.EQUIP, ENCHANT_NUM = i.ENCHANT };
        }

        static string Join<T>(string sep, IEnumerable<T> items) { return string.Join(sep, items); }

        static readonly Dictionary<string, Func<Req, object>> MemberRoutes = new Dictionary<string, Func<Req, object>>
        {
            { "Member/Get_Account_Confirm_Info.aspx", Login },
            { "Member/Get_Account_User_Info.aspx", UserInfo },
            { "Member/User_Hero_Get_List.aspx", r => new { RETURN_V = 0, HERO_GET_LIST = Join(",", r.A.Book.OrderBy(i => i)) } },
            { "Member/Account_Change.aspx", AccountChange },
        };

        // Login, or creation of the account for an unknown ACC_ID; each login gets a new session and cipher key.
        static object Login(Req r)
        {
            string id = r.Str("ACC_ID");
            if (id.Length == 0) return Fail(DATA_ERROR);
            Account a = r.S.Find(x => x.AccId == id) ?? r.S.Create(id);
            a.Session = Guid.NewGuid().ToString("N");
            a.EncKey = r.S.RandomText(8, "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789");
            a.Login = Store.Now;
            if (r.Str("ACC_EMAIL").Length > 0) a.Email = r.Str("ACC_EMAIL");
            foreach (Mail m in a.Mails) m.Listed = false;
            a.ResetDay(Store.Today, Store.Stamp(Store.WeekStart));
            // Attendance: the first login of a day is the next day of the 7-day streak.
            if (a.AttendDate != Store.Today)
            {
                a.AttendDate = Store.Today;
                if (a.AttendDay >= 7) { a.AttendDay = 0; a.AttendClaimed.Clear(); }
                a.AttendDay++;
            }
            return new
            {
                RETURN_V = 0,
                ACCOUNT_CONFIRM_INFO = new[] { new { ACC_ID = a.AccId, ACC_UKEY = a.UKey, ACC_CREATE_TIME = Store.Stamp(a.Created),
                    ACC_LOGIN_TIME = Store.Stamp(a.Login), ACC_ENCRY_KEY = a.EncKey, ACC_SESSION_KEY = a.Session } },
            };
        }

        static object AccountChange(Req r)
        {
            string to = r.Str("ACC_NEW");
            if (to.Length == 0) return Fail(DATA_ERROR);
            Account other = r.S.Find(x => x.AccId == to);
            if (other != null && other != r.A) return Fail(E1001);     // that id already has its own account
            r.A.AccId = to;
            if (r.Str("ACC_EMAIL").Length > 0) r.A.Email = r.Str("ACC_EMAIL");
            return Fail(0);
        }

        static object UserInfo(Req r)
        {
            Account a = r.A;
            Store s = r.S;
            s.Recharge(a);
            a.ResetDay(Store.Today, Store.Stamp(Store.WeekStart));
            JObject game = JObject.FromObject(Store.Game);
            game["ITEM_SLOT_EXPAND_INFO"] = Store.SlotPrices;
            game["ATTENDANCE_STREAK_REWARD_INFO"] = Store.AttendRewards;
            // Limited in-app products and their purchases so far (only a test's paid store ever buys one).
            Func<string, string> limits = ids => Join("|", ids.Split(',').Where(x => x.Length > 0).Select(x => x + "," + a.Bought.GetValueOrDefault(x)));
            JObject main = Row(a, new
            {
                ACC_ID = a.AccId, ACC_AUTH = "0", USE_SERVER_ID = 1, KNIGHT_LEVEL = a.Level, REVIVE_NUM = a.ReviveNum, REVIVE_HERO = a.ReviveHero,
                INVEN_HERO = a.InvenHero, INVEN_RELIC = a.InvenRelic, STAGE_QUEST_AUTO_INFO = a.QuestAutos.Count,
                SHOP_BUY_HERO_EQUIP_INFO = Join("|", a.HeroShop.Select(Store.OfferText)), SHOP_BUY_HERO_REFRESH_TIME = Store.Stamp(a.TicketTime),
                SHOP_BUY_RELIC_EQUIP_INFO = Join(",", a.RelicShop), SHOP_BUY_RELIC_REFRESH_TIME = Store.Stamp(a.RelicShopTime),
                INAPP_MONTH_TYPE = a.MonthOrder.Length > 0 ? 1 : 0, INAPP_MONTH_ORDER_ID = a.MonthOrder,
                INAPP_MONTH_START_TIME = a.MonthOrder.Length > 0 ? Store.Stamp(a.MonthStart) : "", INAPP_MONTH_END_TIME = a.MonthOrder.Length > 0 ? Store.Stamp(a.MonthEnd) : "",
                ATTENDACNE_ACCRUE_NUM = a.AttendDay, TUTORIAL_IS_REWARD = a.TutorialReward ? 1 : 0,
                ACCRUE_MEDAL = a.AccrueMedal.ToString(), ACCURE_STAGE_MAX = a.StageMax.ToString(), ACCURE_STAGE_TOTAL = a.StageTotal.ToString(),
                NEW_POST_NUM = a.Unread,
                ACHIEVE_KNIGHT_STATUS_INFO = Join("|", a.Achieved.Where(k => k.StartsWith("1,")).Select(k => k.Substring(2) + ",1")),
                ACHIEVE_PLAY_STATUS_INFO = Join("|", a.Achieved.Where(k => !k.StartsWith("1,")).Select(k => k.Substring(k.IndexOf(',') + 1) + ",1")),
                ATTRIBUTE_STATUS_INFO = Join("|", a.Attributes.Select(p => p.Key + "," + p.Value)),
                INAPP_BUY_NUM_STATUS_INFO = limits(r.Str("INAPP_BUY_NUM_INFO")), INAPP_BUY_NUM_STATUS_ALL_INFO = limits(r.Str("INAPP_BUY_NUM_ALL_INFO")),
                ATTENDANCE_STREAK_STATUS_INFO = Join("|", Enumerable.Range(1, a.AttendDay).Select(d => d + ",1," + (a.AttendClaimed.Contains(d) ? 2 : 1))),
                ATTENDANCE_STREAK_NOW_ID = a.AttendDay,
            }, new[] { "GEM", "MEDAL", "RUBY", "UPGRADE_TICKET", "RECRUIT_TICKET" }.Concat(RelicMoney).ToArray());
            return new
            {
                RETURN_V = 0,
                GAME_SERVICE_STATUS_INFO = new[] { game },
                USER_MAIN_INFO = new[] { main },
                USER_SERVER_INFO = new[] { new { SERVER_ID = 1, GAME_ID = a.AccId, GAME_NICK = a.Nick, CHANGE_NICK_NUM = a.ChangeNickNum } },
                USER_ITEM_INFO = a.Items.Select(i => new { i.UKEY, i.ID, i.CATEGORY, TYPE = i.CATEGORY, i.GRADE, i.EQUIP, ENCHANT_NUM = i.ENCHANT,
                                                          ENCHANT_USE_CASH_1 = i.CASH1, ENCHANT_USE_CASH_2 = i.CASH2 }),
                USER_BLOCK_SKILL_INFO = a.Skills.Select(p => new { SLOT = p.Value[0], ID = p.Key, LEVEL_NOW = p.Value[1], LIFE_TYPE = 0, LIFE_TIME = "" }),
                USER_STAGE_NORMAL_INFO = Enumerable.Range(0, 5).Select(t => new { TYPE_STAGE = t, NOW_STAGE_ID = a.DungeonNow[t], LAST_STAGE_ID = a.DungeonLast[t] }),
                USER_STAGE_PVP_INFO = a.Pvp.Select(p => new { LEAGUE = p.Key, POINT = p.Value.Point, WIN = p.Value.Win, LOSE = p.Value.Lose,
                                                             WIN_TOTAL = p.Value.WinTotal, PLAY_TOTAL = p.Value.PlayTotal }),
                USER_STAGE_TOWER_INFO = a.Tower.Select(p => new { ID = p.Key, RESULT = p.Value[0], IS_REWARD = p.Value[1] }),
                USER_STAGE_HERO_DECK_INFO = Decks(a),
                USER_PLAY_OPEN_EVENT_INFO = Store.EventUses(a),
                USER_STAGE_OPEN_EVENT_INFO = new[] { MatchInfo(r) },
                SERVICE_URL_INFO = new object[0],
                GAME_PLAY_OPEN_EVENT_INFO = r.S.Events,
            };
        }

        static IEnumerable<object> Decks(Account a)
        {
            return a.Pvp.Where(p => p.Value.Deck.Length > 0).Select(p => new { TYPE = p.Key, HERO_INFO = p.Value.Deck });
        }

        // The running matches: the daily challenge (today), the tower and the PVP season (this week, from Monday).
        static object MatchInfo(Req r)
        {
            Account a = r.A;
            DateTime week = Store.WeekStart;
            return new
            {
                STAGE_DAILY_START_TIME = Store.Stamp(Store.Now.Date), STAGE_DAILY_END_TIME = Store.Stamp(Store.Now.Date.AddDays(1).AddSeconds(-1)),
                STAGE_DAILY_RANK_NOW = DayRanking(r.S).FindIndex(x => x == a) + 1, STAGE_DAILY_ENTRY_NOW = a.DayEntry,
                STAGE_TOWER_START_TIME = Store.Stamp(week), STAGE_TOWER_END_TIME = Store.Stamp(week.AddDays(7).AddSeconds(-1)),
                STAGE_TOWER_ENEMY_INFO = Join(",", r.T.TowerKeys),
                STAGE_PVP_START_TIME = Store.Stamp(week), STAGE_PVP_END_TIME = Store.Stamp(week.AddDays(7).AddSeconds(-1)),
                STAGE_PVP_RANK_INFO = Join("|", r.T.Leagues.Select(l => l + "," + PvpRank(r.S, a, l))),
            };
        }
    }
}
