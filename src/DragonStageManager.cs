/*
 * Keeps one stage record per account, loaded from saved JSON when the singleton initializes and
 * written back when a stage completes.
 */
using UnityEngine;

public class DragonStageManager : MonoSingleton<DragonStageManager>
{
	public enum STAT_TYPE
	{
		NONE, PLAY, COMPLETE
		, NULL = NONE
	}
	[System.Serializable]
	public class DragonStageStat
	{
		public int stage;
		public STAT_TYPE type;
		public double level;
		public double damage;
	}

	public DragonStageStat stat;

	public override void Init()
	{
		Load();
	}

	void Start()
	{
	}

	/// <summary>
	/// The key includes the account key, so each account has its own record; UserDataManager must
	/// exist before Load runs.
	/// </summary>
	string saveTag
	{
		get	{ return("DragonStageData_" + MonoSingleton<UserDataManager>.i.ACC_UKEY); }
	}

	void Load()
	{
		if( GSaveManager.HasKey(saveTag) == true)
		{
			string data = GSaveManager.GetString(saveTag);
			stat = JsonUtility.FromJson<DragonStageStat>(data);
		}
		else
		{
			stat = new DragonStageStat();
		}
	}

	public void Save()
	{
		string data = JsonUtility.ToJson(stat);
		GSaveManager.SetString( saveTag, data);
	}

	public void OnComplete()
	{
        // Rounds the current stage down to a multiple of stageCount; e.g. stage 47 with stageCount
        // 10 gives 40.
        stat.stage  = ((int)MonoSingleton<UserDataManager>.i.stage) - ((int)MonoSingleton<UserDataManager>.i.stage) % SystemValueData.i.dragonData.stageCount;
		stat.type   = STAT_TYPE.COMPLETE;
		stat.damage	= 0;
		
		Save();
	}
}
