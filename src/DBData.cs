/*
 * Reads a table of number ranges with gem and ruby rewards into dayList and finds the row whose
 * inclusive MIN..MAX range holds a given number.
 */
using System;
using System.Collections.Generic;
using _load;

public class DBData : TableData {
    public static DBData i = null;

    public List<DayRankData> dayList = new List<DayRankData>();

    public class DayRankData
    {
        public int MIN;
        public int MAX;
        public int REWARD_GEM;
        public int REWARD_RUBY;
    }

    public DBData()
    {
        LoadFile(GResourcePath.Table_Path, "DayRankDB");
    }

    public static void Load()
    {
        i = new DBData();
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

            if (ss.IsLoad())
            {
                string[] texts = null;

                // The first row holds column names and is dropped; rows with fewer than four
                // columns or an empty first cell are skipped.
                ss.ReadLine(ref texts); // type
                while (ss.ReadLine(ref texts))
                {
                    if (texts.Length < 4)
                        continue;
                    if (string.IsNullOrEmpty(texts[0]))
                        continue;

                    int n = 0;

                    DayRankData data = new DayRankData();
                    data.MIN                = int.Parse(texts[n++]);
                    data.MAX                = int.Parse(texts[n++]);
                    data.REWARD_GEM         = int.Parse(texts[n++]);
                    data.REWARD_RUBY        = int.Parse(texts[n++]);

                    dayList.Add(data);
                }
            }

        }
        catch (Exception)
        {

        }
    }

    public DayRankData GetDayData(int ID)
    {
        // Both ends count, so a row 1..10 matches both 1 and 10. Overlapping rows resolve to the
        // first in file order, and no match returns null.
        return dayList.Find(I => I.MIN <= ID && I.MAX >= ID);
    }
}
