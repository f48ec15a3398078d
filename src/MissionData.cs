/*
 * Parses the mission table into Data rows and indexes them three ways: a flat list for key lookup,
 * one list per MISSION_TYPE, and a map from achievement_index to the achievement rows that share
 * it. The per-type lists are created in the constructor before LoadFile, so any parsing it
 * triggers can add to them. The single shared instance lives in the static i, which Load replaces
 * and Clear sets to null. Check_CompleTalk ties a row to the achievement state in MissionManager
 * and the reward request in NetManager, then shows the row's completion talk.
 */
using System;
using System.Collections.Generic;
using _load;
using DG.Tweening;
using UnityEngine;

public class MissionData : TableData
{
	//	number	KEY					미션의 key
	//	number	TEXT_KEY_STRING_1	미션 시작 스트링 key
	//	number	TEXT_KEY_STRING_2	미션 종료 스트링 key
	//	numner	ACHIEVEMENT_INDEX	업적일 경우 index
	//	string	ICON				리워드 아이콘
	//	number	MISSION_TYPE		미션종류
	//	float	MISSION_COUNT_MAX	한 타입에서 필요한 필수 숫자(ex: 던전종류 : 필요한 클리어 갯수)
	//	number	REWARD_GRADE_1		종류1
	//	number	REWARD_GRADE_VALUE_1	계산값1	(수량)
	//	number	REWARD_GRADE_2		종류2
	//	number	REWARD_GRADE_VALUE_2	계산값2	(수량)

    #region DATA
    public class Data
    {
        public int key;
        public int text_key_string_1;
        public int text_key_string_2;
        public int achievement_index;
        public string ICON;
        public MISSION_TYPE mission_type;
        public double mission_count_max; //액션값
        public MONEY_TYPE reward_type_1;
        public int reward_value_1;
        public MONEY_TYPE reward_type_2;
        public int reward_value_2;
        public int comple_talk;
        public bool view;
    }
    //자유/업적/일일
    public enum MISSION_TYPE { USER_LEVEL, ACHIEVEMENTS, DAILY_QUEST, MAX }

    #endregion

    private List<Data> dataList = new List<Data>();
    public static MissionData i = null;
    /// <summary>
    /// Indexed by (int)MISSION_TYPE, so there is one list per real type and none for MAX.
    /// </summary>
    List<Data>[] typeList = new List<Data>[(int)MISSION_TYPE.MAX];
    /// <summary>
    /// Only ACHIEVEMENTS rows go in here, and rows sharing an achievement_index keep their table
    /// order in one list.
    /// </summary>
    Dictionary<int, List<Data>> achieveMap = new Dictionary<int, List<Data>>();

    #region Constructor       
    public MissionData()
    {
        for (int i = 0; i < typeList.Length; i++)
            typeList[i] = new List<Data>();
        LoadFile(GResourcePath.Table_Path, "mission");
    }

    public static void Load()
    {
        i = new MissionData();
    }

    public static void Clear()
    {
        i = null;
    }

    #endregion

    #region Member Function

    public Dictionary<int, List<Data>> achievements { get { return achieveMap; }}

