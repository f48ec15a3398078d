/*
 * Holds one hero's computed battle stats and rebuilds them from the HeroData table entry for ID.
 * UpdateStat and UpdateStatOnlyWing both read that entry, grow attack, defenses and hp by LEVEL
 * and WING_LEVEL, and copy the remaining base values. Only UpdateStat first applies the reborn
 * tribe buff from SystemManager. ID, LEVEL and WING_LEVEL must be set before either call, since
 * each call overwrites the stat fields.
 */
using System;
[Serializable]
public class HeroStat
{
	public string ukey = string.Empty;

	public int ID = 10101;

	public int BASE_ID = 10101;

	public int WING_LEVEL;

	public int LEVEL = 1;

	public double damage = 1.0;

	public double def_physical = 1.0;

	public double def_magic = 1.0;

	public double hp = 100.0;

	public float attack_speed = 1f;

	public float move_speed = 1f;

	public float attack_range = 1f;

	public float critical_per;

	public float critical_damage = 1f;

	public float revival_time = 1f;

	public CHARACTER_TRIBE tribe;

	public DAMAGE_TYPE damage_type;

	public ATTACK_RANGE_TYPE attack_range_type;

	public int SKILL_ID;

	public int STAR = 1;

	public int MAX_LEVEL = 1100;

	/// <summary>
	/// Stored as a string; neither update method nor the copy constructor writes it.
	/// </summary>
	public string WING_COUNT = "0";

	public HeroStat()
	{
	}

	/// <summary>
	/// Field-by-field copy, so a later update to one object leaves the other unchanged; WING_COUNT
	/// is not copied and keeps its default.
	/// </summary>
	public HeroStat(HeroStat stat)
	{
		ukey = stat.ukey;
		ID = stat.ID;
		BASE_ID = stat.BASE_ID;
		WING_LEVEL = stat.WING_LEVEL;
		LEVEL = stat.LEVEL;
		damage = stat.damage;
		def_physical = stat.def_physical;
		def_magic = stat.def_magic;
		hp = stat.hp;
		attack_speed = stat.attack_speed;
		move_speed = stat.move_speed;
		attack_range = stat.attack_range;
		critical_per = stat.critical_per;
		critical_damage = stat.critical_damage;
		revival_time = stat.revival_time;
		tribe = stat.tribe;
		damage_type = stat.damage_type;
		attack_range_type = stat.attack_range_type;
		SKILL_ID = stat.SKILL_ID;
		STAR = stat.STAR;
		MAX_LEVEL = stat.MAX_LEVEL;
	}

