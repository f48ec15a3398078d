/*
 * Parses the QuestData table into one Data row per line, reading each row strictly by column
 * position, and finds rows by ID. The static i holds the one shared instance; Load sets it and
 * Clear sets it to null.
 */
using System;
using System.Collections.Generic;
using _load;
using UnityEngine;

public class QuestData : TableData
{
    //number	ID			아이디		
    //number	TEXT_KEY	스트링키		
    //string	ICON		

    //number	TIME_SEC	지속시간
    //number	LOCK_TYPE	
    //number	LOCK_VALUE	
    //number	GET_TYPE	
    //number	GET_VALUE	
    //number	UP_TYPE		업그레이드 조건 타입
    //number	UP_USE_VALUE	업그레이드 조건이 골드일 경우만 value 사용	
    //number	UP_GET_VALUE	

    //number	AUTO_TYPE		
    //number	AUTO_VALUE		
    //number	AUTO_TYPE2		
    //number	AUTO_VALUE2	

    #region DATA
    public class Data
    {
        public int ID;
        public int TEXT_ID;
        public string ICON;
        public float TIME_SEC;
        /// <summary>
        /// open_type, LEVEL_MAX and auto_type start with defaults, but every row that reaches
        /// dataList has overwritten them with its own cells.
        /// </summary>
        public MONEY_TYPE open_type = MONEY_TYPE.GEM;
        public double OPEN_VALUE;
        public MONEY_TYPE get_type;
        public double GET_VALUE;
        public MONEY_TYPE up_type;
        public double UP_USE_VALUE;
        public double UP_GET_VALUE;
        public double LEVEL_MAX = 2000000000.0f;
        public MONEY_TYPE auto_type = MONEY_TYPE.GEM;
        public double AUTO_VALUE;
        public MONEY_TYPE auto_type2;
        public double AUTO_VALUE2;
    }

    #endregion

    public List<Data> dataList = new List<Data>();
    public static QuestData i = null;

    #region Constructor       
    public QuestData()
    {
        LoadFile(GResourcePath.Table_Path, "QuestData");
    }

    public static void Load()
    {
        i = new QuestData();
    }

    public static void Clear()
    {
        i = null;
    }

    #endregion

    #region Member Function

    public override void Load(string text)
    {
        try
        {
            LoadStringScript cScript = new LoadStringScript(text);
            if (cScript.IsLoad())
            {
                string[] strLine = null;
                Data desc;

                cScript.ReadLine(ref strLine);  //주석 제거

                while (cScript.ReadLine(ref strLine))
                {
                    // Each row reads sixteen cells in order. A row that passes this check but has
                    // fewer cells throws, and the catch then ends the load with earlier rows kept.
                    if (strLine.Length < 10) continue;
                    if (string.IsNullOrEmpty(strLine[0])) continue;
                    int index = 0;

                    desc = new Data();

                    desc.ID = int.Parse(strLine[index++]);
                    desc.TEXT_ID = int.Parse(strLine[index++]);
                    desc.ICON = strLine[index++];

                    // The cell is parsed as an integer, so a fractional seconds value fails the
                    // parse and stops loading.
                    desc.TIME_SEC = int.Parse(strLine[index++]);

                    // Money types are plain integer casts with no range check, so any number
                    // becomes a MONEY_TYPE value.
                    desc.open_type = (MONEY_TYPE)int.Parse(strLine[index++]);

                    desc.OPEN_VALUE = double.Parse(strLine[index++]);

                    desc.get_type = (MONEY_TYPE)int.Parse(strLine[index++]);

                    desc.GET_VALUE = double.Parse(strLine[index++]);

                    desc.up_type = (MONEY_TYPE)int.Parse(strLine[index++]);

                    desc.UP_USE_VALUE = double.Parse(strLine[index++]); 
                    desc.UP_GET_VALUE = double.Parse(strLine[index++]);
                    desc.LEVEL_MAX = double.Parse(strLine[index++]);

                    desc.auto_type = (MONEY_TYPE)int.Parse(strLine[index++]);

                    desc.AUTO_VALUE = double.Parse(strLine[index++]);

                    desc.auto_type2 = (MONEY_TYPE)int.Parse(strLine[index++]);
                    desc.AUTO_VALUE2 = double.Parse(strLine[index++]);

                    dataList.Add(desc);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("QuestData.Load error = " + ex.Message);
        }
    }
    public Data GetData(int ID)
    {
        // Linear search that returns the first row with this ID, or null.
        return dataList.Find(I => I.ID == ID);
    }

    #endregion
}
