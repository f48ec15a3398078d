// Part of the stand-in for the game's server: the Community/ calls (nickname, tutorial reward, mail, rebirth,
// attendance, daily quests, achievements, rankings, save slots, open events).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Api
    {
        static readonly Dictionary<string, Func<Req, object>> CommunityRoutes = new Dictionary<string, Func<Req, object>>
        {
            { "Community/Get_Nick_Create_Info.aspx", Nick },
            { "Community/Get_Tutorial_Update_Reward_Info.aspx", TutorialReward },
            { "Community/Get_Post_list_Info.aspx", MailList },
            { "Community/Get_Post_Recv_Info.aspx", MailReceive },
            { "Community/Get_Post_Del_Info.aspx", MailDelete },
            { "Community/Get_Play_Revive_Info.aspx", Revive },
            { "Community/Get_Daily_Attend_Reward_Info.aspx", AttendReward },
            { "Community/Get_Daily_Quest_Reset_Info.aspx", QuestReset },
            { "Community/Get_Daily_Quest_Reward_Info.aspx", QuestReward },
            { "Community/Get_Achieve_Reward_Info.aspx", AchieveReward },
            { "Community/Get_Accrue_Rank_list_Info.aspx", r => RankList(r, false) },
            { "Community/Get_Weekly_Rank_List.aspx", r => RankList(r, true) },
            { "Community/Get_Accrue_Rank_User_Info.aspx", RankUser },
            { "Community/Get_User_Data_Save_Info.aspx", SaveData },
            { "Community/Get_User_Data_Load_Info.aspx", LoadData },
            { "Community/Get_Play_Open_Event_Reward_Info.aspx", OpenEventReward },
        };

        // The first nickname is free, later changes cost NICK_CREATE_GEM; a name another account holds gets 1001.
        static object Nick(Req r)
        {
            Account a = r.A;
            string nick = r.Str("GAME_NICK").Trim();
            if (nick.Length == 0 || nick.Length > 12) return Fail(DATA_ERROR);
            Account holder = r.S.ByNick(nick);
            if (holder != null && holder != a) return Fail(E1001);
            if (a.ChangeNickNum > 0 && !a.Pay("GEM", Store.Game["NICK_CREATE_GEM"])) return Fail(GEM_LOW);
            a.Nick = nick;
            a.ChangeNickNum++;
            return new { RETURN_V = 0, NICK_CREATE_INFO = new[] { new { GEM = a.M("GEM"), GAME_NICK = a.Nick, CHANGE_NICK_NUM = a.ChangeNickNum } } };
        }

        static object TutorialReward(Req r)
        {
            Account a = r.A;
            if (a.TutorialReward) return Fail(DATA_ERROR);
            a.TutorialReward = true;
            a.Add("GEM", 200);
            a.Add("RUBY", 20);
            return new { RETURN_V = 0, TUTORIAL_UPDATE_REWARD_INFO = new[] { new { GEM = a.M("GEM"), RUBY = a.M("RUBY") } } };
        }

        // The mail not yet listed since this login (the client appends what it gets), without expired mail.
        static object MailList(Req r)
        {
            List<Mail> mails = r.A.Mails.Where(m => !m.Listed && m.Created.AddDays(30) > Store.Now).ToList();
            foreach (Mail m in mails) m.Listed = true;
            return new
            {
                RETURN_V = 0,
                POST_LIST_INFO = mails.Select(m => new { P_UKEY = m.Key, P_TYPE = 1, P_INVEN = m.Read ? 1 : 0, P_TITLE = m.Title, P_CONTENTS = m.Contents,
                    P_ATTACH_INFO = m.Attach, P_READ = m.Read ? 1 : 0, P_CREATE_TIME = Store.Stamp(m.Created), P_DELETE_TIME = Store.Stamp(m.Created.AddDays(30)) }),
            };
        }

        static bool HasItem(Mail m) { return m.Attach.Split('|').Any(x => x.StartsWith("2,")); }

        // POST_UKEY "0" takes every unread mail without item attachments, otherwise the one mail. Currencies (type 1,
        // id = money type) go to the account, heroes (type 2 id 1, count = hero id; id 4 = a hero of the player's
        // choice, SELECT_ITEM_ID) and relics (type 2 id 2, count = relic id) go to the inventory.
        static object MailReceive(Req r)
        {
            Account a = r.A;
            string key = r.Str("POST_UKEY");
            List<Mail> mails = key == "0" ? a.Mails.Where(m => !m.Read && !HasItem(m)).ToList() : a.Mails.Where(m => m.Key == key && !m.Read).ToList();
            if (key != "0" && mails.Count == 0) return Fail(DATA_ERROR);
            List<Item> added = new List<Item>();
            foreach (Mail m in mails)
                foreach (string part in m.Attach.Split('|').Where(x => x.Length > 0))
                {
                    int[] v = part.Split(',').Select(x => int.Parse(x)).ToArray();
                    if (v[0] == 1 && Store.MoneyName(v[1]) != null) a.Add(Store.MoneyName(v[1]), v[2]);
                    else if (v[0] == 2 && v[1] == 1) added.Add(r.S.AddItem(a, 1, v[2], 0));
                    else if (v[0] == 2 && v[1] == 2) added.Add(r.S.AddItem(a, 2, v[2], 0));
                    else if (v[0] == 2 && v[1] == 4)
                    {
                        Tables.Hero h = r.T.GetHero(r.Int("SELECT_ITEM_ID"));
                        if (h == null) return Fail(DATA_ERROR);
                        added.Add(r.S.AddItem(a, 1, h.ID, 0));
                    }
                }
            foreach (Mail m in mails) m.Read = true;
            JObject row = Row(a, new { ITEM_RELIC_EXCHANGE_GEM = 0, POST_READ_UKEY_INFO = Join(",", mails.Select(m => m.Key)), GACHA_TYPE = 0, GACHA_AMOUNT = 0 },
                new[] { "GEM", "MEDAL", "RUBY", "UPGRADE_TICKET", "RECRUIT_TICKET" }.Concat(RelicMoney).ToArray());
            return new { RETURN_V = 0, POST_RECV_INFO = new[] { row }, ITEM_ADD_INFO = added.Select(AddInfo) };
        }

        // POST_UKEY "0" deletes every read mail, otherwise the one (read) mail.
        static object MailDelete(Req r)
        {
            Account a = r.A;
            string key = r.Str("POST_UKEY");
            List<Mail> mails = a.Mails.Where(m => m.Read && (key == "0" || m.Key == key)).ToList();
            if (key != "0" && mails.Count == 0) return Fail(DATA_ERROR);
            a.Mails.RemoveAll(mails.Contains);
            return new { RETURN_V = 0, POST_DEL_INFO = new[] { new { POST_DEL_UKEY_INFO = Join(",", mails.Select(m => m.Key)), NEW_POST_NUM = a.Unread } } };
        }

        // Rebirth at STAGE (at least REVIVE_ABLE_NUM): the wings (MEDAL) are added, ADD_MEDAL 1 pays REVIVE_ADD_MEDAL_GEM
        // for the doubled amount, a running REBORN_ADD_WING event counts one of its uses; the knight level is one more than
        // the rebirths, the rebirth tribe that of the highest-star hero in a slot.
        static object Revive(Req r)
        {
            Account a = r.A;
            int stage = r.Int("STAGE");
            if (stage < Store.Game["REVIVE_ABLE_NUM"]) return Fail(DATA_ERROR);
            if (r.Int("ADD_MEDAL") == 1 && !a.Pay("GEM", Store.Game["REVIVE_ADD_MEDAL_GEM"])) return Fail(GEM_LOW);
            BigInteger medal = Store.Big(r.Str("MEDAL"));
            a.Add("MEDAL", medal);
            a.AccrueMedal += medal;
            a.WeekMedal += medal;
            a.StageMax = BigInteger.Max(a.StageMax, stage);
            a.WeekStage = BigInteger.Max(a.WeekStage, stage);
            a.StageTotal += stage;
            a.ReviveNum++;
            a.Level = a.ReviveNum + 1;
            OpenEvent rebirthEvent = r.S.Event(1);
            if (rebirthEvent != null) r.S.UseEvent(a, rebirthEvent);
            Tables.Hero best = a.Heroes(1).Select(i => r.T.GetHero(i.ID)).Where(h => h != null).OrderByDescending(h => h.Star).FirstOrDefault();
            if (best != null) a.ReviveHero = best.Tribe;
            string ranks = Join("|", r.T.Leagues.Select(l => l + "," + PvpRank(r.S, a, l)));
            return new
            {
                RETURN_V = 0,
                PLAY_REVIVE_INFO = new[] { new { KNIGHT_LEVEL = a.Level, REVIVE_NUM = a.ReviveNum, REVIVE_HERO = a.ReviveHero, ACCRUE_MEDAL = a.AccrueMedal.ToString(),
                    ACCURE_STAGE_MAX = a.StageMax.ToString(), ACCURE_STAGE_TOTAL = a.StageTotal.ToString(), GEM = a.M("GEM"), MEDAL = a.M("MEDAL"),
                    NEW_POST_NUM = a.Unread, STAGE_PVP_RANK_INFO = ranks } },
                USER_STAGE_HERO_DECK_INFO = Decks(a),
                USER_PLAY_OPEN_EVENT_INFO = Store.EventUses(a),
            };
        }

        // A HERO_LEVEL_UP_REWARD event's reward: one of the account's uses of the running event, its REWARD by mail.
        static object OpenEventReward(Req r)
        {
            OpenEvent e = r.S.Events.Find(x => x.EVENT_UKEY == r.Str("EVENT_UKEY"));
            if (e == null || e.TYPE_OPEN != 12 || !r.S.UseEvent(r.A, e)) return Fail(DATA_ERROR);
            r.S.SendMail(r.A, "Open event", "Hero level " + e.CONDITION_VALUE + " reached", e.REWARD);
            return new { RETURN_V = 0, PLAY_OPEN_EVENT_REWARD_INFO = new[] { new { e.EVENT_UKEY, CONDITION_NUM = r.A.EventUses[e.EVENT_UKEY], NEW_POST_NUM = r.A.Unread } } };
        }

        // A reward as a mail attachment: the streak's REWARD_TYPE 1 gem, 2 ruby, 3 hero, 4 relic, 6 recruit ticket.
        static string RewardAttach(Req r, int type, int value)
        {
            switch (type)
            {
                case 2: return "1,3," + value;
                case 3: return "2,1," + (r.T.GetHero(value) != null ? value : r.T.Heroes[0].ID);
                case 4: return "2,2," + (r.T.GetRelic(value) != null ? value : r.T.Relics[0].ID);
                case 6: return "1,10," + value;
            }
            return "1,1," + value;
        }

        static object AttendReward(Req r)
        {
            Account a = r.A;
            int day = r.Int("ID");
            if (day < 1 || day > a.AttendDay || a.AttendClaimed.Contains(day)) return Fail(DATA_ERROR);
            string[] reward = Store.AttendRewards.Split('|').Select(x => x.Split(',')).FirstOrDefault(x => x[0] == day.ToString());
            a.AttendClaimed.Add(day);
            if (reward != null) r.S.SendMail(a, "Attendance", "Day " + day, RewardAttach(r, int.Parse(reward[1]), int.Parse(reward[2])));
            return new { RETURN_V = 0, DAILY_ATTEND_REWARD_INFO = new[] { new { ATTEND_REWARD_ID_INFO = Join(",", a.AttendClaimed.OrderBy(d => d)), NEW_POST_NUM = a.Unread } } };
        }

        static object QuestReset(Req r)
        {
            Account a = r.A;
            if (!a.Pay("GEM", Store.Game["DAILY_QUEST_RESET_GEM"])) return Fail(GEM_LOW);
            a.QuestsDone.Clear();
            return new { RETURN_V = 0, DAILY_QUEST_RESET_INFO = new[] { new { GEM = a.M("GEM") } } };
        }

        // Mission rewards from the mission table as the client's MissionData reads it: reward type 1 is gems, any other
        // but 0 (gold, which only the client keeps) medals; the client shows the medals from its next reply that carries them.
        static void PayMission(Account a, Tables.Mission m, int fallbackGem)
        {
            if (m == null) { a.Add("GEM", fallbackGem); return; }
            for (int i = 0; i < 2; i++)
                if (m.RewardType[i] == 1) a.Add("GEM", m.RewardValue[i]);
                else if (m.RewardType[i] != 0) a.Add("MEDAL", m.RewardValue[i]);
        }

        static object QuestReward(Req r)
        {
            Account a = r.A;
            int id = r.Int("REWARD_ID");
            a.ResetDay(Store.Today, Store.Stamp(Store.WeekStart));
            if (!a.QuestsDone.Add(id)) return Fail(DATA_ERROR);
            PayMission(a, r.T.Missions.Find(m => m.Type == 2 && m.Index == id), 10);
            return new { RETURN_V = 0, DAILY_QUEST_REWARD_INFO = new[] { new { GEM = a.M("GEM"), RUBY = a.M("RUBY"), REWARD_ID = id, NEW_POST_NUM = a.Unread } } };
        }

        static object AchieveReward(Req r)
        {
            Account a = r.A;
            int type = r.Int("TYPE"), id = r.Int("REWARD_ID");
            if (!a.Achieved.Add((type == 1 ? 1 : 2) + "," + id)) return Fail(DATA_ERROR);
            PayMission(a, r.T.Missions.Find(m => m.Key == id), 20);
            return new { RETURN_V = 0, ACHIEVE_REWARD_INFO = new[] { new { GEM = a.M("GEM"), RUBY = a.M("RUBY"), REWARD_ID = id } } };
        }

        // Rankings of the named accounts. SCORE_TYPE / RANK_TYPE 0 medals, 1 best stage, 2 stages in total (weekly: the
        // medals and the best stage of this week); ORDER_TYPE 0 the top 50, 1 the ten places around the caller.
        static object RankList(Req r, bool weekly)
        {
            Account me = r.A;
            int scoreType = r.Int(weekly ? "RANK_TYPE" : "SCORE_TYPE");
            string week = Store.Stamp(Store.WeekStart);
            Func<Account, BigInteger> value = x => weekly ? (x.Week != week ? 0 : scoreType == 0 ? x.WeekMedal : x.WeekStage)
                                                          : scoreType == 0 ? x.AccrueMedal : scoreType == 1 ? x.StageMax : x.StageTotal;
            List<Account> ranked = r.S.ByUKey.Values.Where(x => x.Nick.Length > 0).OrderByDescending(value).ThenBy(x => x.UKey).ToList();
            int mine = ranked.IndexOf(me);
            int from = r.Int("ORDER_TYPE") == 1 && mine >= 0 ? Math.Max(0, mine - 5) : 0;
            var list = ranked.Skip(from).Take(r.Int("ORDER_TYPE") == 1 ? 10 : 50).Select(x => new { RANK = ranked.IndexOf(x) + 1, NICK = x.Nick, SCORE = value(x).ToString() }).ToList();
            var my = mine < 0 ? new object[0] : new object[] { new { RANK = mine + 1, NICK = me.Nick, SCORE = value(me).ToString() } };
            if (!weekly) return new { RETURN_V = 0, RANK_LIST_ALL_INFO = list, RANK_LIST_MY_INFO = my };
            return new
            {
                RETURN_V = 0, WEEKLY_RANK_LIST = list, WEEKLY_RANK_MY = my,
                REWARD_LIST = new[] { new { START_RANK = 1, END_RANK = 1, ITEM_LIST = "1,1,300" }, new { START_RANK = 2, END_RANK = 3, ITEM_LIST = "1,1,200" },
                                      new { START_RANK = 4, END_RANK = 10, ITEM_LIST = "1,1,100" } },
                REMAIN_MIN = (long)(Store.WeekStart.AddDays(7) - Store.Now).TotalSeconds,     // the client reads seconds (x1000 ms)
            };
        }

        // Another player's medals and heroes in slots ("id,wing level|...").
        static object RankUser(Req r)
        {
            Account x = r.S.ByNick(r.Str("USER_NICK"));
            if (x == null) return Fail(DATA_NULL);
            return new { RETURN_V = 0, ACCRUE_RANK_USER_INFO = new[] { new { USER_NICK = x.Nick, ACCRUE_MEDAL = x.AccrueMedal.ToString(),
                HERO_EQUIP_ITEM_INFO = Join("|", x.Heroes(1).Select(i => i.ID + "," + i.ENCHANT)) } } };
        }

        static object SaveData(Req r)
        {
            string data = r.Str("DATA");
            if (data.Length == 0) return Fail(DATA_ERROR);
            string key;
            do key = r.S.RandomText(8, "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"); while (r.S.Saves.ContainsKey(key));
            r.S.Saves[key] = data;
            return new { RETURN_V = 0, USER_DATA_SAVE_INFO = new[] { new { SAVE_KEY = key } } };
        }

        static object LoadData(Req r)
        {
            string data;
            if (!r.S.Saves.TryGetValue(r.Str("SAVE_KEY").Trim().ToUpperInvariant(), out data)) return Fail(DATA_NULL);
            return new { RETURN_V = 0, USER_DATA_LOAD_INFO = new[] { new { DATA = data } } };
        }
    }
}
