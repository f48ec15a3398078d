/*
 * Loads guild level rows whose MAX_EXP is cumulative experience, then converts a total point count
 * into a level or into the points inside the current level, and builds the colored per-level buff
 * text. The lookups treat the row before a match as the level below, so rows must be in rising
 * level order. dataList[Count - 1] is read without a check, so an empty table makes them throw.
 */
using _load;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class GuildLevelData : TableData {
    public static GuildLevelData i = null;

    public List<Data> dataList = new List<Data>();

    public class Data
    {
        public int LV;
        public int MAX_EXP;
        public int TEXT_ID;
        public MONEY_TYPE ATTEND_TYPE;
        public int ATTEND_CNT;

        public float[] BUFF = new float[4];
    }

    public GuildLevelData()
    {
        LoadFile(GResourcePath.Table_Path, "Guild_level_up_data");
    }

    public static void Load()
    {
        i = new GuildLevelData();
    }

    public static void Clear()
    {
        i = null;
    }

    public override void Load(string text)
    {
        try
        {
            LoadStringScript ss = new LoadStringScript(text);

            if(ss.IsLoad())
            {
                string[] texts = null;

                // Two heading rows are dropped. Data rows have no length check, so a short or
                // malformed row throws and ends the load there.
                ss.ReadLine(ref texts); // type
                ss.ReadLine(ref texts); // nation

                while(ss.ReadLine(ref texts))
                {
                    int n = 0;
  
                    Data data = new Data();
                    data.LV = int.Parse(texts[n++]);
                    data.MAX_EXP = int.Parse(texts[n++]);
                    data.TEXT_ID = int.Parse(texts[n++]);
                    data.ATTEND_TYPE = (MONEY_TYPE)int.Parse(texts[n++]);

                    data.ATTEND_CNT = int.Parse(texts[n++]);

                    for(int i = 0; i < data.BUFF.Length; ++i)
                        data.BUFF[i] = float.Parse(texts[n++], CultureInfo.InvariantCulture);

                    dataList.Add(data);
                }
            }

        }
        catch(Exception ex)
        {
            Debug.LogError("DungeonData.Load error = "+ex.Message);
        }
    }

    public Data GetData(int LV)
    {
        Data data = dataList.Find(I => I.LV == LV);
        // Without an exact match, the scan starts at the second row and returns the row before the
        // first one whose LV is below the request, or the last row if there is none.
        if (data == null)
        {
            Data[] datas = dataList.ToArray();
            for (int i = 1; i < datas.Length; ++i)
            {
                if (datas[i].LV < LV)
                {
                    return datas[i - 1];
                }
            }
            return dataList[dataList.Count - 1];
        }
        return data;
    }

    public int Get_MaxExp(int LV)
    {
        // Past the top level this returns 1. Otherwise it returns the gap to the previous row's
        // cumulative MAX_EXP, so rows of 100 and 250 give 150 for level 2. The int argument
        // selects GetData(int).
        if (dataList[dataList.Count - 1].LV < LV)
            return 1;

        Data data = GetData(LV);
        int index = dataList.IndexOf(data);

        return index > 0 ? data.MAX_EXP - dataList[index - 1].MAX_EXP : data.MAX_EXP;
    }

    /// <summary>
    /// With rows of MAX_EXP 100 and 250, 180 points finds the level-2 row and returns 180 - 100 =
    /// 80. Within level 1 the points are returned unchanged, and at or past the last row it returns
    /// 1. The long argument selects GetData(long), which searches by experience rather than by
    /// level.
    /// </summary>
    public long Get_Exp(long lPoint)
    {
        Data first = GetData(lPoint);
        Data last = dataList[dataList.Count - 1];

        if (first.LV == 1)
            return lPoint;

        if (first.LV == last.LV)
            return 1;
        
        return  lPoint - dataList[dataList.IndexOf(first) - 1].MAX_EXP;
    }

    public Data GetData(long lPoint)
    {
        // Returns the first row whose cumulative MAX_EXP exceeds the points, which is the level
        // being worked through, or the last row if none does.
        Data data = dataList.Find(I => I.MAX_EXP > lPoint);
        if (data == null)
            return dataList[dataList.Count - 1];
        return data;
    }

    public int Get_Lv(long lPoint)
    {
        Data maxData = dataList[dataList.Count - 1];
        if (maxData.MAX_EXP <= lPoint)
            return maxData.LV;

        Data data = GetData(lPoint);
        
        return data.LV;
    }

    public string Get_BuffInfo(CHARACTER_TRIBE GuildTribe, int nNowLV)
    {
        StringBuilder sb = new StringBuilder();
        string TRIBE = StringManager.GetTribeName(GuildTribe);

        Data[] datas = dataList.ToArray();
        int[] rates = new int[5];

        for (int i = 0; i < datas.Length; ++i)
        {
            Data Data = datas[i];
            string LV = StringManager.GetGUI(Data.TEXT_ID);
            string Color = Data.LV <= nNowLV ? "<color=#FFFFFF>{0}</color>" : "<color=#787878>{0}</color>";

            rates[0] = Data.ATTEND_CNT;
            if (i == 0)
            {
                for (int n = 1, m = 0; n < rates.Length; ++n, ++m)
                {
                    // The first row shows its buffs as whole percents (0.05 gives 5); later rows
                    // show the rise over the row before (0.05 then 0.08 gives 3).
                    rates[n] = (int)Mathf.Round(Data.BUFF[m] * 100);
                }
            }
            else
            {
                sb.Append("\n");

                Data prevData = datas[i - 1];
                for (int n = 1, m = 0; n < rates.Length; ++n, ++m)
                {
                    float rate = (Data.BUFF[m] - prevData.BUFF[m]);
                    rates[n] = (int)Mathf.Round(rate * 100);
                }
            }

            // The GUI text is a format string taking the attend count as {0}, the tribe name as
            // {1} and the four buff rates as {2} to {5}. Rows up to nNowLV are white and later
            // rows are gray.
            sb.Append(string.Format(Color, string.Format(LV, rates[0], TRIBE, rates[1], rates[2], rates[3], rates[4])));
        }

            return  sb.ToString();
    }
}
