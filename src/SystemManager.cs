/*
 * Holds the account save record and three derived stat blocks: fever speed limits,
 * offline-progress rates and reborn buffs. Each block is rebuilt by its own Update method from
 * system data, buffs and hero levels. SystemManager.CheckOffline refreshes all three, then uses
 * the time since the last load to work out how many stages the player advances and how much quest
 * gold accrues. It leaves the results in start_stage, move_stage and auto_get_gold before showing
 * the offline popup.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Serializable record of per-account values; stage is an ObscuredInt from the anti-cheat library,
/// kept masked in memory and converted implicitly when read.
/// </summary>
[Serializable]
public class USER_SAVE
{
    public string ACC_UKEY = string.Empty;
    public string ACC_ID = string.Empty;
    public string ACC_NICK = string.Empty;
    public ObscuredInt stage = 1;
    public int revive_stage = 0;
    public int revive_num;
    public long revive_date = 0;
    public int level;
    public CHARACTER_TRIBE tribe;
    public int NICK_COUNT = 0;
    public long PVP_ENTER_TIME = 0;
    public long TOWER_ENTER_TIME = 0;
    public int PVP_ENTER_NUM = 5;
    public int TOWER_ENTER_NUM = 5;
    public string date = string.Empty;
    public long guild_attend_date = 0;
    public bool TUTORIAL_IS_REWARD = false;
}

public class FiverStat
{
    public float speedMin = 3.5f;
    public float speedMax = 4.0f;
    public float speedFullMax;

    /// <summary>
    /// Example: table speeds of 3.5 to 4.0 with a FIVER_UP_SPEED buff of 0.5 give 4.0 to 4.5.
    /// speedFullMax stays zero unless premium 521 is in use.
    /// </summary>
    public void Update()
    {
        float up = (float)BuffManager.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.FIVER_UP_SPEED, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE);
        speedMin = SystemValueData.i.getFiverData.speedMin + up;
        speedMax = SystemValueData.i.getFiverData.speedMax + up;
        speedFullMax = 0;
        if (UserDataManager.i.Use_Primium(521))
        {
            speedFullMax = SystemValueData.i.getFiverData.speedFullMax;
        }
    }
}

public class OfflineStat
{
    public float base_sec;
    public float gold_sec;

    public double physics_attack;
    public double magic_attack;
    public double sky_attack;
    /// <summary>
    /// Highest of the three per-category hero levels.
    /// </summary>
    public double stage_max
    {
        get
        {
            double max = (physics_attack > magic_attack) ? physics_attack : magic_attack;
            return (max > sky_attack) ? max : sky_attack;
        }
    }

    /// <summary>
    /// Each category takes the highest level plus wing level among matching heroes. The fields
    /// aren't reset first, so they only rise across calls. A ranged magic hero counts toward both
    /// magic and sky.
    /// </summary>
    public void Update()
    {
        base_sec = SystemValueData.i.offlineData.base_sec;
        gold_sec = SystemValueData.i.offlineData.gold_sec;
        
        foreach (HeroStat item in HeroManager.i.heroList)
        {
            if (item.damage_type == DAMAGE_TYPE.MAGIC)
            {
                if (magic_attack < item.LEVEL + item.WING_LEVEL)
                {
                    magic_attack = (item.LEVEL + item.WING_LEVEL);
                }
            }
            if (item.damage_type == DAMAGE_TYPE.PHYSICAL)
            {
                if (physics_attack < item.LEVEL + item.WING_LEVEL)
                {
                    physics_attack = (item.LEVEL + item.WING_LEVEL);
                }
            }
            if (item.attack_range_type == ATTACK_RANGE_TYPE.RANGE)
            {
                if (sky_attack < item.LEVEL + item.WING_LEVEL)
                {
                    sky_attack = (item.LEVEL + item.WING_LEVEL);
                }
            }
        }
    }
}

public class RebornLevelStat
{
    public float gold_buff;
    public float wing_buff;

    public float hero_attack_buff;
    public float hero_buff;

    public REBORN_HERO_BUFF buff_type;

    public float GetAttackBuff(CHARACTER_TRIBE trib)
    {
        return (UserDataManager.i.tribe == trib) ? hero_attack_buff : 0;
    }

    /// <summary>
    /// Buffs grow linearly with revive count: a base of 10, a step of 5 and three revives give 25.
    /// Gold and wing are then capped at their table maximum, while the hero attack buff has no cap.
    /// </summary>
    public void Update()
    {
        gold_buff = 0;
        wing_buff = 0;
        hero_attack_buff = 0;

        // With no revives the three buffs are zeroed, while hero_buff and buff_type keep whatever
        // they held before.
        if (UserDataManager.i.revive_num > 0)
        {
            gold_buff = SystemValueData.i.rebornData.base_gold_buff + SystemValueData.i.rebornData.gold_buff * UserDataManager.i.revive_num;
            gold_buff = Mathf.Min(SystemValueData.i.rebornData.gold_buff_max, gold_buff);

            wing_buff = SystemValueData.i.rebornData.base_wing_buff + SystemValueData.i.rebornData.wing_buff * UserDataManager.i.revive_num;
            wing_buff = Mathf.Min(SystemValueData.i.rebornData.wing_buff_max, wing_buff);

            hero_attack_buff = SystemValueData.i.rebornData.hero_base_attack_buff + SystemValueData.i.rebornData.hero_attack_buff * UserDataManager.i.revive_num;

            // The tribe picks which stat hero_buff applies to, and its size scales with revive
            // count using the rate each case reads. A tribe without a case leaves both fields
            // unchanged.
            switch(UserDataManager.i.tribe)
            {
                case CHARACTER_TRIBE.HUMAN:
                    buff_type = REBORN_HERO_BUFF.DEFED;
                    hero_buff = SystemValueData.i.rebornData.human_attack_buff * UserDataManager.i.revive_num;
                    break;
                case CHARACTER_TRIBE.DEMON:
                    buff_type = REBORN_HERO_BUFF.DAMAGE;
                    hero_buff = SystemValueData.i.rebornData.demon_attack_buff * UserDataManager.i.revive_num;
                    break;
                case CHARACTER_TRIBE.UNDEAD:
                    buff_type = REBORN_HERO_BUFF.HP;
                    hero_buff = SystemValueData.i.rebornData.demon_attack_buff * UserDataManager.i.revive_num;
                    break;
                case CHARACTER_TRIBE.FURRY:
                    buff_type = REBORN_HERO_BUFF.CRITICAL;
                    hero_buff = SystemValueData.i.rebornData.human_attack_buff * UserDataManager.i.revive_num;
                    break;
            }
        }
    }
}

public class SystemManager : MonoSingleton<SystemManager>
{
    [HideInInspector]
    public int start_stage;
    [HideInInspector]
    public int move_stage;
    [HideInInspector]
    public double auto_get_gold;
    [HideInInspector]
    public long offline_time;

    public FiverStat fiverStat = new FiverStat();
    public OfflineStat offlineStat = new OfflineStat();
    public RebornLevelStat rebornLevelStat = new RebornLevelStat();

    public override void Init()
    {
        Load();
    }

    void Start()
    {
    }
    #region data
    string saveTag
    {
        get
        {
            return "SystemData_" + UserDataManager.i.ACC_UKEY;
        }
    }
    void Load()
    {
        if (GSaveManager.HasKey(saveTag))
        {
        }
    }

    public void Save()
    {
    }
    #endregion

    /// <summary>
    /// Fever and offline stats are refreshed before the reborn buffs.
    /// </summary>
    void UpdateSystem()
    {
        fiverStat.Update();
        offlineStat.Update();
        CheckHeroLevel();
    }

    public void CheckHeroLevel()
    {
        rebornLevelStat.Update();
    }

    public void CheckOffline(int max_stage)
    {
        UpdateSystem();
        // Without a saved load_date, only the stats are refreshed and the offline fields keep
        // their previous contents.
        if (string.IsNullOrEmpty(UserDataManager.i.load_date)) return;
        start_stage = move_stage = (int)UserDataManager.i.stage;
        GDateTime load_date = new GDateTime(UserDataManager.i.load_date , "yyyyMMddHHmmss");
        offline_time = GDateTime.Now.GetTimeSecond() - load_date.GetTimeSecond();
        // Nothing advances unless the seconds elapsed since load_date exceed one offline step.
        if (offline_time > offlineStat.base_sec)
        {
            float base_sec = offlineStat.base_sec;
            float value = (float)BuffManager.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.OFF_SPEED, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE);
            if(value > 0)
            {
                // OFF_SPEED shortens each step: a base of 60 with a buff of 50 becomes 40 seconds,
                // so 400 seconds offline yields 10 stages.
                base_sec *= 100 / (value + 100);
            }
            int move_time = (int)(offline_time / base_sec);
            int value2 = Mathf.Max((int)offlineStat.stage_max, (int)UserDataManager.i.stage);
            // The advance is capped by the higher of the current stage and the best hero category
            // level, then by max_stage: stage 30, a cap of 35 and 10 steps give 35.
            move_stage = Mathf.Min(value2, (int)UserDataManager.i.stage + move_time);
            if(move_stage > max_stage)
            {
                move_stage = max_stage;
            }

            int level = HeroManager.i.heroMaxLevel + HeroManager.i.heroMaxWingLevel;
            StageData.WorldData worldData = StageData.i.GetSerchLeveWorldData(level);
            if (worldData != null)
            {
                // Also capped at the lowest stage of the world matching the combined top hero and
                // wing levels.
                if(move_stage > worldData.stage_min)
                {
                    move_stage = worldData.stage_min;
                }
            }
            auto_get_gold = 0;
            long now = GDateTime.Now.GetTimeMilliSecond();
            foreach (QuestStat item in QuestManager.i.questList)
            {
                // Summing stops at the first quest that isn't automatic, so only the leading run
                // of automatic quests earns offline gold. Each of those adds (seconds since its
                // datetime / delaytime) × get_gold.
                if (!item.auto) break;
                long value3 = (now - item.datetime) / 1000;
                auto_get_gold += (value3 / item.delaytime) * item.get_gold;
            }
            // Drops the fraction, so 12.7 becomes 12.
            auto_get_gold -= auto_get_gold % 1;
            PopupManager.i.ShowPopup(POPUP_TYPE.POPUP_OFFLINE);
        }
    }
}

public class USER_SHOP_PRIMIUM
{
    public int ID;
    public int LEVEL;
    public int MAX_LEVEL = 1;
}
