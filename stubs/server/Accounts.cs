// Part of the stand-in for the game's server: what it keeps in memory per account (currencies, heroes, relics,
// shops, mail, quests, attendance, PVP, tower, dungeon), the guilds and the save slots, and the game's fixed
// settings it sends at login.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json;

namespace GameServer
{
    public class Item
    {
        public string UKEY;
        public int ID, CATEGORY, GRADE, EQUIP, ENCHANT;    // CATEGORY 1 hero, 2 relic; EQUIP 0 inventory, 1 slot
        public string CASH1 = "0", CASH2 = "0";
    }

    public class Mail
    {
        public string Key, Title, Contents, Attach;        // Attach: "type,id,count|..." (type 1 currency, 2 item)
        public bool Read, Listed;
        public DateTime Created;
    }

    public class HeroOffer { public int Type, Count, Max, Result, ID, Cash, Ads; }

    // An open event as GAME_PLAY_OPEN_EVENT_INFO carries it to the client (TYPE_OPEN an OpenEventManager.OPEN_EVENT_TYPE,
    // times "yyyyMMddHHmmss", CONDITION_NUM the uses an account has, CONDITION_VALUE its price, minutes, wings, percent
    // or hero level), and REWARD, what a HERO_LEVEL_UP_REWARD use mails ("type,id,count|...").
    public class OpenEvent
    {
        public string EVENT_UKEY, START_TIME, END_TIME, REWARD;
        public int TYPE_OPEN, CONDITION_NUM, CONDITION_VALUE;

        public bool Running
        {
            get { string now = Store.Stamp(Store.Now); return string.CompareOrdinal(START_TIME, now) <= 0 && string.CompareOrdinal(now, END_TIME) < 0; }
        }
    }

    public class PvpLeague
    {
        public int Point = 1000, Win, Lose, WinTotal, PlayTotal;
        public string Deck = "";
        public string StageKey, Opponent;                  // the match in progress and the opponent's ACC_UKEY or bot name
        public List<string> Met = new List<string>();      // opponents already offered, so a change offers another
    }

    public class Account
    {
        public string AccId, UKey, Session, EncKey, Nick = "", Email = "";
        public int ChangeNickNum, Level = 1, ReviveNum, ReviveHero, InvenHero = 5, InvenRelic = 10;
        public BigInteger AccrueMedal, StageMax, StageTotal;
        public bool TutorialReward;
        public DateTime Created, Login;
        public Dictionary<string, BigInteger> Money = new Dictionary<string, BigInteger>();
        public List<Item> Items = new List<Item>();
        public Dictionary<int, int[]> Skills = new Dictionary<int, int[]>();        // id -> slot, level
        public List<HeroOffer> HeroShop = new List<HeroOffer>();
        public DateTime HeroShopTime, TicketTime;
        public List<int> RelicShop = new List<int>();
        public DateTime RelicShopTime;
        public int ShopRound;                                                      // refreshes so far, picks the offers
        public List<Mail> Mails = new List<Mail>();
        public string QuestDay = "";
        public HashSet<int> QuestsDone = new HashSet<int>();
        public HashSet<string> Achieved = new HashSet<string>();                    // "type,key"
        public int AttendDay;
        public string AttendDate = "";
        public HashSet<int> AttendClaimed = new HashSet<int>();
        public Dictionary<int, PvpLeague> Pvp = new Dictionary<int, PvpLeague>();
        public List<string> PvpHistory = new List<string>();                       // "league,rank,point,win,lose"
        public Dictionary<int, int[]> Tower = new Dictionary<int, int[]>();         // floor -> result, rewarded
        public int[] DungeonNow = new int[5], DungeonLast = new int[5];
        public string DayDate = "";
        public int DayStage, DayEntry;
        public Dictionary<int, int> Attributes = new Dictionary<int, int>();        // premium shop id -> level
        public HashSet<string> Coupons = new HashSet<string>();
        public long Guild;
        public List<long> Applied = new List<long>();
        public HashSet<int> Book = new HashSet<int>();                              // every hero id ever owned
        public string Week = "";
        public BigInteger WeekMedal, WeekStage;
        public int GachaCount;
        public HashSet<int> QuestAutos = new HashSet<int>();
        public HashSet<string> Trades = new HashSet<string>();
        public Dictionary<string, int> Bought = new Dictionary<string, int>();     // in-app order id -> purchases
        public string MonthOrder = "";                                              // the monthly product and its days
        public Dictionary<string, int> EventUses = new Dictionary<string, int>();   // open event key -> uses so far
        public DateTime MonthStart, MonthEnd;

