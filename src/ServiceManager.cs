/// <summary>
/// InitData asks GResourceLoad to create the "ServiceManager" prefab when IsInstance reports none,
/// and Init keeps that object across scene loads.
/// </summary>
public class ServiceManager : MonoSingleton<ServiceManager>
{
    public static void InitData()
    {
        if (!IsInstance())
        {
            GResourceLoad.Create_Object(GResourcePath.Resource_Prefab_Path, "ServiceManager");
        }
    }

    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {

    }
}
