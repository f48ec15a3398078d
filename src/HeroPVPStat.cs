using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HeroPVPStat {
    public HeroStat stat;
    public double damage;

    /// <summary>
    /// 1. 괴수 중 누가 강한지 비교
    /// 2. 우선순위
    /// 2.1 공격력이 가상 큰놈
    /// 2.2 동일할 경우 영웅 레벨이 높은 놈
    /// 2.3 동일할 경우 날개 레벨이 큰 놈
    /// </summary>
    public static int Comparer(HeroPVPStat x, HeroPVPStat y) {
        // Sorts strongest first: higher damage, then higher STAR, then higher WING_LEVEL; equal on
        // all three gives 0.
        if (y.damage != x.damage) {
            return y.damage.CompareTo(x.damage);
        }
        if (y.stat.STAR != x.stat.STAR) {
            return y.stat.STAR.CompareTo(x.stat.STAR);
        } 
        return y.stat.WING_LEVEL.CompareTo(x.stat.WING_LEVEL);
    }
}
