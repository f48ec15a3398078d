/*
 * Serializable data holders for the shop: per-order purchase limits, timed premium buff stats, and
 * the saved shop state that groups the ad speed-up date, the speed toggle and the active premium
 * stats.
 */
using System.Collections.Generic;
using UnityEngine;

#region ShopInappLimit.cs
[System.Serializable]
public class ShopInappLimit
{
    public string order_id;            // 아이템 데이터 order_id
    public int limit;
}
#endregion


#region ShopPremiumStat.cs
[System.Serializable]
public class ShopPremiumStat
{
    public SKILL_GAME_BUFF_TYPE type;
    public int value;
    public long time;
}
#endregion


#region ShopSave.cs
[System.Serializable]
public class ShopSave
{
    public long ads_speedx2_date;
    public bool isSpeedOn = true;
    public List<ShopPremiumStat> shops = new List<ShopPremiumStat>();
}
#endregion
