/*
 * Holds one character's combat stats, resistances, presentation settings and animation, sound and
 * skill lists, and fills them from four sources. SetData copies another instance, SetHeroStat and
 * SetHeroData compute stats from a HeroData table row, and SetMonsterLevel scales a template's HP,
 * damage and defenses by level. SetSkill resolves a hero's skill keys through HeroData and
 * BuffManager into the stats and immunes lists. Those lists are only appended to there. SetData
 * with isreset set is the only place that clears them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class Character_Data_Info
{
    public int ID;
    public int LEVEL = 1;

    public string file_name = "new name";
    public string animation_name = "select";
    public float character_scale = 1;
    public Vector2 animation_offset = Vector2.zero;

    public CHARACTER_CAMP camp_type = CHARACTER_CAMP.Ally;
    public CHARACTER_TRIBE tribe_type = CHARACTER_TRIBE.HUMAN;
    public CHARACTER_CLASS class_type = CHARACTER_CLASS.MELEE;
    public DAMAGE_TYPE damage_type = DAMAGE_TYPE.PHYSICAL;
    public ATTACK_CLASS_TYPE atk_class = ATTACK_CLASS_TYPE.GROUND;
    public ATTACK_RANGE_TYPE atk_range = ATTACK_RANGE_TYPE.MELEE;
    public CHARACTER_TYPE char_type = CHARACTER_TYPE.NONE;

    public bool isMoveLock = false;
    public bool isHero = false;
    public float boss_persent = 50;

    public double HP = 10;
    public double Damage = 1;
    public double Damage_add_per = 0;
    /// <summary>
    /// Returns the larger of the two defense values. For example, physical 30 and magic 45 give 45.
    /// When they are equal, the physical value is returned, which is the same number.
    /// </summary>
    public double DefenseMax { get { return Defense_Physical >= Defense_Magic ? Defense_Physical : Defense_Magic; } }
    public double Defense_Physical = 0;
    public double Defense_Magic = 0;
    public float attack_range = 100;
    public float attack_speed = 100;
    public float attack_delay = 1;
    public float move_speed = 100;
    public float revival_time = 5;
    /// <summary>
    /// SetData does not copy this field, so it keeps whatever value this instance already had.
    /// </summary>
    public float add_damage_per = 0;

    public float effect_scale = 1;

    public double critical_probability = 0;
    public double critical_attack = 0;

    public float stun_resist = 0;
    public float provoke_resist = 0;
    public float paralysis_resist = 0;
    public float freeze_resist = 0;
    public float curse_resist = 0;
    public float push_resist = 0;
    public float blew_resist = 0;
    public float blood_resist = 0;
    public float fence_resist = 0;
    public float daze_resist = 0;
    public float slow_resist = 0;
    public float fire_resist = 0;
    public float water_resist = 0;

    public float avoidance = 0f;
    public float avoidance_range = 0f;
    public float avoidance_melee = 0f;

    /// <summary>
    /// SetData rebuilds these four lists only when its isreset argument is true. It replaces
    /// spawn_sound on every call.
    /// </summary>
    public List<Animation_Shake_Info> shakes = new List<Animation_Shake_Info>();
    public List<Animation_Sound_Info> sounds = new List<Animation_Sound_Info>();
    public List<Animation_Effect_Info> effects = new List<Animation_Effect_Info>();
    public List<Attack_Setting_Info> skills = new List<Attack_Setting_Info>();
    public Sound_Info spawn_sound = new Sound_Info();

    /// <summary>
    /// SetAttackSkill fills these two lists from skill options and keeps each value at most once.
    /// </summary>
    public List<SKILL_STAT_TYPE> stats = new List<SKILL_STAT_TYPE>();
    public List<SKILL_IMMUNE_TYPE> immunes = new List<SKILL_IMMUNE_TYPE>();

    public Vector2 body_offset;
    public Vector2 body_size;
    public Vector2 head_pivot;

    /// <summary>
    /// Bitwise containment test: true only when every bit set in atk is also set in atk_class. For
    /// example, atk_class 0b011 with atk 0b010 gives 0b011 &amp; 0b010 = 0b010, which equals atk,
    /// so the result is true. With atk 0b100 the AND is 0, so it is false. An atk of 0 always
    /// returns true.
    /// </summary>
    public bool isAttackClass(ATTACK_CLASS_TYPE atk)
    {
        return (atk == (atk_class & atk));
    }

    /// <summary>
    /// The three hit-box and head vectors have no field initializers, so these values are their
    /// defaults until SetData overwrites them.
    /// </summary>
    public Character_Data_Info()
    {
        body_size = new Vector2(0.5f, 0.8f);
        body_offset = new Vector2(0.14f, 0.44f);
        head_pivot = new Vector2(0, 1.38f);
    }

    /// <summary>
    /// Copies every scalar, enum and vector field from info except add_damage_per. The list fields
    /// are left alone unless isreset is true. In that case each list is cleared and refilled with
    /// entries made by each type's copy constructor rather than info's own objects. The two enum
    /// lists are refilled by value.
    /// </summary>
    public void SetData(Character_Data_Info info, bool isreset = false)
    {
        ID = info.ID;
        LEVEL = info.LEVEL;
        file_name = info.file_name;
        animation_name = info.animation_name;
        character_scale = info.character_scale;
        animation_offset = info.animation_offset;

        camp_type = info.camp_type;
        char_type = info.char_type;
        tribe_type = info.tribe_type;
        class_type = info.class_type;
        damage_type = info.damage_type;
        atk_class = info.atk_class;
        atk_range = info.atk_range;

        isMoveLock = info.isMoveLock;
        isHero = info.isHero;
        boss_persent = info.boss_persent;

        HP = info.HP;
        Damage = info.Damage;
        Damage_add_per = info.Damage_add_per;
        Defense_Physical = info.Defense_Physical;
        Defense_Magic = info.Defense_Magic;
        attack_range = info.attack_range;
        attack_speed = info.attack_speed;
        attack_delay = info.attack_delay;
        move_speed = info.move_speed;
        revival_time = info.revival_time;

        effect_scale = info.effect_scale;

        critical_probability = info.critical_probability;
        critical_attack = info.critical_attack;

        stun_resist = info.stun_resist;
        provoke_resist = info.provoke_resist;
        paralysis_resist = info.paralysis_resist;
        freeze_resist = info.freeze_resist;
        curse_resist = info.curse_resist;
        push_resist = info.push_resist;
        blew_resist = info.blew_resist;
        blood_resist = info.blood_resist;
        fence_resist = info.fence_resist;
        daze_resist = info.daze_resist;
        slow_resist = info.slow_resist;
        fire_resist = info.fire_resist;
        water_resist = info.water_resist;

        avoidance = info.avoidance;
        avoidance_range = info.avoidance_range;
        avoidance_melee = info.avoidance_melee;

        // With isreset false, this instance keeps its own lists, including any stats or immunes
        // already added by SetSkill.
        if (isreset)
        {
            sounds.Clear();
            foreach (Animation_Sound_Info data in info.sounds)
                sounds.Add(new Animation_Sound_Info(data));

            shakes.Clear();
            foreach (Animation_Shake_Info data in info.shakes)
                shakes.Add(new Animation_Shake_Info(data));

            effects.Clear();
            foreach (Animation_Effect_Info data in info.effects)
                effects.Add(new Animation_Effect_Info(data));

            skills.Clear();
            foreach (Attack_Setting_Info data in info.skills)
                skills.Add(new Attack_Setting_Info(data));

            stats.Clear();
            stats.AddRange(info.stats);

            immunes.Clear();
            immunes.AddRange(info.immunes);
        }

        // Runs whatever isreset is, so spawn_sound is always a new object built from info's.
        spawn_sound = new Sound_Info(info.spawn_sound);

        body_offset = info.body_offset;
        body_size = info.body_size;
        head_pivot = info.head_pivot;
    }

    /// <summary>
    /// Looks up the HeroData row for stat.ID and writes the derived values into stat first. It then
    /// mirrors them into this object, so both are changed. Unlike SetHeroData, the exponent here is
    /// LEVEL - 1, so level 1 yields the bare base values. For example, base_atk 100, up_atk 0.1 and
    /// LEVEL 3 give 100 * 1.1^2 = 121.
    /// </summary>
    public void SetHeroStat(HeroStat stat)
    {
        HeroData.Data herodata = HeroData.i.GetData(stat.ID);

        stat.BASE_ID = herodata.hero_base;
        stat.tribe = herodata.TRIBE;
        stat.damage_type = herodata.hero_attack_type;
        stat.attack_range_type = herodata.attack_range_type;
        stat.SKILL_ID = herodata.SKILL_ID;
        stat.STAR = herodata.STAR;
        stat.MAX_LEVEL = herodata.hero_max_level;

        double base_atk = herodata.base_atk;
        double base_def = herodata.base_def;
        double base_magic_def = herodata.base_magic_def;
        double base_hp = herodata.base_hp;
        double base_cri = herodata.base_cri_probability;
        double base_cri_atk = herodata.base_cri_atk;
        // One less than the level, so growth starts from the second level.
        double upat = stat.LEVEL - 1;
        double updef = stat.LEVEL - 1;
        double uphp = stat.LEVEL - 1;


        stat.damage = base_atk * GMath.Pow(1 + herodata.up_atk, upat);
        stat.def_physical = base_def * GMath.Pow(1 + herodata.up_def, updef);
        stat.def_magic = base_magic_def * GMath.Pow(1 + herodata.up_def, updef);
        stat.hp = base_hp * GMath.Pow(1 + herodata.up_hp, uphp);

        // Wing growth compounds on top of level growth. Continuing the example, up_tempered_atk
        // 0.05 and WING_LEVEL 2 give 121 * 1.05^2 = 133.4025.
        stat.damage *= GMath.Pow(1 + herodata.up_tempered_atk, stat.WING_LEVEL);
        stat.def_physical *= GMath.Pow(1 + herodata.up_tempered_def, stat.WING_LEVEL);
        stat.def_magic *= GMath.Pow(1 + herodata.up_tempered_def, stat.WING_LEVEL);
        stat.hp *= GMath.Pow(1 + herodata.up_tempered_hp, stat.WING_LEVEL);

        // With all three at 1, the multiplications below leave the values as they are.
        double atk_percent = 1;
        double def_percent = 1;
        double hp_percent = 1;

        stat.damage *= atk_percent;
        stat.def_physical *= def_percent;
        stat.def_magic *= def_percent;
        stat.hp *= hp_percent;

        stat.attack_speed = herodata.base_atk_spd;
        stat.move_speed = herodata.base_move_speed;
        stat.attack_range = herodata.base_atk_range;

        // Critical values pass through float on stat and are widened back to double at the end of
        // the method.
        stat.critical_per = (float)base_cri;
        stat.critical_damage = (float)base_cri_atk;

        stat.revival_time = herodata.base_revival_time;

        // Resistances are taken straight from the table row and are not written into stat.
        stun_resist = herodata.stun_resist;
        provoke_resist = herodata.provoke_resist;
        paralysis_resist = herodata.paralysis_resist;
        freeze_resist = herodata.freeze_resist;
        curse_resist = herodata.curse_resist;
        push_resist = herodata.push_resist;
        blew_resist = herodata.blew_resist;
        blood_resist = herodata.blood_resist;
        fence_resist = herodata.fence_resist;
        daze_resist = herodata.daze_resist;
        slow_resist = herodata.slow_resist;
        fire_resist = herodata.fire_resist;
        water_resist = herodata.water_resist;

        tribe_type = herodata.TRIBE;
        damage_type = herodata.hero_attack_type;
        atk_range = herodata.attack_range_type;

        // Copies the computed results back from stat. Attack delay, attack class and scale are
        // taken directly from herodata.
        HP = stat.hp;
        Damage = stat.damage;
        Defense_Physical = stat.def_physical;
        Defense_Magic = stat.def_magic;
        attack_range = stat.attack_range;
        attack_speed = stat.attack_speed;
        attack_delay = herodata.base_atk_delay;
        move_speed = stat.move_speed;
        revival_time = stat.revival_time;
        critical_probability = stat.critical_per;
        critical_attack = stat.critical_damage;
        atk_class = herodata.attack_class_type;
        character_scale = herodata.SCALE;
    }

    /// <summary>
    /// The normal and super action keys are looked up only when they are positive. Every special
    /// key is looked up, and any that returns null is skipped. Results are added on top of the
    /// current stats and immunes, so calling this twice without a reset keeps the earlier entries.
    /// </summary>
    public void SetSkill(HeroData.Data herodata)
    {
        if (herodata.normal_action_skil_key > 0)
        {
            HeroData.HeroSkillData skilldata = HeroData.i.GetHeroSkillData(herodata.normal_action_skil_key);
            SetAttackSkill(skilldata);
        }

        if (herodata.super_action_skil_key > 0)
        {
            HeroData.HeroSkillData skilldata = HeroData.i.GetHeroSkillData(herodata.super_action_skil_key);
            SetAttackSkill(skilldata);
        }

        // skill_key_special must not be null, since reading Length on a null array throws.
        for (int i = 0; i < herodata.skill_key_special.Length; i++)
        {
            HeroData.HeroSkillData skilldata = HeroData.i.GetHeroSkillData(herodata.skill_key_special[i]);
            if (skilldata == null) continue;
            SetAttackSkill(skilldata);
        }
    }

    /// <summary>
    /// For each option type of the skill, fetches the option from the BuffManager singleton. A STAT
    /// option's sub_type is cast to SKILL_STAT_TYPE and added to stats. An IMMUNE option's sub_type
    /// is cast to SKILL_IMMUNE_TYPE and added to immunes. Options of any other type, and null
    /// options, are ignored. Contains prevents duplicates.
    /// </summary>
    void SetAttackSkill(HeroData.HeroSkillData skilldata)
    {
        if (skilldata == null) return;
        for (int i = 0; i < skilldata.option_type.Length; i++)
        {
            SkillOptionData option = MonoSingleton<BuffManager>.i.GetSkillOption(skilldata.option_type[i]);
            if (option == null) continue;

            if (option.skill_type == SKILL_TYPE.STAT)
            {
                if (!stats.Contains((SKILL_STAT_TYPE)option.sub_type))
                    stats.Add((SKILL_STAT_TYPE)option.sub_type);
            }
            else if (option.skill_type == SKILL_TYPE.IMMUNE)
            {
                if (!immunes.Contains((SKILL_IMMUNE_TYPE)option.sub_type))
                    immunes.Add((SKILL_IMMUNE_TYPE)option.sub_type);
            }
        }
    }

    /// <summary>
    /// Changes only ID, LEVEL, HP, Damage and both defenses. Every other field keeps its current
    /// value rather than being copied from info. LEVEL is truncated to int and floored at 1, but
    /// the growth exponent uses the raw level. For example, level 0 gives multiplier 1 with LEVEL
    /// 1, and level 2.5 gives LEVEL 2 with exponent 2.5. If MONSTER_LEVEL_PER were 0.1, level 2
    /// would scale each stat by 1.21.
    /// </summary>
    public void SetMonsterLevel(Character_Data_Info info, double level = 1)
    {
        ID = info.ID;
        LEVEL = (int)GMath.Max(1, level);
        double per = GMath.Pow(1 + Local_Info.MONSTER_LEVEL_PER, level);
        HP = info.HP * per;
        Damage = info.Damage * per;
        Defense_Physical = info.Defense_Physical * per;
        Defense_Magic = info.Defense_Magic * per;
    }

    /// <summary>
    /// Applies the same level to attack, both defenses and HP.
    /// </summary>
    public void SetHeroData(HeroData.Data herodata, double LEVEL = 1)
    {
        SetHeroData(herodata, LEVEL, LEVEL, LEVEL, LEVEL);
    }

    /// <summary>
    /// Each stat grows with its own level, with the exponent used as given. For example, base_hp
    /// 500, up_hp 0.2 and HP_LEVEL 2 give 500 * 1.44 = 720. There is no upgrade bonus and no skill
    /// collection here. LEVEL is the attack level, floored at 1.
    /// </summary>
    public void SetHeroData(HeroData.Data herodata, double ATK_LEVEL, double DEFP_P_LEVEL, double DEF_M_LEVEL, double HP_LEVEL)
    {
        ID = herodata.ID;
        LEVEL = (int)GMath.Max(1, ATK_LEVEL);
        Damage = herodata.base_atk * GMath.Pow(1 + herodata.up_atk, ATK_LEVEL);
        // Cleared so no bonus from an earlier fill carries over.
        Damage_add_per = 0;
        Defense_Physical = herodata.base_def * GMath.Pow(1 + herodata.up_def, DEFP_P_LEVEL);
        Defense_Magic = herodata.base_magic_def * GMath.Pow(1 + herodata.up_def, DEF_M_LEVEL);
        HP = herodata.base_hp * GMath.Pow(1 + herodata.up_hp, HP_LEVEL);

        // These stats take the row's base values with no level scaling. attack_delay is not set
        // here.
        attack_speed = herodata.base_atk_spd;
        move_speed = herodata.base_move_speed;
        attack_range = herodata.base_atk_range;
        critical_probability = herodata.base_cri_probability;
        critical_attack = herodata.base_cri_atk;
        revival_time = herodata.base_revival_time;

        // Resistances and the type fields below are copied from the row unchanged.
        stun_resist = herodata.stun_resist;
        provoke_resist = herodata.provoke_resist;
        paralysis_resist = herodata.paralysis_resist;
        freeze_resist = herodata.freeze_resist;
        curse_resist = herodata.curse_resist;
        push_resist = herodata.push_resist;
        blew_resist = herodata.blew_resist;
        blood_resist = herodata.blood_resist;
        fence_resist = herodata.fence_resist;
        daze_resist = herodata.daze_resist;
        slow_resist = herodata.slow_resist;
        fire_resist = herodata.fire_resist;
        water_resist = herodata.water_resist;

        tribe_type = herodata.TRIBE;
        damage_type = herodata.hero_attack_type;
        atk_class = herodata.attack_class_type;
        atk_range = herodata.attack_range_type;
        character_scale = herodata.SCALE;
    }
}
