using UnityEngine;

/// <summary>
/// The game's logger; it hands every message to Unity's console.
/// </summary>
public static class LogManager
{
    public static void Log(object m)
    {
        Debug.Log(m);
    }

    public static void LogError(object m)
    {
        Debug.LogError(m);
    }

    public static void LogWarning(object m)
    {
        Debug.LogWarning(m);
    }
}
