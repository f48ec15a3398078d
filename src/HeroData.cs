/*
 * Loads hero tables from text assets into lists and lookup maps, and answers lookups against them.
 * The constructor calls the base LoadFile for the hero table, then reads four more tables through
 * GResourceManager, each parsed only when its asset exists and has text. Each loader skips header
 * lines, skips short rows and rows whose first cell is empty, and appends one object per row in
 * file order. Load replaces the shared instance i with a freshly built one and Clear drops it, so
 * i must be set by Load before it is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using _load;

public class HeroData : TableData
{
	/// <summary>
	/// Shared instance; null until Load runs and again after Clear.
	/// </summary>
	public static HeroData i;

	public HeroData()
	{
		LoadFile(GResourcePath.Table_Path, "HeroData");
		// Each extra table is optional: a missing or empty asset leaves its list empty instead of
		// failing construction.
		TextAsset textAsset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "HeroDB", "table");
		if(textAsset != null && !string.IsNullOrEmpty(textAsset.text))
		{
			LoadHeroDB(textAsset.text);
		}
		textAsset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "HeroUpgradeDB", "table");
		if(textAsset != null && !string.IsNullOrEmpty(textAsset.text))
		{
			LoadHeroUpgradeDB(textAsset.text);
		}
		textAsset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "hero_evolution", "table");
		if(textAsset != null && !string.IsNullOrEmpty(textAsset.text))
		{
			LoadEvolution(textAsset.text);
		}
		textAsset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Table_Path, "Hero_skill_datas", "table");
		if(textAsset != null && !string.IsNullOrEmpty(textAsset.text))
		{
			LoadHeroSkill(textAsset.text);
		}
	}

	public static void Load()
	{
		HeroData.i = new HeroData();
	}

	public static void Clear()
	{
		HeroData.i = null;
	}

	/// <summary>
	/// Returns the heroes that Load grouped under this hero_evolution_grade value, or null when no
	/// hero with a nonzero tribe has it.
	/// </summary>
	public List<HeroData.Data> GetEvolution(int evolution)
	{
		if (!this.evolutionMap.ContainsKey(evolution))
		{
			return null;
		}
		return this.evolutionMap[evolution];
	}

	/// <summary>
	/// Parses the main hero table into one Data per row, reading columns strictly in order through
	/// the num cursor. A parse failure ends the whole load at that row: rows already added stay,
	/// and the exception is discarded without logging.
	/// </summary>
	public override void Load(string text)
	{
		try
		{
			LoadStringScript loadStringScript = new LoadStringScript(text);
			if(loadStringScript.IsLoad())
			{
				string[] args = null;
				// Discards the header line.
				loadStringScript.ReadLine(ref args);
				while(loadStringScript.ReadLine(ref args))
				{
					if(args.Length < 60)
					{
						continue;
					}
					if(string.IsNullOrEmpty(args[0]))
					{
						continue;
					}
					int num = 0;
					HeroData.Data data = new HeroData.Data();
					data.ID = int.Parse(args[num++]);
					data.TEXT_ID = int.Parse(args[num++]);
					data.ICON = args[num++];
					data.FILE = args[num++];
					data.hero_base = int.Parse(args[num++]);
					data.hero_evolution_key = int.Parse(args[num++]);
					data.hero_evolution_grade = int.Parse(args[num++]);
					data.hero_rarity = int.Parse(args[num++]);
					int attackType = int.Parse(args[num++]);
					// A raw 0 becomes DAMAGE_TYPE value 2 and any other value becomes 1, so raw 1
					// and raw 3 both give 1.
					data.hero_attack_type = (DAMAGE_TYPE)(attackType == 0 ? 2 : 1);
					data.attack_class_type = (ATTACK_CLASS_TYPE)int.Parse(args[num++]);
					// Range and move-way columns are stored one above the raw value, so a raw 0
					// becomes enum value 1.
					data.attack_range_type = (ATTACK_RANGE_TYPE)(int.Parse(args[num++]) + 1);
					data.move_way = (ATTACK_CLASS_TYPE)(int.Parse(args[num++]) + 1);
					data.hero_gender = int.Parse(args[num++]);
					int tribe = int.Parse(args[num++]);
					// Turns a one-based tribe number into a single flag bit. Subtraction binds
					// tighter than shift, so this is 1 << (tribe - 1): raw 0 stays 0, raw 1 gives
					// 1 and raw 3 gives 4.
					data.TRIBE = (CHARACTER_TRIBE)(tribe == 0 ? 0 : 1 << tribe - 1);
					data.STAR = int.Parse(args[num++]);
					data.hero_max_grade = int.Parse(args[num++]);
					// Percent columns become fractions, so 95 becomes 0.95.
					data.accuracy_rate = float.Parse(args[num++]) * 0.01f;
					data.avoidance_rate = float.Parse(args[num++]) * 0.01f;
					data.hero_max_level = int.Parse(args[num++]);
					data.base_atk = int.Parse(args[num++]);
					data.base_hp = int.Parse(args[num++]);
					data.base_def = int.Parse(args[num++]);
					data.base_magic_def = int.Parse(args[num++]);
					data.base_move_speed = int.Parse(args[num++]);
					data.base_cri_probability = float.Parse(args[num++]);
					data.base_cri_atk = float.Parse(args[num++]);
					data.stun_resist = float.Parse(args[num++]);
					data.provoke_resist = float.Parse(args[num++]);
					data.paralysis_resist = float.Parse(args[num++]);
					data.freeze_resist = float.Parse(args[num++]);
					data.curse_resist = float.Parse(args[num++]);
					data.push_resist = float.Parse(args[num++]);
					data.blew_resist = float.Parse(args[num++]);
					data.blood_resist = float.Parse(args[num++]);
					data.fence_resist = float.Parse(args[num++]);
					data.daze_resist = float.Parse(args[num++]);
					data.slow_resist = float.Parse(args[num++]);
					data.fire_resist = float.Parse(args[num++]);
					data.water_resist = float.Parse(args[num++]);
					data.base_revival_time = float.Parse(args[num++]);
					data.up_atk = double.Parse(args[num++]) * 0.01f;
					data.up_hp = double.Parse(args[num++]) * 0.01f;
					data.up_def = double.Parse(args[num++]) * 0.01f;
					data.up_magic_def = double.Parse(args[num++]) * 0.01f;
					data.up_tempered_atk = double.Parse(args[num++]) * 0.01f;
					data.up_tempered_hp = double.Parse(args[num++]) * 0.01f;
					data.up_tempered_def = double.Parse(args[num++]) * 0.01f;
					data.up_tempered_magic_def = double.Parse(args[num++]) * 0.01f;
					// Only this column uses the invariant culture, so "1.5" always means 1.5 and
					// becomes 150; the other numeric columns use the current culture's decimal
					// separator.
					data.base_atk_range = float.Parse(args[num++], CultureInfo.InvariantCulture) * 100f;
					data.base_atk_spd = float.Parse(args[num++]) * 100f;
					data.base_atk_delay = float.Parse(args[num++]);
					data.base_atk_type = (ATTACK_COLLIDER_TYPE)int.Parse(args[num++]);
					data.profile_string = int.Parse(args[num++]);
					data.normal_action_skil_key = int.Parse(args[num++]);
					data.super_action_skil_key = int.Parse(args[num++]);
					data.SKILL_ID = int.Parse(args[num++]);
					// Consumes five consecutive columns, one for each slot of skill_key_special.
					for(int j = 0; j < data.skill_key_special.Length; j++)
					{
						data.skill_key_special[j] = int.Parse(args[num++]);
					}
					data.level_up_gold_key = int.Parse(args[num++]);
					data.tempered_key = int.Parse(args[num++]);
					data.SCALE = float.Parse(args[num++]) * 0.01f;
					data.atk_sound = args[num++];
					data.die_sound = args[num++];
					// drawing_motion is optional; a row that ends after the die sound leaves it
					// null.
					if(num < args.Length)
					{
						data.drawing_motion = args[num++];
					}
					this.dataList.Add(data);
					// Heroes with tribe 0 stay in dataList for GetData but are left out of both
					// evolutionMap and gradeMap.
					if(data.TRIBE != 0)
					{
						if(!this.evolutionMap.ContainsKey(data.hero_evolution_grade))
						{
							this.evolutionMap.Add(data.hero_evolution_grade, new List<HeroData.Data>());
						}
						this.evolutionMap[data.hero_evolution_grade].Add(data);
					}
					if(data.TRIBE != 0)
					{
						if(!this.gradeMap.ContainsKey(data.STAR))
						{
							this.gradeMap.Add(data.STAR, new List<HeroData.Data>());
						}
						this.gradeMap[data.STAR].Add(data);
					}
				}
			}
		}catch(Exception)
		{
		}
	}

	/// <summary>
	/// Linear search: returns the first hero with this ID, or null when none matches.
	/// </summary>
	public HeroData.Data GetData(int ID)
	{
		return this.dataList.Find((HeroData.Data I) => I.ID == ID);
	}

	/// <summary>
	/// There is no presence check, so a STAR held by no hero with a nonzero tribe makes the
	/// Dictionary indexer throw KeyNotFoundException.
	/// </summary>
	public List<HeroData.Data> GetGradeData(int grade)
	{
		return this.gradeMap[grade];
	}

	/// <summary>
	/// Sorts a copy, so dataList keeps its file order. List.Sort is not stable, so heroes that the
	/// comparer rates equal may come back in any order.
	/// </summary>
	public List<HeroData.Data> GetSort(Comparison<HeroData.Data> comparer)
	{
		List<HeroData.Data> list = new List<HeroData.Data>(this.dataList);
		list.Sort(comparer);
		return list;
	}

	/// <summary>
	/// Parses the shop table into heroList, six columns per row after one header line. A parse
	/// failure stops the load at that row and keeps earlier rows, with nothing logged.
	/// </summary>
	private void LoadHeroDB(string text)
	{
		try
		{
			LoadStringScript loadStringScript = new LoadStringScript(text);
			if(loadStringScript.IsLoad())
			{
				string[] args = null;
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
					HeroData.HeroDB heroDB = new HeroData.HeroDB();
					heroDB.ID = int.Parse(args[num++]);
					// This column is text matched against MONEY_TYPE names, not a number.
					heroDB.SHOP_BUY_TYPE_CASH = GetStringToType(args[num++]);
					heroDB.SHOP_BUY_NUM_CASH = int.Parse(args[num++]);
					heroDB.EQUIP_BUY_MEDAL = int.Parse(args[num++]);
					heroDB.UPGRADE_ID = int.Parse(args[num++]);
					heroDB.UPGRADE_GEM = int.Parse(args[num++]);
					this.heroList.Add(heroDB);
				}
			}
		}catch(Exception)
		{
		}
	}

	public HeroData.HeroDB GetHeroDB(int ID)
	{
		return this.heroList.Find((HeroData.HeroDB I) => I.ID == ID);
	}

	/// <summary>
	/// Parses four columns per row after one header line. The grade column is text that
	/// GetStringToGrade turns into 1 to 5. Failures behave as in LoadHeroDB.
	/// </summary>
	private void LoadHeroUpgradeDB(string text)
	{
		try
		{
			LoadStringScript loadStringScript = new LoadStringScript(text);
			if(loadStringScript.IsLoad())
			{
				string[] args = null;
				loadStringScript.ReadLine(ref args);
				while(loadStringScript.ReadLine(ref args))
				{
					if(args.Length < 4)
					{
						continue;
					}
					if(string.IsNullOrEmpty(args[0]))
					{
						continue;
					}
					int num = 0;
					HeroData.HeroUpgradeDB upgradeDB = new HeroData.HeroUpgradeDB();
					upgradeDB.I_GRADE = GetStringToGrade(args[num++]);
					upgradeDB.USE_UPGRADE_TICKET = int.Parse(args[num++]);
					upgradeDB.USE_UPGRADE_MATERIAL = int.Parse(args[num++]);
					upgradeDB.USE_UPGRADE_REFRESH_GEM = int.Parse(args[num++]);
					this.heroUpgradeList.Add(upgradeDB);
				}
			}
		}catch(Exception)
		{
		}
	}

	/// <summary>
	/// Matches the number GetStringToGrade produced; a row whose grade text held no grade word has
	/// grade 0.
	/// </summary>
	public HeroData.HeroUpgradeDB GetHeroUpgradeDB(int GRADE)
	{
		return this.heroUpgradeList.Find((HeroData.HeroUpgradeDB I) => I.I_GRADE == GRADE);
	}

	/// <summary>
	/// Case-sensitive substring tests run in order from ONE to FIVE, and the first word found wins:
	/// "GRADE_THREE" gives 3, and text with none of the words gives 0.
	/// </summary>
	private int GetStringToGrade(string grad)
	{
		int grade = 0;
		if(grad.Contains("ONE"))
		{
			grade = 1;
		}
		else if(grad.Contains("TWO"))
		{
			grade = 2;
		}
		else if(grad.Contains("THREE"))
		{
			grade = 3;
		}
		else if(grad.Contains("FOUR"))
		{
			grade = 4;
		}
		else if(grad.Contains("FIVE"))
		{
			grade = 5;
		}
		return grade;
	}

	/// <summary>
	/// Looks up by the evolution table's key column, not by hero_evolution_grade; returns null when
	/// no row has it.
	/// </summary>
	public HeroData.HeroEvolutionData GetEvolutionData(int evolution)
	{
		return this.heroEvolutionList.Find((HeroData.HeroEvolutionData I) => I.key == evolution);
	}

	/// <summary>
	/// Parses the evolution table after two header lines. Each row has exactly 25 columns: key,
	/// title, memo, four skill keys, five groups of type, key and value, then change type, value
	/// and string (3 + 4 + 15 + 3).
	/// </summary>
	private void LoadEvolution(string text)
	{
		// Holds the last key that parsed, so the error log names the failing row. If that row's
		// own key failed to parse, it names the previous row instead, or 0 if no row got that far.
		int key = 0;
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
					if(args.Length < 25)
					{
						continue;
					}
					if(string.IsNullOrEmpty(args[0]))
					{
						continue;
					}
					int num = 0;
					HeroData.HeroEvolutionData evolutionData = new HeroData.HeroEvolutionData();
					evolutionData.key = int.Parse(args[num++]);
					key = evolutionData.key;
					evolutionData.title = int.Parse(args[num++]);
					evolutionData.memo = int.Parse(args[num++]);
					for(int j = 0; j < 4; j++)
					{
						evolutionData.skill[j] = int.Parse(args[num++]);
					}
					for(int j = 0; j < 5; j++)
					{
						// A new object for each slot, so rows never share hero_data entries.
						HeroData.HeroEvolutionData.Data heroData = new HeroData.HeroEvolutionData.Data();
						heroData.hero_type = int.Parse(args[num++]);
						heroData.hero_key = int.Parse(args[num++]);
						heroData.hero_value = int.Parse(args[num++]);
						evolutionData.hero_data[j] = heroData;
					}
					evolutionData.change_type = (MONEY_TYPE)int.Parse(args[num++]);
					evolutionData.change_value = int.Parse(args[num++]);
					evolutionData.change_string = int.Parse(args[num++]);
					this.heroEvolutionList.Add(evolutionData);
				}
			}
		}catch(Exception ex)
		{
			// Logs and stops, so rows after the failing one are not loaded.
			Debug.LogError(string.Format("HeroData.LoadEvolution key({0}) error = {1}", key, ex.Message));
		}
	}

	/// <summary>
	/// Walks MONEY_TYPE upward from GOLD and returns the first value whose name occurs inside s. If
	/// nothing matches up to value 10, the loop leaves type at 11, and that value is returned.
	/// Because Contains is a substring test, a name found inside a longer cell text also matches.
	/// </summary>
	private MONEY_TYPE GetStringToType(string s)
	{
		MONEY_TYPE type = MONEY_TYPE.GOLD;
		while((int)type < 11)
		{
			if(s.Contains(type.ToString()))
			{
				break;
			}
			type++;
		}
		return type;
	}

	/// <summary>
	/// Parses the skill table after two header lines. A row holds fifteen single columns with the
	/// tribe list ninth, then five groups of option type, time and value, then the sound name.
	/// </summary>
	private void LoadHeroSkill(string text)
	{
		int key = 0;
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
					if(args.Length < 6)
					{
						continue;
					}
					if(string.IsNullOrEmpty(args[0]))
					{
						continue;
					}
					int num = 0;
					HeroData.HeroSkillData skillData = new HeroData.HeroSkillData();
					skillData.key = int.Parse(args[num++]);
					key = skillData.key;
					skillData.TEXT_ID = int.Parse(args[num++]);
					skillData.cooltime = float.Parse(args[num++]);
					skillData.condition = float.Parse(args[num++]);
					skillData.condition_value = float.Parse(args[num++]);
					skillData.skill_range_type = float.Parse(args[num++]);
					skillData.skill_hero_range = float.Parse(args[num++]);
					skillData.target_choice_array = (TARGET_CHOICE)int.Parse(args[num++]);
					skillData.target_choice = TARGET_TRIBE.NONE;
					// The tribe cell is a comma-separated list of numbers folded into one flag
					// set, so "1,3" gives 1 | 4 = 5.
					string[] tribes = args[num++].Split(new char[] { ',' });
					foreach(string tribeText in tribes)
					{
						int tribe = int.Parse(tribeText);
						// A 0 adds nothing and a 5 adds ALL. Numbers above 5 are shifted one place
						// less than 1 to 4 are, so 4 gives 1 << 3 = 8 and 6 gives 1 << 4 = 16.
						if(tribe == 0)
						{
							continue;
						}
						if(tribe == 5)
						{
							skillData.target_choice |= TARGET_TRIBE.ALL;
						}
						else if(tribe > 5)
						{
							skillData.target_choice |= (TARGET_TRIBE)(1 << tribe - 2);
						}
						else
						{
							skillData.target_choice |= (TARGET_TRIBE)(1 << tribe - 1);
						}
					}
					skillData.target_selection = int.Parse(args[num++]);
					skillData.target_selection_value = int.Parse(args[num++]);
					skillData.target_count = int.Parse(args[num++]);
					skillData.attack_attribute = float.Parse(args[num++]);
					skillData.skill_value_type = int.Parse(args[num++]);
					skillData.skill_value = float.Parse(args[num++]);
					// Each pass reads three columns and fills the same index in the three option
					// arrays.
					for(int j = 0; j < 5; j++)
					{
						skillData.option_type[j] = int.Parse(args[num++]);
						skillData.option_time[j] = float.Parse(args[num++]);
						skillData.option_value[j] = double.Parse(args[num++]);
					}
					skillData.skill_sound = args[num++];
					this.heroSkillList.Add(skillData);
				}
			}
		}catch(Exception ex)
		{
			Debug.LogError(string.Format("HeroData.LoadHeroSkill key({0}) error = {1}", key, ex.Message));
		}
	}

	/// <summary>
	/// Returns the first skill with this key, or null.
	/// </summary>
	public HeroData.HeroSkillData GetHeroSkillData(int ID)
	{
		return this.heroSkillList.Find((HeroData.HeroSkillData I) => I.key == ID);
	}

	/// <summary>
	/// Every hero row that parsed, in file order.
	/// </summary>
	public List<HeroData.Data> dataList = new List<HeroData.Data>();

	/// <summary>
	/// Heroes with a nonzero TRIBE, grouped by STAR.
	/// </summary>
	public Dictionary<int, List<HeroData.Data>> gradeMap = new Dictionary<int, List<HeroData.Data>>();

	/// <summary>
	/// Heroes with a nonzero TRIBE, grouped by hero_evolution_grade.
	/// </summary>
	public Dictionary<int, List<HeroData.Data>> evolutionMap = new Dictionary<int, List<HeroData.Data>>();

	public List<HeroData.HeroDB> heroList = new List<HeroData.HeroDB>();

	public List<HeroData.HeroUpgradeDB> heroUpgradeList = new List<HeroData.HeroUpgradeDB>();

	public List<HeroData.HeroEvolutionData> heroEvolutionList = new List<HeroData.HeroEvolutionData>();

	public List<HeroData.HeroSkillData> heroSkillList = new List<HeroData.HeroSkillData>();

	/// <summary>
	/// One row of the main hero table. Rate, up_ and SCALE fields are stored already scaled by
	/// Load, and the range and speed fields are multiplied by 100.
	/// </summary>
	public class Data
	{
		public int ID;

		public int TEXT_ID;

		public string ICON;

		public string FILE;

		public int hero_base;

		public int hero_evolution_key;

		public int hero_evolution_grade;

		public int hero_rarity;

		public DAMAGE_TYPE hero_attack_type;

		public ATTACK_CLASS_TYPE attack_class_type;

		public ATTACK_RANGE_TYPE attack_range_type;

		public ATTACK_CLASS_TYPE move_way;

		public int hero_gender;

		public CHARACTER_TRIBE TRIBE;

		public int STAR;

		public int hero_max_grade;

		public float accuracy_rate = 1f;

		public float avoidance_rate = 1f;

		public int hero_max_level;

		public int base_atk;

		public int base_hp;

		public int base_def;

		public int base_magic_def;

		public int base_move_speed;

		public float base_cri_probability;

		public float base_cri_atk;

		public float stun_resist;

		public float provoke_resist;

		public float paralysis_resist;

		public float freeze_resist;

		public float curse_resist;

		public float push_resist;

		public float blew_resist;

		public float blood_resist;

		public float fence_resist;

		public float daze_resist;

		public float slow_resist;

		public float fire_resist;

		public float water_resist;

		public float base_revival_time;

		public double up_atk;

		public double up_hp;

		public double up_def;

		public double up_magic_def;

		public double up_tempered_atk;

		public double up_tempered_hp;

		public double up_tempered_def;

		public double up_tempered_magic_def;

		public float base_atk_range;

		public float base_atk_spd;

		public float base_atk_delay;

		public ATTACK_COLLIDER_TYPE base_atk_type;

		public int profile_string;

		public int normal_action_skil_key;

		public int super_action_skil_key;

		public int SKILL_ID;

		/// <summary>
		/// Always five slots, and Load fills every one.
		/// </summary>
		public int[] skill_key_special = new int[5];

		public int level_up_gold_key;

		public int tempered_key;

		public float SCALE;

		public string atk_sound;

		public string die_sound;

		public string drawing_motion;
	}

	public class HeroDB
	{
		public int ID;

		public MONEY_TYPE SHOP_BUY_TYPE_CASH;

		public int SHOP_BUY_NUM_CASH;

		public int EQUIP_BUY_MEDAL;

		public int UPGRADE_ID;

		public int UPGRADE_GEM;
	}

	public class HeroUpgradeDB
	{
		public int I_GRADE;

		public int USE_UPGRADE_TICKET;

		public int USE_UPGRADE_MATERIAL;

		public int USE_UPGRADE_REFRESH_GEM;
	}

	/// <summary>
	/// One evolution row. skill has four slots and hero_data has five, matching the fixed counts
	/// LoadEvolution reads.
	/// </summary>
	public class HeroEvolutionData
	{
		public class Data
		{
			public int hero_type;

			public int hero_key;

			public int hero_value;

		}

		public int key;

		public int title;

		public int memo;

		public int[] skill = new int[4];

		public HeroData.HeroEvolutionData.Data[] hero_data = new HeroData.HeroEvolutionData.Data[5];

		public MONEY_TYPE change_type;

		public int change_value;

		public int change_string;
	}

	public class HeroSkillData
	{
		public int key;

		public int TEXT_ID;

		public float cooltime;

		public float condition;

		public float condition_value;

		public float skill_range_type;

		public float skill_hero_range;

		public TARGET_CHOICE target_choice_array;

		public TARGET_TRIBE target_choice;

		public float target_selection;

		public int target_selection_value;

		public int target_count;

		public float attack_attribute;

		public int skill_value_type;

		public float skill_value;

		/// <summary>
		/// Parallel arrays: index j in each describes the same option.
		/// </summary>
		public int[] option_type = new int[5];

		public float[] option_time = new float[5];

		public double[] option_value = new double[5];

		public string skill_sound;
	}
}
