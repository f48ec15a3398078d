/*
 * Holds the signed-in player's state as a singleton that survives scene loads: account keys, stage
 * progress, PVP and tower entry tickets, league and rank records, premium shop levels, mail and
 * guild data. Server payloads reach its lists through the Set and Add methods, many of which parse
 * '|'-separated records of ','-separated integers. Init restores the account keys. Load and Save
 * then move a subset of fields to and from a JSON entry keyed by ACC_UKEY, so ACC_UKEY must be set
 * before Load. Entry tickets regenerate by advancing a stored next-refill timestamp in UTC
 * milliseconds. Guild methods chain popups and NetManager requests and report back through
 * callbacks.
 */
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;
using UnityEngine;
using static NetManager;

public class UserDataManager : MonoSingleton<UserDataManager> {
    /// <summary>
    /// Saved and loaded with the other persisted fields, and reset to 1 by Load when no save exists
    /// for the account.
    /// </summary>
    public ObscuredTypes.ObscuredInt stage = 1;

    /// <summary>
    /// Set to the current local time on every Save and restored by Load.
    /// </summary>
    public string date;
    public string ACC_ID = string.Empty;
    public string ACC_NICK = string.Empty;
    /// <summary>
    /// Holds the date of the save that Load read, or the current time when there was none. Save
    /// leaves it unchanged.
    /// </summary>
    public string load_date;

    public GuildData m_pGuild = new GuildData();//길드 정보
    public List<GuildData> m_pJoinGuild = new List<GuildData>();
    public int revive_stage;
    public int revive_num;
    public long revive_date;

    public int level;
    public CHARACTER_TRIBE tribe;
    public int tribe_index;

    /// <summary>
    /// Available PVP entries. CheckPVPEnter raises this up to Local_Info.PVP_ENTER_MAX, and
    /// OnPVPComplete lowers it.
    /// </summary>
    public int PVP_ENTER_NUM = 5;
    /// <summary>
    /// UTC millisecond time of the next PVP entry refill. A value of 0 means no refill is pending.
    /// </summary>
    public long PVP_ENTER_TIME;
    /// <summary>
    /// Persisted as guild_attend_date and reset to 0 when the player leaves the guild.
    /// </summary>
    public long m_lAttendanceTime = 0;

    public int TOWER_NOW_ID = 1;
    public int TOWER_ENTER_NUM = 5;

    /// <summary>
    /// UTC millisecond time of the next tower entry refill, with 0 meaning none is pending, as for
    /// PVP_ENTER_TIME.
    /// </summary>
    public long TOWER_ENTER_TIME;

    /// <summary>
    /// Recomputed by summing the league records in SetPvpLeague, then incremented per match by
    /// setPvpPlayDataCnt.
    /// </summary>
    public int pvp_play_total;
    public int pvp_win_total;

    public int tower_idx = 1;

    public int selectLeague = 3;
    public List<PVP_LEAGE_DATA> pvpleague_list = new List<PVP_LEAGE_DATA>();
    public List<ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA> tower_list = new List<ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA>();
    public float timeSpeed = 1f;
    /// <summary>
    /// Restored in Init and used in saveTag, so each account's Load and Save use a separate storage
    /// key.
    /// </summary>
    public string ACC_UKEY = string.Empty;
    public string TKEY = string.Empty;

    public CustomBigInteger big_accrue_wing = new CustomBigInteger();

    public NetManager.PVP_ENTRY_START_INFO_RESPONSE.PVP_ENTRY_START_INFO_DATA rank_info = null;

    public string accure_stage_max = "0";
    public string accure_stage_total = "0"; 

    public ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_OPEN_EVENT_INFO_DATA match_info = new ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_OPEN_EVENT_INFO_DATA();

    public List<PVP_RANK> pvp_rank_list = new List<PVP_RANK>();
    public List<int> tower_key_list = new List<int>();

    public int WIN_POINT;
    public int LOSE_POINT;

    public int ACCRUE_DAY;

    public bool TUTORIAL_IS_REWARD;

    public int SERVER_ID = 1;
    /// <summary>
    /// Not initialised here, so server_info needs it to be assigned first.
    /// </summary>
    public List<ACCOUNT_USER_INFO_RESPONSE.USER_SERVER_INFO_DATA> server_list;

