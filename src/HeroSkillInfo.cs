/*
 * Accumulates hero skill bonuses as doubles keyed by an int option. HeroSkill_Stat is one table of
 * running sums per option, and HeroSkillInfo keeps three sets of such tables, indexed by tribe, by
 * attack range type and by a string key, creating each table on its first add. Reads of a missing
 * key or option return 0 rather than failing. GetValueSkill combines, for one hero stat, the tribe
 * bonus, the per-key bonus and, for three options, a guild buff scaled by 100.
 */
using System.Collections.Generic;

public class HeroSkill_Stat
{
    public TARGET_TRIBE tribe;
    public ATTACK_RANGE_TYPE attack_type;
    public Dictionary<int, double> dicValue = new Dictionary<int, double>();

    /// <summary>
    /// Sums into the entry for option starting from 0; Add(5, 2.5) followed by Add(5, 1.0) leaves
    /// 3.5 under option 5.
    /// </summary>
    public void Add(int option, double value)
    {
        if (false == dicValue.ContainsKey(option)) dicValue.Add(option, 0);
        dicValue[option] += value;
    }

    /// <summary>
    /// A missing option reads as 0, the same as a sum of zero.
    /// </summary>
    public double Get(int option)
    {
        return (dicValue.ContainsKey(option)) ? dicValue[option] : 0;
    }
}

public class HeroSkillInfo
{
    /// <summary>
    /// Keyed by a hero's ukey and read in GetValueSkill through stat.ukey.
    /// </summary>
    public Dictionary<string, HeroSkill_Stat> heroMyDic = new Dictionary<string, HeroSkill_Stat>();
    public Dictionary<TARGET_TRIBE, HeroSkill_Stat> heroTribeDic = new Dictionary<TARGET_TRIBE, HeroSkill_Stat>();
    public Dictionary<ATTACK_RANGE_TYPE, HeroSkill_Stat> heroRangeDic = new Dictionary<ATTACK_RANGE_TYPE, HeroSkill_Stat>();

    public void Clear()
    {
        heroMyDic.Clear();
        heroTribeDic.Clear();
        heroRangeDic.Clear();
    }
        
    public double GetSkill(TARGET_TRIBE tribe, int skill_option)
    {
        return (heroTribeDic.ContainsKey(tribe))? heroTribeDic[tribe].Get(skill_option) : 0;
    }

    public void AddSkill(TARGET_TRIBE tribe, int skill_option, double value)
    {
        if (false == heroTribeDic.ContainsKey(tribe)) heroTribeDic.Add(tribe, new HeroSkill_Stat());
        heroTribeDic[tribe].Add(skill_option, value);
    }

    private double GetSkill(ATTACK_RANGE_TYPE range, int skill_option)
    {
        return (heroRangeDic.ContainsKey(range)) ? heroRangeDic[range].Get(skill_option) : 0;
    }

    private void AddSkill(ATTACK_RANGE_TYPE range, int skill_option, double value)
    {
        if (false == heroRangeDic.ContainsKey(range)) heroRangeDic.Add(range, new HeroSkill_Stat());
        heroRangeDic[range].Add(skill_option, value);
    }

    private double GetMySkill(string ukey, int skill_option)
    {
        return (heroMyDic.ContainsKey(ukey)) ? heroMyDic[ukey].Get(skill_option) : 0;
    }

    private void AddMySkill(string ukey, int skill_option, double value)
    {
        if (false == heroMyDic.ContainsKey(ukey)) heroMyDic.Add(ukey, new HeroSkill_Stat());
        heroMyDic[ukey].Add(skill_option, value);
    }

    /// <summary>
    /// tribe is tested bitwise against each of seven named values, and each one whose bits are all
    /// present gets the full value added under its own key, so a combined value is not split
    /// between them; bits matching none of the seven add nothing.
    /// </summary>
    public void AddSkillBuffList(TARGET_TRIBE tribe, int skill_option, double value)
    {
        if ((tribe & TARGET_TRIBE.HUMAN) == TARGET_TRIBE.HUMAN) AddSkill(TARGET_TRIBE.HUMAN, skill_option, value);
        if ((tribe & TARGET_TRIBE.DEMON) == TARGET_TRIBE.DEMON) AddSkill(TARGET_TRIBE.DEMON, skill_option, value);
        if ((tribe & TARGET_TRIBE.UNDEAD) == TARGET_TRIBE.UNDEAD) AddSkill(TARGET_TRIBE.UNDEAD, skill_option, value);
        if ((tribe & TARGET_TRIBE.FURRY) == TARGET_TRIBE.FURRY) AddSkill(TARGET_TRIBE.FURRY, skill_option, value);
        if ((tribe & TARGET_TRIBE.PORTAL) == TARGET_TRIBE.PORTAL) AddSkill(TARGET_TRIBE.PORTAL, skill_option, value);
        if ((tribe & TARGET_TRIBE.MELEE) == TARGET_TRIBE.MELEE) AddSkill(TARGET_TRIBE.MELEE, skill_option, value);
        if ((tribe & TARGET_TRIBE.RANGE) == TARGET_TRIBE.RANGE) AddSkill(TARGET_TRIBE.RANGE, skill_option, value);
    }

    /// <summary>
    /// A null stat yields 0. Otherwise the result is the tribe entry plus the ukey entry, and for
    /// the DAMAGE, DEFENCE and HP options the guild buff for that tribe times 100 is added; a buff
    /// of 0.05 adds 5.
    /// </summary>
    public double GetValueSkill(int option, HeroStat stat)
    {
        // The cast tribe is looked up as one exact key, so it finds only what was stored under
        // that same value.
        double ret = (stat != null) ? GetSkill((TARGET_TRIBE)stat.tribe, option) : 0;
        if (stat != null)
        {
            ret += GetMySkill(stat.ukey, option);
            switch(option)
            {
                case (int)ARK_PASSIVE.DAMAGE:
                    ret += UserDataManager.i.m_pGuild.Get_BuffValue(GUILD_BUFF.DAMAGE, stat.tribe) * 100f;
                    break;
                case (int)ARK_PASSIVE.DEFENCE:
                    ret += UserDataManager.i.m_pGuild.Get_BuffValue(GUILD_BUFF.DEFED, stat.tribe) * 100f;
                    break;
                case (int)ARK_PASSIVE.HP:
                    ret += UserDataManager.i.m_pGuild.Get_BuffValue(GUILD_BUFF.HP, stat.tribe) * 100f;
                
                    break;
            }
        }        
        return ret;
    }
}
