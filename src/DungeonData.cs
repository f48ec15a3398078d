/*
 * Parses two tables: one row per dungeon into dataList, and one row per dungeon level into
 * stageList, where each stage carries its boss and a variable list of monster groups. The
 * constructor reads the dungeon table through LoadFile, then fetches the stage table text with
 * GetText and passes it to LoadStage. Lookups are linear searches by ID and level. A parse error
 * in either table stops that table's load at the failing row and logs it.
 */
using System;
using System.Collections.Generic;
using _load;
using UnityEngine;

public class DungeonData : TableData
{
    public class Data
    {
        public int ID;
        public int TEXT_ID;
        public string ICON;

        public CHARACTER_TRIBE tribe;
        public DAY_TYPE[] days;
    
        /// <summary>
        /// Always two entries, filled from the two material columns in Load.
        /// </summary>
        public MATERIAL_TYPE[] materials = new MATERIAL_TYPE[2];
    }

    public class MonsterData
    {
        public string monsterName;
        public int monster_id;

        public double LEVEL;
        public int COUNT;
        public float SCALE;
    }

    public class StageData
    {
        public int ID;
        public int LEVEL;
        public int TEXT_ID;
        public string ICON;

        public string FILE;

        public int boss_skill_key;
        public float boss_block_skill_resist_1;
        public float boss_block_skill_resist_2;
        public float boss_block_skill_resist_3;


        public int monster_skill_key;

        /// <summary>
        /// Two material values in the same order as Data.materials, read as doubles from the stage
        /// table.
        /// </summary>
        public double[] MATERIALS = new double[2];
        public MonsterData bossData = new MonsterData();

        /// <summary>
        /// Stays 1 unless LoadStage reads a value, which it divides by 100.
        /// </summary>
        public float appearance_time = 1f;

        public List<MonsterData> monsterList = new List<MonsterData>();
    }

    public static DungeonData i = null;

    public List<Data> dataList = new List<Data>();
    public List<StageData> stageList = new List<StageData>();

    public DungeonData()
    {
        LoadFile(GResourcePath.Table_Path, "DungeonData");

        string text = GetText(GResourcePath.Table_Path, "DungeonStageData");

        LoadStage(text);
    }

    public static void Load()
    {
        i = new DungeonData();
    }

    public static void Clear()
    {
        i = null;
    }

    public override void Load(string text)
    {
        try
        {
            LoadStringScript ss = new LoadStringScript(text);

            if (ss.IsLoad())
            {
                string[] texts = null;

                ss.ReadLine(ref texts); // type
                while (ss.ReadLine(ref texts))
                {
                    // Seven columns are consumed per row; shorter rows and rows with an empty ID
                    // are skipped.
                    if (texts.Length < 7)
                        continue;
                    if (string.IsNullOrEmpty(texts[0]))
                        continue;

                    int n = 0;

                    Data data = new Data();
                    data.ID                         = int.Parse(texts[n++]);
                    data.TEXT_ID                    = int.Parse(texts[n++]);
                    data.ICON                       = texts[n++];
                    
                    string[] types                  = texts[n++].Split(',');
                    foreach (string type in types)
                    {
                        int type_ID = int.Parse(type);
                        if (type_ID == 0)
                        {
                            data.tribe = CHARACTER_TRIBE.NONE;
                            break;
                        }
                        else if (type_ID == 5)
                        {
                            data.tribe = CHARACTER_TRIBE.CHARACTER__ALL;
                            break;
                        }
                        else
                            data.tribe = (CHARACTER_TRIBE)(1 << (type_ID - 1));

                    }
                    data.materials[0]               = (MATERIAL_TYPE)int.Parse(texts[n++]);
                    data.materials[1]               = (MATERIAL_TYPE)int.Parse(texts[n++]);
                    
                    List<DAY_TYPE> dayList = new List<DAY_TYPE>();
                    string[] days                  = texts[n++].Split(',');
                    foreach (string day in days)
                    {
                        // Empty pieces, such as the one after a trailing comma in "1,3,", are
                        // skipped instead of reaching int.Parse.
                        if (string.IsNullOrEmpty(day))
                            continue;
                        dayList.Add((DAY_TYPE)int.Parse(day));
                    }
                    data.days = dayList.ToArray();

                    dataList.Add(data);
                }
            }

        }
        catch (Exception ex)
        {
            Debug.LogError("DungeonData.Load error = " + ex.Message);
        }
    }

