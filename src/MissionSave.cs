/*
 * Serializable container pairing an integer quest date with daily quest statistics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MissionSave{
    public int questDate;
    public List<DailyQuestStat> questList;
}
