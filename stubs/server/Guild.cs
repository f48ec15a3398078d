// Part of the stand-in for the game's server: the Guild/ calls. Member levels are 1 member, 2 manager, 3 master;
// GUILD_TYPE 1 joins at once, 2 needs approval. Error codes as the client reads them: 100 nothing to list,
// 1005 guild full, 1006 already (in a guild / gifted / attended) or not allowed, 1007 no such guild or not a member,
// or name taken on creation, 1008 already applied or gift limit reached, 1009 not enough gems or settings changed
// less than GuildManageWait minutes ago (the client says "please wait"). Gifts and attendance act on the caller's own
// guild: right after creating one the client sends GUILD_UKEY 0 (the create reply has no key).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static partial class Api
    {
        const int GuildPage = 10, GuildManageWait = 60;

        static readonly Dictionary<string, Func<Req, object>> GuildRoutes = new Dictionary<string, Func<Req, object>>
        {
            { "Guild/Guild_List.aspx", GuildList },
            { "Guild/Guild_Create.aspx", GuildCreate },
            { "Guild/Guild_Join.aspx", GuildJoin },
            { "Guild/Guild_Member_List.aspx", GuildMembers },
            { "Guild/Guild_Join_Request.aspx", GuildRequests },
            { "Guild/Guild_Send_Gift.aspx", GuildGift },
            { "Guild/Guild_Member_Out.aspx", GuildOut },
            { "Guild/Guild_Member_Level.aspx", GuildLevel },
            { "Guild/Guild_Manage.aspx", GuildManage },
            { "Guild/Guild_Join_List.aspx", GuildApplicants },
            { "Guild/Guild_Attend_Member.aspx", GuildAttend },
            { "Guild/Guild_Join_Accept.aspx", GuildAccept },
            { "Guild/Guild_Gift_List.aspx", GuildGifts },
        };

        // The guild level: one more than the levels of Guild_level_up_data whose experience the points have reached.
        static int LevelOf(Req r, Guild g)
        {
            return r.T.GuildLevels.Count == 0 ? 1 + g.Point / 1000 : Math.Min(r.T.GuildLevels.Count, 1 + r.T.GuildLevels.Count(l => g.Point >= l[0]));
        }

        static object GuildRow(Req r, Guild g)
        {
            return new { GUILD_UKEY = g.Id, GUILD_CLASS = g.Class, GUILD_LEVEL = LevelOf(r, g), GUILD_POINT = g.Point, GUILD_NAME = g.Name,
                         GUILD_INTRO = g.Intro, GUILD_TYPE = g.Type, MEMBER_NUMS = g.Members.Count };
        }

        // With ACC_UKEY: that account's own guild (100 when it has none). Without: a page of guilds, by name when asked.
        static object GuildList(Req r)
        {
            List<Guild> list;
            int pages = 1;
            if (r.Str("ACC_UKEY").Length > 0)
            {
                Guild own = r.S.GuildOf(r.S.ByUKey.GetValueOrDefault(r.Str("ACC_UKEY")));
                if (own == null) return Fail(DATA_NULL);
                list = new List<Guild> { own };
            }
            else
            {
                string name = r.Str("GUILD_NAME").Trim();
                List<Guild> found = r.S.Guilds.Where(g => name.Length == 0 || g.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                pages = Math.Max(1, (found.Count + GuildPage - 1) / GuildPage);
                list = found.Skip((Math.Max(1, r.Int("PAGE")) - 1) * GuildPage).Take(GuildPage).ToList();
                if (list.Count == 0) return Fail(DATA_NULL);
            }
            return new { RETURN_V = 0, GUILD_LIST = list.Select(g => GuildRow(r, g)), GUILD_ATTR = new[] { new { GUILD_NUMS = pages, USER_MAXS = Store.GuildMax } } };
        }

        static void Enter(Store s, Guild g, Account a, int level)
        {
            foreach (Guild other in s.Guilds) other.Applicants.Remove(a.UKey);
            a.Applied.Clear();
            g.Members.Add(new GuildMember { UKey = a.UKey, Level = level });
            a.Guild = g.Id;
        }

        static object GuildCreate(Req r)
        {
            Account a = r.A;
            string name = r.Str("GUILD_NAME").Trim();
            if (r.S.GuildOf(a) != null) return Fail(E1006);
            if (name.Length == 0) return Fail(DATA_ERROR);
            if (r.S.Guilds.Any(g => g.Name.Equals(name, StringComparison.OrdinalIgnoreCase))) return Fail(E1007);
            if (!a.Pay("GEM", Store.GuildCreateGem)) return Fail(GEM_LOW);
            Guild guild = new Guild { Id = long.Parse(r.S.NextKey()), Name = name, Intro = r.Str("GUILD_INTRO"), Type = r.Int("GUILD_TYPE") == 2 ? 2 : 1,
                                      Class = Math.Max(1, Math.Min(4, r.Int("GUILD_CLASS"))) };
            r.S.Guilds.Add(guild);
            Enter(r.S, guild, a, 3);
            return new { RETURN_V = 0, USER_GEM = a.M("GEM") };
        }

        // JOIN 1 joins (or applies to an approval guild), 2 leaves the own guild, 3 takes back an application.
        static object GuildJoin(Req r)
        {
            Account a = r.A;
            Guild g = r.S.Guilds.Find(x => x.Id == r.Long("GUILD_UKEY"));
            switch (r.Int("JOIN"))
            {
                case 1:
                    if (r.S.GuildOf(a) != null) return Fail(E1006);
                    if (g == null) return Fail(E1007);
                    if (g.Members.Count >= Store.GuildMax) return Fail(E1005);
                    if (g.Applicants.Contains(a.UKey)) return Fail(E1008);
                    if (g.Type == 1) Enter(r.S, g, a, 1);
                    else { g.Applicants.Add(a.UKey); a.Applied.Add(g.Id); }
                    break;
                case 2:
                    g = r.S.GuildOf(a);
                    if (g == null) return Fail(E1007);
                    GuildMember me = g.Member(a.UKey);
                    g.Members.Remove(me);
                    a.Guild = 0;
                    if (g.Members.Count == 0) r.S.Guilds.Remove(g);
                    else if (me.Level == 3) g.Members.OrderByDescending(m => m.Level).ThenByDescending(m => m.Points).First().Level = 3;
                    break;
                case 3:
                    if (g == null || !g.Applicants.Remove(a.UKey)) return Fail(E1008);
                    a.Applied.Remove(g.Id);
                    break;
                default:
                    return Fail(DATA_ERROR);
            }
            return Fail(0);
        }

        static bool GiftedToday(Guild g, Account from, string to)
        {
            return g.Gifts.Any(x => x.From == from.UKey && x.To == to && x.Date.StartsWith(Store.Today));
        }

        // CNT 1 marks a member the caller has already given a gift today (the client counts them against its limit).
        static object GuildMembers(Req r)
        {
            Guild g = r.S.GuildOf(r.A);
            if (g == null) return Fail(E1007);
            return new
            {
                RETURN_V = 0,
                MEMBER_LIST = g.Members.Select(m =>
                {
                    Account x = r.S.ByUKey[m.UKey];
                    return new { ACC_UKEY = m.UKey, MEMBER_LEVEL = m.Level, GAME_NICK = x.Nick, GUILD_POINTS = m.Points, CNT = GiftedToday(g, r.A, m.UKey) ? 1 : 0, KNIGHT_LEVEL = x.Level };
                }),
            };
        }

        static object GuildRequests(Req r)
        {
            List<Guild> list = r.S.Guilds.Where(g => g.Applicants.Contains(r.A.UKey)).ToList();
            if (list.Count == 0) return Fail(DATA_NULL);
            return new { RETURN_V = 0, GUILD_JOIN_REQUEST = list.Select(g => GuildRow(r, g)) };
        }

        // A gift of GiftGem gems reaches the member by mail, and the giver gets the same as thanks; 5 gifts a day
        // (10 for managers and the master), one a day to each member.
        static object GuildGift(Req r)
        {
            Account a = r.A;
            Guild g = r.S.GuildOf(a);
            string to = r.Str("TARGET_UKEY");
            if (g == null) return Fail(E1007);
            if (g.Member(to) == null || to == a.UKey) return Fail(DATA_ERROR);
            if (GiftedToday(g, a, to)) return Fail(E1006);
            if (g.Gifts.Count(x => x.From == a.UKey && x.Date.StartsWith(Store.Today)) >= (g.Member(a.UKey).Level >= 2 ? 10 : 5)) return Fail(E1008);
            g.Gifts.Add(new Gift { From = a.UKey, To = to, Date = Store.Stamp(Store.Now), Gem = Store.GiftGem });
            r.S.SendMail(r.S.ByUKey[to], "Guild gift", "From " + a.Nick, "1,1," + Store.GiftGem);
            r.S.SendMail(a, "Guild gift", "Thanks for your gift", "1,1," + Store.GiftGem);
            return Fail(0);
        }

        static object GuildOut(Req r)
        {
            Guild g = r.S.GuildOf(r.A);
            if (g == null) return Fail(E1007);
            GuildMember me = g.Member(r.A.UKey), target = g.Member(r.Str("TARGET_UKEY"));
            if (target == null) return Fail(DATA_ERROR);
            if (me.Level < 2 || target.Level >= me.Level) return Fail(E1006);
            g.Members.Remove(target);
            r.S.ByUKey[target.UKey].Guild = 0;
            return Fail(0);
        }

        // Only the master changes levels; making another member master makes the old master a manager.
        static object GuildLevel(Req r)
        {
            Guild g = r.S.GuildOf(r.A);
            if (g == null) return Fail(E1007);
            GuildMember me = g.Member(r.A.UKey), target = g.Member(r.Str("TARGET_UKEY"));
            int level = r.Int("LEVEL");
            if (target == null || target == me || level < 1 || level > 3) return Fail(DATA_ERROR);
            if (me.Level != 3) return Fail(E1006);
            target.Level = level;
            if (level == 3) me.Level = 2;
            return Fail(0);
        }

        static object GuildManage(Req r)
        {
            Guild g = r.S.GuildOf(r.A);
            if (g == null || g.Member(r.A.UKey).Level < 2) return Fail(E1007);
            if (Store.Now < g.Managed.AddMinutes(GuildManageWait)) return Fail(GEM_LOW);
            g.Managed = Store.Now;
            g.Intro = r.Str("GUILD_INTRO");
            g.Type = r.Int("GUILD_TYPE") == 2 ? 2 : 1;
            g.Class = Math.Max(1, Math.Min(4, r.Int("GUILD_CLASS")));
            return Fail(0);
        }

        static object GuildApplicants(Req r)
        {
            Guild g = r.S.GuildOf(r.A);
            if (g == null) return Fail(E1007);
            if (g.Applicants.Count == 0) return Fail(DATA_NULL);
            return new
            {
                RETURN_V = 0,
                GUILD_JOIN_LIST = g.Applicants.Select(u => new { MEMBER_UKEY = u, GAME_NICK = r.S.ByUKey[u].Nick, KNIGHT_LEVEL = r.S.ByUKey[u].Level }),
                MEMBER_NUMS = g.Members.Count,
            };
        }

        // Once a day: guild and member points, and the attendance reward of the guild's level by mail.
        static object GuildAttend(Req r)
        {
            Guild g = r.S.GuildOf(r.A);
            if (g == null) return Fail(E1007);
            GuildMember me = g.Member(r.A.UKey);
            if (me.Attended == Store.Today) return Fail(E1006);
            me.Attended = Store.Today;
            int[] level = r.T.GuildLevels.Count > 0 ? r.T.GuildLevels[LevelOf(r, g) - 1] : null;
            me.Points += 10;
            g.Point += 10;
            string money = level == null ? null : Store.MoneyName(level[1]);
            r.S.SendMail(r.A, "Guild attendance", g.Name, money == null ? "1,1,10" : "1," + level[1] + "," + level[2]);
            return Fail(0);
        }

        // ACCEPT 1 takes the applicant in, 2 turns the application down, 3 keeps the list, 4 turns every application down.
        static object GuildAccept(Req r)
        {
            Guild g = r.S.GuildOf(r.A);
            if (g == null) return Fail(E1007);
            if (g.Member(r.A.UKey).Level < 2) return Fail(E1006);
            string target = r.Str("TARGET_UKEY");
            switch (r.Int("ACCEPT"))
            {
                case 1:
                    Account x = r.S.ByUKey.GetValueOrDefault(target);
                    if (x == null || !g.Applicants.Contains(target)) return Fail(DATA_ERROR);
                    if (g.Members.Count >= Store.GuildMax) return Fail(E1005);
                    g.Applicants.Remove(target);
                    x.Applied.Remove(g.Id);
                    if (r.S.GuildOf(x) != null) return Fail(E1006);
                    Enter(r.S, g, x, 1);
                    break;
                case 2:
                    if (!g.Applicants.Remove(target)) return Fail(DATA_ERROR);
                    r.S.ByUKey[target].Applied.Remove(g.Id);
                    break;
                case 4:
                    foreach (string u in g.Applicants) r.S.ByUKey[u].Applied.Remove(g.Id);
                    g.Applicants.Clear();
                    break;
            }
            return Fail(0);
        }

        static object GuildGifts(Req r)
        {
            Guild g = r.S.GuildOf(r.A);
            if (g == null) return Fail(E1007);
            return new
            {
                RETURN_V = 0,
                GUILD_GIFT_LIST = g.Gifts.Where(x => x.To == r.A.UKey && r.S.ByUKey.ContainsKey(x.From))
                                         .Select(x => new { ACC_UKEY = x.From, GAME_NICK = r.S.ByUKey[x.From].Nick, GIFT_DATE = x.Date, GEM = x.Gem }),
            };
        }
    }
}
