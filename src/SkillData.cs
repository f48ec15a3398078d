/*
 * Loads two tab-separated skill tables into in-memory lists and answers lookups by ID. The
 * constructor reads the main skill table through the inherited LoadFile, whose text the override
 * Load parses. It then reads the level table itself and parses it with LoadLevel. Both parsers
 * discard the first line as a header and skip short or ID-less rows. A parse failure is logged
 * rather than rethrown, so rows read before it stay in the list. The static i holds the shared
 * instance that Load creates and Clear drops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillData : TableData
{
	/// <summary>
	/// Shared instance; null until Load runs and again after Clear.
	/// </summary>
	public static SkillData i = null;

	public enum SKILL_TYPE
	{
		 NONE = 0
		,ARRAY    = 1  // 진열
		,HEAL     = 2  // 회복
		,SHIELD   = 3  // 보호막
		,STONE    = 4  // 와일드 스톤
		,BOLT     = 5  // 번개
	}

	/// <summary>
	/// One row of the skill table; the fields appear in the same order that Load consumes the
	/// columns.
	/// </summary>
	public class Data
	{
		public int ID;

		public int title_string = 0;
		public int sub_string = 0;
		public int link_skill_string1 = 0;
		public int link_skill_string2 = 0;
		public int link_skill_string3 = 0;
		/// <summary>
		/// The array sizes decide how many float columns Load reads: 2, 2, then 3.
		/// </summary>
		public float[]	skill_levle_up_point_1 = new float[2];
		public float[]	skill_levle_up_point_2 = new float[2];
		public float[]	skill_levle_up_point_3 = new float[3];
		public int skill_levle_up_min = 0;//타입1 최소
		public int skill_levle_up_max = 0;//타입1 맥스
		public int buy_diamond = 0;//적초기가
		public string UI_ICON;
		public string ICON;
		public string CONNECT_IMG;
		public string TRIGGER;
		public string CLICK_EFFECT;
		public string EFFECT;
		public string UI_SOUND;
	}
	/// <summary>
	/// Rows in file order; GetData returns the first one whose ID matches.
	/// </summary>
	public List<Data> dataList = new List<Data>();

	/// <summary>
	/// CASHS holds one cost per level, with level 1 at position 0.
	/// </summary>
	public class DataLevel
	{
		public int ID;
		public int LEVEL_MAX;
		/// <summary>
		/// Always LEVEL_MAX long; positions past the piped values in the row stay 0.
		/// </summary>
		public int[] CASHS;
		public int EQUIP_CASH;
	}
	public List<DataLevel> levelList = new List<DataLevel>();

	public SkillData()
	{
		LoadFile(GResourcePath.Table_Path, "SkillData");

		// The level table is read here rather than through LoadFile; a missing or empty asset
		// leaves levelList empty.
		TextAsset asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "SkillLevelDB", "table");
		if (asset != null && !string.IsNullOrEmpty(asset.text))
		{
			LoadLevel(asset.text);
		}
	}

	public static void Load()
	{
		i = new SkillData();
	}
	public static void Clear()
	{
		i = null;
	}

	// 처리
	public override void Load(string text)
	{
		try
		{
			_load.LoadStringScript loader = new _load.LoadStringScript(text);
			if (loader.IsLoad())
			{
				string[] args = null;
				// The first line is a header and is discarded.
				loader.ReadLine(ref args);
				while (loader.ReadLine(ref args))
				{
					// Only five columns are checked, but a full row consumes 23 cells; a shorter
					// row throws inside the loop, the catch logs it, and no later rows are read.
					if (args.Length < 5) continue;
					if (string.IsNullOrEmpty(args[0])) continue;

					int idx = 0;
					Data data = new Data();

					// idx walks the columns strictly in this order, so a column added to the table
					// needs a read inserted at the same position.
					data.ID = int.Parse(args[idx++]);

					data.title_string	= int.Parse(args[idx++]);
					data.sub_string		= int.Parse(args[idx++]);
					data.link_skill_string1	= int.Parse(args[idx++]);
					data.link_skill_string2	= int.Parse(args[idx++]);
					data.link_skill_string3 = int.Parse(args[idx++]);
					// The loop variable i hides the static field i inside these loops.
					for(int i=0; i<data.skill_levle_up_point_1.Length; i++)
						data.skill_levle_up_point_1[i] = float.Parse(args[idx++]);
					for(int i=0; i<data.skill_levle_up_point_2.Length; i++)
						data.skill_levle_up_point_2[i] = float.Parse(args[idx++]);
					for(int i=0; i<data.skill_levle_up_point_3.Length; i++)
						data.skill_levle_up_point_3[i] = float.Parse(args[idx++]);
					data.skill_levle_up_min	= int.Parse(args[idx++]);
					data.skill_levle_up_max	= int.Parse(args[idx++]);
					data.buy_diamond	= int.Parse(args[idx++]);

					data.UI_ICON		= args[idx++];
					data.ICON			= args[idx++];
					data.CONNECT_IMG	= args[idx++];
					data.TRIGGER		= args[idx++];
					data.CLICK_EFFECT	= args[idx++];
					data.EFFECT			= args[idx++];
					data.UI_SOUND		= args[idx++];

					dataList.Add(data);
				}
			}
		}
		catch(System.Exception e)
		{
			// Rows added before the failing one stay in dataList.
			Debug.LogError("SkillData.Load error = " + e.Message);
		}
	}

	/// <summary>
	/// Linear search; returns null when no row has the ID.
	/// </summary>
	public Data GetData(int ID)
	{	return dataList.Find(delegate(Data I){ return (I.ID == ID);} ); }

	void LoadLevel(string text)
	{
		try
		{
			_load.LoadStringScript loader = new _load.LoadStringScript(text);
			if (loader.IsLoad())
			{
				string[] args = null;
				loader.ReadLine(ref args);
				while (loader.ReadLine(ref args))
				{
					// Expected columns are ID, LEVEL_MAX, pipe-separated costs, and EQUIP_CASH.
					if (args.Length < 4) continue;
					if (string.IsNullOrEmpty(args[0])) continue;

					int idx = 0;
					DataLevel data = new DataLevel();

					data.ID = int.Parse(args[idx++]);
					data.LEVEL_MAX = int.Parse(args[idx++]);
					// Example: LEVEL_MAX 3 with "10|20" gives CASHS {10, 20, 0}; values beyond
					// LEVEL_MAX are ignored.
					string[] cashs = args[idx++].Split('|');
					data.CASHS = new int[data.LEVEL_MAX];
					for (int i=0; i<data.CASHS.Length; i++) 
					{
						if(i >= cashs.Length) 
							break;
						data.CASHS[i] = int.Parse(cashs[i]);
					}
					data.EQUIP_CASH = int.Parse(args[idx++]);

					levelList.Add(data);
				}
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("SkillData.Load error = " + e.Message);
		}
	}
	public DataLevel GetDataLevel(int ID)
	{	return levelList.Find(delegate(DataLevel I){ return (I.ID == ID);} ); }

	/// <summary>
	/// The level is 1-based: level 1 reads CASHS[0]. Returns 0 for an unknown ID or when level
	/// &gt; CASHS.Length; level 0 or less throws.
	/// </summary>
	public int GetDataLevelCash(int ID, int level)
	{	 
		DataLevel data = GetDataLevel(ID);
		if (data == null || data.CASHS.Length < level)
			return 0;
		return data.CASHS[level-1];
	}

}
