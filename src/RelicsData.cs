/*
 * Loads three text tables into lookup collections for relics: per-relic rows, set-group rows, and
 * equip/enchant purchase costs. The constructor reads relic_data through the inherited LoadFile
 * and reads the group and cost tables directly as text assets. The static RelicsData.Load must run
 * before anything reads the static i. Each loader discards header lines and skips short or blank
 * rows. A parse error is logged and stops that table, but the rows already read are kept.
 */
using System;
using System.Collections.Generic;
using _load;
using UnityEngine;

public class RelicsData : TableData
{
    public class Data
    {
        public int ID;
        public int TEXT_ID;
        public int GROUP_ID;
        public int Parts_ID;
        public string ICON;
        public string GRADE_ICON;
        public int STAR;
        public int grad;
        public int MAX_LEVEL;
        /// <summary>
        /// USE_MAT and use_value pair by index: slot 0 is always charged, and slot 1 only when its
        /// type orders after NONE.
        /// </summary>
        public MATERIAL_TYPE[] USE_MAT = new MATERIAL_TYPE[2];
        public double[] use_value = new double[2];
        public RELICS_TRIBE_TYPE tribe_type;
        public int hero_base;
        public TARGET_TRIBE TRIBE;
        /// <summary>
        /// The skill arrays are parallel and hold up to five entries; unused slots keep 0.
        /// </summary>
        public int[] SKILL = new int[5];
        public double[] skill_value = new double[5];
        /// <summary>
        /// A per-level percentage; RelicsStat.UpdateStat multiplies it by LEVEL and 0.01.
        /// </summary>
        public float[] relic_up_value = new float[5];
        public int[] skill_string = new int[5];
    }
    public class GroupData
    {
        public int ID;
        public int TEXT_ID;
        public int COUNT;
        public RELICS_TRIBE_TYPE tribe_type;
        public int tribe_hero;
        public TARGET_TRIBE TRIBE;
        public int[] SKILL = new int[5];
        public double[] skill_value = new double[5];
        public int[] skill_string = new int[5];
    }

    public class RelicsDB
    {
        public int ID;
        public MATERIAL_TYPE EQUIP_BUY_TYPE_CASH_1;	// 유물장착추가 구매 타입1
        public int EQUIP_BUY_NUM_CASH_1;		// 유물장착추가 구매 수량1
        public MATERIAL_TYPE EQUIP_BUY_TYPE_CASH_2;	// 유물장착추가 구매 타입2	
        public int EQUIP_BUY_NUM_CASH_2;		// 유물장착추가 구매 수량2
        public MATERIAL_TYPE ENCHANT_TYPE_CASH_1;		// 유물 강화 기본 구매 타입1
        public int ENCHANT_NUM_CASH_1;		// 유물 강화 기본 구매 수량1
        public MATERIAL_TYPE ENCHANT_TYPE_CASH_2;		// 유물 강화 기본 구매 타입2
        public int ENCHANT_NUM_CASH_2;		// 유물 강화 기본 구매 수량2

    }

    public List<Data> dataList = new List<Data>();
    /// <summary>
    /// Rows grouped by STAR, in table order, and served by GetDataList.
    /// </summary>
    public Dictionary<int, List<Data>> relicsMap = new Dictionary<int, List<Data>>();
    /// <summary>
    /// Keyed by group ID, and one group can hold several rows; rows with COUNT 0 are not stored,
    /// but their key still exists.
    /// </summary>
    public Dictionary<int, List<GroupData>> groupData = new Dictionary<int, List<GroupData>>();
    public List<RelicsDB> relicsList = new List<RelicsDB>();
    /// <summary>
    /// Set by Load and cleared by Clear; GetData calls through it elsewhere need Load to have run
    /// first.
    /// </summary>
    public static RelicsData i = null;

