/*
 * Supplies game settings parsed from JSON. localConfig is loaded on first access from the
 * Resources text asset at Config/Config. config returns that same object until NetConfigLoad
 * downloads Config.txt from the local Config_URL and swaps the download in. Version numbers come
 * separately from Config/version on first access of CLIENT_VERSION. Start keeps this object alive
 * across scene loads.
 */
using System.Collections;
using UnityEngine;

public class ConfigManager : MonoSingleton<ConfigManager>
{
	/// <summary>
	/// Settings deserialized from either the bundled config text or the downloaded one.
	/// </summary>
	public class LOCAL_CONFIG
	{
		public long CLIENT_VERSION;

		public bool ENCRYPT = true;


        public string Config_URL = string.Empty;

		public string URL = string.Empty;
		public string PATCH = string.Empty;
		public string NOTICE_TEXT = string.Empty;
		public string NOTICE_URL = string.Empty;
		public string OPEN_URL = string.Empty;

		public string PHOTON_CHAT_APPID = string.Empty;

		public bool NOTICE = false;

        public int CAFE_ID = 0;
        public string CAFE_CLIENT_ID = string.Empty;
        public string CAFE_SECRET = string.Empty;

        public string UNITYADS_ID = string.Empty;
        public string UNITYADS_VIDEO_SKIP_ID = string.Empty;
        public string UNITYADS_VIDEO_FULL_IDD = string.Empty;
        public bool UNITYADS_TEST_MODE = true;
        
		public string ADMOB_ID = string.Empty;
        public string ADMOB_REWARD = string.Empty;
        public string ADMOB_INTERSTITIAL_ID = string.Empty;

		public string ONESTORE_ID = string.Empty;

		public bool ONESTORE_DEBUG = false;
        public string REVIEW_URL = string.Empty;
        public string OFFER_URL = string.Empty;
        public string AGREE_URL = string.Empty;
        public string SHARE_LINK = string.Empty;
        public string COMPANY_MAIL = string.Empty;

        public string IGAW_APP_KEY = string.Empty;
        public string IGAW_HASH_KEY = string.Empty;
        
        public string EVENT_WEB_VIEW = string.Empty;
	}
	
    public const string APPSFLAYER_ID = "YOUR_APPSFLYER_APP_ID";
    public const string APPSFLAYER_KEY = "YOUR_APPSFLYER_DEV_KEY";

    private LOCAL_CONFIG _config;
    private LOCAL_CONFIG _localConfig;

    private string config_path = "Config/Config";

    /// <summary>
    /// Before a successful NetConfigLoad this is the same object as localConfig; after one, it is
    /// the downloaded object, while localConfig still returns the bundled one.
    /// </summary>
    public LOCAL_CONFIG config
    {
        get
        {
            if (_config == null)
            {
                _config = localConfig;
            }

            return _config;
        }
    }

    /// <summary>
    /// Stays null when the asset is missing or too short, and each later access tries the load
    /// again.
    /// </summary>
    public LOCAL_CONFIG localConfig
    {
        get
        {
            if (_localConfig == null)
            {
                LoadLocalConfig();
            }
            return _localConfig;
        }
    }


    [System.Serializable]
    public class version_data
    {
        public int Android_CLIENT_VERSION;
        public int iOS_CLIENT_VERSION;
    }

    private version_data _localVersion;

    /// <summary>
    /// Loads the version asset on first access and returns its Android_CLIENT_VERSION field.
    /// </summary>
    public long CLIENT_VERSION
    {
        get
        {
            if (_localVersion == null)
            {
                LoadVersion();
            }

            return _localVersion.Android_CLIENT_VERSION;
        }
    }

	/// <summary>
	/// Hard-wired to false.
	/// </summary>
	public bool NO_ADS
	{
		get
		{
			
			return false;
		}
	}

    public const string PUBLICKEY 
	= "YOUR_LICENSE_PUBLIC_KEY";

    public const PUBLICHER_CODE publicher_code = PUBLICHER_CODE.WELVARIX;

	public override void Init()
	{}

	/// <summary>
	/// Keeps this manager alive across scene changes so configuration loaded once is kept.
	/// </summary>
	void Start()
	{
        DontDestroyOnLoad(gameObject);

    }
	
	public void LoadVersion()
	{
		TextAsset txt = Resources.Load<TextAsset>("Config/version");
		
		// Text of 2 characters or fewer, such as "{}", is treated as no data and leaves
		// _localVersion unchanged.
		if (txt != null
		    && txt.text.Length > 2)
		{
            _localVersion = JsonUtility.FromJson<version_data>(txt.text);
		}
	}
	
	public void LoadLocalConfig()
	{
		// Returns early so an already loaded config is never replaced from the asset.
		if (_localConfig != null) return;

        TextAsset txt = Resources.Load<TextAsset>(config_path);
		
		if (txt != null
		    && txt.text.Length > 2)
		{
            _localConfig = JsonUtility.FromJson<LOCAL_CONFIG>(txt.text);
		}
	}

    public void NetConfigLoad(System.Action<int> action)
    {
        string strFileName = "Config.txt";

        StartCoroutine(DownLoadAsync(strFileName, action));
    }

    /// <summary>
    /// Reads the base URL from localConfig, not config, and appends a millisecond timestamp query
    /// so each request URL differs.
    /// </summary>
    private IEnumerator DownLoadAsync(string file, System.Action<int> action)
    {
        LogManager.Log(string.Format("<color=#00ffff>config URL : {0}</color>", localConfig.Config_URL + file));

        WWW wwwDownLoad = new WWW(localConfig.Config_URL + file + "?t=" + GDateTimeUTC.Now.GetTimeMilliSecond());
        yield return wwwDownLoad;
        // On failure, the previous _config stays in place and action gets -1; on success, the
        // downloaded config replaces it before action gets 0.
        if (wwwDownLoad.error == null && wwwDownLoad.text.Length > 2)
        {
            LogManager.Log("config json length : " + wwwDownLoad.text.Length);

            _config = JsonUtility.FromJson<LOCAL_CONFIG>(wwwDownLoad.text);

            action(0);
        }
        else
        {
            LogManager.LogError("config error : " + wwwDownLoad.error);

            action(-1);
        }
    }
}