    public List<USER_SHOP_PRIMIUM> shop_primium_list = new List<USER_SHOP_PRIMIUM>();

    public List<PVP_RANK_LIST_INFO_RESPONSE.PVP_RANK_LIST_INFO_DATA> rank_list;

    public List<HISTORY_LIST_INFO_RESPONSE.HISTORY_LIST_INFO_DATA> rank_history;
    
    public int INAPP_MONTH_TYPE = 0;
    public string INAPP_MONTH_ORDER_ID;
    public string INAPP_MONTH_START_TIME;
    public string INAPP_MONTH_END_TIME;

    public List<MAIL_INFO> mailList = new List<MAIL_INFO>();
    public int CountMail { get; set; }

    public int nGuildListPage = 1;
    public int nGuildListPageMax = 1;
    public string strSearchGuildName = string.Empty;

    public List<DAY_RANK_LIST_INFO_RESPONSE.DAY_RANK_LIST_INFO_DATA> day_rank_list = null;

    public ACCRUE_RANK_USER_INFO_RESPONSE.ACCRUE_RANK_USER_INFO_DATA use_deck_info = default;

    public int day_stage = 0;

    public List<RANK_LIST_ALL_INFO_RESPONSE.RANK_LIST_ALL_INFO_DATA> rank_all_list;
    public RANK_LIST_ALL_INFO_RESPONSE.RANK_LIST_MY_INFO_DATA rank_myinfo;
    public List<RANK_LIST_ALL_INFO_RESPONSE.RANK_REWARD_LIST_INFO_DATA> rank_reward_list;
    public long rankInitTime;

    /// <summary>
    /// Compares with &gt;= rather than ==, so a count above the cap also counts as full and stops
    /// the refill loop.
    /// </summary>
    public bool isPVPEnterMax
    {
        get
        {
            return PVP_ENTER_NUM >= Local_Info.PVP_ENTER_MAX;
        }
    }

    public bool isTowerEnterMax
    {
        get
        {
            return TOWER_ENTER_NUM >= Local_Info.TOWER_ENTER_MAX;
        }
    }


    /// <summary>
    /// Zeroes both totals and then adds each record's totals, so the sums cover only this list. For
    /// example, leagues with PLAY_TOTAL 4 and 6 give pvp_play_total 10. Leagues already stored but
    /// absent from the list keep their old data.
    /// </summary>
    public void SetPvpLeague(List<ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_PVP_INFO_DATA> list)
    {
        pvp_play_total = 0;
        pvp_win_total = 0;
        foreach (ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_PVP_INFO_DATA data in list)
        {
            SetPvpLeague(data.LEAGUE, data.POINT, data.WIN, data.LOSE, data.WIN_TOTAL, data.PLAY_TOTAL);
            pvp_play_total += data.PLAY_TOTAL;
            pvp_win_total += data.WIN_TOTAL;
        }
    }

    public void setPvpPlayDataCnt(bool bWin)
    {
        pvp_play_total++;
        if (bWin)
            pvp_win_total++;
    }

    /// <summary>
    /// Updates the record for the league, creating one when none exists, so each league keeps at
    /// most one entry.
    /// </summary>
    private void SetPvpLeague(int league, int point, int win, int lose, int win_total, int play_total)
    {
        PVP_LEAGE_DATA data = pvpleague_list.Find(I => I.LEAGUE == league);
        if (data == null)
        {
            data = new PVP_LEAGE_DATA();
            pvpleague_list.Add(data);
            data.LEAGUE = league;
        }
        data.POINT = point;
        data.WIN = win;
        data.LOSE = lose;
        data.WIN_TOTAL = win_total;
        data.PLAY_TOTAL = play_total;
    }

    /// <summary>
    /// Replaces tower_list and makes sure an entry exists for the next floor. That floor is one
    /// past the highest ID with RESULT 3, or 1 if there is none. For example, IDs 1 and 2 at RESULT
    /// 3 give last_id 3, and an entry for ID 3 with RESULT 0 is added if the server sent none. A
    /// null list leaves only that placeholder for ID 1.
    /// </summary>
    public void SetTowerStage(List<ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA> list)
    {
        tower_list.Clear();
        int last_id = 1;
        if (list != null)
        {
            foreach (var data in list)
            {
                tower_list.Add(data);
                if (data.RESULT == 3)
                    last_id = Mathf.Max(last_id, data.ID + 1);
            }
        }

        ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA lastData = tower_list.Find(I => I.ID == last_id);
        if( lastData == null )
        {
            lastData = new ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA();
            lastData.ID = last_id;
            lastData.IS_REWARD = 0;
            lastData.RESULT = 0;
            tower_list.Add(lastData);
        }
    }

