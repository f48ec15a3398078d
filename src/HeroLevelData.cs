/*
 * Loads per-level values, one for each star rank, plus level ranges mapped to wing counts, and
 * answers lookups by level. The constructor calls the base LoadFile for the level table and then
 * parses the wing table if its asset has text. Load and Clear set and drop the shared instance i.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using _load;

public class HeroLevelData : TableData
{
	public static HeroLevelData i;

	public HeroLevelData()
	{
		LoadFile(GResourcePath.Table_Path, "hero_level_up_data");
		TextAsset textAsset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "hero_wing_level_up_data", "table");
		if(textAsset != null && !string.IsNullOrEmpty(textAsset.text))
		{
			LoadWing(textAsset.text);
		}
	}

	public static void Load()
	{
		HeroLevelData.i = new HeroLevelData();
	}

	public static void Clear()
	{
		HeroLevelData.i = null;
	}

	public override void Load(string text)
	{
		try
		{
			LoadStringScript loadStringScript = new LoadStringScript(text);
			if(loadStringScript.IsLoad())
			{
				string[] args = null;
				// Two header lines are skipped.
				loadStringScript.ReadLine(ref args);
				loadStringScript.ReadLine(ref args);
				while(loadStringScript.ReadLine(ref args))
				{
					if(args.Length < 6)
					{
						continue;
					}
					if(string.IsNullOrEmpty(args[0]))
					{
						continue;
					}
					int num = 0;
					HeroLevelData.Data data = new HeroLevelData.Data();
					data.LEVEL = int.Parse(args[num++]);
					// Reads STAR_MAX columns after the level, each parsed with the invariant
					// culture.
					for(int j = 0; j < Local_Info.STAR_MAX; j++)
					{
						data.values[j] = double.Parse(args[num++], CultureInfo.InvariantCulture);
					}
					// A repeated LEVEL makes Add throw. The exception is logged and ends the load,
					// keeping earlier levels.
					this.dataDic.Add(data.LEVEL, data);
				}
			}
		}catch(Exception ex)
		{
			Debug.LogError("HeroLevelData.Load error = " + ex.Message);
		}
	}

	public double[] GetDataValue(int level)
	{
		if (!this.dataDic.ContainsKey(level))
		{
			return null;
		}
		return this.dataDic[level].values;
	}

	/// <summary>
	/// star counts from one, so star 1 reads values[0]. An unknown level gives 0.0, and a star
	/// outside 1 to STAR_MAX throws IndexOutOfRangeException.
	/// </summary>
	public double GetDataValue(int level, int star)
	{
		double[] dataValue = this.GetDataValue(level);
		if (dataValue == null)
		{
			return 0.0;
		}
		return dataValue[star - 1];
	}

	public void LoadWing(string text)
	{
		int min = 0;
		try
		{
			LoadStringScript loadStringScript = new LoadStringScript(text);
			if(loadStringScript.IsLoad())
			{
				string[] args = null;
				loadStringScript.ReadLine(ref args);
				loadStringScript.ReadLine(ref args);
				while(loadStringScript.ReadLine(ref args))
				{
					if(args.Length < 3)
					{
						continue;
					}
					if(string.IsNullOrEmpty(args[0]))
					{
						continue;
					}
					int num = 0;
					HeroLevelData.WingData wingData = new HeroLevelData.WingData();
					wingData.Min = int.Parse(args[num++]);
					min = wingData.Min;
					wingData.Max = int.Parse(args[num++]);
					wingData.Wing = long.Parse(args[num++]);
					this.wingList.Add(wingData);
				}
			}
		}catch(Exception ex)
		{
			Debug.LogError(string.Format("HeroLevelData.Load min({0} error = {1}", min, ex.Message));
		}
	}

	public HeroLevelData.WingData GetWingData(int level)
	{
		// Min and Max are both inclusive, and the first matching row in file order wins.
		return this.wingList.Find((HeroLevelData.WingData I) => I.Min <= level && level <= I.Max);
	}

	public long GetWingNum(int level)
	{
		HeroLevelData.WingData wingData = this.GetWingData(level);
		// Levels outside every wing range fall back to 3 wings.
		if (wingData == null)
		{
			return 3L;
		}
		return wingData.Wing;
	}

	public HeroLevelData.WingData[] GetWingDatas(int min, int max)
	{
		// Keeps every range that overlaps min..max at all: with rows 1-10 and 11-20, asking for
		// 8..12 returns both.
		List<HeroLevelData.WingData> list = this.wingList.FindAll((HeroLevelData.WingData I) => min <= I.Max && I.Min <= max);
		return list.ToArray();
	}

	public Dictionary<int, HeroLevelData.Data> dataDic = new Dictionary<int, HeroLevelData.Data>();

	public List<HeroLevelData.WingData> wingList = new List<HeroLevelData.WingData>();

	public class Data
	{
		public int LEVEL;

		public double[] values = new double[Local_Info.STAR_MAX];
	}

	public class WingData
	{
		public int Min;

		public int Max;

		public long Wing;
	}
}