        public string M(string k) { BigInteger v; return (Money.TryGetValue(k, out v) ? v : BigInteger.Zero).ToString(); }
        public BigInteger Get(string k) { BigInteger v; return Money.TryGetValue(k, out v) ? v : BigInteger.Zero; }
        public void Add(string k, BigInteger n) { Money[k] = BigInteger.Max(0, Get(k) + n); }
        public bool Pay(string k, BigInteger n)
        {
            if (n < 0 || Get(k) < n) return false;
            Money[k] = Get(k) - n;
            return true;
        }
        public int Unread { get { return Mails.Count(m => !m.Read); } }
        public List<Item> Heroes(int equip) { return Items.FindAll(i => i.CATEGORY == 1 && i.EQUIP == equip); }
        public List<Item> Relics(int equip) { return Items.FindAll(i => i.CATEGORY == 2 && i.EQUIP == equip); }
        public PvpLeague League(int league)
        {
            PvpLeague l;
            if (!Pvp.TryGetValue(league, out l)) Pvp[league] = l = new PvpLeague();
            return l;
        }
        public void ResetDay(string today, string week)
        {
            if (QuestDay != today) { QuestDay = today; QuestsDone.Clear(); }
            if (DayDate != today) { DayDate = today; DayStage = 0; DayEntry = 0; }
            if (Week != week) { Week = week; WeekMedal = 0; WeekStage = 0; }
        }
    }

    public class GuildMember { public string UKey; public int Level = 1, Points; public string Attended = ""; }
    public class Gift { public string From, To, Date; public int Gem; }

    public class Guild
    {
        public long Id;
        public string Name, Intro;
        public int Type, Class, Point;
        public DateTime Managed;                            // when its settings last changed
        public List<GuildMember> Members = new List<GuildMember>();
        public List<string> Applicants = new List<string>();
        public List<Gift> Gifts = new List<Gift>();
        public GuildMember Member(string ukey) { return Members.Find(m => m.UKey == ukey); }
    }

    public class Store
    {
        // The fixed settings the client reads from GAME_SERVICE_STATUS_INFO (minutes where the field is a time).
        public static readonly Dictionary<string, int> Game = new Dictionary<string, int>
        {
            { "HERO_SLOT_MAX", 10 }, { "RELIC_SLOT_MAX", 30 }, { "REVIVE_ADD_MEDAL_GEM", 50 }, { "STAGE_NOR_ENTRY_MAX", 5 },
            { "STAGE_NOR_REFRESH_TIME", 30 }, { "NICK_CREATE_GEM", 100 }, { "OFFLINE_GOLD_GEM", 20 }, { "REVIVE_ABLE_NUM", 30 },
            { "HERO_REFRESH_GEM", 30 }, { "HERO_REFRESH_RECRUIT", 60 }, { "HERO_REFRESH_RECRUIT_MAX", 5 }, { "RELIC_REFRESH_GEM", 30 },
            { "HERO_EQUIP_SELL_GEM", 10 }, { "HERO_EQUIP_SELL_ENCHANT", 5 }, { "RELIC_EQUIP_SELL_GEM", 10 }, { "DAILY_QUEST_RESET_GEM", 50 },
            { "STAGE_PVP_CHANGE_USER_GEM", 10 }, { "STAGE_PVP_ENTRY_MAX", 5 }, { "STAGE_PVP_REFRESH_TIME", 30 }, { "STAGE_PVP_PLAY_TIME", 3 },
            { "STAGE_PVP_ENTRY_RESET_GEM", 50 }, { "STAGE_PVP_WIN_REWARD_GEM", 5 }, { "STAGE_TOWER_ENTRY_MAX", 5 }, { "STAGE_TOWER_REFRESH_TIME", 30 },
        };
        public const int GuildMax = 30, GuildCreateGem = 1000, GiftGem = 5, RelicShopSize = 4, HeroShopSize = 4;
        // Slot expansion prices: "type,slot,gem|..." (type 1 hero slots, 2 relic slots), the price of a slot is that of
        // the nearest listed slot at or below it.
        public const string SlotPrices = "1,6,100|1,8,200|1,10,300|2,11,50|2,16,100|2,21,150|2,26,200";
        // Attendance streak rewards, "day,type,value" with RewardManager.REWARD_TYPE (1 gem, 2 ruby, 6 recruit ticket).
        public const string AttendRewards = "1,1,50|2,2,10|3,1,100|4,6,1|5,1,150|6,2,20|7,1,300";

