/*
 * Loads the PVPRewardDB table into RewardData rows and returns the rows for one league; the shared
 * instance is held in the static i, which Load sets and Clear sets to null.
 */
using System;
using System.Collections.Generic;
using _load;
using UnityEngine;


public class PVPData
{
    public class RewardData
    {
        public int ID;
        public int LEAGUE;
        public int RANK_MIN;
        public int RANK_MAX;
        public int CASH;
        public int RUBY;
    }

    public List<RewardData> rewardList = new List<RewardData>();

    public static PVPData i = null;

    public PVPData()
    {
        // If Load_Text returns null, reading text throws from the constructor.
        TextAsset table = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "PVPRewardDB", "table");
        LoadReward(table.text);
    }

    public static void Load()
    {
        i = new PVPData();
    }

    public static void Clear()
    {
        i = null;
    }

    void LoadReward(string text)
    {
        try
        {
            LoadStringScript cScript = new LoadStringScript(text);
            if (cScript.IsLoad())
            {
                string[] strLine = null;

                // One header line is dropped. Each following row needs at least five cells, read
                // in order as league, minimum rank, maximum rank, cash and ruby.
                cScript.ReadLine(ref strLine);  //주석 제거

                while (cScript.ReadLine(ref strLine))
                {
                    if (strLine.Length < 5) continue;
                    if (string.IsNullOrEmpty(strLine[0])) continue;
                    int index = 0;

                    RewardData desc = new RewardData();

                    desc.LEAGUE = int.Parse(strLine[index++]);      //리그
                    desc.RANK_MIN = int.Parse(strLine[index++]);    //보상 최소 등수
                    desc.RANK_MAX = int.Parse(strLine[index++]);    //보상 최대 등수
                    desc.CASH = int.Parse(strLine[index++]);
                    desc.RUBY = int.Parse(strLine[index++]);

                    rewardList.Add(desc);
                }
            }
        }
        catch (Exception ex)
        {
            // A parse failure stops loading, and rows already added remain in rewardList.
            Debug.LogError("HeroData.Load error = " + ex.Message);
        }
    }

    public List<RewardData> GetLeagueList(int league)
    {
        // Returns a new list of every row for the league in table order, or an empty list if there
        // are none.
        return rewardList.FindAll(I => I.LEAGUE == league);
    }
}