    #region Constructor
    public RelicsData()
    {
        LoadFile(GResourcePath.Table_Path, "relic_data");
        TextAsset table = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "relic_group_data", "table");
        LoadGroup(table.text);
        table = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "RelicsDB", "table");
        LoadRelicsDB(table.text);
    }

    public static void Load()
    {
        i = new RelicsData();
    }

    public static void Clear()
    {
        i = null;
    }
    #endregion

    public override void Load(string text)
    {
        // Holds the last parsed ID so the error log names the row that failed.
        int id = 0;
        try
        {
            LoadStringScript cScript = new LoadStringScript(text);
            if (cScript.IsLoad())
            {
                string[] strLine = null;
                Data desc;

                // The first two lines are headers and are discarded.
                cScript.ReadLine(ref strLine);  //주석 제거
                cScript.ReadLine(ref strLine);  //주석 제거

                while (cScript.ReadLine(ref strLine))
                {
                    // Rows under 15 cells and rows with an empty first cell, such as blank lines,
                    // are skipped without error.
                    if (strLine.Length < 15) continue;
                    if (string.IsNullOrEmpty(strLine[0])) continue;
                    int index = 0;

                    desc = new Data();

                    desc.ID = int.Parse(strLine[index++]); id = desc.ID;
                    desc.TEXT_ID = int.Parse(strLine[index++]);
                    desc.GROUP_ID = int.Parse(strLine[index++]);
                    desc.Parts_ID = int.Parse(strLine[index++]);
                    desc.ICON = strLine[index++];
                    desc.GRADE_ICON = strLine[index++];
                    desc.STAR = int.Parse(strLine[index++]);
                    desc.grad = int.Parse(strLine[index++]);
                    desc.MAX_LEVEL = int.Parse(strLine[index++]);

                    desc.USE_MAT[0] = (MATERIAL_TYPE)int.Parse(strLine[index++]);
                    desc.use_value[0] = double.Parse(strLine[index++]);
                    desc.USE_MAT[1] = (MATERIAL_TYPE)int.Parse(strLine[index++]);
                    desc.use_value[1] = double.Parse(strLine[index++]);

                    desc.tribe_type = (RELICS_TRIBE_TYPE)int.Parse(strLine[index++]);
                    desc.hero_base = int.Parse(strLine[index++]);
                    //트라이브 > 이름,종족으로 필터
                    desc.TRIBE = TARGET_TRIBE.NONE;
                    // The tribe cell is a comma list of bit positions OR-ed into a flag set: "1,3"
                    // gives (1<<1)|(1<<3) = 10.
                    string[] tribelist = strLine[index++].Split(',');
                    foreach (string s in tribelist)
                    {
                        int v = int.Parse(s);
                        desc.TRIBE |= (TARGET_TRIBE)(1 << v);
                    }

                    int sk_index = 0;
                    // Each skill takes 4 cells and a group is read while at least 4 cells
                    // remain; a sixth group overruns the 5-slot arrays and throws.
                    while (index + 3 < strLine.Length)
                    {
                        desc.SKILL[sk_index] = int.Parse(strLine[index++]);
                        desc.skill_value[sk_index] = double.Parse(strLine[index++]);
                        desc.relic_up_value[sk_index] = float.Parse(strLine[index++]);
                        desc.skill_string[sk_index] = int.Parse(strLine[index++]);
                        sk_index++;
                    }

                    // Every parsed row goes to dataList and to the relicsMap bucket for its STAR,
                    // which is created on first use.
                    dataList.Add(desc);
                    if (!relicsMap.ContainsKey(desc.STAR))
                        relicsMap.Add(desc.STAR, new List<Data>());
                    relicsMap[desc.STAR].Add(desc);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError($"RelicsData.Load ID({id}), error = ({ex.Message})");
        }
    }

    /// <summary>
    /// A linear search that returns null for an unknown ID.
    /// </summary>
    public Data GetData(int ID)
    {
        return dataList.Find(I => I.ID == ID);
    }

    public List<Data> GetDataList(int STAR)
    {
        // Indexing throws KeyNotFoundException when no row has this STAR; the list returned is the
        // live bucket, so changing it changes the map.
        return relicsMap[STAR];
    }

    public List<Data> GetSort(Comparison<Data> comparer)
    {
        // Sorts a copy, so dataList keeps table order.
        List<Data> list = new List<Data>(dataList);
        list.Sort(comparer);
        return list;
    }

    void LoadGroup(string text)
    {
        try
        {
            LoadStringScript cScript = new LoadStringScript(text);
            if (cScript.IsLoad())
            {
                string[] strLine = null;

                cScript.ReadLine(ref strLine);  //주석 제거
                cScript.ReadLine(ref strLine);  //주석 제거

                while (cScript.ReadLine(ref strLine))
                {
                    // Group rows under 8 cells or with an empty first cell are skipped.
                    if (strLine.Length < 8) continue;
                    if (string.IsNullOrEmpty(strLine[0])) continue;
                    int index = 0;

                    GroupData desc = new GroupData();

                    desc.ID = int.Parse(strLine[index++]);
                    desc.TEXT_ID = int.Parse(strLine[index++]);
                    desc.COUNT = int.Parse(strLine[index++]);
                    desc.tribe_type = (RELICS_TRIBE_TYPE)int.Parse(strLine[index++]);
                    desc.tribe_hero = int.Parse(strLine[index++]);

                    desc.TRIBE = TARGET_TRIBE.NONE;
                    // In this table a cell value of 0 means HUMAN and any other v sets bit v, so
                    // "0,2" gives HUMAN | (1<<2).
                    string[] tribelist = strLine[index++].Split(',');
                    foreach (string s in tribelist)
                    {
                        int v = int.Parse(s);
                        if (v == 0) desc.TRIBE |= TARGET_TRIBE.HUMAN; //인간
                        else desc.TRIBE |= (TARGET_TRIBE)(1 << v);
                    }

                    int sk_index = 0;
                    // Group skills take three cells each, with no per-level value, and a group is
                    // read while at least three cells remain.
                    while (index + 2 < strLine.Length)
                    {
                        desc.SKILL[sk_index] = int.Parse(strLine[index++]);
                        desc.skill_value[sk_index] = double.Parse(strLine[index++]);
                        desc.skill_string[sk_index] = int.Parse(strLine[index++]);
                        sk_index++;
                    }

                    // The key is registered even for COUNT 0 rows, which are not stored, so
                    // GetGroupData then returns an empty list for that ID.
                    if (!groupData.ContainsKey(desc.ID))
                        groupData.Add(desc.ID, new List<GroupData>());
                    if (desc.COUNT > 0)
                        groupData[desc.ID].Add(desc);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("RelicsData.LoadGroup error = " + ex.Message);
        }
    }

    public List<GroupData> GetGroupData(int ID)
    {
        // An unknown ID yields a fresh empty list; a known ID returns the stored list itself.
        return (groupData.ContainsKey(ID)) ? groupData[ID] : new List<GroupData>();
    }

    void LoadRelicsDB(string text)
    {
        try
        {
            LoadStringScript cScript = new LoadStringScript(text);
            if (cScript.IsLoad())
            {
                string[] strLine = null;

                // This table has one header line, not two.
                cScript.ReadLine(ref strLine);  //주석 제거

                while (cScript.ReadLine(ref strLine))
                {
                    // A row needs nine cells: the ID plus four type/amount pairs.
                    if (strLine.Length < 9) continue;
                    if (string.IsNullOrEmpty(strLine[0])) continue;
                    int index = 0;

                    RelicsDB desc = new RelicsDB();

                    desc.ID = int.Parse(strLine[index++]);
                    desc.EQUIP_BUY_TYPE_CASH_1 = GetStringToType(strLine[index++]);
                    desc.EQUIP_BUY_NUM_CASH_1 = int.Parse(strLine[index++]);
                    desc.EQUIP_BUY_TYPE_CASH_2 = GetStringToType(strLine[index++]);
                    desc.EQUIP_BUY_NUM_CASH_2 = int.Parse(strLine[index++]);
                    desc.ENCHANT_TYPE_CASH_1 = GetStringToType(strLine[index++]);
                    desc.ENCHANT_NUM_CASH_1 = int.Parse(strLine[index++]);
                    desc.ENCHANT_TYPE_CASH_2 = GetStringToType(strLine[index++]);
                    desc.ENCHANT_NUM_CASH_2 = int.Parse(strLine[index++]);

                    relicsList.Add(desc);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("HeroData.Load error = " + ex.Message);
        }
    }

    public RelicsDB GetRelicsDB(int ID)
    {
        return relicsList.Find(I => I.ID == ID);
    }

    /// <summary>
    /// Returns the first MATERIAL_TYPE, counting up from NONE, whose name occurs as a substring of
    /// s. A cell containing NONE maps to NONE, and when nothing matches the loop ends at MAX.
    /// Because the match is by substring, a cell holding two names maps to the lower enum value.
    /// </summary>
    MATERIAL_TYPE GetStringToType(string s)
    {
        MATERIAL_TYPE type = MATERIAL_TYPE.NONE;
        for (; type < MATERIAL_TYPE.MAX; type++)
            if (s.Contains(type.ToString()))
                break;
        return type;
    }
}
