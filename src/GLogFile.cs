using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Debug log sink: appends each message, with its time, to log.txt under persistentDataPath.
/// </summary>
public class GLogFile : MonoSingleton<GLogFile>
{
    string path;

    public override void Init()
    {
        path = Path.Combine(Application.persistentDataPath, "log.txt");
    }

    public void Log(string s)
    {
        try
        {
            File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + s + Environment.NewLine);
        }
        catch (Exception e)
        {
            Debug.LogWarning("GLogFile: " + e.Message);
        }
    }
}
