/*
 * Tracks daily attendance rewards from server strings, each made of '|'-separated records with
 * three comma fields. SetRewardData parses the reward schedule and SetRewardStat parses each day's
 * attendance state. lastStat caches the latest attended day whose reward is still claimable; it is
 * found lazily and found again after SetRewardComplete marks days as claimed.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardManager : MonoSingleton<RewardManager>
{
    public enum REWARD_TYPE
    {
        GEM = 1,
        RUBY,
        HERO,
        RELLICS,
        RECRUIT_TICKET=6,
    }

    public enum ATTEND_TYPE
    {
        NOT = 0,
        OK,
        /// <summary>
        /// NONE is an alias of NOT; both are 0.
        /// </summary>
        NONE = NOT,
    }
    public enum REWARD_RESULT
    {
        NONE = 0,
        GET = 1,
        COMPLETE,
    }

    public class RewardData
    {
        public int date = 1;
        public REWARD_TYPE type = REWARD_TYPE.GEM;
        public int value = 0;
    }

    public class RewardStat
    {
        public int date = 1;
        public ATTEND_TYPE type;
        public REWARD_RESULT result;
    }

    public List<RewardData> dataList = new List<RewardData>();
    public List<RewardStat> statList = new List<RewardStat>();
    public int rewardEndDate = 1;
    RewardStat _lastStat;


    public RewardStat lastStat
    {
        get
        {
            // When no day qualifies the cache stays null, so every read scans statList again.
            if(_lastStat == null)
            {
                CheckLastStat();
            }
            return _lastStat;
        }
    }

    public bool isRewardGet
    {
        get
        {
            // True when any attended day still has an unclaimed reward.
            RewardStat stat = statList.Find(I => I.type == ATTEND_TYPE.OK && I.result == REWARD_RESULT.GET);
            return stat != null;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    public void SetRewardComplete(string complete)
    {
        // A comma list of dates such as "1,2" marks those days COMPLETE; dates with no stat are
        // ignored, and int.Parse throws on a non-number.
        string[] datas = complete.Split(',');
        foreach (string str in datas)
        {
            int ID = int.Parse(str);
            RewardStat stat = statList.Find(I => I.date == ID);
            if (stat != null)
            {
                stat.result = REWARD_RESULT.COMPLETE;
            }
        }
        _lastStat = null;
        CheckLastStat();
    }

    public void SetRewardData(string reward)
    {
        dataList.Clear();
        string[] datas = reward.Split('|');
        foreach (string str in datas)
        {
            string[] values = str.Split(',');
            // Records with fewer than three fields, such as the empty one after a trailing '|',
            // are skipped.
            if (values.Length < 3)
            {
                continue;
            }
            RewardData data = new RewardData();
            data.date = int.Parse(values[0]);
            data.type = (REWARD_TYPE)int.Parse(values[1]);
            data.value = int.Parse(values[2]);
            dataList.Add(data);
        }
    }

    public void SetRewardStat(string reward, int enddate)
    {
        statList.Clear();
        _lastStat = null;
        string[] datas = reward.Split('|');
        foreach (string str in datas)
        {
            string[] values = str.Split(',');
            if (values.Length < 3)
            {
                continue;
            }
            int date = int.Parse(values[0]);
            // Parsing stops at the first date past enddate: with enddate 3, "1,1,1|4,0,0|2,1,1"
            // keeps only day 1.
            if (date > enddate)
            {
                break;
            }
            RewardStat stat = new RewardStat();
            stat.date = date;
            stat.type = (ATTEND_TYPE)int.Parse(values[1]);
            stat.result = (REWARD_RESULT)int.Parse(values[2]);
            statList.Add(stat);
        }
    }

   public  void CheckLastStat()
    {
        _lastStat = null;
        foreach(RewardStat stat in statList)
        {
            // The last qualifying stat in list order wins, so if days 1 and 3 are both OK and GET
            // the result is day 3.
            if(stat.type != ATTEND_TYPE.OK || stat.result != REWARD_RESULT.GET)
            {
                continue;
            }
            _lastStat = stat;

        }

    }

}
