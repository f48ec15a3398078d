// Part of the stand-in for the game's server: the Stage/ calls (daily challenge, dungeon, tower, quest autos, gem
// gains, the open-event poll) and PVP (matches against other accounts' saved decks, or a deck made from the hero
// table when no other account has one; points, ranks, history).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static partial class Api
    {
        const int WinPoint = 20, LosePoint = 10;

        static readonly Dictionary<string, Func<Req, object>> StageRoutes = new Dictionary<string, Func<Req, object>>
        {
            { "Stage/Get_Stage_Daily_Entry_Start_Info.aspx", DayStart },
            { "Stage/Get_Stage_Daily_Entry_Update_Info.aspx", DayUpdate },
            { "Stage/Get_Stage_Daily_Rank_list_Info.aspx", DayRank },
            { "Stage/Get_Stage_Quest_Auto_Info.aspx", QuestAuto },
            { "Stage/Get_Stage_Cash_Gain_Info.aspx", CashGain },
            { "Stage/Get_Stage_Entry_End_Info.aspx", DungeonEnd },
            { "Stage/Get_Stage_Tower_Entry_End_Info.aspx", TowerEnd },
            { "Stage/Get_Stage_Pvp_Entry_Start_Info.aspx", PvpStart },
            { "Stage/Get_Stage_Pvp_Entry_End_Info.aspx", PvpEnd },
            { "Stage/Get_Stage_Pvp_Entry_Change_User_Info.aspx", PvpChange },
            { "Stage/Get_Stage_Pvp_Entry_Reset_Info.aspx", PvpReset },
            { "Stage/Get_Stage_Pvp_Rank_list_Info.aspx", PvpRankList },
            { "Stage/Get_Stage_Pvp_History_list_Info.aspx", PvpHistory },
            { "Stage/Get_Stage_Hero_Deck_Save_Info.aspx", DeckSave },
            { "Stage/Get_Stage_Open_Event_Info.aspx", r => new { RETURN_V = 0, USER_PLAY_OPEN_EVENT_INFO = Store.EventUses(r.A),
                                                                  USER_STAGE_OPEN_EVENT_INFO = new[] { MatchInfo(r) }, GAME_PLAY_OPEN_EVENT_INFO = r.S.Events } },
        };

        // Today's daily challengers, best stage first.
        static List<Account> DayRanking(Store s)
        {
            return s.ByUKey.Values.Where(a => a.DayDate == Store.Today && a.DayEntry == 1).OrderByDescending(a => a.DayStage).ThenBy(a => a.UKey).ToList();
        }

        static object DayStart(Req r)
        {
            r.A.ResetDay(Store.Today, Store.Stamp(Store.WeekStart));
            if (r.A.DayEntry == 1) return Fail(DATA_ERROR);     // once a day
            r.A.DayEntry = 1;
            return Fail(0);
        }

        static object DayUpdate(Req r)
        {
            r.A.ResetDay(Store.Today, Store.Stamp(Store.WeekStart));
            if (r.A.DayEntry != 1) return Fail(DATA_ERROR);
            r.A.DayStage = Math.Max(r.A.DayStage, r.Int("STAGE_NOW"));
            return Fail(0);
        }

        static object DayRank(Req r)
        {
            List<Account> list = DayRanking(r.S);
            return new { RETURN_V = 0, RANK_LIST_INFO = list.Take(50).Select((a, i) => new { RANK = i + 1, NICK = a.Nick, REVIVE_HERO = a.ReviveHero, POINT = a.DayStage }) };
        }

        // The automatic run of a quest, once, for the auto price of QuestData (free without the table).
        static object QuestAuto(Req r)
        {
            Account a = r.A;
            int id = r.Int("ID");
            int[] price;
            if (a.QuestAutos.Contains(id)) return Fail(DATA_ERROR);
            if (r.T.QuestAuto.TryGetValue(id, out price) && Store.MoneyName(price[0]) != null && !a.Pay(Store.MoneyName(price[0]), price[1]))
                return Fail(price[0] == 1 ? GEM_LOW : DATA_ERROR);
            a.QuestAutos.Add(id);
            return new { RETURN_V = 0, STAGE_QUEST_AUTO_INFO = new[] { new { ID = id, GEM = (int)a.Get("GEM") } } };
        }

        // Gems found in play (gem bird, fever): GET_NUM is added, a negative GET_NUM is paid.
        static object CashGain(Req r)
        {
            int n = r.Int("GET_NUM");
            if (n < 0 && !r.A.Pay("GEM", -n)) return Fail(GEM_LOW);
            if (n > 0) r.A.Add("GEM", n);
            return new { RETURN_V = 0, STAGE_CASH_GAIN_INFO = new[] { new { GEM = (int)r.A.Get("GEM") } } };
        }

        // A cleared dungeon level (at most one past the best so far) gives REWARD_NUM of the dungeon's material
        // (DungeonData materials[0]; cloth, leather, iron, parts by dungeon without the table).
        static object DungeonEnd(Req r)
        {
            Account a = r.A;
            int type = r.Int("TYPE_STAGE"), level = r.Int("CLEAR_STAGE_ID");
            if (type < 0 || type > 4 || level < 1 || level > a.DungeonLast[type] + 1) return Fail(DATA_ERROR);
            int material;
            string money = Store.MoneyName(r.T.DungeonMaterial.TryGetValue(type, out material) ? material : 4 + type % 4) ?? "RELIC_CLOTH";
            a.Add(money, Store.Big(r.Str("REWARD_NUM")));
            a.DungeonNow[type] = level;
            a.DungeonLast[type] = Math.Max(a.DungeonLast[type], level);
            return new { RETURN_V = 0, STAGE_ENTRY_END_INFO = new[] { Row(a, new { }, RelicMoney) } };
        }

        // A tower floor (at most one past the highest won): RESULT 3 wins it, and the first win sends the towerDB reward
        // of that floor by mail (10 gems a floor without the table).
        static object TowerEnd(Req r)
        {
            Account a = r.A;
            int floor = r.Int("STAGE_ID"), result = r.Int("RESULT");
            int top = a.Tower.Where(t => t.Value[0] == 3).Select(t => t.Key).DefaultIfEmpty(0).Max();
            if (floor < 1 || floor > top + 1 || result < 1 || result > 3) return Fail(DATA_ERROR);
            int[] state;
            if (!a.Tower.TryGetValue(floor, out state)) a.Tower[floor] = state = new int[2];
            if (state[0] != 3) state[0] = result;
            if (result == 3 && state[1] == 0)
            {
                state[1] = 1;
                int[] reward = r.T.TowerReward.Find(x => x[0] <= floor && floor <= x[1]);
                r.S.SendMail(a, "Tower", "Floor " + floor, reward != null && reward[2] != 0 ? "1," + reward[2] + "," + reward[3] : "1,1," + 10 * floor);
            }
            return new { RETURN_V = 0, STAGE_ENTRY_END_INFO = new[] { new { STAGE_ID = floor, RESULT = state[0], IS_REWARD = state[1], NEW_POST_NUM = a.Unread } } };
        }

        // The accounts of a league by points.
        static List<Account> PvpRanking(Store s, int league)
        {
            return s.ByUKey.Values.Where(a => a.Pvp.ContainsKey(league)).OrderByDescending(a => a.Pvp[league].Point).ThenBy(a => a.UKey).ToList();
        }

        static int PvpRank(Store s, Account a, int league) { return PvpRanking(s, league).IndexOf(a) + 1; }

        static string RankPercent(Store s, Account a, int league)
        {
            int count = PvpRanking(s, league).Count;
            return count == 0 ? "100" : ((PvpRank(s, a, league) * 100 + count - 1) / count).ToString();
        }

        // The next opponent: an account with a deck saved for the league that was not offered yet in this round, else
        // a deck of table heroes under a made-up name: as many as the league lets a player field (its number), stars rising
        // with the league, wing levels rising with each change.
        static object Opponent(Req r, int league)
        {
            Account a = r.A;
            PvpLeague mine = a.League(league);
            Account other = r.S.ByUKey.Values.FirstOrDefault(x => x != a && x.Pvp.ContainsKey(league) && x.Pvp[league].Deck.Length > 0 && !mine.Met.Contains(x.UKey));
            if (other != null)
            {
                mine.Opponent = other.UKey;
                mine.Met.Add(other.UKey);
                PvpLeague l = other.Pvp[league];
                return new { PVP_USER_NICK = other.Nick, PVP_USER_RANK = PvpRank(r.S, other, league), PVP_USER_RANK_PER = RankPercent(r.S, other, league),
                             PVP_USER_POINT = l.Point, PVP_USER_WIN = l.Win, PVP_USER_LOSE = l.Lose, PVP_USER_ACCRUE_MEDAL = other.AccrueMedal.ToString(),
                             PVP_REVIVE_HERO = other.ReviveHero, PVP_USER_HERO_DECK = l.Deck };
            }
            int n = mine.Met.Count(m => m.StartsWith("bot")) + 1;
            mine.Opponent = "bot" + n;
            mine.Met.Add(mine.Opponent);
            List<Tables.Hero> heroes = r.T.Heroes.Where(h => h.Star <= Math.Max(1, league)).OrderBy(h => h.ID).ToList();
            string deck = Join("|", Enumerable.Range(0, Math.Max(1, league)).Select(i => heroes[(n + i) % heroes.Count]).Select((h, i) => "bot" + n + "_" + i + "," + h.ID + "," + (n - 1) + ",0"));
            return new { PVP_USER_NICK = "Rival" + n, PVP_USER_RANK = 0, PVP_USER_RANK_PER = "100", PVP_USER_POINT = mine.Point, PVP_USER_WIN = n, PVP_USER_LOSE = n,
                         PVP_USER_ACCRUE_MEDAL = "0", PVP_REVIVE_HERO = heroes[n % heroes.Count].Tribe, PVP_USER_HERO_DECK = deck };
        }

        static object PvpStart(Req r)
        {
            Account a = r.A;
            int league = r.Int("LEAGUE");
            PvpLeague l = a.League(league);
            l.StageKey = r.S.NextKey();
            l.Met.Clear();
            var row = Newtonsoft.Json.Linq.JObject.FromObject(Opponent(r, league));
            row.Merge(Newtonsoft.Json.Linq.JObject.FromObject(new { STAGE_CREATE_UKEY = l.StageKey, USER_RANK = PvpRank(r.S, a, league), USER_RANK_PER = RankPercent(r.S, a, league),
                                                                   USER_POINT = l.Point, USER_WIN = l.Win, USER_LOSE = l.Lose, USER_PLAY_TOTAL = l.PlayTotal }));
            return new { RETURN_V = 0, STAGE_ENTRY_START_INFO = new[] { row } };
        }

        static object PvpEnd(Req r)
        {
            Account a = r.A;
            int league = r.Int("LEAGUE");
            PvpLeague l = a.League(league);
            if (l.StageKey == null || l.StageKey != r.Str("STAGE_UKEY")) return Fail(DATA_ERROR);
            l.StageKey = null;
            bool win = r.Int("RESULT") == 1;
            l.PlayTotal++;
            if (win) { l.Win++; l.WinTotal++; l.Point += WinPoint; a.Add("GEM", Store.Game["STAGE_PVP_WIN_REWARD_GEM"]); }
            else { l.Lose++; l.Point = Math.Max(0, l.Point - LosePoint); }
            int rank = PvpRank(r.S, a, league);
            a.PvpHistory.Add(string.Join(",", league, rank, l.Point, l.Win, l.Lose));
            return new { RETURN_V = 0, STAGE_ENTRY_END_INFO = new[] { new { GEM = a.M("GEM"), RANK = rank, POINT = l.Point, WIN_POINT = WinPoint, LOSE_POINT = LosePoint } } };
        }

        static object PvpChange(Req r)
        {
            Account a = r.A;
            int league = r.Int("LEAGUE");
            if (a.League(league).StageKey == null) return Fail(DATA_ERROR);
            if (!a.Pay("GEM", Store.Game["STAGE_PVP_CHANGE_USER_GEM"])) return Fail(GEM_LOW);
            var row = Newtonsoft.Json.Linq.JObject.FromObject(Opponent(r, league));
            row["PVE_USER_RANK_PER"] = row["PVP_USER_RANK_PER"];    // this reply spells the field so
            row.Remove("PVP_USER_RANK_PER");
            row["GEM"] = a.M("GEM");
            return new { RETURN_V = 0, STAGE_ENTRY_CHANGE_USER_INFO = new[] { row } };
        }

        static object PvpReset(Req r)
        {
            if (!r.A.Pay("GEM", Store.Game["STAGE_PVP_ENTRY_RESET_GEM"])) return Fail(GEM_LOW);
            return new { RETURN_V = 0, STAGE_ENTRY_RESET_INFO = new[] { new { GEM = r.A.M("GEM") } } };
        }

        static object PvpRankList(Req r)
        {
            int league = r.Int("LEAGUE");
            return new
            {
                RETURN_V = 0,
                RANK_LIST_INFO = PvpRanking(r.S, league).Take(50).Select((a, i) => new { RANK = i + 1, NICK = a.Nick, POINT = a.Pvp[league].Point, WIN = a.Pvp[league].Win,
                    LOSE = a.Pvp[league].Lose, ACCRUE_MEDAL = a.AccrueMedal.ToString(), HERO_INFO = a.Pvp[league].Deck }),
            };
        }

        // The caller's results after each match, newest first.
        static object PvpHistory(Req r)
        {
            return new
            {
                RETURN_V = 0,
                HISTORY_LIST_INFO = Enumerable.Reverse(r.A.PvpHistory).Select(h => h.Split(',').Select(int.Parse).ToArray())
                    .Select(v => new { RANK = v[1], NICK = r.A.Nick, POINT = v[2], WIN = v[3], LOSE = v[4], ACCRUE_MEDAL = r.A.AccrueMedal.ToString() }),
            };
        }

        // A league deck "ukey,ID,LEVEL,WING|...": every hero must be one of the account's.
        static object DeckSave(Req r)
        {
            Account a = r.A;
            string deck = r.Str("HERO_DECK_INFO");
            foreach (string[] h in deck.Split('|').Where(x => x.Length > 0).Select(x => x.Split(',')))
                if (h.Length < 4 || !a.Items.Any(i => i.CATEGORY == 1 && i.UKEY == h[0] && i.ID.ToString() == h[1])) return Fail(DATA_ERROR);
            a.League(r.Int("TYPE")).Deck = deck;
            return Fail(0);
        }
    }
}
