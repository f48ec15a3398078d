/*
 * Parses the System_value table into one shared SystemValueData instance held in i. Load() builds
 * the instance. Its constructor reads the table through TableData.LoadFile, which calls the
 * Load(string) override only when the text is non-empty. That override first reads a fixed run of
 * positional rows into a new FiverData: fiver points, block points, combos, gold, speed, timing
 * and four spawn rows. It then reads keyed rows, where the first cell picks whether the row fills
 * tribe damage, OfflineData, RebornData, stageWindCount or DragonStageData. Clear() drops the
 * instance, and readers reach the parsed values through i.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;
using _load;

public class SystemValueData : TableData
{
    #region singleton
    /// <summary>
    /// Null until Load() runs, and null again after Clear().
    /// </summary>
    public static SystemValueData i = null;
    public static void Load()
    {
        SystemValueData.i = new SystemValueData();
    }

    public static void Clear()
    {
        SystemValueData.i = null;
    }

    /// <summary>
    /// Field initializers such as dicTribDamage run before this body, so the Load override reached
    /// through LoadFile can fill them. If the table text is missing or empty, Load is never called
    /// and fiverData, offlineData and rebornData stay null.
    /// </summary>
    public SystemValueData()
    {
        LoadFile(GResourcePath.Table_Path, "System_value");
    }
    #endregion

    #region FiverData
    private FiverData fiverData = null;
    /// <summary>
    /// Returns null until a Load pass has reached the fiver section.
    /// </summary>
    public FiverData getFiverData
    {
        get
        {
            return fiverData;
        }
    }

    /// <summary>
    /// One spawn row of the fiver section. values holds at most two integers taken from one
    /// comma-separated cell, and a slot the cell does not supply stays 0.
    /// </summary>
    public class SpawnData
    {
        public float spawn = 50;
        public float time = 5;
        public int[] values = new int[2];

        public float spawnAds = 30;
        public int adsValue = 20;
    }

    /// <summary>
    /// Holds the positional fiver settings. An initializer value survives only when its row is
    /// absent, because a row that is present overwrites every field it covers. BlockPoint takes
    /// exactly five cells and spawns takes exactly four rows, so these array lengths fix how much
    /// of the table is read.
    /// </summary>
    public class FiverData
    {
        public int FiverPointMin;
        public int FiverPointMax;

        public float[] BlockPoint = new float[5];

        public float Combo2To2Point = 2;
        public float Combo2To3Point = 2;
        public float Combo3To2Point = 2;
        public float Combo3To3Point = 2;

        public float Combo2To2Value = 0.1f;
        public float Combo2To3Value = 0.1f;
        public float Combo3To2Value = 0.1f;
        public float Combo3To3Value = 0.1f;

        public float fiverTime = 30;

        public float goldValue = 0.5f;
        public float goldRandom = 99.98f;
        public float cashRandom = 0.02f;
        public int cashGetValue = 1;

        public float speedMin = 3.5f;
        public float speedMax = 4;
        public float addSpeed = 0.2f;
        public float speedFullMax = 5;

        public float moveTime = 1;
        public float createTime = 1;

        public float block2CreateValue = 10;
        public float block3CreateValue = 10;

        public SpawnData[] spawns = new SpawnData[4];
    }

    #endregion

    #region DamageData
    public class TribDamageData
    {
        public CHARACTER_TRIBE owner_tribe;
        public CHARACTER_TRIBE target_tribe;
        public float damage_per;

        /// <summary>
        /// damage_per is stored as parsed, without the 0.01 scaling applied to other percentage
        /// cells.
        /// </summary>
        public TribDamageData( CHARACTER_TRIBE owner, CHARACTER_TRIBE target, float per )
        {
            this.owner_tribe = owner;
            this.target_tribe = target;
            this.damage_per = per;
        }
    }

    /// <summary>
    /// Keyed by the attacking tribe, so each tribe has at most one entry; it is filled only by
    /// keyed row 20.
    /// </summary>
    private Dictionary<CHARACTER_TRIBE, TribDamageData> dicTribDamage = new Dictionary<CHARACTER_TRIBE, TribDamageData>();
    #endregion

    /// <summary>
    /// The default of 100 stays unless a row keyed 22 replaces it.
    /// </summary>
    public int stageWindCount = 100;

    /// <summary>
    /// Reads rows in strict order, so adding or removing a row in the table shifts every later
    /// field. In the positional rows cell 0 is skipped and values start at cell 1. Any parse or
    /// index exception is caught below, logged, and ends the pass; fields set before it keep their
    /// parsed values and the rest keep their defaults.
    /// </summary>
    public override void Load(string text)
    {
        try
        {
            LoadStringScript _script = new LoadStringScript(text);
            if (_script.IsLoad())
            {
                string[] valueDatas = null;

                // The first two rows are read only to move past them; their cells are not used.
                _script.ReadLine(ref valueDatas);
                _script.ReadLine(ref valueDatas);

                //피버애니메이션
                fiverData = new FiverData();
                // fiverData is created before any row is read, so it is non-null even if a later
                // row fails. If ReadLine returns false for a row, that block keeps its defaults.
                if (_script.ReadLine(ref valueDatas)) // 2
                {
                    int j = 1;
                    fiverData.FiverPointMin = int.Parse(valueDatas[j++]);
                    fiverData.FiverPointMax = int.Parse(valueDatas[j++]);
                }

                // Row 3 is passed over without reading its cells.
                _script.ReadLine(ref valueDatas);

                if (_script.ReadLine(ref valueDatas)) // 4
                {
                    int j = 1;
                    // Cells 1 through 5 go into the five BlockPoint slots in order.
                    for (int i = 0; i < fiverData.BlockPoint.Length; ++i)
                    {
                        fiverData.BlockPoint[i] = float.Parse(valueDatas[j++]);
                    }
                }

                if (_script.ReadLine(ref valueDatas)) // 5
                {
                    int j = 1;
                    fiverData.Combo2To2Point = float.Parse(valueDatas[j++]);
                    fiverData.Combo2To3Point = float.Parse(valueDatas[j++]);
                    fiverData.Combo3To2Point = float.Parse(valueDatas[j++]);
                    fiverData.Combo3To3Point = float.Parse(valueDatas[j++]);
                }

                if (_script.ReadLine(ref valueDatas)) // 6
                {
                    int j = 1;
                    // These cells are percentages turned into fractions, so a cell of 15 becomes
                    // 0.15.
                    fiverData.Combo2To2Value = float.Parse(valueDatas[j++])*0.01f;
                    fiverData.Combo2To3Value = float.Parse(valueDatas[j++]) * 0.01f;
                    fiverData.Combo3To2Value = float.Parse(valueDatas[j++]) * 0.01f;
                    fiverData.Combo3To3Value = float.Parse(valueDatas[j++]) * 0.01f;
                }

                if (_script.ReadLine(ref valueDatas)) // 7
                {
                    int j = 1;
                    fiverData.fiverTime = float.Parse(valueDatas[j++]);
                }

                if (_script.ReadLine(ref valueDatas)) // 8
                {
                    int j = 1;
                    // Only goldValue is scaled by 0.01; goldRandom and cashRandom are kept as
                    // read, so 99.98 stays 99.98.
                    fiverData.goldValue = float.Parse(valueDatas[j++]) * 0.01f;
                    fiverData.goldRandom = float.Parse(valueDatas[j++]);
                    fiverData.cashRandom = float.Parse(valueDatas[j++]);
                    fiverData.cashGetValue = int.Parse(valueDatas[j++]);
                }

                if (_script.ReadLine(ref valueDatas)) // 9
                {
                    int j = 1;
                    // These cells are parsed with the invariant culture, so a dot is the decimal
                    // separator whatever the device locale. The other float cells in this method
                    // use the current culture.
                    fiverData.speedMin = float.Parse(valueDatas[j++], CultureInfo.InvariantCulture);
                    fiverData.speedMax = float.Parse(valueDatas[j++], CultureInfo.InvariantCulture);
                    fiverData.addSpeed = float.Parse(valueDatas[j++], CultureInfo.InvariantCulture);
                    fiverData.speedFullMax = int.Parse(valueDatas[j++]);
                }

                // Row 10 is passed over.
                _script.ReadLine(ref valueDatas);

                if (_script.ReadLine(ref valueDatas)) // 11
                {
                    int j = 1;
                    fiverData.moveTime = float.Parse(valueDatas[j++], CultureInfo.InvariantCulture);
                    fiverData.createTime = float.Parse(valueDatas[j++], CultureInfo.InvariantCulture);
                    fiverData.block2CreateValue = float.Parse(valueDatas[j++], CultureInfo.InvariantCulture);
                    fiverData.block3CreateValue = float.Parse(valueDatas[j++], CultureInfo.InvariantCulture);
                }

                // Reads one row per spawns slot; if ReadLine fails for a slot, that slot stays
                // null.
                for (int i = 0; i < fiverData.spawns.Length; ++i)
                {
                    if (_script.ReadLine(ref valueDatas))
                    {
                        int j = 1;

                        SpawnData spawnData = new SpawnData();
                        spawnData.spawn = float.Parse(valueDatas[j++]);
                        spawnData.time = float.Parse(valueDatas[j++]);
                        // Splits the third cell on commas. "3,7" gives values {3, 7} and "5" gives
                        // {5, 0}. An empty cell gives one empty part, which maps to 0.
                        string[] values = valueDatas[j++].Split(',');

                        if (values.Length > 0)
                            spawnData.values[0] = string.IsNullOrEmpty(values[0]) ? 0 : int.Parse(values[0]);

                        if (values.Length > 1)
                            spawnData.values[1] = string.IsNullOrEmpty(values[1]) ? 0 : int.Parse(values[1]);

                        spawnData.spawnAds = float.Parse(valueDatas[j++]);
                        spawnData.adsValue = int.Parse(valueDatas[j++]);

                        fiverData.spawns[i] = spawnData;
                    }
                }

                // These containers are created before the keyed rows, so offlineData and
                // rebornData are non-null once the script loads, even when no keyed row fills
                // them. dragonData is created only by row 60 and stays null otherwise.
                offlineData = new OfflineData();
                rebornData = new RebornData();
                while (_script.ReadLine(ref valueDatas))
                {
                    // A row with fewer than two cells, or with an empty key, ends the keyed
                    // section, and no row after it is read.
                    if (valueDatas.Length < 2 == true || string.IsNullOrEmpty(valueDatas[0]) == true)
                        break;

                    int index = 0;

                    // Cell 0 is the key that picks which fields the rest of the row fills; a key
                    // not listed in the switch is ignored.
                    int temp = int.Parse( valueDatas[ index++ ] );
                    switch ( temp )
                    {
                        case 20:
                        {
                            float value = float.Parse( valueDatas[ index++ ] );
                            // The four cells form a cycle of attacker on target: DEMON on HUMAN,
                            // FURRY on DEMON, UNDEAD on FURRY and HUMAN on UNDEAD. Dictionary.Add
                            // throws if a tribe already has an entry, so a second row 20 in the
                            // same instance ends the pass through the catch.
                            this.dicTribDamage.Add( CHARACTER_TRIBE.DEMON, new TribDamageData( CHARACTER_TRIBE.DEMON, CHARACTER_TRIBE.HUMAN, value ) );

                            value = float.Parse( valueDatas[ index++ ] );
                            this.dicTribDamage.Add( CHARACTER_TRIBE.FURRY, new TribDamageData( CHARACTER_TRIBE.FURRY, CHARACTER_TRIBE.DEMON, value ) );

                            value = float.Parse( valueDatas[ index++ ] );
                            this.dicTribDamage.Add( CHARACTER_TRIBE.UNDEAD, new TribDamageData( CHARACTER_TRIBE.UNDEAD, CHARACTER_TRIBE.FURRY, value ) );
							
                            value = float.Parse( valueDatas[ index++ ] );
                            this.dicTribDamage.Add( CHARACTER_TRIBE.HUMAN, new TribDamageData( CHARACTER_TRIBE.HUMAN, CHARACTER_TRIBE.UNDEAD, value ) );
                        }
                        break;

                        case 21:
                            this.offlineData.base_sec = float.Parse( valueDatas[ index++ ] );
                            this.offlineData.gold_sec = float.Parse( valueDatas[ index++ ] );
                            break;

                        case 22:
                            this.stageWindCount = int.Parse( valueDatas[ index++ ] );
                            break;

                        case 30:
                            this.rebornData.base_gold_buff = float.Parse( valueDatas[ index++ ] );
                            this.rebornData.gold_buff = float.Parse( valueDatas[ index++ ] );
                            this.rebornData.gold_buff_max = float.Parse( valueDatas[ index++ ] );
                            break;

                        case 31:
                            this.rebornData.base_wing_buff = float.Parse( valueDatas[ index++ ] );
                            this.rebornData.wing_buff = float.Parse( valueDatas[ index++ ] );
                            this.rebornData.wing_buff_max = float.Parse( valueDatas[ index++ ] );
                            break;

                        case 32:
                            this.rebornData.hero_base_attack_buff = float.Parse( valueDatas[ index++ ] );
                            this.rebornData.hero_attack_buff = float.Parse( valueDatas[ index++ ] );
                            break;

                        case 33:
                            this.rebornData.human_base_attack_buff = float.Parse( valueDatas[ index++ ] );
                            this.rebornData.human_attack_buff = float.Parse( valueDatas[ index++ ] );
                            break;

                        case 34:
                            this.rebornData.demon_base_attack_buff = float.Parse( valueDatas[ index++ ] );
                            this.rebornData.demon_attack_buff = float.Parse( valueDatas[ index++ ] );
                            break;

                        case 35:
                            this.rebornData.undead_base_attack_buff = float.Parse( valueDatas[ index++ ] );
                            this.rebornData.undead_attack_buff = float.Parse( valueDatas[ index++ ] );
                            break;

                        case 36:
                            this.rebornData.furry_base_attack_buff = float.Parse( valueDatas[ index++ ] );
                            this.rebornData.furry_attack_buff = float.Parse( valueDatas[ index++ ] );
                            break;

                        //드래곤 스테이지 값
                        case 60:
                            // The object is created only for this key, and all five of its fields
                            // are then overwritten from the row.
                            this.dragonData = new DragonStageData();
                            this.dragonData.stageCount = int.Parse( valueDatas[ index++ ] );
                            this.dragonData.stageWorldKey = int.Parse( valueDatas[ index++ ] );
                            this.dragonData.worldMinKey = int.Parse( valueDatas[ index++ ] );
                            this.dragonData.level = int.Parse( valueDatas[ index++ ] );
                            this.dragonData.gold_max = int.Parse( valueDatas[ index++ ] );
                            break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Only the message is logged and nothing is rethrown, so the instance is kept with
            // whatever was parsed before the failure.
            Debug.LogError("SystemValueData.Load error = " + e.Message);
        }
    }
    public OfflineData offlineData;
    /// <summary>
    /// Filled by keyed row 21; both fields stay 0 when that row is absent.
    /// </summary>
    public class OfflineData
    {
        public float base_sec;
        public float gold_sec;
    }

    public RebornData rebornData;
    /// <summary>
    /// Each group of fields is filled by one keyed row, from 30 through 36; a missing row leaves
    /// its fields at 0.
    /// </summary>
    public class RebornData
    {
        public float base_gold_buff;
        public float gold_buff;
        public float gold_buff_max;

        public float base_wing_buff;
        public float wing_buff;
        public float wing_buff_max;

        public float hero_base_attack_buff;
        public float hero_attack_buff;

        public float human_base_attack_buff;
        public float human_attack_buff;

        public float demon_base_attack_buff;
        public float demon_attack_buff;

        public float undead_base_attack_buff;
        public float undead_attack_buff;

        public float furry_base_attack_buff;
        public float furry_attack_buff;
    }

    public DragonStageData dragonData;
    public class DragonStageData
    {
        public int stageCount = 50;
        public int stageWorldKey = 50000;
        public int worldMinKey = 182;
        public int level = 100;
        public int gold_max = 10000;
    }
}
