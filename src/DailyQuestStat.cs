using System;

[Serializable]
public class DailyQuestStat
{
    public int key;             //퀘스트 키
    /// <summary>
    /// Used only by weekly quests.
    /// </summary>
    public int index;           //주간 퀘스트에서만 사용
    public MISSION_RESULT result_type;
    public double complete_max;
    public double complete_value;
}