        [JsonIgnore] public Tables T;
        [JsonIgnore] public List<string> CouponCodes;
        [JsonIgnore] public List<OpenEvent> Events = new List<OpenEvent>();
        public Dictionary<string, Account> ByUKey = new Dictionary<string, Account>();
        public List<Guild> Guilds = new List<Guild>();
        public Dictionary<string, string> Saves = new Dictionary<string, string>();
        [JsonProperty] long next = 10000000;
        readonly Random rnd = new Random();

        public Store(Tables t, List<string> coupons) { T = t; CouponCodes = coupons; }

        public string NextKey() { return (++next).ToString(); }
        // The server's clock: the machine's, or the one the host sets, the game's own (a --fast run moves it ahead of the
        // machine's); Ahead keeps how far ahead it was when the last start ended, so the next start goes on from there.
        public static Func<DateTime> Clock = () => DateTime.Now;
        public double Ahead;
        public static DateTime Now { get { return Clock(); } }
        public static string Stamp(DateTime t) { return t.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture); }
        public static string Today { get { return Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture); } }
        public static DateTime WeekStart { get { return Now.Date.AddDays(-(((int)Now.DayOfWeek + 6) % 7)); } }   // Monday

        public string RandomText(int n, string chars)
        {
            return new string(Enumerable.Range(0, n).Select(_ => chars[rnd.Next(chars.Length)]).ToArray());
        }

        // The open event of that type while it runs (the first of that type, as the client looks it up), else null.
        public OpenEvent Event(int type)
        {
            OpenEvent e = Events.Find(x => x.TYPE_OPEN == type);
            return e != null && e.Running ? e : null;
        }

        // Counts one of the account's uses of a running event; false when it has none left.
        public bool UseEvent(Account a, OpenEvent e)
        {
            int used = a.EventUses.GetValueOrDefault(e.EVENT_UKEY);
            if (!e.Running || used >= e.CONDITION_NUM) return false;
            a.EventUses[e.EVENT_UKEY] = used + 1;
            return true;
        }

        // USER_PLAY_OPEN_EVENT_INFO: the uses the account has made of each event.
        public static object EventUses(Account a)
        {
            return a.EventUses.Select(u => new { EVENT_UKEY = u.Key, CONDITION_NUM = u.Value }).ToArray();
        }

        public Account Find(Func<Account, bool> f) { return ByUKey.Values.FirstOrDefault(f); }
        public Account BySession(string s) { return string.IsNullOrEmpty(s) ? null : Find(a => a.Session == s); }
        public Account ByNick(string n) { return string.IsNullOrEmpty(n) ? null : Find(a => a.Nick == n); }
        public Guild GuildOf(Account a) { return a == null || a.Guild == 0 ? null : Guilds.Find(g => g.Id == a.Guild); }

        public Account Create(string accId)
        {
            Account a = new Account { AccId = accId, UKey = NextKey(), Created = Now };
            foreach (var m in new Dictionary<string, int> { { "GEM", 500 }, { "MEDAL", 100 }, { "RUBY", 50 }, { "RELIC_CLOTH", 100 }, { "RELIC_LEATHER", 100 },
                                                            { "RELIC_IRON", 100 }, { "RELIC_PARTS", 100 }, { "RELIC_MINERAL", 0 }, { "UPGRADE_TICKET", 0 }, { "RECRUIT_TICKET", 3 } })
                a.Money[m.Key] = m.Value;
            // A new account starts with the first one-star hero of the table in its slot and every block skill, the first
            // five in the skill bar's slots.
            Tables.Hero first = T.Heroes.OrderBy(h => h.Star).ThenBy(h => h.ID).First();
            AddItem(a, 1, first.ID, 1);
            a.ReviveHero = first.Tribe;
            int slot = 0;
            foreach (int id in T.SkillIds)
                a.Skills[id] = new[] { slot < 5 ? ++slot : 0, 1 };
            a.TicketTime = Now.AddMinutes(Game["HERO_REFRESH_RECRUIT"]);
            ByUKey[a.UKey] = a;
            NewHeroShop(a);
            NewRelicShop(a, new List<int>());
            return a;
        }

        public Item AddItem(Account a, int category, int id, int equip)
        {
            int grade = category == 1 ? (T.GetHero(id) != null ? T.GetHero(id).Star : 1) : (T.GetRelic(id) != null ? T.GetRelic(id).Star : 1);
            Item i = new Item { UKEY = NextKey(), ID = id, CATEGORY = category, GRADE = grade, EQUIP = equip };
            a.Items.Add(i);
            if (category == 1) a.Book.Add(id);
            return i;
        }

        public void SendMail(Account a, string title, string contents, string attach)
        {
            a.Mails.Add(new Mail { Key = NextKey(), Title = title, Contents = contents, Attach = attach, Created = Now });
        }

        // The hero shop: HeroShopSize heroes taken in turn from the hero table, the last one a direct medal buy (type 2),
        // the others contracts (type 1) tried with the one free try, an ad, or gems.
        public void NewHeroShop(Account a)
        {
            a.HeroShop.Clear();
            // Only heroes with a HeroDB row when that table is there: the client looks their prices up.
            List<Tables.Hero> heroes = T.Heroes.Where(h => h.EquipMedal >= 0).OrderBy(h => h.ID).ToList();
            if (heroes.Count == 0) heroes = T.Heroes.OrderBy(h => h.ID).ToList();
            int size = Math.Min(HeroShopSize, heroes.Count);
            for (int i = 0; i < size; i++)
            {
                Tables.Hero h = heroes[(a.ShopRound * size + i) % heroes.Count];
                bool medal = i == size - 1;
                a.HeroShop.Add(new HeroOffer { Type = medal ? 2 : 1, Count = 1, Max = 1, ID = h.ID, Ads = 1, Cash = h.BuyGem >= 0 ? h.BuyGem : 100 * h.Star });
            }
            a.ShopRound++;
            a.HeroShopTime = Now.AddMinutes(Game["HERO_REFRESH_RECRUIT"]);
        }

        public static string OfferText(HeroOffer o)
        {
            return string.Join(",", o.Type, o.Count, o.Max, o.Result, o.ID, o.Cash, o.Ads);
        }

        // The relic shop: RelicShopSize relics the account does not own yet, in table order from where the last refresh
        // stopped (all relics when it owns every one).
        public void NewRelicShop(Account a, List<int> owned)
        {
            List<Tables.Relic> relics = T.Relics.Where(r => r.Equip.Length > 0).ToList();     // with a RelicsDB row, when there is one
            if (relics.Count == 0) relics = T.Relics;
            List<int> ids = relics.Select(r => r.ID).Where(id => !owned.Contains(id)).ToList();
            if (ids.Count == 0) ids = relics.Select(r => r.ID).ToList();
            a.RelicShop = Enumerable.Range(0, Math.Min(RelicShopSize, ids.Count)).Select(i => ids[(a.ShopRound + i) % ids.Count]).ToList();
            a.RelicShopTime = Now.AddMinutes(Game["HERO_REFRESH_RECRUIT"]);
        }

        // Recruit tickets come back one per HERO_REFRESH_RECRUIT minutes up to HERO_REFRESH_RECRUIT_MAX, each the
        // HERO_SHOP_CHANG_TIME event's minutes earlier while it runs.
        public void Recharge(Account a)
        {
            int max = Game["HERO_REFRESH_RECRUIT_MAX"];
            OpenEvent early = Event(3);
            while (Now >= a.TicketTime.AddMinutes(early == null ? 0 : -early.CONDITION_VALUE))
            {
                if (a.Get("RECRUIT_TICKET") < max) a.Add("RECRUIT_TICKET", 1);
                a.TicketTime = a.Get("RECRUIT_TICKET") < max ? a.TicketTime.AddMinutes(Game["HERO_REFRESH_RECRUIT"]) : Now.AddMinutes(Game["HERO_REFRESH_RECRUIT"]);
            }
        }

        // The currency a client money type number names (MONEY_TYPE / MATERIAL_TYPE numbers).
        public static string MoneyName(int type)
        {
            switch (type)
            {
                case 1: return "GEM";
                case 2: return "MEDAL";
                case 3: return "RUBY";
                case 4: return "RELIC_CLOTH";
                case 5: return "RELIC_LEATHER";
                case 6: return "RELIC_IRON";
                case 7: return "RELIC_PARTS";
                case 9: return "UPGRADE_TICKET";
                case 10: return "RECRUIT_TICKET";
            }
            return null;
        }

        // A material named in a table cell ("CLOTH", "RELIC_IRON"...), as the client's RelicsDB reader matches it.
        public static string MaterialName(string cell)
        {
            foreach (string m in new[] { "CLOTH", "LEATHER", "IRON", "PARTS" })
                if (cell.ToUpperInvariant().Contains(m)) return "RELIC_" + m;
            return cell.ToUpperInvariant().Contains("TICKET") ? "UPGRADE_TICKET" : null;
        }

        public static BigInteger Big(string s)
        {
            BigInteger b;
            double d;
            if (BigInteger.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out b)) return b;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d > 0 ? new BigInteger(Math.Floor(d)) : BigInteger.Zero;
        }
    }
}
