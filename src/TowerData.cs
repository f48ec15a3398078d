/*
 * Loads the challenge-tower tables into the singleton i. The constructor parses challenge_tower
 * rows into Data entries through LoadFile and the Load override, then parses towerDB rows into
 * TowerDB entries through GetText and LoadDB. Each Data row carries a ban bitmask built from a
 * comma list. GetAdmittedType turns that mask into a display string, and isUseHero tests it
 * against a hero's move_way and STAR. GetTower and GetTowerDB find entries by key with a linear
 * search.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using _load;

public class TowerData : TableData
{
    public class Data
    {
        public int server_id;
        public int key;
        public string ICON;
        public int reference_deploy;
        public string FILE;
        public string bgm_sound;
        public ADMITTED_BAN_TYPE admitted_ban_type;
        public int admitted_soldier_number;
        public float hp_add_r;
        public float atk_add_r;
        public float def_add_r;
        public float def_magick_add_r;
        public double soldier_Level;
        public string bossID = string.Empty;
        public int bossLevel;
        public int boss_skill_key;
        public int monster_skill_key;
        public int reward_ID;

        /// <summary>
        /// Joins the GUI text of each set ban flag with commas, in the order SKY, GROUND, START3 to
        /// START6; a comma is added only when some text is already present. With SKY and START3
        /// set, the result is GetGUI(6610) + "," + GetGUI(6612). With no flag set it returns
        /// GetGUI(2080) instead.
        /// </summary>
        public string GetAdmittedType()
        {   
            string value = string.Empty;
                        
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.SKY) == ADMITTED_BAN_TYPE.SKY)
            {
                value += StringManager.GetGUI(6610);
            }
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.GROUND) == ADMITTED_BAN_TYPE.GROUND)
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    value += ",";
                }

                value += StringManager.GetGUI(6611);
            }
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.START3) == ADMITTED_BAN_TYPE.START3)
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    value += ",";
                }

                value += StringManager.GetGUI(6612);
            }
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.START4) == ADMITTED_BAN_TYPE.START4)
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    value += ",";
                }

                value += StringManager.GetGUI(6613);
            }
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.START5) == ADMITTED_BAN_TYPE.START5)
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    value += ",";
                }

                value += StringManager.GetGUI(6614);
            }
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.START6) == ADMITTED_BAN_TYPE.START6)
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    value += ",";
                }

                value += StringManager.GetGUI(6615);
            }

            if (string.IsNullOrEmpty(value) == true)
            { 
                value = StringManager.GetGUI(2080);
            }

            return value;
        }

        /// <summary>
        /// Returns false at the first set flag the hero matches. The star flags are thresholds
        /// rather than exact matches, so with START3 set a hero of STAR 4 or 6 is refused as well.
        /// With NONE every hero passes.
        /// </summary>
        public bool isUseHero( HeroData.Data heroData )
        {
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.SKY) == ADMITTED_BAN_TYPE.SKY
                && heroData.move_way == ATTACK_CLASS_TYPE.SKY)
            {
                return false;
            }

            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.GROUND) == ADMITTED_BAN_TYPE.GROUND
                && heroData.move_way == ATTACK_CLASS_TYPE.GROUND)
            {
                return false;
            }
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.START3) == ADMITTED_BAN_TYPE.START3
                && heroData.STAR >= 3)
            {
                return false;
            }
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.START4) == ADMITTED_BAN_TYPE.START4
                && heroData.STAR >= 4)
            {
                return false;
            }
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.START5) == ADMITTED_BAN_TYPE.START5
                && heroData.STAR >= 5)
            {
                return false;
            }
            if ((this.admitted_ban_type & ADMITTED_BAN_TYPE.START6) == ADMITTED_BAN_TYPE.START6
                && heroData.STAR >= 6 )
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Bit flags, so a tower can ban several groups at once. Load sets bit val-1 for each number
    /// val in the cell, so 1 means SKY and 3 means START3.
    /// </summary>
    public enum ADMITTED_BAN_TYPE
    {
        NONE = 0,
        SKY = 1 << 0,
        GROUND = 1 << 1,
        START3 = 1 << 2,
        START4 = 1 << 3,
        START5 = 1 << 4,
        START6 = 1 << 5,
    }

    /// <summary>
    /// One towerDB row: an ID, a MIN and MAX pair, a reward type code from GetRewardType, and the
    /// reward amount.
    /// </summary>
    public class TowerDB
    {
        public int ID;
        public int MIN;
        public int MAX;
        public int REWARD_TYPE;
        public int REWARD_VALUE;
    }

    public static TowerData i = null;

    /// <summary>
    /// Rows are appended in table order, and lookups return the first match.
    /// </summary>
    private List<Data> towerList = new List<Data>();
    private List<TowerDB> towerDBList = new List<TowerDB>();

    /// <summary>
    /// The two tables take different paths. challenge_tower goes through LoadFile, which skips Load
    /// when the text is empty. towerDB text is always passed to LoadDB, and it is the empty string
    /// when the asset is missing.
    /// </summary>
    public TowerData()
    {
        LoadFile(GResourcePath.Table_Path, "challenge_tower");

        string text = GetText(GResourcePath.Table_Path, "towerDB");
        LoadDB(text);
    }

    public static void Load()
    {
        TowerData.i = new TowerData();
    }

    public static void Clear()
    {
        TowerData.i = null;
    }

    /// <summary>
    /// Skips two header rows, then adds one Data for each row; rows with fewer than eight cells or
    /// an empty first cell are passed over. tableKeyPrint holds the server_id of the row being
    /// read, so the log names the row that failed. The catch ends the pass but keeps the rows
    /// already added.
    /// </summary>
    public override void Load(string text)
    {
        int tableKeyPrint = 0;
        try
        {
            LoadStringScript _script = new LoadStringScript(text);
            if (_script.IsLoad())
            {
                string[] valueDatas = null;
                _script.ReadLine(ref valueDatas);

                _script.ReadLine(ref valueDatas);

                while (_script.ReadLine(ref valueDatas))
                {
                    if (valueDatas.Length < 8)
                        continue;

                    if (string.IsNullOrEmpty(valueDatas[0]) == true)
                        continue;

                    int index = 0;

                    Data data = new Data();
                    data.server_id = int.Parse(valueDatas[index++]);
                    tableKeyPrint = data.server_id;
                    data.key = int.Parse(valueDatas[index++]);
                    data.ICON = valueDatas[index++];
                    data.reference_deploy = int.Parse(valueDatas[index++]);
                    data.FILE = valueDatas[index++];
                    data.bgm_sound = valueDatas[index++];

                    // The cell is a comma list of ban numbers: "1,3" sets bit 0 and bit 2, giving
                    // SKY | START3 = 5. Empty parts and values of 0 or less add nothing.
                    string[] temp = valueDatas[index++].Split(',');
                    foreach (var t in temp)
                    {
                        if (false == string.IsNullOrEmpty(t))
                        {
                            int val = int.Parse(t);
                            if (val > 0) data.admitted_ban_type = data.admitted_ban_type | (ADMITTED_BAN_TYPE)(1 << (val - 1));
                        }
                    }

                    data.admitted_soldier_number = int.Parse(valueDatas[index++]);
                    // Percentage cells become fractions, so 25 becomes 0.25.
                    data.hp_add_r = float.Parse(valueDatas[index++]) * 0.01f;
                    data.atk_add_r = float.Parse(valueDatas[index++]) * 0.01f;
                    data.def_add_r = float.Parse(valueDatas[index++]) * 0.01f;
                    data.def_magick_add_r = float.Parse(valueDatas[index++]) * 0.01f;
                    data.soldier_Level = System.Double.Parse(valueDatas[index++]);
                    data.monster_skill_key = int.Parse(valueDatas[index++]);
                    data.reward_ID = int.Parse(valueDatas[index++]);
                    towerList.Add(data);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("TowerData.Load ID({0}) error = {1}", tableKeyPrint, e.Message));
        }
    }

    /// <summary>
    /// Matches on both server_id and key. Returns null when no row matches, and the first match
    /// when several do.
    /// </summary>
    public Data GetTower( int layer, int key )
    {
        return towerList.Find(I => I.server_id == layer && I.key == key);
    }

    /// <summary>
    /// Works like Load but skips one header row and requires at least five cells. The REWARD_TYPE
    /// cell is text, which GetRewardType maps to a code.
    /// </summary>
    public void LoadDB(string text)
    {
        int tableKeyPrint = 0;
        try
        {
            LoadStringScript _script = new LoadStringScript(text);
            if (_script.IsLoad())
            {
                string[] valueDatas = null;
                _script.ReadLine(ref valueDatas);

                while (_script.ReadLine(ref valueDatas))
                {
                    if (valueDatas.Length < 5)
                        continue;

                    if (string.IsNullOrEmpty(valueDatas[0]) == true)
                        continue;

                    int index = 0;

                    TowerDB data = new TowerDB();
                    data.ID = int.Parse(valueDatas[index++]);
                    tableKeyPrint = data.ID;
                    data.MIN = int.Parse(valueDatas[index++]);
                    data.MAX = int.Parse(valueDatas[index++]);
                    data.REWARD_TYPE = GetRewardType(valueDatas[index++]);
                    data.REWARD_VALUE = int.Parse(valueDatas[index++]);

                    towerDBList.Add(data);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("TowerData.LoadDB key={0} , error = {1}", tableKeyPrint, e.Message));
        }
    }

    /// <summary>
    /// Returns null when no row has that ID.
    /// </summary>
    public TowerDB GetTowerDB(int ID)
    {
        return towerDBList.Find(I => I.ID == ID);
    }

    /// <summary>
    /// Looks for the two Korean labels by substring in this order and returns 1 or 3. Any other
    /// text gives 0, and text containing both labels gives 1.
    /// </summary>
    private int GetRewardType(string type)
    {
        if (type.Contains("다이아"))
        {
            return 1;
        }
        else if (type.Contains("루비"))
        {
            return 3;
        }

        return 0;
    }
}
