using UnityEngine;

/// <summary>
/// Base of the game's managers: one live instance per type. `i` registers the instance already in the scene, or
/// creates one on a new object kept across scene loads, and runs Init() once per instance.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T m_Instance = null;

    // Set when the application quits, so no new instance is made while everything is torn down.
    public static bool bEnd = false;

    bool bInit = false;

    public static T i
    {
        get
        {
            if (m_Instance == null)
            {
                T t = FindObjectOfType<T>();
                if (t == null && !bEnd)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(obj);
                    t = obj.AddComponent<T>();
                }
                if (t != null)
                    m_Instance = t;
            }

            // Subclasses with their own Awake never reach the base Awake, so they are initialised here.
            if (m_Instance != null && !m_Instance.bInit)
            {
                m_Instance.bInit = true;
                m_Instance.Init();
            }
            return m_Instance;
        }
    }

    public static bool IsInstance()
    {
        return m_Instance != null;
    }

    public virtual void Init()
    {
    }

    void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = (T)this;
            if (!bInit)
            {
                bInit = true;
                Init();
            }
        }
    }

    void OnApplicationQuit()
    {
        bEnd = true;
    }
}
