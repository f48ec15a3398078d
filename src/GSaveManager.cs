/*
 * Wraps one ES3File, held in a static field and backed by SaveData.es3 under persistentDataPath,
 * with typed get and set helpers keyed by tag. The file is created on first use or replaced by
 * Init. Each getter checks KeyExists first and returns false, 0 or an empty string for a missing
 * key. AllSave asks six game managers to save, one after another.
 */
using UnityEngine;

public class GSaveManager {
    private static string FILE_TAG = Application.persistentDataPath + "/SaveData.es3";

    private static ES3File _file = null;
    /// <summary>
    /// Creates the file on first access, so callers of this property never get null.
    /// </summary>
    private static ES3File file
    {
        get
        {
            if (_file == null)
            {
                _file = new ES3File(pathFile);
            }
            return _file;
        }
    }
    public static string pathFile { get { return FILE_TAG; } }

    /// <summary>
    /// Clears the previous file object, if one exists, and then opens a new one on the same path.
    /// </summary>
    public static void Init()
    {
        if (_file != null)
            _file.Clear();

        _file = new ES3File(pathFile);
    }

    public static byte[] GetBytes()
    {
        return file.LoadRawBytes();
    }

    public static void Sync()
    {
        file.Sync();
    }

    public static bool HasKey(string tag)
    {
        return file.KeyExists(tag);
    }

    public static void DeleteKey(string tag)
    {
        file.DeleteKey(tag);
    }

    public static void DeleteAllKey()
    {
        foreach (var key in file.GetKeys())
        {
            file.DeleteKey(key);
        }
    }

    public static void SetBool(string tag, bool data)
    {
        file.Save<bool>(tag, data);
    }

    public static void SetInt(string tag, int data)
    {
        file.Save<int>(tag, data);
    }

    public static void SetFloat(string tag, float data)
    {
        file.Save<float>(tag, data);
    }

    public static void SetString(string tag, string data)
    {
        file.Save(tag, data);
    }

    public static bool GetBool(string tag)
    {
        return file.KeyExists(tag) ? file.Load<bool>(tag) : false;
    }

    public static int GetInt(string tag)
    {
        return file.KeyExists(tag) ? file.Load<int>(tag) : 0;
    }

    public static long GetLong(string tag)
    {
        return file.KeyExists(tag) ? file.Load<long>(tag) : 0;
    }

    public static float GetFloat(string tag)
    {
        return file.KeyExists(tag) ? file.Load<float>(tag) : 0.0f;
    }

    public static double GetDouble(string tag)
    {
        // The 0.0f default widens to the double 0.
        return file.KeyExists(tag) ? file.Load<double>(tag) : 0.0f;
    }

    public static string GetString(string tag)
    {
        return file.KeyExists(tag) ? file.Load<string>(tag) : string.Empty;
    }

    public static void AllSave()
    {
        MissionManager.i.Save();
        DungeonManager.i.Save();
        QuestManager.i.Save();
        MoneyManager.i.Save();
        ShopManager.i.Save();
        UserDataManager.i.Save();
    }
}
