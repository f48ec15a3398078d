/*
 * Creates the table singletons by calling each table's static Load in turn, and releases them
 * through each static Clear.
 */
using UnityEngine;

public class TableManager
{
    private static bool isInit = false;
    public static void Init()
    {
        // Returns at once when isInit is set. Otherwise the loads run in the listed order, and
        // each table reads its file inside its own constructor.
        if (isInit) { return; }
        {
            SkillData.Load();
            QuestData.Load();
            HeroOpenSkillData.Load();
            HeroData.Load();
            HeroLevelData.Load();
            DungeonData.Load();
            RelicsData.Load();
            PVPData.Load();            
            StageData.Load();            
            ShopData.Load();            
            SystemValueData.Load();
            DBData.Load();
            TowerData.Load();
            MissionData.Load();
            Tribe_Value.Load();
            AchieveData.Load();
            GuildLevelData.Load();
        }
    }

    public static void Clear()
    {
        // Resets isInit so a later Init can rebuild the tables, then nulls the listed singletons
        // through their Clear methods.
        isInit = false;
        {
            SkillData.Clear();
            QuestData.Clear();
            HeroOpenSkillData.Clear();
            HeroData.Clear();
            HeroLevelData.Clear();
            DungeonData.Clear();
            RelicsData.Clear();
            PVPData.Clear();            
            StageData.Clear();            
            ShopData.Clear();
            SystemValueData.Clear();
            DBData.Clear();
            TowerData.Clear();
            MissionData.Clear();
            Tribe_Value.Clear();
            AchieveData.Clear();
        }
    }
}
