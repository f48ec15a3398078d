/*
 * Loads three tables into lists at construction and serves lookups over them: worlds, monster
 * deployments, and treasure objects. LoadWord also gives each world a consecutive range of stage
 * numbers, so GetWorldDataStage can map a stage back to its world. The world and deploy parsers
 * skip two header lines and the treasure parser skips one. Each parser logs a parse error and
 * keeps the rows read before it. The static i holds the instance that Load creates and Clear
 * releases; the override Load is empty because the constructor does all the loading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class StageData : TableData
{
	public static StageData i = null;

	public enum DEPLOY_TYPE
	{
		GROUP        = 0
		,MONSTER      = 1
	}
	public class WorldData 
	{
		public int ID;
		public DEPLOY_TYPE deploy_type = DEPLOY_TYPE.GROUP;
		public int deploy_start = 0;
		public int deploy_end = 0;
		/// <summary>
		/// Raised to at least 1 by LoadWord; multiplies the deploy range when stage numbers are
		/// assigned.
		/// </summary>
		public int stage_repetition = 0;
		public string stage_map;
		public string bgm_sound;
		/// <summary>
		/// hp_add and the other percentage columns are stored divided by 100, so 150 in the table
		/// becomes 1.5.
		/// </summary>
		public double hp_add;
		public double atk_add;
		public double def_physics_add;
		public double def_magic_add;
		public double soldier_level;
		public float appearance_time;
		public string boss_file;
		public double boss_level;
		public int boss_skill;
		public float boss_block_skill_resist_1;
		public float boss_block_skill_resist_2;
		public float boss_block_skill_resist_3;
		public int monster_skill;
		/// <summary>
		/// Not table columns; LoadWord computes them as an inclusive stage range.
		/// </summary>
		public int stage_min = 0;
		public int stage_max = 0;

		// 1. 고유값
		// [M] 3	ID				
		// [M] 4	deploy_type		
		// [M] 5	deploy_start	
		// [M] 6	deploy_end		
		// [M] 7	stage_repetition
		// [M] 8	stage_map		
		// [M] 9	bgm_sound		
		// [M] 10	hp_add			
		// [M] 11	atk_add			
		// [M] 12	d def_physics_add	
		// [M] 13	d def_magic_add	
		// [M] 14	d soldier_level	
		// [M] 15	d appearance_time	
		// [M] 16	d boss_file	
		// [M] 17	d boss_level	
		// [M] 18	d boss_skill	
		// [M] 19	d boss_block_skill_resist_1	
		// [M] 20	d boss_block_skill_resist_2	
		// [M] 21	d boss_block_skill_resist_3	
		// [M] 22	d monster_skill	
	}
	/// <summary>
	/// File order matters: stage ranges are built in this order, and GetWorldDataStageLast takes
	/// the final entry.
	/// </summary>
	public List<WorldData> worldList = new List<WorldData>();
	public StageData()
	{
		string text = GetText(GResourcePath.Table_Path, "world");
		LoadWord(text);

		text = GetText(GResourcePath.Table_Path, "Deploy");
		LoadDeploy(text);

		text = GetText(GResourcePath.Table_Path, "StageBomulData");
		LoadBomul(text);
	}

	public static void Load()
	{
		i = new StageData();
	}
	public static void Clear()
	{
		i = null;
	}

	// 처리
	public override void Load(string text)
	{
	}

	/// <summary>
	/// Binary-searches the worlds by soldier_level, which assumes the list ascends by that value,
	/// and logs the elapsed time. Example: levels 10, 20, 30, 40, 50 and level 35 visit indexes 2,
	/// 3, then 2, returning the level-30 world. An empty list throws at datas[idx].
	/// </summary>
	public WorldData GetSerchLeveWorldData(int level)
	{
		WorldData[] datas = worldList.ToArray();
		long startTicks = GDateTime.Now.Ticks;

		// idx stays 0 when the list has a single entry, because GetScrch returns without moving
		// it.
		int idx = 0;
		GetScrch(ref idx, 0, datas.Length - 1, level, datas);

		WorldData data = datas[idx];

		Debug.Log("serch millisecond : " + (GDateTime.Now.Ticks - startTicks));

		return data;
	}
	/// <summary>
	/// Each call sets idx to the midpoint and stops when the midpoint meets a bound or equals level
	/// exactly. The bound passed down includes the midpoint, so the range narrows until only two
	/// adjacent indexes remain.
	/// </summary>
	void GetScrch(ref int idx, int min, int max, int level, WorldData[] datas)
	{
		if (min >= max) return;

		idx = min + (max - min) / 2;

		if (idx == min || idx == max)
			return;

		if (level < datas[idx].soldier_level)
		{
			GetScrch(ref idx, min, idx, level, datas);
		}
		else if (datas[idx].soldier_level < level)
		{
			GetScrch(ref idx, idx, max, level, datas);
		}
	}

	public void LoadWord(string text)
	{
		int _id = 0;
		try
		{
			_load.LoadStringScript loader = new _load.LoadStringScript(text);
			if (loader.IsLoad())
			{
				int min = 0;
				string[] args = null;
				// Two header lines are discarded before the data rows.
				loader.ReadLine(ref args);
				loader.ReadLine(ref args);
				while (loader.ReadLine(ref args))
				{
					// A full row consumes 20 cells; a row that passes this 8-cell check but is
					// shorter throws, and the catch ends the load.
					if (args.Length < 8) continue;
					if (string.IsNullOrEmpty(args[0])) continue;

					int idx = 0;
					WorldData data = new WorldData();

					// 1. 고유값
					// [M] 3	ID				
					// [M] 4	deploy_type		
					// [M] 5	deploy_start	
					// [M] 6	deploy_end		
					// [M] 7	stage_repetition
					// [M] 8	stage_map		
					// [M] 9	bgm_sound		
					// [M] 10	hp_add			
					// [M] 11	atk_add			
					// [M] 12	d def_physics_add	
					// [M] 13	d def_magic_add	
					// [M] 14	d soldier_level	
					// [M] 15	d appearance_time	
					// [M] 16	d boss_file	
					// [M] 17	d boss_level	
					// [M] 18	d boss_skill	
					// [M] 19	d boss_block_skill_resist_1	
					// [M] 20	d boss_block_skill_resist_2	
					// [M] 21	d boss_block_skill_resist_3	
					// [M] 22	d monster_skill	

					data.ID			= int.Parse(args[idx++]);
					// Kept so the error log names the row being parsed, or the previous row if
					// this ID itself fails to parse.
					_id = data.ID;
					data.deploy_type	= (DEPLOY_TYPE)int.Parse(args[idx++]);
					data.deploy_start= int.Parse(args[idx++]);
					data.deploy_end	= int.Parse(args[idx++]);
					// A repetition below 1 is raised to 1.
					data.stage_repetition = Mathf.Max(1, int.Parse(args[idx++]));
					data.stage_map	= args[idx++];
					data.bgm_sound   = args[idx++];
					// Invariant culture keeps "." as the decimal separator whatever the device
					// locale is; LoadBomul passes no culture.
					data.hp_add  = float.Parse(args[idx++], CultureInfo.InvariantCulture) * 0.01f;
					data.atk_add = float.Parse(args[idx++], CultureInfo.InvariantCulture) * 0.01f;
					data.def_physics_add = float.Parse(args[idx++], CultureInfo.InvariantCulture) * 0.01f;
					data.def_magic_add 	= float.Parse(args[idx++], CultureInfo.InvariantCulture) * 0.01f;
					// soldier_level and boss_level are kept as read, without the 0.01 scaling.
					data.soldier_level = double.Parse(args[idx++], CultureInfo.InvariantCulture);
					data.appearance_time = float.Parse(args[idx++], CultureInfo.InvariantCulture) * 0.01f;
					data.boss_file		= args[idx++];
					data.boss_level  = double.Parse(args[idx++], CultureInfo.InvariantCulture);
					data.boss_skill  = int.Parse(args[idx++]);
					data.boss_block_skill_resist_1 = float.Parse(args[idx++], CultureInfo.InvariantCulture) * 0.01f;
					data.boss_block_skill_resist_2 = float.Parse(args[idx++], CultureInfo.InvariantCulture) * 0.01f;
					data.boss_block_skill_resist_3 = float.Parse(args[idx++], CultureInfo.InvariantCulture) * 0.01f;
					data.monster_skill = int.Parse(args[idx++]);

					// Example: deploy_start 5, deploy_end 7, repetition 2 and a previous max of 10
					// give count 3, stage_min 11 and stage_max 16; the next world then starts at
					// 17.
					int count = 1 + (data.deploy_end - data.deploy_start);
					data.stage_min = min + 1;
					// Mathf.Max keeps each world at least one stage long, even when deploy_end is
					// below deploy_start.
					data.stage_max = min + Mathf.Max(1, data.stage_repetition * count);
					min = data.stage_max;

					worldList.Add(data);
				}
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError(string.Format("StageData.Load ID({0}) error = {1}", _id, e.Message));
		}
	}

	public WorldData GetWorldData(int ID)
	{	return worldList.Find(delegate(WorldData I){ return (I.ID == ID);} ); }
	/// <summary>
	/// Returns the first world whose inclusive range contains stage, or null for a stage below 1 or
	/// beyond the last world.
	/// </summary>
	public WorldData GetWorldDataStage(int stage)
	{	
		return worldList.Find(delegate(WorldData I){ 
			return (I.stage_min <= stage && stage <= I.stage_max);
		});
	}
	/// <summary>
	/// Throws when worldList is empty.
	/// </summary>
	public WorldData GetWorldDataStageLast()
	{	return worldList[worldList.Count - 1]; }

	/// <summary>
	/// This is the highest stage number, because the ranges ascend in file order.
	/// </summary>
	public int GetLoastStage()
	{
		WorldData world = GetWorldDataStageLast();
		return world.stage_max;
	}

	/// <summary>
	/// monsters_ID and monsters_count are parallel arrays: index k pairs a monster ID with its
	/// count.
	/// </summary>
	public class DeployData 
	{
		public int ID;
		public int group;
		public int[] monsters_ID;
		public int[] monsters_count;
	}
	public List<DeployData> deployList = new List<DeployData>();
	public void LoadDeploy(string text)
	{
		try
		{
			_load.LoadStringScript loader = new _load.LoadStringScript(text);
			if (loader.IsLoad())
			{
				string[] args = null;
				loader.ReadLine(ref args);
				loader.ReadLine(ref args);

				while (loader.ReadLine(ref args))
				{
					if (args.Length < 3) continue;
					if (string.IsNullOrEmpty(args[0])) continue;

					int idx = 0;
					DeployData data = new DeployData();
					data.ID 	= int.Parse(args[idx++]);
					data.group= int.Parse(args[idx++]);

					var monsters = new List<int>();
					var counts = new List<int>();
					// Reads ID/count pairs until a blank cell, the end of the row, or an ID below
					// 100000, which is consumed but not stored. Example: cells 100001, 3, 100002,
					// 5, 0 yield two monsters with counts 3 and 5. An ID with no count after it
					// throws and ends the load.
					while (idx < args.Length) 
					{
						if (args[idx] == null || args[idx].Trim().Length == 0) break;
						int _id = int.Parse(args[idx++]);
						if (_id < 100000)  break;
						int _count = int.Parse(args[idx++]);
						monsters.Add(_id);
						counts.Add(_count);
					}
					data.monsters_ID = monsters.ToArray();
					data.monsters_count = counts.ToArray();

					deployList.Add(data);
				}
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("StageData.Load error = " + e.Message);
		}
	}
	public DeployData GetDeployData(int ID)
	{	return deployList.Find(delegate(DeployData I){ return (I.ID == ID);} ); }
	/// <summary>
	/// Returns the deployments whose ID lies in the inclusive range, sorted by ID; returns an empty
	/// list when none match.
	/// </summary>
	public List<DeployData> GetDeployData(int min, int max)
	{	 
		List<DeployData> result = deployList.FindAll(delegate(DeployData I){ return (min <= I.ID && I.ID <= max);} ); 
		result.Sort(delegate(DeployData a, DeployData b){
			return a.ID.CompareTo(b.ID);
		});
		return result;
	}
	/// <summary>
	/// Works like the range overload but selects by group.
	/// </summary>
	public List<DeployData> GetDeployGroup(int group)
	{	 
		List<DeployData> result = deployList.FindAll(delegate(DeployData I){ return (I.group == group);} ); 
		result.Sort(delegate(DeployData a, DeployData b){
			return a.ID.CompareTo(b.ID);
		});
		return result;
	}


	public class StageBomulData 
	{
		public int ID;
		public int TYPE = 0;
		public float persent = 1.0f;
		public int coolTime = 5;
		public bool popup = false;
		public int ruby = 0;
		public float gold = 0f;
		public string objName = string.Empty;
	}
	public void LoadBomul(string text)
	{
		try
		{
			_load.LoadStringScript loader = new _load.LoadStringScript(text);
			if (loader.IsLoad())
			{
				string[] args = null;
				// Only one header line here, unlike the world and deploy tables.
				loader.ReadLine(ref args);
				while (loader.ReadLine(ref args))
				{
					if (args.Length < 8) continue;
					if (string.IsNullOrEmpty(args[0])) continue;

					int idx = 0;
					StageBomulData data = new StageBomulData();
					data.ID	= int.Parse(args[idx++]);
					data.TYPE = int.Parse(args[idx++]);
					// Parsed with the current culture, unlike the world table's numbers.
					data.persent = float.Parse(args[idx++]);
					data.coolTime = int.Parse(args[idx++]);

					// Any positive value turns popup on.
					data.popup = int.Parse(args[idx++]) > 0;
					data.ruby = int.Parse(args[idx++]);
					data.gold = float.Parse(args[idx++]);
					data.objName = args[idx++];

					bomulList.Add(data);
				}
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("StageData.Load error = " + e.Message);
		}
	}
	public StageBomulData GetBomulData(int ID)
	{	return bomulList.Find(delegate(StageBomulData I){ return (I.ID == ID);} ); }
	/// <summary>
	/// Filled by LoadBomul in file order; GetBomulData returns the first match or null.
	/// </summary>
	public List<StageBomulData> bomulList = new List<StageBomulData>();
}