	/// <summary>
	/// Recomputes every stat from the table entry for ID, and also sets BASE_ID, STAR and MAX_LEVEL
	/// from it, overwriting stored values.
	/// </summary>
	public void UpdateStat()
	{
		HeroData.Data data = HeroData.i.GetData(ID);
		BASE_ID = data.hero_base;
		double baseAtk = data.base_atk;
		double baseDef = data.base_def;
		double baseMagicDef = data.base_magic_def;
		double baseHp = data.base_hp;
		double baseCriPer = data.base_cri_probability;
		double baseCriAtk = data.base_cri_atk;
		// The reborn buff applies only when the hero's tribe equals the user's current tribe;
		// other heroes get the unbuffed table values.
		if (data.TRIBE == MonoSingleton<UserDataManager>.i.tribe)
		{
			// hero_attack_buff is a percent, and the DAMAGE case adds hero_buff on top of it. For
			// example, 10 and 5 give attackBuffRate = 0.15, so an attack of 200 becomes 230.
			double attackBuffRate = MonoSingleton<SystemManager>.i.rebornLevelStat.hero_attack_buff * 0.01f;
			switch (MonoSingleton<SystemManager>.i.rebornLevelStat.buff_type)
			{
			case REBORN_HERO_BUFF.DAMAGE:
				attackBuffRate += MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f;
				break;
			// DEFED raises physical and magic defense by hero_buff percent; with hero_buff 20, a
			// base_def of 50 becomes 60.
			case REBORN_HERO_BUFF.DEFED:
				baseDef += baseDef * (double)(MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
				baseMagicDef += baseMagicDef * (double)(MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
				break;
			// CRITICAL scales crit chance and crit damage by the same percent; these pass straight
			// to critical_per and critical_damage with no level growth.
			case REBORN_HERO_BUFF.CRITICAL:
				baseCriPer += baseCriPer * (double)(MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
				baseCriAtk += baseCriAtk * (double)(MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.01f);
				break;
			case REBORN_HERO_BUFF.HP:
				baseHp += baseHp * (double)MonoSingleton<SystemManager>.i.rebornLevelStat.hero_buff * 0.0099999997764825821;
				break;
			}
			// Applied after the switch so the DAMAGE case's extra percent is included.
			baseAtk += baseAtk * attackBuffRate;
		}
		// Exponent for level growth: LEVEL 1 gives 0, so the first level keeps the base value.
		double levelSteps = LEVEL - 1;
		damage = baseAtk * GMath.Pow(1.0 + (double)data.up_atk, levelSteps);
		def_physical = baseDef * GMath.Pow(1.0 + (double)data.up_def, levelSteps);
		def_magic = baseMagicDef * GMath.Pow(1.0 + (double)data.up_def, levelSteps);
		hp = baseHp * GMath.Pow(1.0 + (double)data.up_hp, levelSteps);
		// Wing growth is a second factor on top of the level result, using the tempered rates with
		// WING_LEVEL as exponent; WING_LEVEL 0 adds nothing.
		damage *= GMath.Pow(1.0 + (double)data.up_tempered_atk, (double)WING_LEVEL);
		def_physical *= GMath.Pow(1.0 + (double)data.up_tempered_def, (double)WING_LEVEL);
		def_magic *= GMath.Pow(1.0 + (double)data.up_tempered_def, (double)WING_LEVEL);
		hp *= GMath.Pow(1.0 + (double)data.up_tempered_hp, (double)WING_LEVEL);
		attack_speed = data.base_atk_spd;
		move_speed = data.base_move_speed;
		attack_range = data.base_atk_range;
		critical_per = (float)baseCriPer;
		critical_damage = (float)baseCriAtk;
		revival_time = data.base_revival_time;
		tribe = data.TRIBE;
		damage_type = data.hero_attack_type;
		attack_range_type = data.attack_range_type;
		SKILL_ID = data.SKILL_ID;
		STAR = data.STAR;
		MAX_LEVEL = data.hero_max_level;
	}

	/// <summary>
	/// Same computation as UpdateStat without the reborn tribe buff, so results match UpdateStat
	/// for heroes whose tribe differs from the user's.
	/// </summary>
	public void UpdateStatOnlyWing()
	{
		HeroData.Data data = HeroData.i.GetData(ID);
		BASE_ID = data.hero_base;
		double baseAtk = data.base_atk;
		double baseDef = data.base_def;
		double baseMagicDef = data.base_magic_def;
		double baseHp = data.base_hp;
		double baseCriPer = data.base_cri_probability;
		double baseCriAtk = data.base_cri_atk;
		double levelSteps = LEVEL - 1;
		damage = baseAtk * GMath.Pow(1.0 + (double)data.up_atk, levelSteps);
		def_physical = baseDef * GMath.Pow(1.0 + (double)data.up_def, levelSteps);
		def_magic = baseMagicDef * GMath.Pow(1.0 + (double)data.up_def, levelSteps);
		hp = baseHp * GMath.Pow(1.0 + (double)data.up_hp, levelSteps);
		damage *= GMath.Pow(1.0 + (double)data.up_tempered_atk, (double)WING_LEVEL);
		def_physical *= GMath.Pow(1.0 + (double)data.up_tempered_def, (double)WING_LEVEL);
		def_magic *= GMath.Pow(1.0 + (double)data.up_tempered_def, (double)WING_LEVEL);
		hp *= GMath.Pow(1.0 + (double)data.up_tempered_hp, (double)WING_LEVEL);
		attack_speed = data.base_atk_spd;
		move_speed = data.base_move_speed;
		attack_range = data.base_atk_range;
		critical_per = (float)baseCriPer;
		critical_damage = (float)baseCriAtk;
		revival_time = data.base_revival_time;
		tribe = data.TRIBE;
		damage_type = data.hero_attack_type;
		attack_range_type = data.attack_range_type;
		SKILL_ID = data.SKILL_ID;
		STAR = data.STAR;
		MAX_LEVEL = data.hero_max_level;
	}
}