    public Data GetData(int ID)
    {
        return dataList.Find(I => I.ID == ID);
    }

    public void LoadStage(string text)
    {
        // These are declared outside the try so that the error log can name the ID and LEVEL of
        // the last row whose fields got that far.
        int tmpID = 0;
        int tmpLV = 0;

        try
        {
            LoadStringScript ss = new LoadStringScript(text);

            if (ss.IsLoad())
            {
                string[] texts = null;

                ss.ReadLine(ref texts); // type
                while (ss.ReadLine(ref texts))
                {
                    // Rows with fewer than eight columns or an empty ID are skipped; sixteen fixed
                    // columns are read below, followed by the monster groups.
                    if (texts.Length < 8)
                        continue;
                    if (string.IsNullOrEmpty(texts[0]))
                        continue;

                    int n = 0;

                    StageData data = new StageData();
                    data.ID = int.Parse(texts[n++]);
                    tmpID = data.ID;

                    data.LEVEL = int.Parse(texts[n++]);
                    tmpLV = data.LEVEL;

                    data.TEXT_ID = int.Parse(texts[n++]);
                    data.ICON = texts[n++];

                    data.MATERIALS[0] = double.Parse(texts[n++]);
                    data.MATERIALS[1] = double.Parse(texts[n++]);

                    data.FILE = texts[n++];

                    data.bossData.monsterName = texts[n++];
                    data.boss_skill_key = int.Parse(texts[n++]);
                    // Table values are percentages, so a resist of 25 becomes 0.25.
                    data.boss_block_skill_resist_1 = float.Parse(texts[n++]) * 0.01f;
                    data.boss_block_skill_resist_2 = float.Parse(texts[n++]) * 0.01f;
                    data.boss_block_skill_resist_3 = float.Parse(texts[n++]) * 0.01f;

                    data.monster_skill_key = int.Parse(texts[n++]);
                    // Divided by 100 as well, so 150 becomes 1.5.
                    data.appearance_time = float.Parse(texts[n++]) * 0.01f;

                    data.bossData.LEVEL = double.Parse(texts[n++]);
                    // The boss is always a single unit; only its name, level and scale come from
                    // the row, and its monster_id stays 0.
                    data.bossData.COUNT = 1;
                    // Scale is a percent clamped to 0.1..10: 50 gives 0.5, 5 gives 0.1 and 2000
                    // gives 10.
                    data.bossData.SCALE = Mathf.Clamp(float.Parse(texts[n++]) * 0.01f, 0.1f, 10f);

                    // The remaining columns are groups of four (id, level, count, scale). An empty
                    // cell ends the list, and a group cut short throws, which ends the whole stage
                    // load.
                    while (n < texts.Length)
                    {
                        if (string.IsNullOrEmpty(texts[n]))
                            break;

                        MonsterData monster = new MonsterData();
                        monster.monster_id = int.Parse(texts[n++]);
                        monster.LEVEL = double.Parse(texts[n++]);
                        monster.COUNT = int.Parse(texts[n++]);
                        monster.SCALE = Mathf.Clamp(float.Parse(texts[n++]) * 0.01f, 0.1f, 10f);

                        data.monsterList.Add(monster);
                    }

                    stageList.Add(data);
                }
            }

        }
        catch (Exception ex)
        {
            Debug.LogError(string.Format("DungeonData.LoadStage ID={0}, LEVEL={1} , error = {2}", tmpID, tmpLV, ex.Message));
        }
    }

    public List<StageData> GetStageList(int ID)
    {
        // Returns all levels of one dungeon in file order, or an empty list if there are none.
        return stageList.FindAll(I => I.ID == ID);
    }

    public StageData GetStageLevel(int ID, int LEVEL)
    {
        // Returns the first stage matching both ID and LEVEL, or null.
        return stageList.Find(I => I.ID == ID && I.LEVEL == LEVEL);
    }

    public List<StageData> GetStageLevel(int ID, int min, int max)
    {
        // The level range is inclusive: min 3 and max 5 return levels 3, 4 and 5 of that dungeon.
        return stageList.FindAll(I => I.ID == ID && I.LEVEL >= min && I.LEVEL <= max);
    }
}
