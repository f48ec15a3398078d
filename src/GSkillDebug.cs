/*
 * Static skill-logging hooks for cooldowns, damage, activations, failed activations and shields,
 * each taking the acting Character_Machine and a skill key. Every body here is empty, so calls
 * have no effect.
 */
using UnityEngine;

public class GSkillDebug
{
    static public void LogCoolTimeSkill(Character_Machine owner, int key, float time)
    {
    }

    static public void LogDamage(Character_Machine owner, Character_Machine target, int key, SKILL_DAMAGE_TYPE type , double value)
    {
    }

    /// <summary>
    /// time defaults to 0 when the caller omits it.
    /// </summary>
    static public void LogActive(Character_Machine owner, Character_Machine target, int key, SKILL_ACTIVE_TYPE type, float time = 0)
    {
    }

    static public void LogActiveFail(Character_Machine owner, Character_Machine target, int key, SKILL_ACTIVE_TYPE type)
    {
    }

    static public void LogShield(Character_Machine owner, int key, SKILL_SHIELD_TYPE type, float time = 0)
    {
    }
}
