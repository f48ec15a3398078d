/*
 * Loads a table that maps each ACHIEVE_CODE to a name, then turns that name into a value by
 * reading the public static field of that name on GPGSIds through reflection. Load() must run
 * first to create the shared instance in i; Clear() empties the map and drops the instance.
 */
using System;
using System.Collections.Generic;
using _load;
using System.Reflection;

public class AchieveData : TableData {
    public static AchieveData i = null;

    public Dictionary<ACHIEVE_CODE, string> datas = new Dictionary<ACHIEVE_CODE, string>();

    public AchieveData()
    {
        // The table name is built from the enum member name, so the file read is "Achieve_"
        // followed by "WELVARIX".
        LoadFile(GResourcePath.Table_Path, "Achieve_" + PUBLICHER_CODE.WELVARIX.ToString());
    }

    public static void Load()
    {
        i = new AchieveData();
    }

    public static void Clear()
    {
        if(i != null && i.datas != null)
        {
            i.datas.Clear();
        }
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

                datas.Clear();
                // Every line is read. The loop adds texts[0] again on every pass, so any
                // line with three or more columns makes Add throw a duplicate key error, which the
                // catch below only logs.
                while (ss.ReadLine(ref texts))
                {
                    for(int i = 0; i < texts.Length-1; ++i)
                    {
                        // enum 값 키값으로 만듬.. 
                        ACHIEVE_CODE Code = (ACHIEVE_CODE)Enum.Parse(typeof(ACHIEVE_CODE), texts[0]); // 코드
                        String Title = texts[1]; // 구글 플레이 업적  타이틀
                        datas.Add(Code, Title);
                    }
                }
            }
        }catch(Exception message)
        {
            LogManager.Log("AchieveData.Load error = " + message.Message);
        }
    }

    public string getValue(ACHIEVE_CODE att)
    {
        // A code with no entry yields an empty string rather than null.
        string value = string.Empty;

        if (datas.ContainsKey(att))
        {
            value = datas[att];
        }

        return value;
    }

    public string getCode(ACHIEVE_CODE att)
    {
        return AchieveCheck(getValue(att));
    }

    public string AchieveCheck(string AchievementName)
    {
        return TextReturn(AchievementName);
    }

    public string TextReturn(string text)
    {
        // GetField(string) finds only public fields, and GetValue(null) reads the field as a
        // static one; when no field has that name, the whole chain from getCode returns null.
        FieldInfo field = typeof(GPGSIds).GetField(text);

        if (field == null)
        {
            return null;
        }
        LogManager.Log("textreturn : " + field.GetValue(null).ToString() );
        return field.GetValue(null).ToString();
    }
}
