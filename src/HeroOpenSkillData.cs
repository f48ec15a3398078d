/*
 * Loads skill unlock rows and groups them by hero ID in dataDic, keeping file order within each
 * ID, so a skill can be found by hero and unlock level. Load and Clear set and drop the shared
 * instance i.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using _load;

public class HeroOpenSkillData : TableData
{
	public static HeroOpenSkillData i;

	public HeroOpenSkillData()
	{
		LoadFile(GResourcePath.Table_Path, "HeroOpenSkillData");
	}

	public static void Load()
	{
		HeroOpenSkillData.i = new HeroOpenSkillData();
	}

	public static void Clear()
	{
		HeroOpenSkillData.i = null;
	}

	/// <summary>
	/// The level is matched against Data.OPEN_LEVEL.
	/// </summary>
	public HeroOpenSkillData.Data GetData(int ID, int level)
	{
		List<HeroOpenSkillData.Data> dataList = this.GetDataList(ID);
		if (dataList == null)
		{
			return null;
		}
		return dataList.Find((HeroOpenSkillData.Data I) => I.OPEN_LEVEL == level);
	}

	/// <summary>
	/// Never returns null. An unknown ID gets an empty list that is stored in dataDic, so looking
	/// up a new ID adds an entry.
	/// </summary>
	public List<HeroOpenSkillData.Data> GetDataList(int ID)
	{
		if (!this.dataDic.ContainsKey(ID))
		{
			this.dataDic.Add(ID, new List<HeroOpenSkillData.Data>());
		}
		return this.dataDic[ID];
	}

	public override void Load(string text)
	{
		try
		{
			LoadStringScript loadStringScript = new LoadStringScript(text);
			if (loadStringScript.IsLoad())
			{
				string[] args = null;
				loadStringScript.ReadLine(ref args);
				// One header line is skipped; a row needs at least nine cells and a nonempty first
				// cell.
				while (loadStringScript.ReadLine(ref args))
				{
					if (args.Length >= 9 && !string.IsNullOrEmpty(args[0]))
					{
						int num = 0;
						HeroOpenSkillData.Data data = new HeroOpenSkillData.Data();
						data.INDEX = int.Parse(args[num++]);
						data.ID = int.Parse(args[num++]);
						data.TEXT_ID = int.Parse(args[num++]);
						data.OPEN_LEVEL = int.Parse(args[num++]);
						string[] array = args[num++].Split(new char[]
						{
							','
						});
						// Folds the comma-separated list into tribe flags, so "1,2" gives 1 | 2 =
						// 3. A 0 sets NONE and a 5 sets ALL, and either one stops the list: "2,0"
						// ends as NONE and "5,1" ends as ALL.
						foreach (string tribeText in array)
						{
							int num2 = int.Parse(tribeText);
							if (num2 == 0)
							{
								data.tribe = TARGET_TRIBE.NONE;
								break;
							}
							if (num2 == 5)
							{
								data.tribe = TARGET_TRIBE.ALL;
								break;
							}
							data.tribe |= (TARGET_TRIBE)(1 << num2 - 1);
						}
						data.attack_type = (ATTACK_RANGE_TYPE)int.Parse(args[num++]);
						data.class_type = (CHARACTER_CLASS)int.Parse(args[num++]);
						data.skill_option = int.Parse(args[num++]);
						data.value = double.Parse(args[num++]);
						data.open_grade = int.Parse(args[num++]);
						data.ICON = args[num++];
						// Rows with the same ID are appended in file order, so GetData returns the
						// earliest one with the matching OPEN_LEVEL.
						if (!this.dataDic.ContainsKey(data.ID))
						{
							this.dataDic.Add(data.ID, new List<HeroOpenSkillData.Data>());
						}
						this.dataDic[data.ID].Add(data);
					}
				}
			}
		}
		catch (Exception ex)
		{
			// A parse failure is logged and ends the load; rows read before it stay grouped.
			Debug.LogError("HeroOpenSkillData.Load error = " + ex.Message);
		}
	}

	public Dictionary<int, List<HeroOpenSkillData.Data>> dataDic = new Dictionary<int, List<HeroOpenSkillData.Data>>();

	public class Data
	{
		public int INDEX;

		public int ID;

		public int TEXT_ID;

		public int OPEN_LEVEL;

		public TARGET_TRIBE tribe;

		public ATTACK_RANGE_TYPE attack_type;

		public CHARACTER_CLASS class_type;

		public int skill_option;

		public double value;

		public int open_grade;

		public string ICON;
	}
}