    public override void Load(string text)
    {
        // Holds the key of the last row whose key cell parsed, so the error log names the failing
        // row or, if the key cell itself fails, the row before it.
        int key = 0;
        // Any parse or index failure ends the whole load in the catch, and rows added before it
        // stay in the lists.
        try
        {
            LoadStringScript cScript = new LoadStringScript(text);
            if (cScript.IsLoad())
            {
                string[] strLine = null;
                Data desc;

                cScript.ReadLine(ref strLine);  //주석 제거
                cScript.ReadLine(ref strLine);  //주석 제거

                while (cScript.ReadLine(ref strLine))
                {
                    // Rows with fewer than 10 cells or an empty first cell are skipped silently.
                    if (strLine.Length < 10) continue;
                    if (string.IsNullOrEmpty(strLine[0])) continue;
                    int index = 0;

                    desc = new Data();

                    desc.key = int.Parse(strLine[index++]); key = desc.key;
                    desc.text_key_string_1 = int.Parse(strLine[index++]);
                    desc.text_key_string_2 = int.Parse(strLine[index++]);
                    desc.achievement_index = int.Parse(strLine[index++]);

                    desc.ICON = strLine[index++];
                    desc.mission_type = (MISSION_TYPE)int.Parse(strLine[index++]);
                    desc.mission_count_max = double.Parse(strLine[index++]);

                    // Reward codes map 0 to GOLD, 1 to GEM and any other value to MEDAL, so a cell
                    // of 2 and a cell of -1 both give MEDAL; the second reward uses the same
                    // mapping.
                    int reward_type = int.Parse(strLine[index++]);// 0 : GOLD, 1 :gem
                    switch (reward_type)
                    {
                        case 0: desc.reward_type_1 = MONEY_TYPE.GOLD; break;
                        case 1: desc.reward_type_1 = MONEY_TYPE.GEM; break;
                        default: desc.reward_type_1 = MONEY_TYPE.MEDAL; break;
                    }

                    desc.reward_value_1 = int.Parse(strLine[index++]);

                    reward_type = int.Parse(strLine[index++]);
                    switch (reward_type)
                    {
                        case 0: desc.reward_type_2 = MONEY_TYPE.GOLD; break;
                        case 1: desc.reward_type_2 = MONEY_TYPE.GEM; break;
                        default: desc.reward_type_2 = MONEY_TYPE.MEDAL; break;
                    }
                    desc.reward_value_2 = int.Parse(strLine[index++]);

                    // comple_talk is read only from rows with at least 12 cells and view only from
                    // rows with at least 13; shorter rows leave them at 0 and false.
                    if (strLine.Length > 11)
                    {
                        desc.comple_talk = int.Parse(strLine[index++]);
                        if (strLine.Length > 12)
                            desc.view = int.Parse(strLine[index++]) == 1;
                    }

                    dataList.Add(desc);

                    // A mission type outside 0 to 2 throws here after the row is already in
                    // dataList, so that row can be found by key but is in no type list, and
                    // loading stops.
                    typeList[(int)desc.mission_type].Add(desc);
                    if (desc.mission_type == MISSION_TYPE.ACHIEVEMENTS)
                    {
                        if (!achieveMap.ContainsKey(desc.achievement_index))
                            achieveMap.Add(desc.achievement_index, new List<Data>());
                        List<Data> list = achieveMap[desc.achievement_index];
                        list.Add(desc);
                    }
                }
            }
        }
        catch(Exception ex)
        {
            Debug.LogError(string.Format( "MissionData.Load key({0}) error = {1}", key,ex.Message));
        }
    }

    /// <summary>
    /// Linear search that returns the first row with this key, or null; with duplicate keys, later
    /// rows are never returned.
    /// </summary>
    public Data GetData(int key)
    {
        return dataList.Find(I => I.key == key);
    }

    public List<Data> GetDataType(MISSION_TYPE type) {
        // Returns the internal list itself, so changes made by callers alter the table; MAX or any
        // out-of-range type throws.
        return typeList[(int)type];
    }

    public List<Data> GetAchieveData(int index)
    {
        // A missing index gives a new empty list on each call, and that list is not stored in the
        // map.
        return (achieveMap.ContainsKey(index)) ? achieveMap[index] : new List<Data>();
    }

    /// <summary>
    /// Does nothing when the last achievement state with this key already has reward set, and in
    /// that case action is never called. nIdx must be a loaded mission key, since GetData returns
    /// null otherwise and data.key is read unguarded. In the network callback the completion talk
    /// is shown only for a nonzero comple_talk and closes through BackPopup; action then receives
    /// the result whatever its value.
    /// </summary>
    public void Check_CompleTalk(ACHI_ID nIdx, Action<NET_RESULT> action = null)
    {
        AchievementsStat stat = MonoSingleton<MissionManager>.i.achievementsList.FindLast(I => (int)nIdx == I.key);
        if (stat != null && stat.reward == true) return;
        Data data = GetData((int)nIdx);
        MonoSingleton<NetManager>.i.Net_Achieve_Reward(2, data.key, (NET_RESULT result) =>
        {
            if (data.comple_talk != 0)
            {
                UIPopup_TalkBox.ShowTalkBox((TALK)data.comple_talk, ILLUST_TYPE.YUI_NOMAL, () =>
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                }, false);
            }
            if (action != null)
                action.Invoke(result);
        });
    }
    #endregion
}