    /// <summary>
    /// Copies a finished tower run into the stored stage. When the stage now has RESULT 3, it adds
    /// a placeholder for STAGE_ID + 1 if none exists. An unknown STAGE_ID changes nothing.
    /// </summary>
    public void SetTowerStage(NetManager.TOWER_ENTRY_END_INFO_RESPONSE.TOWER_ENTRY_END_INFO_DATA towerdata)
    {
        ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA data = tower_list.Find(I => I.ID == towerdata.STAGE_ID);
        if (data != null)
        {
            data.RESULT = towerdata.RESULT;
            data.IS_REWARD = towerdata.IS_REWARD;
        }

        if (data != null && data.RESULT == 3)
        {
            data = tower_list.Find(I => I.ID == towerdata.STAGE_ID + 1);
            if (data == null)
            {
                data = new ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA();
                data.ID = towerdata.STAGE_ID + 1;
                data.IS_REWARD = 0;
                data.RESULT = 0;
                tower_list.Add(data);
            }
        }
    }

    /// <summary>
    /// Parses "league,rank|league,rank", for example "1,5|2,12", and updates or adds one PVP_RANK
    /// per league. Inputs shorter than 2 characters are ignored, and int.Parse throws on a
    /// non-numeric field. Ranks for leagues missing from the string are kept.
    /// </summary>
    public void SetPvpRank(string s)
    {
        if (string.IsNullOrEmpty(s) || s.Length < 2)
        {
            return;
        }

        string[] arP_RANK_LIST = s.Split('|');

        foreach (var item in arP_RANK_LIST)
        {
            string[] arP_RANK = item.Split(',');

            int league = int.Parse(arP_RANK[0]);
            int rank = int.Parse(arP_RANK[1]);

            PVP_RANK pvp = pvp_rank_list.Find(I => I.league == league);
            if (pvp == null)
            {
                pvp = new PVP_RANK();
                pvp_rank_list.Add(pvp);
            }

            pvp.league = league;
            pvp.rank = rank;

            PVP_LEAGE_DATA p_l_d = pvpleague_list.Find(I => I.LEAGUE == league);
            // Adds a zeroed league record so every ranked league also has an entry in
            // pvpleague_list.
            if (p_l_d == null)
            {
                SetPvpLeague(league, 0, 0, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Rebuilds the key list from comma-separated integers and skips empty pieces, so "1,,3,"
    /// yields [1, 3]. The argument must not be null.
    /// </summary>
    public void SetTowerStageKey(string s)
    {
        tower_key_list.Clear();
        string[] arry = s.Split(',');
        foreach (string item in arry)
        {
            if (string.IsNullOrEmpty(item))
                continue;
            tower_key_list.Add(int.Parse(item));
        }
    }

    /** 현재 선택한 서버 정보*/
    #region SERVER

    public ACCOUNT_USER_INFO_RESPONSE.USER_SERVER_INFO_DATA server_info
    {
        get
        {
            // Returns null when no server in the list matches SERVER_ID.
            return server_list.Find(I => I.SERVER_ID == SERVER_ID);
        }
    }


    #endregion

    public USER_SHOP_PRIMIUM GetShopPrimium(int ID)
    {
        return shop_primium_list.Find(I => I.ID == ID);
    }

    /// <summary>
    /// Returns true only when an entry exists for the ID and its LEVEL is above 0.
    /// </summary>
    public bool Use_Primium(int ID)
    {
        USER_SHOP_PRIMIUM temp = GetShopPrimium(ID);
        return (temp != null) && (temp.LEVEL > 0);
    }

    /// <summary>
    /// Parses "ID,level|ID,level". The list is cleared only after the length check passes, so short
    /// input leaves the current entries and buffs untouched.
    /// </summary>
    public void SetShopPrimium(string s)
    {
        if (string.IsNullOrEmpty(s) || s.Length <= 1)
        {
            return;
        }
        shop_primium_list.Clear();
        string[] arry = s.Split('|');
        foreach (var item in arry)
        {
            string[] arryitem = item.Split(',');

            int ID = int.Parse(arryitem[0]);
            int level = int.Parse(arryitem[1]);
            SetShopPrimium(ID, level);
        }
    }

    /// <summary>
    /// Updates or creates the premium entry. MAX_LEVEL is set only on creation, from the Premium
    /// shop row whose exprt_type equals the ID, and defaults to 1 when there is no such row. Every
    /// call with a positive level reapplies the buff as level times option_value_1[0]; for example,
    /// level 3 with a value of 5 gives 15. Level 0 sets no option.
    /// </summary>
    public USER_SHOP_PRIMIUM SetShopPrimium(int ID, int level)
    {
        USER_SHOP_PRIMIUM temp = GetShopPrimium(ID);
        ShopData.Data exp = ShopData.i.dataList.Find(I => I.category_type == SHOP_CATEGORY.Premium && I.exprt_type == ID);
        if (temp == null)
        {
            temp = new USER_SHOP_PRIMIUM();
            temp.ID = ID;
            temp.LEVEL = level;
            temp.MAX_LEVEL = (exp == null) ? 1 : exp.level_max;
            shop_primium_list.Add(temp);
        }
        else
        {
            temp.LEVEL = level;
        }

        if ((exp != null) && (exp.category_type == SHOP_CATEGORY.Premium) && (level > 0))
        {
            MonoSingleton<BuffManager>.i.SetGameOption(exp.option_type_1[0], level * exp.option_value_1[0]);
        }
        return temp;
    }

    /// <summary>
    /// Appends one MAIL_INFO per record without checking for duplicates, so callers must avoid
    /// adding the same mail twice. DATE is P_CREATE_TIME parsed as a long. Attachments are parsed
    /// as "TYPE,ID,COUNT|...", for example "1,100,5" gives TYPE 1, ID 100, COUNT 5.
    /// </summary>
    public void AddMail(List<POST_LIST_INFO_RESPONSE.POST_LIST_INFO_DATA> list)
    {
        foreach (POST_LIST_INFO_RESPONSE.POST_LIST_INFO_DATA data in list)
        {
            MAIL_INFO temp = new MAIL_INFO();
            temp.ukey = data.P_UKEY;
            temp.TITLE = data.P_TITLE;
            temp.CONTENTS = data.P_CONTENTS;
            temp.INVEN = data.P_INVEN;
            temp.READ = (data.P_READ == 1);
            temp.P_CREATE_TIME = data.P_CREATE_TIME;
            temp.DATE = long.Parse(temp.P_CREATE_TIME);
            if (!string.IsNullOrEmpty(data.P_ATTACH_INFO) && data.P_ATTACH_INFO.Length > 0)
            {
                string[] arryitem = data.P_ATTACH_INFO.Split('|');
                foreach (var item in arryitem)
                {
                    string[] arry = item.Split(',');
                    MAIL_ITEM mailitem = new MAIL_ITEM();
                    mailitem.TYPE = int.Parse(arry[0]);
                    mailitem.ID = int.Parse(arry[1]);
                    mailitem.COUNT = int.Parse(arry[2]);
                    temp.items.Add(mailitem);
                }
            }
            mailList.Add(temp);
        }
    }

    public MAIL_INFO GetMailData(string ukey)
    {
        return mailList.Find(I => I.ukey == ukey);
    }

    /// <summary>
    /// Returns true as soon as any unread mail has no attachment of the RES_TYPE.ITEM type. An
    /// empty list gives false.
    /// </summary>
    public bool CheckGetMail()
    {
        bool isExist = false;

        foreach (var item in mailList)
        {
            if (item.READ == false && !item.isItem())
            {
                isExist = true;
                break;
            }
        }

        return isExist;
    }

    /// <summary>
    /// Returns true if at least one mail is marked read. An empty list gives false.
    /// </summary>
    public bool CheckDelMail()
    {
        bool isDel = false;
        foreach (var item in mailList)
        {
            if (item.READ == true)
            {
                isDel = true;
                break;
            }
        }

        return isDel;
    }

    /// <summary>
    /// Does nothing when no mail has the given ukey.
    /// </summary>
    public void RemoveMail(string ukey)
    {
        MAIL_INFO data = GetMailData(ukey);
        if (data != null)
            mailList.Remove(data);
    }

    public class PVP_LEAGE_DATA
    {
        public int LEAGUE;
        public int POINT;
        public int WIN;
        public int LOSE;
        public int WIN_TOTAL;
        public int PLAY_TOTAL;
    }

    public class PVP_RANK
    {
        public int rank;
        public int league = 3;
    }

    public class MAIL_ITEM
    {
        public int TYPE;
        public int ID;
        public int COUNT;
    }

    public class MAIL_INFO
    {
        public string ukey;
        public bool READ;
        public int INVEN;
        public string TITLE;
        public string CONTENTS;
        public string P_CREATE_TIME;
        public long DATE;
        public List<MAIL_ITEM> items = new List<MAIL_ITEM>();

        /// <summary>
        /// Returns true if any attachment has the RES_TYPE.ITEM type.
        /// </summary>
        public bool isItem()
        {
            bool isItem = false;
            foreach (var item in items)
            {
                if (item.TYPE == (int)RES_TYPE.ITEM)
                {
                    isItem = true;
                    break;
                }
            }

            return isItem;
        }
    }

    /// <summary>
    /// Keeps this object alive across scene loads and restores the account keys written by SaveAcc.
    /// </summary>
    public override void Init()
    {
        DontDestroyOnLoad(gameObject);

        if (GSaveManager.HasKey("ACC_UKEY"))
        {
            ACC_UKEY = GSaveManager.GetString("ACC_UKEY");
        }

        if (GSaveManager.HasKey("ACC_ID"))
        {
            ACC_ID = GSaveManager.GetString("ACC_ID");
        }
    }

    void OnApplicationQuit()
    {
        Save();
    }

    /// <summary>
    /// Saves only when the app pauses, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Save();
        }
    }

    string saveTag
    {
        get
        {
            return "UserData_" + ACC_UKEY;
        }
    }

    /// <summary>
    /// Restores the persisted fields only when ACC_UKEY is set and a save exists under saveTag.
    /// Otherwise it resets stage and ACC_ID, sets load_date to now, and leaves the other fields as
    /// they are. The lists and fields outside USER_SAVE are never touched here.
    /// </summary>
    public void Load()
    {
        if (!string.IsNullOrEmpty(ACC_UKEY) && GSaveManager.HasKey(saveTag))
        {
            string json = GSaveManager.GetString(saveTag);
            USER_SAVE user_save = JsonUtility.FromJson<USER_SAVE>(json);
            if (user_save != null)
            {
                stage = user_save.stage;
                ACC_ID = user_save.ACC_ID;
                ACC_NICK = user_save.ACC_NICK;
                ACC_UKEY = user_save.ACC_UKEY;
                revive_stage = user_save.revive_stage;
                revive_num = user_save.revive_num;
                revive_date = user_save.revive_date;
                level = user_save.level;
                tribe = user_save.tribe;
                PVP_ENTER_NUM = user_save.PVP_ENTER_NUM;
                PVP_ENTER_TIME = user_save.PVP_ENTER_TIME;
                TOWER_ENTER_NUM = user_save.TOWER_ENTER_NUM;
                TOWER_ENTER_TIME = user_save.TOWER_ENTER_TIME;
                m_lAttendanceTime = user_save.guild_attend_date;
                // The chained assignment gives date and load_date the same saved timestamp.
                load_date = date = user_save.date;
            }
        }
        else
        {
            stage = 1;

            ACC_ID = string.Empty;
            load_date = GDateTime.Now.ToString("yyyyMMddHHmmss");
        }
    }

    /// <summary>
    /// Stamps date with the current local time, writes the fields as JSON under the per-account
    /// key, and calls Sync so the write is flushed.
    /// </summary>
    public void Save()
    {
        USER_SAVE savedata = new USER_SAVE();
        {
            savedata.stage = stage;
            savedata.ACC_UKEY = ACC_UKEY;
            savedata.ACC_ID = ACC_ID;
            savedata.ACC_NICK = ACC_NICK;
            savedata.revive_stage = revive_stage;
            savedata.revive_num = revive_num;
            savedata.revive_date = revive_date;
            savedata.level = level;
            savedata.tribe = tribe;
            savedata.TOWER_ENTER_NUM = TOWER_ENTER_NUM;
            savedata.TOWER_ENTER_TIME = TOWER_ENTER_TIME;
            savedata.PVP_ENTER_NUM = PVP_ENTER_NUM;
            savedata.PVP_ENTER_TIME = PVP_ENTER_TIME;
            savedata.guild_attend_date = m_lAttendanceTime;
            savedata.date = date = GDateTime.Now.ToString("yyyyMMddHHmmss");
        }

        string json = JsonUtility.ToJson(savedata);
        GSaveManager.SetString(saveTag, json);
        GSaveManager.Sync();
    }

    /// <summary>
    /// Writes the keys that Init reads back. It does not call Sync, so a later Save flushes them.
    /// </summary>
    public void SaveAcc()
    {
        GSaveManager.SetString("ACC_UKEY", ACC_UKEY);
        GSaveManager.SetString("ACC_ID", ACC_ID);
    }

    /// <summary>
    /// Catches up on missed refills. For example, with max 5, a 600 s refresh, NUM 3 and TIME
    /// 700000 ms in the past: the first pass gives NUM 4 and TIME 100000 ms in the past; the second
    /// gives NUM 5 and TIME 500000 ms ahead. The loop then stops and TIME is cleared to 0 because
    /// the count is full.
    /// </summary>
    public void CheckPVPEnter()
    {
        long now = GDateTimeUTC.Now.GetTimeMilliSecond();

        if (PVP_ENTER_TIME > 0)
        {
            while (!isPVPEnterMax && PVP_ENTER_TIME <= now)
            {
                PVP_ENTER_NUM = Mathf.Min(Local_Info.PVP_ENTER_MAX, PVP_ENTER_NUM + 1);
                PVP_ENTER_TIME += Local_Info.PVP_ENTER_REFRESH_TIME_SEC * 1000;
            }

            if (isPVPEnterMax)
                PVP_ENTER_TIME = 0;
        }
    }

    /// <summary>
    /// Refills first so the decrement applies to the current count. If no timer was running because
    /// the count was full, it starts one full refresh period from now, then saves.
    /// </summary>
    public void OnPVPComplete()
    {
        CheckPVPEnter();
        PVP_ENTER_NUM--;

        if (PVP_ENTER_TIME == 0)
        {
            PVP_ENTER_TIME = GDateTimeUTC.Now.GetTimeMilliSecond() + Local_Info.PVP_ENTER_REFRESH_TIME_SEC * 1000;
        }

        Save();
    }

    public void CheckTowerTiket()
    {
        long now = GDateTimeUTC.Now.GetTimeMilliSecond();

        if (TOWER_ENTER_TIME > 0)
        {
            while (!isTowerEnterMax && TOWER_ENTER_TIME <= now)
            {
                TOWER_ENTER_NUM = Mathf.Min(Local_Info.TOWER_ENTER_MAX, TOWER_ENTER_NUM + 1);
                TOWER_ENTER_TIME += Local_Info.TOWER_ENTER_REFRESH_TIME_SEC * 1000;
            }

            if (isTowerEnterMax)
                TOWER_ENTER_TIME = 0;
        }
    }

    /// <summary>
    /// With bAds true no tower entry is spent, but the state is still saved.
    /// </summary>
    public void OnTowerComplete(bool bAds = false)
    {
        if (bAds == false)
        {
            CheckTowerTiket();
            TOWER_ENTER_NUM--;

            if (TOWER_ENTER_TIME == 0)
            {
                TOWER_ENTER_TIME = GDateTimeUTC.Now.GetTimeMilliSecond() + Local_Info.TOWER_ENTER_REFRESH_TIME_SEC * 1000;
            }
        }

        Save();
    }

    /// <summary>
    /// Resets paging and the search text, then fetches page 1.
    /// </summary>
    public void Search_Init(Action<List<GuildData>> action)
    {
        nGuildListPage = nGuildListPageMax = 1;
        strSearchGuildName = string.Empty;
        GetGuildList(action);
    }

    /// <summary>
    /// Requests the current page, filtered by strSearchGuildName. On success it records the page
    /// count and passes the list on. On DATA_NULL with a search name set it shows message 50003 and
    /// never calls the callback. Without a search name it passes the list as returned. Any other
    /// result shows an error popup.
    /// </summary>
    public void GetGuildList(Action<List<GuildData>> action)
    {
        MonoSingleton<NetManager>.i.NetGuildList(nGuildListPage, strSearchGuildName, string.Empty, (NET_RESULT result, int maxpage, List<GuildData> list) => {
            switch (result)
            {
                case NET_RESULT.SUCCESS:
                    {
                        nGuildListPageMax = maxpage;
                        action(list);
                    }
                    break;
                case NET_RESULT.DATA_NULL:
                    if (strSearchGuildName.Length > 0)
                    {
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50003), delegate(UIPopup_Button.BUTTON_TYPE type)
                        {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                    }
                    else
                    {
                        action(list);
                    }
                    break;
                default:
                    MonoSingleton<NetManager>.i.ErrorPopup(result);
                    break;
            }
        });
    }

    //mode -1, +1
    public void GuildList_PageChange(int nMode, Action<List<GuildData>> action)
    {
        // A page below 1 is clamped to 1 and still fetched, so page 1 with mode -1 refetches page
        // 1. A page past nGuildListPageMax returns without a request.
        int nNewPage = nGuildListPage + nMode;
        if (nNewPage < 1)
        {
            nNewPage = 1;
        }
        else if (nNewPage > nGuildListPageMax)
        {
            return;
        }

        nGuildListPage = nNewPage;
        GetGuildList(action);
    }

    /// <summary>
    /// On OK, text shorter than 2 characters shows message 50002. Longer text becomes the search
    /// name and resets paging before fetching. Any other button only closes the popup.
    /// </summary>
    public void Search_Guild(Action<List<GuildData>> action)
    {
        UIPopupguildname popup = UIPopupguildname.ShowUIPopupGuildName();

        popup.OnUIPopupGuildSearchReset(string.Empty, delegate(UIPopup_Button.BUTTON_TYPE type)
        {
            MonoSingleton<PopupManager>.i.BackPopup();

            if (type != UIPopup_Button.BUTTON_TYPE.OK)
            {
                // Skip Cancel Button
            }
            else if (popup.inputID.text.Length < 2)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50002), delegate(UIPopup_Button.BUTTON_TYPE type2)
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
            }
            else
            {
                strSearchGuildName = popup.inputID.text;
                nGuildListPage = nGuildListPageMax = 1;
                GetGuildList(action);
                return;
            }
        });
    }

