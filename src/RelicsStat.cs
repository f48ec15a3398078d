/*
 * Serializable records for saved relic state: an equipped relic with level-derived skill values,
 * an inventory entry, a shop offer, and the save wrapper that RelicsManager writes as JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class RelicsStat
{
    public int ID = 0;
    public int GROUP_ID = 0;
    public int Parts_ID = 0;
    public string ukey = string.Empty;
    public int STAR = 1;
    public int LEVEL = 0;
    public double value1 = 0;
    public double value2 = 0;

    public string materail1 = "0";
    public string materail2 = "0";


    public void UpdateStat()
    {
        RelicsData.Data data = RelicsData.i.GetData(ID);
        // The value grows linearly with LEVEL: base 50 with a 10% step at level 3 gives 50 + 50 ×
        // 0.3 = 65.
        value1 = get_FloorValue(data.skill_value[0] + data.skill_value[0] * (LEVEL * (data.relic_up_value[0] * 0.01f)));
        value2 = get_FloorValue(data.skill_value[1] + data.skill_value[1] * (LEVEL * (data.relic_up_value[1] * 0.01f)));

    }

    double get_FloorValue(double value)
    {
       
        // Values of 10 or more are cut to whole numbers and smaller ones to two decimals, with
        // +0.001 absorbing float error: 2.345 → 2.34 and 12.9 → 12.
        if (value >= 10.0d)
        {
            return (int)(value);
        }
        return ((int)(value*100.0d + 0.001d))*0.01d;

    }
}

[Serializable]
public class RelicsInven
{
    public string ukey = string.Empty;
    public int ID = 10101;
    public int STAR = 1;
}

[Serializable]
public class RelicsBuy
{
    public int ID = 10101;
    public int STAR = 1;
}

[Serializable]
public class RelicsSave
{
    public long changTime = 0;

    public int RELIC_SLOT_NUM = 4;
    public List<RelicsStat> RelicsList = new List<RelicsStat>();
    public List<RelicsInven> RelicsInvenList = new List<RelicsInven>();
    public List<RelicsBuy> RelicsShopList = new List<RelicsBuy>();

}
