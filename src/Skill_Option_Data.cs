using System.Collections.Generic;

/// <summary>
/// One option of a skill or attack setting: what it does (type and sub type), how strong, its proc chance and the
/// effects it shows. Character_Skill changes value_type on the copy it applies, so settings copy their options.
/// </summary>
[System.Serializable]
public class Skill_Option_Data
{
    public SKILL_KEY_TYPE skill_key = SKILL_KEY_TYPE.NONE;
    public SKILL_TYPE skill_type = SKILL_TYPE.ACTIVE;
    public int skill_sub_type;
    public VALUE_TYPE value_type = VALUE_TYPE.DAMAGE;
    public TARGET_TYPE target_type = TARGET_TYPE.OWNER;
    public double value;
    public float delay;
    public int random;      // proc chance in percent; 0 always applies
    public List<Skill_Effect_Data> effectList = new List<Skill_Effect_Data>();

    public Skill_Option_Data() { }

    public Skill_Option_Data(Skill_Option_Data t)
    {
        skill_key = t.skill_key;
        skill_type = t.skill_type;
        skill_sub_type = t.skill_sub_type;
        value_type = t.value_type;
        target_type = t.target_type;
        value = t.value;
        delay = t.delay;
        random = t.random;
        effectList = new List<Skill_Effect_Data>(t.effectList);
    }
}