    /// <summary>
    /// Asks for confirmation, then sends NetGuildJoin with the current guild and 2. On success it
    /// clears the guild and attendance time and shows a message; closing that message also closes
    /// the guild popup. The action parameter is not called.
    /// </summary>
    public void Guild_Secession(Action<int> action)//길드탈퇴
    {
        UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg(50008), delegate (UIPopup_Button.BUTTON_TYPE button)
        {
            MonoSingleton<PopupManager>.i.BackPopup();

            if (button != UIPopup_Button.BUTTON_TYPE.OK)
            {
                // Skip Cancel Button
            }
            else
            {
                MonoSingleton<NetManager>.i.NetGuildJoin(MonoSingleton<UserDataManager>.i.m_pGuild, 2, delegate (NET_RESULT result)
                {
                    switch (result)
                    {
                        case NET_RESULT.SUCCESS:
                            m_pGuild = new GuildData();
                            m_lAttendanceTime = 0;
                            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50023), delegate(UIPopup_Button.BUTTON_TYPE button2)
                            {
                                MonoSingleton<PopupManager>.i.BackPopup();
                                MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_GUILD);
                            });
                            break;
                        default:
                            MonoSingleton<NetManager>.i.ErrorPopup(result);
                            break;
                    }
                });
            }
        });
    }

    /// <summary>
    /// Looks up the guild for ACC_UKEY. On success it takes the first entry and leaves reporting to
    /// Load_MemberList, which receives the callback. On failure it resets m_pGuild to an empty
    /// GuildData and reports the result.
    /// </summary>
    public void Load_GuildInfo(Action<NET_RESULT> action)
    {
        MonoSingleton<NetManager>.i.NetGuildList(1, string.Empty, ACC_UKEY, (NET_RESULT result, int maxpage, List<GuildData> list) => {
            switch (result)
            {
                case NET_RESULT.SUCCESS:
                    {
                        m_pGuild = list[0];
                        m_pGuild.Load_MemberList(action, false);
                    }
                    break;
                default:
                    {
                        m_pGuild = new GuildData();
                        action(result);
                    }
                    break;
            }
        });
    }
}
