/*
 * Applies skill results to the character this component sits on: damage, heals, shields, buffs and
 * nerfs, resistances, and timed status effects such as stun, freeze, provoke or charm. Callers
 * enter through SetData, SetOptionSkill or SetSkill. These build SKILL_STAT records, and SetSkill
 * routes each one by skill_type to a handler that changes the machine's live stats, state triggers
 * or camp and then schedules a coroutine through OnTimerElapsed to put base values back. Status
 * effects are tracked in activeSkill with one icon object each in activeObjMap, spawned effects in
 * effectObjList, and the HP shield in shield_data, and Clear releases all of them. Most handlers
 * read owner, the caster of the last applied skill, to scale amounts and to place effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Expects a Character_Interface on the same GameObject; char_interface and char_machine are
/// fetched from it on first use and cached.
/// </summary>
public class Character_Skill : MonoBehaviour
{
    /// <summary>
    /// Status types currently in force. AddActive adds each type at most once, so isActiveSkill is
    /// a plain membership test and one RemoveActive fully ends a status.
    /// </summary>
    List<SKILL_ACTIVE_TYPE> activeSkill = new List<SKILL_ACTIVE_TYPE>();
    /// <summary>
    /// Status icons over the head, keyed by resource name such as "buff_stun". There is one object
    /// per name, and it is reused and refreshed when the same status is applied again.
    /// </summary>
    Dictionary<string, GameObject> activeObjMap = new Dictionary<string, GameObject>();
    /// <summary>
    /// Handle of the most recently started timer coroutine. Each OnTimerElapsed call overwrites it,
    /// so StopTimerElapsed can stop only that latest timer while earlier ones keep running.
    /// </summary>
    IEnumerator ienumTime;

    /// <summary>
    /// Summed resistance amounts per type. An entry exists only while its total is above zero,
    /// which is what isResistance relies on.
    /// </summary>
    Dictionary<SKILL_RESISTANCE_TYPE, double> resistanceSkill = new Dictionary<SKILL_RESISTANCE_TYPE, double>();
    /// <summary>
    /// Shield amounts per type. IsShieldSkill tests only whether a key is present, and an
    /// INVINCIBILITY entry makes every SetData overload ignore incoming skills.
    /// </summary>
    Dictionary<SKILL_SHIELD_TYPE, double> shieldSkill = new Dictionary<SKILL_SHIELD_TYPE, double>();

    /// <summary>
    /// Spawned effect and shield-ring objects that Clear destroys. Timed ones leave the list
    /// through their ObjectPlayEnable delegate when they end.
    /// </summary>
    List<GameObject> effectObjList = new List<GameObject>();

    /// <summary>
    /// Backing caches for the char_interface and char_machine properties near the end of the class.
    /// </summary>
    Character_Interface _interface;
    Character_Machine _machine;
    /// <summary>
    /// Caster of the skill being applied, set by SetData and SetOptionSkill and cleared by Clear.
    /// Value, critical and effect-placement code read it, and most of those reads fall back to a
    /// fixed value when it is null.
    /// </summary>
    Character_Machine owner;

    public bool isActiveSkill(SKILL_ACTIVE_TYPE type) { return activeSkill.Contains(type); }

    /// <summary>
    /// Destroys every status icon through the object pool and forgets all status types. No restore
    /// actions run, so stats or machine states changed by those statuses stay as they are.
    /// </summary>
    void ClearActive()
    {
        if (activeObjMap.Count > 0)
        {
            foreach (var map in activeObjMap) { ObjectManager.i.Destroy(map.Value); }
            activeObjMap.Clear();
        }
        activeSkill.Clear();
    }

    /// <summary>
    /// Builds a bare stat from an option row, with no owner, target, key or effects, and forwards
    /// it to the public overload. The option's delay becomes the duration.
    /// </summary>
    void SetActiveSkill(Skill_Option_Data option)
    {
        SKILL_STAT skill_stat = new SKILL_STAT();
        skill_stat.skill_type = option.skill_type;
        skill_stat.sub_type = option.skill_sub_type;
        skill_stat.value = option.value;
        skill_stat.time = option.delay;

        SetActiveSkill(skill_stat);
    }

    /// <summary>
    /// Applies one status or control effect chosen by stat.sub_type. A dead target accepts only
    /// REVIVAL. Portals refuse everything; bosses and sleeping bosses accept only stats marked
    /// isblack while the Dragon scene is loaded. Most timed cases follow one pattern: check
    /// immunity, scale stat.time by a resistance factor, change the machine, call AddActive for the
    /// icon, and schedule the undo through OnTimerElapsed. With a resistance of 0, the factor 100 /
    /// (100 + 0) is 1, so the duration is unchanged.
    /// </summary>
    public void SetActiveSkill(SKILL_STAT stat)
    {
        var type = (SKILL_ACTIVE_TYPE)stat.sub_type;
        if(type != SKILL_ACTIVE_TYPE.REVIVAL)
        {
            if(char_machine.isDeath)
                return;
        }
        // isblack is set only by SetOption calls that pass true, which the skill-based SetData
        // overloads use for options that are not damage, block damage or heal.
        if (stat.isblack && GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Dragon))
        {
            if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL)
                return;
        }
        else
        {
            if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
            char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
            char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                return;
        }
        // The stat is stored on the machine before the switch, so it is recorded even when a case
        // below declines to apply.
        char_machine.machine.skill_stat = stat;
        switch (type)
        {
            // HP_LOCK only marks a status, with no icon, and removes the mark after stat.time.
            // Nothing in this method touches HP for it.
            case SKILL_ACTIVE_TYPE.HP_LOCK:
                AddActive(type, 0);
                GSkillDebug.LogActive(owner, char_machine, stat.key, type, stat.time);
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                    {
                        RemoveActive(SKILL_ACTIVE_TYPE.HP_LOCK);
                    });
                break;
            case SKILL_ACTIVE_TYPE.STUN:
                // A character that is already stopped, blown away, paralysed or stunned cannot be
                // stunned, so a second stun neither stacks nor refreshes the running timer.
                if (char_machine.isTrigger(MACHINE_TRIGGER.STOP) || 
                    char_machine.isTrigger(MACHINE_TRIGGER.BLOW) ||
                    isActiveSkill(SKILL_ACTIVE_TYPE.PARALYSIS) ||
                    isActiveSkill(SKILL_ACTIVE_TYPE.STUN))
                    return;

                if(char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.STUN))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    // The state change happens before the duration is computed, so the machine is
                    // in STUN even for the shortest duration.
                    char_machine.ChangeMachine(MACHINE_TRIGGER.STUN);
                    // A stat.time of 0 means the duration comes from stat.value instead. Example:
                    // time 0 and value 2 give 2 seconds, and with zero stun resistance the factor
                    // is 1, so 2 seconds remain. Mathf.Max keeps any result at 0.1 seconds or
                    // more.
                    var time = stat.time == 0 ? (float)stat.value : stat.time;
                    time = Mathf.Max(0.1f, time * (100 / (100 + char_machine.getDataInfo.stun_resist)));
                    GSkillDebug.LogActive(owner, char_machine, stat.key, type, time);
                    AddActive(type, time);
                    // When the timer ends, the stun mark and icon are removed, and the machine
                    // returns to IDLE unless the character died in the meantime.
                    OnTimerElapsed(time, stat, (SKILL_STAT res_stat) =>
                        {
                            RemoveActive(SKILL_ACTIVE_TYPE.STUN);
                            if (!char_machine.isDeath)
                                char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                        });
                }
                break;
            // Ends a stun early and returns a living character to IDLE. It does nothing unless a
            // stun is currently marked.
            case SKILL_ACTIVE_TYPE.STUN_CLEAR:
                if (!isActiveSkill(SKILL_ACTIVE_TYPE.STUN)) 
                    break;
                GSkillDebug.LogActive(owner, char_machine, stat.key, type, stat.time);
                RemoveActive(SKILL_ACTIVE_TYPE.STUN);
                if (!char_machine.isDeath)
                    char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                break;
            // Provoke skips bosses and portals. Otherwise the target is forced to aim at owner for
            // the scaled duration, and the forced target is cleared when the timer fires.
            case SKILL_ACTIVE_TYPE.AGGROS:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.AGGROS))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    // owner can be null here, which leaves no forced target even though the status
                    // and its icon are applied.
                    char_machine.char_collider.SetAggrosTarget(owner);
                    var time = stat.time * (100 / (100 + char_machine.getDataInfo.provoke_resist));
                    // Provoke is the only case in this switch that plays stat.effectList; the
                    // other statuses show only their icon.
                    OnEffect(stat.effectList);
                    GSkillDebug.LogActive(owner, char_machine, stat.key, type, time);
                    AddActive(type, time);
                    OnTimerElapsed(time, stat, (SKILL_STAT res_stat) =>
                    {
                        RemoveActive(SKILL_ACTIVE_TYPE.AGGROS);
                        char_machine.char_collider.SetAggrosTarget(null);
                    });
                }
                break;
            // Clearing a provoke removes the mark and icon and drops the forced target
            // immediately.
            case SKILL_ACTIVE_TYPE.AGGROS_CLEAR:
                if (!isActiveSkill(SKILL_ACTIVE_TYPE.AGGROS)) 
                    break;
                GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                RemoveActive(SKILL_ACTIVE_TYPE.AGGROS);
                char_machine.char_collider.SetAggrosTarget(null);
                break;
            // Paralysis checks immunity before the busy-state guard, so an immune character logs a
            // failure even while stunned. The other control cases check the guard first.
            case SKILL_ACTIVE_TYPE.PARALYSIS:
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.PARALYSIS))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    if (char_machine.isTrigger(MACHINE_TRIGGER.STOP) ||
                       char_machine.isTrigger(MACHINE_TRIGGER.BLOW) ||
                       isActiveSkill(SKILL_ACTIVE_TYPE.PARALYSIS) ||
                       isActiveSkill(SKILL_ACTIVE_TYPE.STUN))
                        return;
                    // Paralysis and freeze both put the machine in the STOP state; their timers
                    // return it to IDLE if the character is still alive.
                    char_machine.ChangeMachine(MACHINE_TRIGGER.STOP);
                    var time = stat.time * (100 / (100 + char_machine.getDataInfo.paralysis_resist));
                    GSkillDebug.LogActive(owner, char_machine, stat.key, type, time);
                    AddActive(type, time);
                    OnTimerElapsed(time, stat, (SKILL_STAT res_stat) =>
                    {
                        RemoveActive(SKILL_ACTIVE_TYPE.PARALYSIS);
                        if (!char_machine.isDeath)
                            char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                    });
                }
                break;
            // Clearing paralysis switches to IDLE without checking for death, unlike the timer
            // path.
            case SKILL_ACTIVE_TYPE.PARALYSIS_CLEAR:
                if (!isActiveSkill(SKILL_ACTIVE_TYPE.PARALYSIS)) 
                    break;
                GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                RemoveActive(SKILL_ACTIVE_TYPE.PARALYSIS);
                char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                break;
            // Freeze shares the guard and check order of STUN, and its duration is scaled by
            // freeze_resist.
            case SKILL_ACTIVE_TYPE.ICE:
                if (char_machine.isTrigger(MACHINE_TRIGGER.STOP) || 
                    char_machine.isTrigger(MACHINE_TRIGGER.BLOW) ||
                    isActiveSkill(SKILL_ACTIVE_TYPE.PARALYSIS) || 
                    isActiveSkill(SKILL_ACTIVE_TYPE.STUN))
                    return;
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.ICE))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    char_machine.ChangeMachine(MACHINE_TRIGGER.STOP);
                    var time = stat.time * (100 / (100 + char_machine.getDataInfo.freeze_resist));
                    GSkillDebug.LogActive(owner, char_machine, stat.key, type, time);
                    AddActive(type, time);
                    OnTimerElapsed(time, stat, (SKILL_STAT res_stat) =>
                    {
                        RemoveActive(SKILL_ACTIVE_TYPE.ICE);
                        if (!char_machine.isDeath)
                            char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                    });
                }
                break;
            case SKILL_ACTIVE_TYPE.ICE_CLEAR:
                if (!isActiveSkill(SKILL_ACTIVE_TYPE.ICE)) 
                    break;
                GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                RemoveActive(SKILL_ACTIVE_TYPE.ICE);
                char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                break;
            // Curse uses stat.value in two ways. It is a direct multiplier on Damage and both
            // defenses relative to base, so 0.5 halves them. It is also a percentage of base HP to
            // subtract, so 20 removes 20% of base HP.
            case SKILL_ACTIVE_TYPE.CURSE:
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.CURSE))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    var time = stat.time * (100 / (100 + char_machine.getDataInfo.curse_resist));
                    GSkillDebug.LogActive(owner, char_machine, stat.key, type, time);
                    AddActive(type, time);
                    char_machine.getDataInfo.Damage = char_machine.getBaseDataInfo.Damage * stat.value;
                    char_machine.getDataInfo.Defense_Physical = char_machine.getBaseDataInfo.Defense_Physical * stat.value;
                    char_machine.getDataInfo.Defense_Magic = char_machine.getBaseDataInfo.Defense_Magic * stat.value;

                    char_machine.getDataInfo.HP -= char_machine.getBaseDataInfo.HP * (stat.value * 0.01f);

                    // If the lowered HP would not exceed the damage already taken, HP is set one
                    // above it, so the curse alone never drops the character to zero. Example:
                    // damage 950 and HP lowered to 900 give HP 951.
                    if (char_machine.char_info.damage >= char_machine.getDataInfo.HP)
                    {
                        char_machine.getDataInfo.HP = char_interface.char_info.damage + 1;
                    }

                    // On expiry, Damage, defenses and HP are set back to base values rather than
                    // reversed by the amount taken. Any buff or nerf placed on those stats during
                    // the curse is discarded with it.
                    OnTimerElapsed(time, stat, (SKILL_STAT res_stat) =>
                    {
                        RemoveActive(SKILL_ACTIVE_TYPE.CURSE);
                        char_machine.getDataInfo.Damage = char_machine.getBaseDataInfo.Damage;
                        char_machine.getDataInfo.Defense_Physical = char_machine.getBaseDataInfo.Defense_Physical;
                        char_machine.getDataInfo.Defense_Magic = char_machine.getBaseDataInfo.Defense_Magic;
                        char_machine.getDataInfo.HP = char_machine.getBaseDataInfo.HP;
                    });
                }
                break;
            // Clearing a curse restores the same four stats to base at once and removes the curse
            // icon.
            case SKILL_ACTIVE_TYPE.CURSE_CLEAR:
                if (!isActiveSkill(SKILL_ACTIVE_TYPE.CURSE)) 
                    break;
                RemoveActive(SKILL_ACTIVE_TYPE.CURSE);
                char_machine.getDataInfo.Damage = char_machine.getBaseDataInfo.Damage;
                char_machine.getDataInfo.Defense_Physical = char_machine.getBaseDataInfo.Defense_Physical;
                char_machine.getDataInfo.Defense_Magic = char_machine.getBaseDataInfo.Defense_Magic;
                char_machine.getDataInfo.HP = char_machine.getBaseDataInfo.HP;
                break;
            // Knockback is a one-shot chance with no duration or status entry. The rate is 100 *
            // 100 / (100 + push_resist), so with resistance 0 it is 100.
            case SKILL_ACTIVE_TYPE.KNOCKBACK:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                if (char_machine.isTrigger(MACHINE_TRIGGER.STOP) || 
                    char_machine.isTrigger(MACHINE_TRIGGER.BLOW) || 
                    isActiveSkill(SKILL_ACTIVE_TYPE.PARALYSIS) ||
                    isActiveSkill(SKILL_ACTIVE_TYPE.STUN))
                    return;
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.KNOCKBACK))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    float rate = 100 * (100 / (100 + char_machine.getDataInfo.push_resist));
                    // Random.Range with int arguments returns 0 to 99, so a rate of 100 or more
                    // always applies and a rate of 0 never does.
                    if (rate > UnityEngine.Random.Range(0, 100))
                    {
                        GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                        char_machine.ChangeMachine(MACHINE_TRIGGER.KNOCKBACK);
                    }
                }
                break;
            // Blow uses the same chance rule as knockback, with blew_resist, and also leaves no
            // status entry.
            case SKILL_ACTIVE_TYPE.BLOW:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                if (char_machine.isTrigger(MACHINE_TRIGGER.STOP) || 
                    char_machine.isTrigger(MACHINE_TRIGGER.BLOW) || 
                    isActiveSkill(SKILL_ACTIVE_TYPE.PARALYSIS) ||
                    isActiveSkill(SKILL_ACTIVE_TYPE.STUN))
                    return;
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.BLOW))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    float rate = 100 * (100 / (100 + char_machine.getDataInfo.blew_resist));
                    if (rate > UnityEngine.Random.Range(0, 100))
                    {
                        GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                        char_machine.ChangeMachine(MACHINE_TRIGGER.BLOW);
                    }
                }
                break;
            // Steal rolls a chance from blood_resist and then passes stat.value percent of this
            // character's HP to SetSteal. Example: HP 1000 and value 10 give 100.
            case SKILL_ACTIVE_TYPE.STEAL:
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.STEAL))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    float rate = 100 * (100 / (100 + char_machine.getDataInfo.blood_resist));
                    if (rate > UnityEngine.Random.Range(0, 100))
                    {
                        var hp = char_machine.getDataInfo.HP * (stat.value * 0.01f);
                        GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                        // The callback heals owner with the amount reported back. With no owner,
                        // it heals a random character from the list opposite this character's
                        // camp: an Enemy target feeds an ally, and any other camp feeds an enemy.
                        char_machine.char_info.SetSteal(hp, (double steal_hp) =>
                        {
                            if (owner != null)
                            {
                                owner.char_info.OnHeal(steal_hp);
                            }
                            else
                            {
                                var lst = char_machine.getDataInfo.camp_type == CHARACTER_CAMP.Enemy ? CharacterManager.i.allys : CharacterManager.i.enemys;
                                // An empty or missing list means the drained amount heals no one.
                                if (lst != null && lst.Count > 0)
                                {
                                    var ac = lst[UnityEngine.Random.Range(0, lst.Count)];
                                    ac.char_info.OnHeal(steal_hp);
                                }
                            }
                        });
                    }
                }
                break;
            // Bind only affects a character that can currently walk. Its duration is stat.time
            // unscaled, because fence_resist lowers the chance to apply instead.
            case SKILL_ACTIVE_TYPE.BIND:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                if (!char_machine.isWalk) 
                    break;
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.BIND))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    float rate = 100 * (100 / (100 + char_machine.getDataInfo.fence_resist));
                    if (rate > UnityEngine.Random.Range(0, 100))
                    {
                        float time = stat.time;

                        // Walking is switched off directly on the machine; the timer sets isWalk
                        // back to true when it fires.
                        char_machine.isWalk = false;
                        AddActive(SKILL_ACTIVE_TYPE.BIND, time);
                        GSkillDebug.LogActive(owner, char_machine, stat.key, type, time);
                        OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                        {
                            RemoveActive(SKILL_ACTIVE_TYPE.BIND);
                            char_machine.isWalk = true;
                        });
                    }
                }
                break;
            // Unbinding is refused while isMoveLock is set. Otherwise it removes the bind mark and
            // icon and re-enables walking even if no bind was active.
            case SKILL_ACTIVE_TYPE.BIND_CLEAR:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL || 
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                if (!char_machine.getDataInfo.isMoveLock)
                {
                    GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                    RemoveActive(SKILL_ACTIVE_TYPE.BIND);
                    // BIND_CLEAR maps to removal of the fetter icon in AddActiveIcon, so this call
                    // removes the icon rather than adding one.
                    AddActiveIcon(type, 0);
                    char_machine.isWalk = true;
                }
                break;
            // Charm applies only to characters whose char_type is NONE, and only when the caster,
            // if any, belongs to another camp.
            case SKILL_ACTIVE_TYPE.DAZE:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                if (char_machine.getDataInfo.char_type != CHARACTER_TYPE.NONE || (owner != null && owner.getDataInfo.camp_type == char_machine.getDataInfo.camp_type))
                    break;
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.DAZE))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    // Both sides drop their current and forced targets, so they pick new ones
                    // under the changed camp.
                    if(owner != null)
                    {
                        owner.char_collider.SetTarget(null);
                        owner.char_collider.SetAggrosTarget(null);
                    }
                    // With no caster, the charmed character joins the Ally camp.
                    char_machine.getDataInfo.camp_type = owner == null ? CHARACTER_CAMP.Ally : owner.getDataInfo.camp_type;
                    char_machine.char_collider.SetTarget(null);
                    char_machine.char_collider.SetAggrosTarget(null);

                    var time = stat.time * (100 / (100 + char_machine.getDataInfo.daze_resist));
                    GSkillDebug.LogActive(owner, char_machine, stat.key, type, time);
                    AddActive(type, time);
                    // On expiry the base camp is restored and the targets are cleared again so the
                    // character re-targets from its own side.
                    OnTimerElapsed(time, stat, (SKILL_STAT res_stat) =>
                        {
                            RemoveActive(SKILL_ACTIVE_TYPE.DAZE);
                            char_machine.getDataInfo.camp_type = char_machine.getBaseDataInfo.camp_type;
                            char_machine.char_collider.SetTarget(null);
                            char_machine.char_collider.SetAggrosTarget(null);
                        });
                }
                break;
            // Clearing a charm restores the base camp and clears targets only if a charm is
            // marked.
            case SKILL_ACTIVE_TYPE.DAZE_CLEAR:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                if (isActiveSkill(SKILL_ACTIVE_TYPE.DAZE))
                {
                    RemoveActive(SKILL_ACTIVE_TYPE.DAZE);
                    char_machine.getDataInfo.camp_type = char_machine.getBaseDataInfo.camp_type;
                    char_machine.char_collider.SetTarget(null);
                    char_machine.char_collider.SetAggrosTarget(null);
                }
                break;
            // Slow has the same type and camp restrictions as charm, with a chance from
            // slow_resist.
            case SKILL_ACTIVE_TYPE.SLOW:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                if (char_machine.getDataInfo.char_type != CHARACTER_TYPE.NONE || (owner != null && owner.getDataInfo.camp_type == char_machine.getDataInfo.camp_type))
                    break;
                if (char_machine.char_info.isImmune(SKILL_IMMUNE_TYPE.SLOW))
                {
                    GSkillDebug.LogActiveFail(owner, char_machine, stat.key, type);
                }
                else
                {
                    float rate = 100 * (100 / (100 + char_machine.getDataInfo.slow_resist));
                    if (rate > UnityEngine.Random.Range(0, 100))
                    {
                        // stat.value is a percent reduction: 30 gives a factor of 0.7 for both
                        // animation speed and movement. move_speed is multiplied by 0.01 before
                        // use, so move_speed 250 becomes 2.5 and then 1.75.
                        float move_speed = (float)(100d - stat.value) * 0.01f;
                        char_machine.char_animation.SetBaseSpeed(move_speed);
                        char_machine.char_move.SetSpeed(char_machine.getDataInfo.move_speed * 0.01f * move_speed);
                        // A walking character restarts its move so the new speed takes effect
                        // immediately; the timer does the same when it restores full speed.
                        if (char_machine.isTrigger(MACHINE_TRIGGER.WALK))
                            char_machine.char_move.StartMove();
                        var time = stat.time;
                        GSkillDebug.LogActive(owner, char_machine, stat.key, type, time);
                        AddActive(type, time);
                        OnTimerElapsed(time, stat, (SKILL_STAT res_stat) =>
                        {
                            RemoveActive(SKILL_ACTIVE_TYPE.SLOW);
                            char_machine.char_animation.SetBaseSpeed(1f);
                            char_machine.char_move.SetSpeed(char_machine.getDataInfo.move_speed * 0.01f);
                            if (char_machine.isTrigger(MACHINE_TRIGGER.WALK))
                                char_machine.char_move.StartMove();
                        });
                    }
                }
                break;
            // Clearing a slow writes the debug log either way, but restores movement speed and
            // restarts walking only when a slow is marked.
            case SKILL_ACTIVE_TYPE.SLOW_CLEAR:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                if (isActiveSkill(SKILL_ACTIVE_TYPE.SLOW))
                {
                    RemoveActive(SKILL_ACTIVE_TYPE.SLOW);
                    char_machine.char_move.SetSpeed(char_machine.getDataInfo.move_speed * 0.01f * 1f);
                    if (char_machine.isTrigger(MACHINE_TRIGGER.WALK))
                        char_machine.char_move.StartMove();
                }
                break;
            // Revival runs even on a dead character, because the death guard at the top exempts
            // it. It acts only when the character is dead, resetting the machine and reactivating
            // its GameObject.
            case SKILL_ACTIVE_TYPE.REVIVAL:
                if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS ||
                char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    break;
                GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                if (char_machine.isDeath)
                {
                    char_machine.OnReset();
                    char_machine.gameObject.SetActive(true);
                }
                break;
            // Heal restores stat.value percent of HP; for example, value 15 on HP 2000 heals 300.
            // It then lets the caster's attack option skills fire with this character as their
            // target.
            case SKILL_ACTIVE_TYPE.HEAL:
                GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                {
                    var heal_hp = char_machine.getDataInfo.HP * (stat.value * 0.01f);
                    char_machine.char_info.OnHeal(heal_hp);
                    if (owner != null && owner.char_info.attackSkillList.Count > 0)
                    {
                        owner.char_skill.SetOptionSkill(owner.char_info.attackSkillList, owner, char_machine);
                    }
                }
                break;
            // Jump moves this character next to stat.target instead of walking there. The attack
            // range is multiplied by 0.01 to get world units, so 300 means 3.
            case SKILL_ACTIVE_TYPE.JUMP:
                var target = stat.target;
                if (target == null) break;
                Vector3 land_pos = char_machine.transform.position;
                float jump_distanece = Mathf.Abs(land_pos.x - target.char_collider.getBoxPivotRight.x);
                var dis = char_machine.getDataInfo.attack_range * 0.01f;
                // Being already within range skips the jump. Example: an ally at x 2 with range
                // 300 and a target whose right box pivot is at x 10 is 8 away, not within 3, so it
                // lands at x 7; an enemy in the same spot would land at x 13.
                if (jump_distanece < dis) break;

                GSkillDebug.LogActive(owner, char_machine, stat.key, type, 0);
                land_pos.x = target.char_collider.getBoxPivotRight.x;
                if (char_machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally)
                    land_pos.x -= char_machine.getDataInfo.attack_range * 0.01f;
                else
                    land_pos.x += char_machine.getDataInfo.attack_range * 0.01f;
                char_machine.transform.position = land_pos;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Records the status once and always spawns or refreshes its icon, so reapplying a status
    /// restarts the icon's lifetime with the new time.
    /// </summary>
    void AddActive(SKILL_ACTIVE_TYPE type, float time)
    {
        if (!activeSkill.Contains(type))
        {
            activeSkill.Add(type);
        }
        AddActiveIcon(type, time);
    }

    /// <summary>
    /// Removes the status mark and its icon. For a status that is not marked, only the icon removal
    /// is attempted.
    /// </summary>
    void RemoveActive(SKILL_ACTIVE_TYPE type)
    {
        if (activeSkill.Contains(type))
        {
            activeSkill.Remove(type);
        }
        RemoveActiveIcon(type);
    }

    /// <summary>
    /// Stops only the coroutine held in ienumTime; other running timers still fire.
    /// </summary>
    public void StopTimerElapsed()
    {
        if (ienumTime != null)
            StopCoroutine(ienumTime);
    }
    /// <summary>
    /// Starts a one-shot timer that calls action with stat after time seconds. Nothing starts when
    /// the character is already dead, so the matching undo never runs in that case.
    /// </summary>
    public void OnTimerElapsed(float time, SKILL_STAT stat, Action<SKILL_STAT> action)
    {
        if (char_machine.isDeath)
            return;
        ienumTime = coroutineTimer(time, stat, action);
        StartCoroutine(ienumTime);
    }
    /// <summary>
    /// The action is skipped if the character died while waiting, so the changes made by the timed
    /// effect remain after death.
    /// </summary>
    IEnumerator coroutineTimer(float time, SKILL_STAT stat, Action<SKILL_STAT> action)
    {
        yield return new WaitForSeconds(time);
        if (!char_machine.isDeath)
        {
            action(stat);
        }
        ienumTime = null;
    }
    /// <summary>
    /// Shows a status icon above the head, loading its prefab into ObjectManager on first use. An
    /// icon already in the map is reused. With time above zero, its ObjectPlayEnable is put in
    /// _TIME mode and ResetTime restarts the count. With time 0, the component is disabled so the
    /// icon stays until RemoveActiveObject.
    /// </summary>
    void AddActiveObject(string addobj, float time)
    {
        if (!ObjectManager.i.IsLoadObject(addobj))
        {
            GameObject loadObj = GResourceManager.i.ResourcesAssetLoad_GameObject(GResourcePath.Effect_Path + GResourcePath.Effects_Path[2], addobj, "effect");
            ObjectManager.i.LoadObject(loadObj, 1);
        }

        GameObject obj = null;    
        SpriteRenderer[] imageRenderer = null;
        if (activeObjMap.ContainsKey(addobj))
        {
            obj = activeObjMap[addobj];
            if (time > 0)
            {
                ObjectPlayEnable op = obj.GetComponent<ObjectPlayEnable>();
                if (op == null)
                {
                    op = obj.AddComponent<ObjectPlayEnable>();
                }
                op.type = ObjectPlayEnable.DESTORY_TYPE._TIME;
                op.ResetTime(time);
                if (!op.enabled)
                    op.enabled = true;
            }
            else
            {
                ObjectPlayEnable op = obj.GetComponent<ObjectPlayEnable>();
                if (op != null)
                    op.enabled = false;
            }
            imageRenderer = obj.GetComponentsInChildren<SpriteRenderer>();
        }
        else
        {
            // A new icon comes from the pool, is parented to the character at the head pivot, and
            // is stored in the map before its timer is configured.
            obj = ObjectManager.i.Instantiate(addobj);
            obj.transform.SetParent(char_machine.transform);
            obj.transform.position = char_machine.char_collider.getHeadPivot;
            obj.transform.localScale = Vector3.one;
            imageRenderer = obj.GetComponentsInChildren<SpriteRenderer>();
            activeObjMap.Add(addobj, obj);
            if (time > 0)
            {
                ObjectPlayEnable op = obj.GetComponent<ObjectPlayEnable>();
                if (op == null)
                {
                    op = obj.AddComponent<ObjectPlayEnable>();
                }
                op.type = ObjectPlayEnable.DESTORY_TYPE._TIME;
                op.delay = time;
                // When a timed icon ends, its map entry is dropped so the next application creates
                // a fresh one.
                op.SetDelegate((GameObject playobj) =>
                {
                    if (activeObjMap.ContainsKey(addobj))
                    {
                        activeObjMap.Remove(playobj.name);
                    }
                });
                if (!op.enabled)
                    op.enabled = true;
            }
            else
            {
                ObjectPlayEnable op = obj.GetComponent<ObjectPlayEnable>();
                if (op != null)
                    op.enabled = false;
            }
        }

        // Every sprite part of the icon draws two orders above the character's animation.
        if (imageRenderer != null)
        {
            foreach (var render in imageRenderer)
                render.sortingOrder = char_machine.char_animation.sortingOrder + 2;
        }
    }

    /// <summary>
    /// Destroys and forgets the icon of that name; names not in the map are ignored.
    /// </summary>
    void RemoveActiveObject(string addobj)
    {
        if (activeObjMap.ContainsKey(addobj))
        {
            ObjectManager.i.Destroy(activeObjMap[addobj]);
            activeObjMap.Remove(addobj);
        }
    }
    /// <summary>
    /// Maps status types to icon resource names. Applying a status spawns its icon and the *_CLEAR
    /// types remove it. HP_LOCK, KNOCKBACK, BLOW, STEAL, REVIVAL, HEAL and JUMP have no icon.
    /// </summary>
    void AddActiveIcon(SKILL_ACTIVE_TYPE type, float time)
    {
        switch (type)
        {
            case SKILL_ACTIVE_TYPE.HP_LOCK:
                break;
            case SKILL_ACTIVE_TYPE.STUN:
                AddActiveObject("buff_stun", time);
                break;
            case SKILL_ACTIVE_TYPE.STUN_CLEAR:
                RemoveActiveObject("buff_stun");
                break;
            case SKILL_ACTIVE_TYPE.AGGROS:
                AddActiveObject("buff_anger", time);
                break;
            case SKILL_ACTIVE_TYPE.AGGROS_CLEAR:
                RemoveActiveObject("buff_anger");
                break;
            case SKILL_ACTIVE_TYPE.PARALYSIS:
                AddActiveObject("buff_paralysis", time);
                break;
            case SKILL_ACTIVE_TYPE.PARALYSIS_CLEAR:
                RemoveActiveObject("buff_paralysis");
                break;
            case SKILL_ACTIVE_TYPE.ICE:
                AddActiveObject("buff_ice", time);
                break;
            case SKILL_ACTIVE_TYPE.ICE_CLEAR:
                RemoveActiveObject("buff_ice");
                break;
            case SKILL_ACTIVE_TYPE.CURSE:
                AddActiveObject("buff_imprecation", time);
                break;
            case SKILL_ACTIVE_TYPE.CURSE_CLEAR:
                RemoveActiveObject("buff_imprecation");
                break;
            case SKILL_ACTIVE_TYPE.KNOCKBACK:
                break;
            case SKILL_ACTIVE_TYPE.BLOW:
                break;
            case SKILL_ACTIVE_TYPE.STEAL:
                break;
            case SKILL_ACTIVE_TYPE.BIND:
                AddActiveObject("buff_fetter", time);
                break;
            case SKILL_ACTIVE_TYPE.BIND_CLEAR:
                RemoveActiveObject("buff_fetter");
                break;
            case SKILL_ACTIVE_TYPE.DAZE:
                AddActiveObject("buff_temptation", time);
                break;
            case SKILL_ACTIVE_TYPE.DAZE_CLEAR:
                RemoveActiveObject("buff_temptation");
                break;
            case SKILL_ACTIVE_TYPE.SLOW:
                AddActiveObject("buff_slow", time);
                break;
            case SKILL_ACTIVE_TYPE.SLOW_CLEAR:
                RemoveActiveObject("buff_slow");
                break;
            case SKILL_ACTIVE_TYPE.REVIVAL:
                break;
            case SKILL_ACTIVE_TYPE.HEAL:
                break;
            case SKILL_ACTIVE_TYPE.JUMP:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Counterpart of AddActiveIcon for the base status types; the *_CLEAR entries do nothing here.
    /// </summary>
    void RemoveActiveIcon(SKILL_ACTIVE_TYPE type)
    {
        switch (type)
        {
            case SKILL_ACTIVE_TYPE.HP_LOCK:
                break;
            case SKILL_ACTIVE_TYPE.STUN:
                RemoveActiveObject("buff_stun");
                break;
            case SKILL_ACTIVE_TYPE.STUN_CLEAR:
                break;
            case SKILL_ACTIVE_TYPE.AGGROS:
                RemoveActiveObject("buff_anger");
                break;
            case SKILL_ACTIVE_TYPE.AGGROS_CLEAR:
                break;
            case SKILL_ACTIVE_TYPE.PARALYSIS:
                RemoveActiveObject("buff_paralysis");
                break;
            case SKILL_ACTIVE_TYPE.PARALYSIS_CLEAR:
                break;
            case SKILL_ACTIVE_TYPE.ICE:
                RemoveActiveObject("buff_ice");
                break;
            case SKILL_ACTIVE_TYPE.ICE_CLEAR:
                break;
            case SKILL_ACTIVE_TYPE.CURSE:
                RemoveActiveObject("buff_imprecation");
                break;
            case SKILL_ACTIVE_TYPE.CURSE_CLEAR:
                break;
            case SKILL_ACTIVE_TYPE.KNOCKBACK:
                break;
            case SKILL_ACTIVE_TYPE.BLOW:
                break;
            case SKILL_ACTIVE_TYPE.STEAL:
                break;
            case SKILL_ACTIVE_TYPE.BIND:
                RemoveActiveObject("buff_fetter");
                break;
            case SKILL_ACTIVE_TYPE.BIND_CLEAR:
                break;
            case SKILL_ACTIVE_TYPE.DAZE:
                RemoveActiveObject("buff_temptation");
                break;
            case SKILL_ACTIVE_TYPE.DAZE_CLEAR:
                break;
            case SKILL_ACTIVE_TYPE.SLOW:
                RemoveActiveObject("buff_slow");
                break;
            case SKILL_ACTIVE_TYPE.SLOW_CLEAR:
                break;
            case SKILL_ACTIVE_TYPE.REVIVAL:
                break;
            case SKILL_ACTIVE_TYPE.HEAL:
                break;
            case SKILL_ACTIVE_TYPE.JUMP:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Raises one live stat by stat.value percent of its base value for stat.time seconds. For
    /// example, base Damage 200 with value 25 adds 50. On expiry the stat is set back to base
    /// rather than reduced by the amount added.
    /// </summary>
    public void SetBuffSkill(SKILL_STAT stat)
    {
        switch ((SKILL_BUFF_TYPE)stat.sub_type)
        {
            case SKILL_BUFF_TYPE.DAMAGE:
                char_machine.getDataInfo.Damage += char_machine.getBaseDataInfo.Damage * stat.value * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.Damage = char_machine.getBaseDataInfo.Damage;
                });
                break;
            case SKILL_BUFF_TYPE.DEFED_PHYSICS:
                char_machine.getDataInfo.Defense_Physical += char_machine.getBaseDataInfo.Defense_Physical * stat.value * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.Defense_Physical = char_machine.getBaseDataInfo.Defense_Physical;
                });
                break;
            case SKILL_BUFF_TYPE.DEFED_MAGIC:
                char_machine.getDataInfo.Defense_Magic += char_machine.getBaseDataInfo.Defense_Magic * stat.value * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.Defense_Magic = char_machine.getBaseDataInfo.Defense_Magic;
                });
                break;
            // DEFED raises both physical and magic defense by the same percent and restores both
            // together.
            case SKILL_BUFF_TYPE.DEFED:
                char_machine.getDataInfo.Defense_Physical += char_machine.getBaseDataInfo.Defense_Physical * stat.value * 0.01f;
                char_machine.getDataInfo.Defense_Magic += char_machine.getBaseDataInfo.Defense_Magic * stat.value * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.Defense_Physical = char_machine.getBaseDataInfo.Defense_Physical;
                    char_machine.getDataInfo.Defense_Magic = char_machine.getBaseDataInfo.Defense_Magic;
                });
                break;
            case SKILL_BUFF_TYPE.HP:
                char_machine.getDataInfo.HP += char_machine.getBaseDataInfo.HP * stat.value * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.HP = char_machine.getBaseDataInfo.HP;
                });
                break;
            case SKILL_BUFF_TYPE.MOVE_SPEED:
                char_machine.getDataInfo.move_speed += char_machine.getBaseDataInfo.move_speed * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.move_speed = char_machine.getBaseDataInfo.move_speed;
                });
                break;
            case SKILL_BUFF_TYPE.CRITICAL_DAMAGE:
                char_machine.getDataInfo.critical_attack += char_machine.getBaseDataInfo.critical_attack * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.critical_attack = char_machine.getBaseDataInfo.critical_attack;
                });
                break;
            case SKILL_BUFF_TYPE.CRITICAL:
                char_machine.getDataInfo.critical_probability += char_machine.getBaseDataInfo.critical_probability * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.critical_probability = char_machine.getBaseDataInfo.critical_probability;
                });
                break;
            case SKILL_BUFF_TYPE.ATTACK_RANGE:
                char_machine.getDataInfo.attack_range += char_machine.getBaseDataInfo.attack_range * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.attack_range = char_machine.getBaseDataInfo.attack_range;
                });
                break;
            case SKILL_BUFF_TYPE.ATTACK_SPEED:
                char_machine.getDataInfo.attack_speed += char_machine.getBaseDataInfo.attack_speed * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.attack_speed = char_machine.getBaseDataInfo.attack_speed;
                });
                break;
            // DAMAGE_ADD goes to a separate additive pool, not Damage. The truncated amount is
            // stored on the stat so the timer subtracts exactly that amount, and the pool is
            // clamped at zero. Example: base Damage 333 with value 10 adds 33.
            case SKILL_BUFF_TYPE.DAMAGE_ADD:
                stat.add = (int)(char_machine.getBaseDataInfo.Damage * stat.value * 0.01f);
                // calltime records when this bonus started.
                stat.calltime = Time.time;
                char_machine.getDataInfo.Damage_add_per += stat.add;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.Damage_add_per -= stat.add;
                    if (char_machine.getDataInfo.Damage_add_per < 0)
                        char_machine.getDataInfo.Damage_add_per = 0;
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Mirror of SetBuffSkill that lowers a stat by stat.value percent of its base and sets it back
    /// to base when the timer ends. There is no DAMAGE_ADD case here.
    /// </summary>
    public void SetNuffSkill(SKILL_STAT stat)
    {
        switch ((SKILL_BUFF_TYPE)stat.sub_type)
        {
            case SKILL_BUFF_TYPE.DAMAGE:
                char_machine.getDataInfo.Damage -= char_machine.getBaseDataInfo.Damage * stat.value * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.Damage = char_machine.getBaseDataInfo.Damage;
                });
                break;
            case SKILL_BUFF_TYPE.DEFED_PHYSICS:
                char_machine.getDataInfo.Defense_Physical -= char_machine.getBaseDataInfo.Defense_Physical * stat.value * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.Defense_Physical = char_machine.getBaseDataInfo.Defense_Physical;
                });
                break;
            case SKILL_BUFF_TYPE.DEFED_MAGIC:
                char_machine.getDataInfo.Defense_Magic -= char_machine.getBaseDataInfo.Defense_Magic * stat.value * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.Defense_Magic = char_machine.getBaseDataInfo.Defense_Magic;
                });
                break;
            case SKILL_BUFF_TYPE.DEFED:
                char_machine.getDataInfo.Defense_Physical -= char_machine.getBaseDataInfo.Defense_Physical * stat.value * 0.01f;
                char_machine.getDataInfo.Defense_Magic -= char_machine.getBaseDataInfo.Defense_Magic * stat.value * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.Defense_Physical = char_machine.getBaseDataInfo.Defense_Physical;
                    char_machine.getDataInfo.Defense_Magic = char_machine.getBaseDataInfo.Defense_Magic;
                });
                break;
            case SKILL_BUFF_TYPE.HP:

                // As with curse, an HP nerf never leaves HP at or below the damage already taken;
                // HP becomes damage + 1 in that case.
                char_machine.getDataInfo.HP -= char_machine.getBaseDataInfo.HP * stat.value * 0.01f;

                if (char_interface.char_info.damage >= char_machine.getDataInfo.HP)
                    char_machine.getDataInfo.HP = char_interface.char_info.damage + 1;

                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.HP = char_machine.getBaseDataInfo.HP;
                });
                break;
            case SKILL_BUFF_TYPE.MOVE_SPEED:
                char_machine.getDataInfo.move_speed -= char_machine.getBaseDataInfo.move_speed * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.move_speed = char_machine.getBaseDataInfo.move_speed;
                });
                break;
            case SKILL_BUFF_TYPE.CRITICAL_DAMAGE:
                char_machine.getDataInfo.critical_attack -= char_machine.getBaseDataInfo.critical_attack * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.critical_attack = char_machine.getBaseDataInfo.critical_attack;
                });
                break;
            case SKILL_BUFF_TYPE.CRITICAL:
                char_machine.getDataInfo.critical_probability -= char_machine.getBaseDataInfo.critical_probability * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.critical_probability = char_machine.getBaseDataInfo.critical_probability;
                });
                break;
            case SKILL_BUFF_TYPE.ATTACK_RANGE:
                char_machine.getDataInfo.attack_range -= char_machine.getBaseDataInfo.attack_range * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.attack_range = char_machine.getBaseDataInfo.attack_range;
                });
                break;
            case SKILL_BUFF_TYPE.ATTACK_SPEED:
                char_machine.getDataInfo.attack_speed -= char_machine.getBaseDataInfo.attack_speed * ((float)stat.value) * 0.01f;
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    char_machine.getDataInfo.attack_speed = char_machine.getBaseDataInfo.attack_speed;
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Looked up once from this GameObject and cached.
    /// </summary>
    public Character_Interface char_interface
    {
        get
        {
            if (_interface == null) { _interface = GetComponent<Character_Interface>(); }
            return _interface;
        }
    }

    /// <summary>
    /// Taken from the interface's machine on first use; every handler here reaches the character
    /// through it.
    /// </summary>
    public Character_Machine char_machine
    {
        get
        {
            if (_machine == null) { _machine = char_interface.char_machine; }
            return _machine;
        }
    }

    /// <summary>
    /// Current HP shield, or null when there is none. OnShieldHP creates it, and RemoveShield or an
    /// ending shield effect clears it.
    /// </summary>
    [HideInInspector]
    public Shield_Data shield_data;
    /// <summary>
    /// Handle of the coroutine that ends the HP shield after its delay; OnShieldHP and ClearShield
    /// stop it.
    /// </summary>
    IEnumerator ienumShield;
    void Start() { }
    /// <summary>
    /// Resets the component: forgets the caster, removes shields and their timer, destroys effects
    /// and status icons, and stops the latest timer. Changes already made to stats or states are
    /// not undone.
    /// </summary>
    public void Clear()
    {
        owner = null;
        ClearShield();
        ClearEffectObj();
        ClearActive();
        StopTimerElapsed();
    }


    /// <summary>
    /// Applies every option of an active skill in a dungeon. An option with random above 0 is kept
    /// only when the 0 to 99 roll is at most random, so random 30 passes on 31 of 100 rolls. Damage
    /// adds skill_value as a fraction, so base 100 with 0.5 gives 150, and heal scales option.value
    /// the same way. Other types go through SetOption flagged isblack.
    /// </summary>
    public void SetData(Skill_Active skill_active, Character_Machine owner, DungeonData.StageData dungeon)
    {
        if (IsShieldSkill(SKILL_SHIELD_TYPE.INVINCIBILITY))
            return;
        this.owner = owner;
        foreach (Skill_Option_Data option in skill_active.skill_setting.optionList)
        {
            if (option.random > 0 && option.random < UnityEngine.Random.Range(0, 100))
            {
                continue;
            }

            if (option.skill_type == SKILL_TYPE.BLOCK_DAMAGE)
            {

                // Setting value_type to NONE makes the computed amount be used as a flat value
                // downstream. The assignment stays on that option object in the list for later
                // uses.
                option.value_type = VALUE_TYPE.NONE;
                var dmgvv = HeroManager.i.BastDamage;
                if (skill_active.skill_value > 0)
                {
                    // Block damage starts from the hero base damage, multiplied by skill_value
                    // when that is positive, and stays at the plain base otherwise.
                    dmgvv *= skill_active.skill_value;
                }
                if (dungeon != null)
                {
                    // Only bosses and sleeping bosses in a dungeon get this multiplier, and the
                    // three block sub types all read boss_block_skill_resist_1.
                    if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS || char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    {
                        switch ((SKILL_BLOCK_DAMAGE_TYPE)option.skill_sub_type)
                        {
                            case SKILL_BLOCK_DAMAGE_TYPE.ARROW:
                                dmgvv *= dungeon.boss_block_skill_resist_1;
                                break;
                            case SKILL_BLOCK_DAMAGE_TYPE.STONE:
                                dmgvv *= dungeon.boss_block_skill_resist_1;
                                break;
                            case SKILL_BLOCK_DAMAGE_TYPE.BOLT:
                                dmgvv *= dungeon.boss_block_skill_resist_1;
                                break;
                        }
                    }
                }
                // A block-damage amount of 0 or below is dropped rather than sent.
                if (dmgvv > 0)
                {
                    SetOption(option, dmgvv);
                }
            }
            else if (option.skill_type == SKILL_TYPE.DAMAGE)
            {
                option.value_type = VALUE_TYPE.NONE;
                var dmgvv = HeroManager.i.BastDamage;
                if (skill_active.skill_value > 0)
                {
                    dmgvv += dmgvv * skill_active.skill_value;
                }
                SetOption(option, dmgvv);
            }
            else if (option.skill_type == SKILL_TYPE.HEAL)
            {
                var healvv = option.value;
                if (skill_active.skill_value > 0)
                {
                    healvv += healvv * skill_active.skill_value;
                }
                SetOption(option, healvv);
            }
            else
            {
                SetOption(option, 0, true);
            }
        }
    }
    /// <summary>
    /// World-map variant. For block damage and damage, when skill_value is above zero, it
    /// multiplies the hero base damage by option.value and then adds skill_value as a fraction.
    /// Example: base 100, option.value 2 and skill_value 0.5 give 300. With skill_value 0 or below,
    /// the base damage is used unchanged.
    /// </summary>
    public void SetData(Skill_Active skill_active, Character_Machine owner, StageData.WorldData world)
    {
        if (IsShieldSkill(SKILL_SHIELD_TYPE.INVINCIBILITY))
            return;
        this.owner = owner;
        foreach (Skill_Option_Data option in skill_active.skill_setting.optionList)
        {
            if (option.random > 0 && option.random < UnityEngine.Random.Range(0, 100))
            {
                continue;
            }

            // ALLY_ALL_HEAL options are skipped entirely on the world map.
            if (option.skill_type == SKILL_TYPE.ALLY_ALL_HEAL)
            {
                continue;
            }
            else if (option.skill_type == SKILL_TYPE.BLOCK_DAMAGE)
            {
                var dmgvv = HeroManager.i.BastDamage;
                option.value_type = VALUE_TYPE.NONE;
                if (skill_active.skill_value > 0)
                {
                    dmgvv *= option.value;
                    dmgvv += dmgvv * skill_active.skill_value;
                }
                if (world != null)
                {
                    // Here the boss block multiplier also applies to portals.
                    if (char_machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ||char_machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS || char_machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
                    {
                        switch ((SKILL_BLOCK_DAMAGE_TYPE)option.skill_sub_type)
                        {
                            case SKILL_BLOCK_DAMAGE_TYPE.ARROW:
                                dmgvv *= world.boss_block_skill_resist_1;
                                break;
                            case SKILL_BLOCK_DAMAGE_TYPE.STONE:
                                dmgvv *= world.boss_block_skill_resist_1;
                                break;
                            case SKILL_BLOCK_DAMAGE_TYPE.BOLT:
                                dmgvv *= world.boss_block_skill_resist_1;
                                break;
                        }
                    }
                }
                if (dmgvv > 0)
                {
                    SetOption(option, dmgvv);
                }
            }
            else if (option.skill_type == SKILL_TYPE.DAMAGE)
            {
                var dmgvv = HeroManager.i.BastDamage;
                option.value_type = VALUE_TYPE.NONE;
                if (skill_active.skill_value > 0)
                {
                    dmgvv *= option.value;
                    dmgvv += dmgvv * skill_active.skill_value;
                }
                SetOption(option, dmgvv);
            }
            else if (option.skill_type == SKILL_TYPE.HEAL)
            {
                var healvv = option.value;
                if (skill_active.skill_value > 0)
                {
                    healvv += healvv * skill_active.skill_value;
                }
                SetOption(option, healvv);
            }
            else
            {
                SetOption(option, 0, true);
            }
        }
    }
    /// <summary>
    /// Same as the world variant without a boss multiplier. ALLY_ALL_HEAL is applied like any other
    /// type, and block damage is sent even when it is 0.
    /// </summary>
    public void SetData(Skill_Active skill_active, Character_Machine owner)
    {
        if (IsShieldSkill(SKILL_SHIELD_TYPE.INVINCIBILITY))
            return;
        this.owner = owner;
        foreach (Skill_Option_Data option in skill_active.skill_setting.optionList)
        {
            if (option.random > 0 && option.random < UnityEngine.Random.Range(0, 100))
            {
                continue;
            }
            if (option.skill_type == SKILL_TYPE.BLOCK_DAMAGE)
            {
                var dmgvv = HeroManager.i.BastDamage;
                option.value_type = VALUE_TYPE.NONE;
                if (skill_active.skill_value > 0)
                {
                    dmgvv *= option.value;
                    dmgvv += dmgvv * skill_active.skill_value;
                }
                SetOption(option, dmgvv);
            }
            else if (option.skill_type == SKILL_TYPE.DAMAGE)
            {
                var dmgvv = HeroManager.i.BastDamage;
                option.value_type = VALUE_TYPE.NONE;
                if (skill_active.skill_value > 0)
                {
                    dmgvv *= option.value;
                    dmgvv += dmgvv * skill_active.skill_value;
                }
                SetOption(option, dmgvv);
            }
            else if (option.skill_type == SKILL_TYPE.HEAL)
            {
                var healvv = option.value;
                if (skill_active.skill_value > 0)
                {
                    healvv += healvv * skill_active.skill_value;
                }
                SetOption(option, healvv);
            }
            else
            {
                SetOption(option, 0, true);
            }
        }
    }
    /// <summary>
    /// Applies each option of a skill setting unrolled and unscaled: there is no random check,
    /// option.value is used as is, and isblack stays false.
    /// </summary>
    public void SetData(Skill_Setting_Info setting, Character_Machine owner)
    {
        if (IsShieldSkill(SKILL_SHIELD_TYPE.INVINCIBILITY))
            return;
        this.owner = owner;
        foreach (Skill_Option_Data option in setting.optionList)
        {
            SetOption(option);
        }
    }
    /// <summary>
    /// Same as the skill-setting overload, for attack settings.
    /// </summary>
    public void SetData(Attack_Setting_Info setting, Character_Machine owner)
    {
        if (IsShieldSkill(SKILL_SHIELD_TYPE.INVINCIBILITY))
            return;
        this.owner = owner;
        foreach (Skill_Option_Data option in setting.optionList)
        {
            SetOption(option);
        }
    }

    /// <summary>
    /// Fires each ready option skill. optionSkill.cooltime holds the time it may next fire. A
    /// passing condition roll sets it to now plus the data's cooltime, or to now plus 0.1 seconds
    /// when that is 0. A failed roll leaves the cooldown unchanged, so the skill may try again on
    /// the next call.
    /// </summary>
    public void SetOptionSkill(List<Character_Info.Option_Skill_Data> options, Character_Machine owner, Character_Machine target = null)
    {
        foreach (var optionSkill in options)
        {
            if (optionSkill.cooltime > 0 && optionSkill.cooltime > Time.time)
                continue;
            var optionSkillData = optionSkill.skilldata;
            if (optionSkillData.condition_value > 0)
            {
                // condition_value 40 passes for rolls 0 to 40 and fails for 41 to 99; a condition
                // of 0 or below always passes.
                float cond = UnityEngine.Random.Range(0, 100);
                if (optionSkillData.condition_value < cond)
                {
                    GDebug.Log(string.Format("확률실패({0}% < {1}%,  key({2})", optionSkillData.condition_value, cond, optionSkillData.key));
                    continue;
                }
            }
            if (optionSkillData.cooltime > 0)
            {
                optionSkill.cooltime = Time.time + optionSkillData.cooltime;
            }
            else
            {
                optionSkill.cooltime = Time.time + 0.1f;
            }
            SetOptionSkill(optionSkillData, owner, target);
        }
    }

    /// <summary>
    /// Picks the characters an option skill hits and applies it to each. PORTAL targets the enemy
    /// portal alone. Tribe and stat-based selection use the caster, the given target, or a map-wide
    /// search of the ally or enemy camp. RANGE searches around a chosen position. If no candidates
    /// are found, nothing happens.
    /// </summary>
    public void SetOptionSkill(HeroData.HeroSkillData data, Character_Machine owner, Character_Machine target = null)
    {
        this.owner = owner;

        List<Character_Machine> machines = null;

        if (data.target_choice == TARGET_TRIBE.PORTAL)
        {
            if (CharacterManager.i.portal_enemy != null)
            {
                machines = new List<Character_Machine>();
                machines.Add(CharacterManager.i.portal_enemy);
            }
        }
        else if (data.target_selection == (int)SKILL_TARGET_SELECTION_TYPE.TRIBE || data.target_selection >= (int)SKILL_TARGET_SELECTION_TYPE.HP)
        {
            if (data.target_choice_array == TARGET_CHOICE.SELF)
            {
                machines = new List<Character_Machine>();
                machines.Add(owner);
            }
            else if (data.target_choice_array == TARGET_CHOICE.TARGET)
            {
                if (target != null)
                {
                    machines = new List<Character_Machine>();
                    machines.Add(target);
                }
            }
            else if (data.target_choice_array == TARGET_CHOICE.ALLY)
            {
                machines = CharacterManager.i.GetSercheMachines(CHARACTER_CAMP.Ally, data.target_choice, MapManager.i.getGroundCenter, MapManager.i.Size.x);
            }
            else if (data.target_choice_array == TARGET_CHOICE.ENEMY)
            {
                machines = CharacterManager.i.GetSercheMachines(CHARACTER_CAMP.Enemy, data.target_choice, MapManager.i.getGroundCenter, MapManager.i.Size.x);
            }
        }
        else if (data.target_selection == (int)SKILL_TARGET_SELECTION_TYPE.RANGE)
        {
            // The camp defaults to the caster's own, so SELF and ALLY choices search the caster's
            // side.
            CHARACTER_CAMP camp = owner.getDataInfo.camp_type;
            if (data.target_choice_array == TARGET_CHOICE.TARGET && target != null)
            {
                // This branch is reached only when target is not null, so camp is always the
                // target's camp here.
                camp = (target != null) ? target.getDataInfo.camp_type : (owner.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? CHARACTER_CAMP.Enemy : CHARACTER_CAMP.Ally);
            }
            else if (data.target_choice_array == TARGET_CHOICE.ENEMY)
            {
                // ENEMY in range mode means the camp opposite the caster's.
                camp = owner.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? CHARACTER_CAMP.Enemy : CHARACTER_CAMP.Ally;
            }
            // The search centre starts at the caster's body and moves to the target, or to a found
            // character, below.
            Vector3 position = owner.char_collider.getBodyPivot;
            if (data.target_choice_array == TARGET_CHOICE.TARGET)
            {
                if (target != null)
                {
                    position = target.char_collider.getBodyPivot;
                }
            }
            else if (data.target_choice_array == TARGET_CHOICE.ALLY || data.target_choice_array == TARGET_CHOICE.ENEMY)
            {
                // For ALLY or ENEMY, the centre moves to a character found near the caster in that
                // camp; if none is found, it stays on the caster.
                Character_Machine cm = CharacterManager.i.GetSercheMachine(owner.transform.position, 10, camp, false);
                if (cm != null)
                {
                    position = cm.char_collider.getBodyPivot;
                }
            }
            var range = data.skill_hero_range;
            // BASE range uses the caster's attack range scaled by 0.01, the same scale JUMP uses;
            // otherwise skill_hero_range is used as given.
            if (data.skill_range_type == (int)SKILL_RANGE_TYPE.BASE)
            {
                range = owner.getDataInfo.attack_range * 0.01f;
            }
            machines = CharacterManager.i.GetSercheMachines(camp, data.target_choice, position, range);

        }

        if (machines == null || machines.Count == 0)
        {
            return;
        }

        // Sorting happens only for these selection modes; the tribe branch above fills their list.
        if (data.target_selection == (int)SKILL_TARGET_SELECTION_TYPE.HP)
        {
            // MAX sorts highest first by swapping the comparison; any other value sorts lowest
            // first.
            machines.Sort((a, b) =>
            {
                if (data.target_selection_value == (int)SKILL_TARGET_SELECTION_VALUE_TYPE.MAX)
                {
                    return b.getDataInfo.HP.CompareTo(a.getDataInfo.HP);
                }
                else
                {
                    return a.getDataInfo.HP.CompareTo(b.getDataInfo.HP);
                }
            });
        }
        else if (data.target_selection == (int)SKILL_TARGET_SELECTION_TYPE.DAMAGE)
        {
            machines.Sort((a, b) =>
            {
                if (data.target_selection_value == (int)SKILL_TARGET_SELECTION_VALUE_TYPE.MAX)
                {
                    return b.getDataInfo.Damage.CompareTo(a.getDataInfo.Damage);
                }
                else
                {
                    return a.getDataInfo.Damage.CompareTo(b.getDataInfo.Damage);
                }
            });
        }
        else if (data.target_selection == (int)SKILL_TARGET_SELECTION_TYPE.DEFENSE)
        {
            machines.Sort((a, b) =>
            {
                if (data.target_selection_value == (int)SKILL_TARGET_SELECTION_VALUE_TYPE.MAX)
                {
                    return b.getDataInfo.DefenseMax.CompareTo(a.getDataInfo.DefenseMax);
                }
                else
                {
                    return a.getDataInfo.DefenseMax.CompareTo(b.getDataInfo.DefenseMax);
                }
            });
        }

        // Up to target_count characters get the skill, where 0 means all found and at least one
        // always does. Example: 5 found with target_count 2 gives the first 2 in the sorted order.
        int count = Mathf.Max(1, data.target_count == 0 ? machines.Count : data.target_count);

        GDebug.Log(string.Format("광역 ({0})마리 key({1})", count, data.key));
        foreach (var mm in machines)
        {
            // Each chosen character's own component applies the skill, with this caster passed in
            // as the owner.
            mm.char_skill.UseOptionSkill(data, owner);
            if (--count <= 0)
                break;
        }
    }
    /// <summary>
    /// Applies one option skill to this character. A positive skill_value becomes a damage stat
    /// with skill_value read as a percent, so 150 gives a multiplier of 1.5. Each positive
    /// option_type id is then looked up in BuffManager and applied with the value and time at the
    /// same index, so option_value and option_time must be at least as long as option_type.
    /// </summary>
    public void UseOptionSkill(HeroData.HeroSkillData data, Character_Machine machine, Character_Machine target = null)
    {
        if (data.skill_value > 0)
        {
            SKILL_STAT skill_stat = new SKILL_STAT();
            skill_stat.key = data.key;
            skill_stat.skill_type = SKILL_TYPE.DAMAGE;
            skill_stat.sub_type = 0;
            skill_stat.value = data.skill_value * 0.01f;
            // skill_value_type 0 scales by damage and any other value by HP.
            skill_stat.value_type = data.skill_value_type == 0 ? VALUE_TYPE.DAMAGE : VALUE_TYPE.HP;
            // Only skill_value_type 1 reads HP from this character as the target; other non-zero
            // types read the caster's HP.
            skill_stat.target_type = data.skill_value_type == 1 ? TARGET_TYPE.TARGET : TARGET_TYPE.SELF;

            skill_stat.owner = machine;
            skill_stat.target = target;
            skill_stat.isskill = true;

            // The damage stat's later amount and crit use this component's owner field, while
            // stat.owner set just above only decides the attack range type.
            GSkillDebug.LogDamage(owner, char_machine, data.key, SKILL_DAMAGE_TYPE.NONE, data.skill_value);

            SetSkill(skill_stat);
        }

        for (int i = 0; i < data.option_type.Length; ++i)
        {
            // Ids of 0 or below are empty slots and are skipped.
            if (data.option_type[i] <= 0)
                continue;
            var opt = BuffManager.i.GetSkillOption(data.option_type[i]);

            SKILL_STAT new_skill_stat = new SKILL_STAT();
            new_skill_stat.key = data.key;
            new_skill_stat.skill_type = opt.skill_type;
            new_skill_stat.sub_type = opt.sub_type;
            new_skill_stat.value = data.option_value[i];
            new_skill_stat.time = data.option_time[i];

            // The option stats carry this component's owner field, while the damage stat above
            // carries the machine parameter.
            new_skill_stat.owner = owner;
            new_skill_stat.target = target;

            SetSkill(new_skill_stat);
        }
    }
    /// <summary>
    /// Turns one option row into a SKILL_STAT and applies it. Options tied to the normal or super
    /// action key are redirected to the caster's own normal or super skill, aimed at this
    /// character, and only play their effects here. These two keys need owner to be set.
    /// </summary>
    void SetOption(Skill_Option_Data option, double skill_value = 0, bool isblack = false)
    {
        var rand = UnityEngine.Random.Range(0, 100);
        if (option.skill_key == SKILL_KEY_TYPE.normal_action_skil_key && owner.char_info.normal_skill != null)
        {
            // The normal skill is redirected when its condition_value is below 1 or above the
            // roll; otherwise the option falls through and is applied as a plain stat.
            if (owner.char_info.normal_skill.skilldata.condition_value < 1 || owner.char_info.normal_skill.skilldata.condition_value > rand)
            {
                SetOptionSkill(owner.char_info.normal_skill.skilldata, owner, char_machine);
                OnEffect(option.effectList);
                return;
            }
        }
        else if (option.skill_key == SKILL_KEY_TYPE.super_action_skil_key && owner.char_info.super_skill != null)
        {
            SetOptionSkill(owner.char_info.super_skill.skilldata, owner, char_machine);
            OnEffect(option.effectList);
            return;
        }
        SKILL_STAT skill_stat = new SKILL_STAT();
        skill_stat.key = 0;
        skill_stat.skill_type = option.skill_type;
        skill_stat.sub_type = option.skill_sub_type;
        // A skill_value of 0 means the option's own value is used, so amounts computed by SetData
        // replace option.value only when they are non-zero.
        skill_stat.value = skill_value == 0 ? option.value : skill_value;
        skill_stat.time = option.delay;
        skill_stat.value_type = option.value_type;
        skill_stat.target_type = option.target_type;
        // The damage type comes from the caster and is NONE without one.
        skill_stat.damage_type = owner == null ? DAMAGE_TYPE.NONE : owner.getDataInfo.damage_type;
        skill_stat.effectList = option.effectList;
        skill_stat.owner = owner;
        skill_stat.isblack = isblack;
        SetSkill(skill_stat);
    }

    /// <summary>
    /// Entry point for one stat on this character. GOBLIN and BIRD characters and dead characters
    /// ignore all skills. Otherwise the stat is routed by skill_type, and heal and damage run as
    /// coroutines so their timed ticks can wait.
    /// </summary>
    public void SetSkill(SKILL_STAT stat)
    {
        switch(char_machine.getDataInfo.char_type)
        {
            case CHARACTER_TYPE.GOBLIN:
            case CHARACTER_TYPE.BIRD:
                return;
        }

        if(char_interface.char_machine.isDeath)
            return;
        switch (stat.skill_type)
        {
            case SKILL_TYPE.DAMAGE:
            case SKILL_TYPE.BLOCK_DAMAGE:
                SetDamageSkill(stat);
                break;
            case SKILL_TYPE.HEAL:
                StartCoroutine(coroutineHeal(stat));
                break;
            case SKILL_TYPE.SHIELD:
                OnShield(stat);
                break;
            case SKILL_TYPE.BUFF:
                SetBuffSkill(stat);
                break;
            case SKILL_TYPE.NERF:
                SetNuffSkill(stat);
                break;
            case SKILL_TYPE.ACTIVE:
                SetActiveSkill(stat);
                break;
            case SKILL_TYPE.RESISTANCE:
                SetResistantSkill(stat);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Option-based amount. NONE is the raw value, DAMAGE and HP multiply the value by the caster's
    /// Damage or HP (by 1 with no caster), and any other type yields 0.
    /// </summary>
    double GetValue(Skill_Option_Data optine)
    {
        double value = 0;
        if (optine.value_type == VALUE_TYPE.NONE)
        {
            value = optine.value;
        }
        else if (optine.value_type == VALUE_TYPE.DAMAGE)
        {
            value = (owner == null ? 1 : owner.getDataInfo.Damage) * optine.value;
        }
        else if (optine.value_type == VALUE_TYPE.HP)
        {
            value = (owner == null ? 1 : owner.getDataInfo.HP) * optine.value;
        }
        return value;
    }
    /// <summary>
    /// Heal over time. stat.time is truncated to a tick count: 0 heals once immediately, and 3.7
    /// heals three times one second apart, starting after the first second. The amount per tick is
    /// computed once at the start.
    /// </summary>
    IEnumerator coroutineHeal(SKILL_STAT stat)
    {
        OnEffect(stat.effectList);
        var hp = GetValue(stat);
        var count =(int)stat.time;
        if (count == 0)
            char_interface.char_info.OnHeal(hp);
        else
        {
            for (int i = 0; i < count; ++i)
            {
                yield return new WaitForSeconds(1);
                char_interface.char_info.OnHeal(hp);
            }
        }
    }

    void AddEffectObjList(GameObject o)
    {
        if (!effectObjList.Contains(o))
        {
            effectObjList.Add(o);
        }
    }
    void RemoveEffectObjList(GameObject o)
    {
        if (effectObjList.Contains(o))
        {
            effectObjList.Remove(o);
        }
    }
    /// <summary>
    /// Destroyed Unity objects compare equal to null, so entries already destroyed elsewhere are
    /// skipped before the list is emptied.
    /// </summary>
    void ClearEffectObj()
    {
        foreach(var obj in effectObjList)
        {
            if(obj == null)
                continue;
            ObjectManager.i.Destroy(obj);
        }
        effectObjList.Clear();
    }
    /// <summary>
    /// Plays each effect. A count of 0 spawns it once now; a positive count spawns it that many
    /// times, delay seconds apart, on a coroutine of this component.
    /// </summary>
    void OnEffect(List<Skill_Effect_Data> effects)
    {
        foreach (var effec in effects)
        {
            if (effec.count == 0)
            {
                OnEffect(effec);
            }
            else
            {
                StartCoroutine(coroutineEffect(effec));
            }
        }
    }

    IEnumerator coroutineEffect(Skill_Effect_Data effect)
    {
        // Each pass spawns and then waits, so the last wait comes after the final spawn and the
        // coroutine ends one delay later.
        var count = effect.count;
        for (int i = 0; i < count; ++i)
        {
            OnEffect(effect);
            yield return new WaitForSeconds(effect.delay);
        }
    }
    /// <summary>
    /// Spawns one effect and returns it, or returns null when it has no object name or the pool
    /// gives none. The sound plays first even when no object follows. The object sorts one order
    /// above whichever of this character or the caster is drawn higher, so it shows over both.
    /// </summary>
    GameObject OnEffect(Skill_Effect_Data effect)
    {
        if (!string.IsNullOrEmpty(effect.effect.sound.sound_name))
        {
            SoundManager.i.PlayOnAwake(effect.effect.sound, transform.position, 1f, "mp3");
        }
        if (string.IsNullOrEmpty(effect.effect.obj_name))
            return null;
        int sorting = char_interface.char_animation.sortingOrder + 1;
        if (owner != null)
        {
            if (owner.char_animation.sortingOrder + 1 > sorting)
            {
                sorting = owner.char_animation.sortingOrder + 1;
            }
        }
        var obj = ObjectManager.i.Instantiate(effect.effect.obj_name);
        if (obj == null)
            return null;
        // Only the first SpriteRenderer found gets the order; objects without one fall back to
        // their BaseAniComponent.
        var render = obj.GetComponentInChildren<SpriteRenderer>();
        if (render != null)
        {
            render.sortingOrder = sorting;
        }
        else
        {
            var ani = obj.GetComponent<BaseAniComponent>();
            if(ani != null)
            {
                ani.sortingOrder = sorting;
            }
        }

        AddEffectObjList(obj);
        // A positive delay puts the object under ObjectPlayEnable's _TIME mode for that many
        // seconds, and the delegate takes it out of effectObjList. With delay 0 it lives until
        // Clear or other code destroys it.
        if (effect.delay > 0)
        {
            var op = obj.GetComponent<ObjectPlayEnable>();
            if (op == null)
            {
                op = obj.AddComponent<ObjectPlayEnable>();
            }
            op.type = ObjectPlayEnable.DESTORY_TYPE._TIME;
            op.delay = effect.delay;
            op.SetDelegate((GameObject o) =>
            {
                RemoveEffectObjList(o);
            });
            op.OnPlay(); 
        }

        // Effects aimed at TARGET sit on this character; others sit on the caster, falling back to
        // this character when there is no caster.
        var anchor = effect.effect.target == TARGET_TYPE.TARGET ? char_machine : owner;
        if (anchor == null) { anchor = char_machine; }
        Vector2 offset = effect.effect.offset;
        // Multiplying by right.x mirrors the horizontal offset when the anchor faces the other
        // way; for example, offset 0.5 becomes -0.5 when right.x is -1.
        offset.x = offset.x * anchor.transform.right.x;
        switch (effect.effect.pivot_type)
        {
            case PIVOT_TYPE.BODY:
                {
                    Vector2 pos;
                    pos =  anchor.char_collider.getBodyPivot;
                    pos += offset;
                    obj.transform.position = pos;
                }
                break;
            case PIVOT_TYPE.ROOT:
                {
                    Vector2 pos;
                    pos = anchor.transform.position;
                    pos += offset;
                    obj.transform.position = pos;
                }
                break;
            case PIVOT_TYPE.HEAD:
                {
                    Vector2 pos;
                    pos = anchor.char_collider.getHeadPivot;
                    pos += offset;
                    obj.transform.position = pos;
                }
                break;
        }

        // Attached effects become children of the character after positioning. Setting
        // Transform.parent keeps the world position, then rotation and scale follow the
        // character's own scale factors.
        if (effect.effect.attach)
        {
            obj.transform.parent = char_interface.char_machine.transform;
            obj.transform.rotation = char_interface.char_machine.transform.rotation;
            obj.transform.localScale = Vector3.one * char_interface.getDataInfo.character_scale * char_interface.getDataInfo.effect_scale;
        }
        return obj;
    }

    /// <summary>
    /// Damage always runs as a coroutine so the damage-over-time case can wait between ticks.
    /// </summary>
    void SetDamageSkill(SKILL_STAT stat)
    {
        StartCoroutine(coroutineDamage(stat));
    }
    /// <summary>
    /// Stat-based amount. DAMAGE uses the caster's Damage plus its Damage_add_per pool, so Damage
    /// 200, pool 50 and value 1.5 give 375. HP uses this character's HP when target_type is TARGET
    /// and the caster's otherwise. Without a caster, DAMAGE gives 1 times the value but caster HP
    /// gives a flat 1. Anything else returns the raw value.
    /// </summary>
    double GetValue(SKILL_STAT stat)
    {
        double value = 0;
        if (stat.value_type == VALUE_TYPE.DAMAGE)
        {
            value = ((owner == null ? 1 : owner.getDataInfo.Damage + owner.getDataInfo.Damage_add_per)) * stat.value;
        }
        else if (stat.value_type == VALUE_TYPE.HP)
        {
            value = stat.target_type == TARGET_TYPE.TARGET? char_machine.getDataInfo.HP * stat.value : (owner == null ? 1 : owner.getDataInfo.HP * stat.value);
        }
        else
        {
            value = stat.value;
        }
        return value;
    }
    /// <summary>
    /// Builds one AttackData and hands it to the character info. Without a caster, the damage is
    /// magic and never critical.
    /// </summary>
    IEnumerator coroutineDamage(SKILL_STAT stat)
    {
        double damage = GetValue(stat);
        var damageType = owner == null ? DAMAGE_TYPE.MAGIC : owner.getDataInfo.damage_type;
        bool critical = false;

        if (owner != null)
        {
            // The 0 to 99 roll is compared inclusively, so critical_probability 25 crits on 26
            // rolls in 100.
            critical = UnityEngine.Random.Range(0, 100) <= owner.getDataInfo.critical_probability;
            if (critical)
            {
                // A crit adds critical_attack percent; for example, 50 turns 400 into 600.
                damage += damage * owner.getDataInfo.critical_attack * 0.01d;
            }
        }

        AttackData data = new AttackData();
        {
            // The range type follows stat.owner, which can differ from the owner field used for
            // the amount and the crit.
            data.range_type = stat.owner == null? ATTACK_RANGE_TYPE.MELEE : stat.owner.getDataInfo.atk_range;
            data.damage = damage;
            data.damage_type = damageType;
            data.isCritical = critical;
            data.owner_machine = owner;
            data.isskill = stat.isskill;
        }

        OnEffect(stat.effectList);
        // Block damage always lands as a single hit, whatever its sub type.
        if (stat.skill_type == SKILL_TYPE.BLOCK_DAMAGE)
        {
            char_interface.char_info.SetAttackData(data);
        }
        else
        {
            switch ((SKILL_DAMAGE_TYPE)stat.sub_type)
            {
                case SKILL_DAMAGE_TYPE.NONE:
                    char_interface.char_info.SetAttackData(data);
                    break;
                // Damage over time deals the same AttackData once per second for (int)stat.time
                // ticks, the first immediately, and stops early if the character dies. A time
                // below 1 deals nothing.
                case SKILL_DAMAGE_TYPE.DOT:
                    {
                        int count = (int)stat.time;
                        for (int i = 0; i < count; ++i)
                        {
                            if (char_interface.isDeath)
                                break;
                            char_interface.char_info.SetAttackData(data);
                            yield return new WaitForSeconds(1);
                        }
                    }
                    break;
                default:
                    char_interface.char_info.SetAttackData(data);
                    break;
            }
        }
    }

    /// <summary>
    /// Total of the active resistances of that type, or 0 when none is active.
    /// </summary>
    public double GetResistance_value(SKILL_RESISTANCE_TYPE type)
    {
        return resistanceSkill.ContainsKey(type) ? resistanceSkill[type] : 0;
    }

    public bool isResistance(SKILL_RESISTANCE_TYPE type)
    {
        return GetResistance_value(type) > 0;
    }

    /// <summary>
    /// Adds the resistance now and subtracts exactly the same amount when the timer fires, so
    /// overlapping grants stack. Two grants of 10 give 20 and drop back to 10 when the first one
    /// expires.
    /// </summary>
    void SetResistantSkill(SKILL_STAT stat)
    {
        AddResistantSkill((SKILL_RESISTANCE_TYPE)stat.sub_type, stat.value);
        OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
        {
            RemoveResistantSkill((SKILL_RESISTANCE_TYPE)stat.sub_type, stat.value);
        });
    }

    void AddResistantSkill(SKILL_RESISTANCE_TYPE type, double value)
    {
        if (resistanceSkill.ContainsKey(type))
        {
            resistanceSkill[type] += value;
        }
        else
        {
            resistanceSkill.Add(type, value);
        }
    }

    /// <summary>
    /// An entry is dropped once its total reaches 0 or below, which turns isResistance false for
    /// that type.
    /// </summary>
    void RemoveResistantSkill(SKILL_RESISTANCE_TYPE type, double value)
    {
        if (resistanceSkill.ContainsKey(type))
        {
            resistanceSkill[type] -= value;
            if (resistanceSkill[type] <= 0)
                resistanceSkill.Remove(type);
        }
    }
    ///=====Shield=====   
    public bool IsShieldSkill(SKILL_SHIELD_TYPE type) { return shieldSkill.ContainsKey(type); }

    public double GetShieldSkillValue(SKILL_SHIELD_TYPE type)
    {
        return shieldSkill.ContainsKey(type) ? shieldSkill[type] : 0;
    }
    /// <summary>
    /// Stops the HP shield timer, removes the HP shield and its visual, and forgets every other
    /// shield type.
    /// </summary>
    void ClearShield()
    {
        if(ienumShield != null)
        {
            StopCoroutine(ienumShield);
        }
        if (shield_data != null)
            RemoveShield();
        shieldSkill.Clear();
    }
    /// <summary>
    /// Applies a shield chosen by sub_type. Melee and magic invincibility and damage decrease with
    /// time 0 stay until removed elsewhere. Melee decrease, magic decrease and full invincibility
    /// always get a timer. Each timer later subtracts that shield's value from its entry.
    /// </summary>
    void OnShield(SKILL_STAT stat)
    {
        var type = (SKILL_SHIELD_TYPE)stat.sub_type;
        switch (type)
        {
            case SKILL_SHIELD_TYPE.SHIELD_HP:
                OnShieldHP(stat);
                break;
            case SKILL_SHIELD_TYPE.MELEE_INVINCIBILITY:
                GSkillDebug.LogShield(char_machine, stat.key, type, stat.time);
                SetShieldSkill(stat);
                if (stat.time > 0)
                {
                    OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                    {
                        RemoveShieldSkill(res_stat);
                    });
                }
                break;
            case SKILL_SHIELD_TYPE.MAGIC_INVINCIBILITY:
                GSkillDebug.LogShield(char_machine, stat.key, type, stat.time);
                SetShieldSkill(stat);
                if (stat.time > 0)
                {
                    OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                    {
                        RemoveShieldSkill(res_stat);
                    });
                }
                break;
            case SKILL_SHIELD_TYPE.MELEE_DECREASE:
                GSkillDebug.LogShield(char_machine, stat.key, type, stat.time);
                SetShieldSkill(stat);
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    RemoveShieldSkill(res_stat);
                });
                break;
            case SKILL_SHIELD_TYPE.MAGIC_DECREASE:
                GSkillDebug.LogShield(char_machine, stat.key, type, stat.time);
                SetShieldSkill(stat);
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    RemoveShieldSkill(res_stat);
                });
                break;
            case SKILL_SHIELD_TYPE.INVINCIBILITY:
                GSkillDebug.LogShield(char_machine, stat.key, type, stat.time);
                SetShieldSkill(stat);
                OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                {
                    RemoveShieldSkill(res_stat);
                });
                break;
            case SKILL_SHIELD_TYPE.DAMAGE_DECREASE:
                GSkillDebug.LogShield(char_machine, stat.key, type, stat.time);
                SetShieldSkill(stat);
                if (stat.time > 0)
                {
                    OnTimerElapsed(stat.time, stat, (SKILL_STAT res_stat) =>
                    {
                        RemoveShieldSkill(res_stat);
                    });
                }
                break;
        }
    }
    /// <summary>
    /// Adds to an existing shield amount instead of replacing it.
    /// </summary>
    void AddShieldSkill(SKILL_STAT stat)
    {
        if (shieldSkill.ContainsKey((SKILL_SHIELD_TYPE)stat.sub_type))
        {
            shieldSkill[(SKILL_SHIELD_TYPE)stat.sub_type] += stat.value;
        }
        else
        {
            shieldSkill.Add((SKILL_SHIELD_TYPE)stat.sub_type, stat.value);
        }
    }
    /// <summary>
    /// Replaces any existing amount of that type, so reapplying a shield through this path does not
    /// stack.
    /// </summary>
    public void SetShieldSkill(SKILL_SHIELD_TYPE type, double value)
    {
        if (shieldSkill.ContainsKey(type))
        {
            shieldSkill[type] = value;
        }
        else
        {
            shieldSkill.Add(type, value);
        }
    }
    /// <summary>
    /// A value of 0 wipes the entry; otherwise the value is subtracted and the entry is dropped at
    /// 0 or below. Example: 30 set and then 30 removed leaves nothing, while 30 set and then 20
    /// removed leaves 10.
    /// </summary>
    public void RemoveShieldSkill(SKILL_SHIELD_TYPE type, double value)
    {
        if (shieldSkill.ContainsKey(type))
        {
            if (value == 0)
                shieldSkill[type] = 0;
            else
                shieldSkill[type] -= value;
            if (shieldSkill[type] <= 0)
                shieldSkill.Remove(type);
        }
    }
    /// <summary>
    /// Overwrites the shield amount, shows the ring for the three types that have one, and spawns
    /// each listed effect once, ignoring its count.
    /// </summary>
    void SetShieldSkill(SKILL_STAT stat)
    {
        SetShieldSkill((SKILL_SHIELD_TYPE)stat.sub_type, stat.value);
        SetShildEffect((SKILL_SHIELD_TYPE)stat.sub_type, stat.time);
        foreach (var effect in stat.effectList)
        {
            OnEffect(effect);
        }
    }
    void RemoveShieldSkill(SKILL_STAT stat)
    {
        RemoveShieldSkill((SKILL_SHIELD_TYPE)stat.sub_type, stat.value);
    }

    /// <summary>
    /// Ring effect for physical, magic and damage-decrease shields; other types get none. It is
    /// parented to this object's parent at the local origin, sorted five orders above the
    /// animation, tracked for Clear, and ended after time when time is positive.
    /// </summary>
    void SetShildEffect(SKILL_SHIELD_TYPE type, float time)
    {
        string effect_name = string.Empty;
        switch (type)
        {
            case SKILL_SHIELD_TYPE.MELEE_INVINCIBILITY:
                effect_name = "effect_shild_p";
                break;
            case SKILL_SHIELD_TYPE.MAGIC_INVINCIBILITY:
                effect_name = "effect_shild_m";
                break;
            case SKILL_SHIELD_TYPE.DAMAGE_DECREASE:
                effect_name = "effect_shild_h";
                break;
        }
        if (!string.IsNullOrEmpty(effect_name))
        {
            GameObject eff = GResourceManager.i.Load_GameObject(GResourcePath.Effect_Path + GResourcePath.Effects_Path[2], effect_name, "effect");
            eff.transform.parent = this.transform.parent;
            eff.transform.localPosition = Vector3.zero;
            eff.transform.localScale = Vector3.one * char_interface.getDataInfo.character_scale * char_interface.getDataInfo.effect_scale;
            var ani = eff.GetComponent<BaseAniComponent>();
            ani.SetSortingOrder(char_interface.char_animation.ani_com.sortingOrder + 5);
            AddEffectObjList(eff);
            if (time > 0)
            {
                var op = eff.GetComponent<ObjectPlayEnable>();
                if (op == null)
                {
                    op = eff.AddComponent<ObjectPlayEnable>();
                }
                op.type = ObjectPlayEnable.DESTORY_TYPE._TIME;
                op.delay = time;
                op.SetDelegate((GameObject o) =>
                {
                    RemoveEffectObjList(o);
                });
                op.OnPlay();
            }
        }
    }
    /// <summary>
    /// Removes the type outright, whatever its value.
    /// </summary>
    void RemoveShieldSkill(SKILL_SHIELD_TYPE type)
    {
        if(shieldSkill.ContainsKey(type))
        {
            shieldSkill.Remove(type);
        }
    }

    /// <summary>
    /// Re-sorts tracked effects that have a BaseAniComponent to five above the given order, the
    /// same offset SetShildEffect uses. Effects drawn only by a SpriteRenderer keep their order.
    /// </summary>
    public void SetSortingOrder(int sortingOrder)
    {
        foreach (var obj in effectObjList)
        {
            if (obj == null)
                continue;
            var ani = obj.GetComponent<BaseAniComponent>();
            if(ani != null)
            {
                ani.SetSortingOrder(sortingOrder + 5);
            }
        }
    }
    /// <summary>
    /// Starts or replaces the HP shield. An existing shield's visual is destroyed and its remaining
    /// amount is overwritten, not added to. The new amount comes from GetValue and lasts stat.time
    /// seconds.
    /// </summary>
    void OnShieldHP(SKILL_STAT stat)
    {
        if (shield_data != null)
        {
            if (shield_data.objEffect != null)
            {
                RemoveEffectObjList(shield_data.objEffect);
                ObjectManager.i.Destroy(shield_data.objEffect);
                shield_data.objEffect = null;
            }
        }
        else
        {
            shield_data = new Shield_Data();
        }

        var shieldValue = GetValue(stat);

        shield_data.shield = shieldValue;
        shield_data.delay = stat.time;

        foreach (var effect in stat.effectList)
        {
            var sobj = OnEffect(effect);
            if (sobj == null)
                continue;
            if (effect.effect.attach)
            {
                sobj.transform.parent = char_machine.transform;
            }
            // Effects with both a count and a delay that carry an ObjectPlayEnable are stretched
            // to the shield time and clear shield_data when they end. The first such effect
            // becomes the shield's visual.
            if (effect.count > 0 && effect.delay > 0)
            {
                var op = sobj.GetComponent<ObjectPlayEnable>();
                if (op != null)
                {
                    op.SetDelegate((GameObject o) =>
                    {
                        RemoveEffectObjList(o);
                        shield_data = null;
                    });
                    op.delay = stat.time;
                    op.OnPlay();
                    if (shield_data.objEffect == null)
                    {
                        shield_data.objEffect = sobj;
                    }
                }
            }
        }

        // Stopping the previous coroutine keeps an old expiry from removing the new shield.
        if (ienumShield != null)
        {
            StopCoroutine(ienumShield);
        }
        ienumShield = coroutineShild();
        StartCoroutine(ienumShield);
    }
    /// <summary>
    /// Ends the shield after its delay if it still exists. If it was already used up or removed,
    /// the coroutine does nothing more.
    /// </summary>
    IEnumerator coroutineShild()
    {
        if (shield_data == null)
            yield break;

        yield return new WaitForSeconds(shield_data.delay);
        if (shield_data != null)
            RemoveShield();
    }

    /// <summary>
    /// Lets the HP shield absorb damage and returns what passes through; without a shield, the
    /// damage is returned unchanged. Example: shield 50 and damage 80 return 30 and remove the
    /// shield, while shield 100 and damage 30 leave 70 and return 0.
    /// </summary>
    public double GetShieldCheckValue(double damage)
    {
        if (shield_data == null)
            return damage;
        if (shield_data.shield < damage)
        {
            damage -= shield_data.shield;
            shield_data.shield = 0;
        }
        else
        {
            shield_data.shield -= damage;
            damage = 0;
        }
        if (shield_data.shield == 0)
        {
            RemoveShield();
        }

        return damage;
    }

    /// <summary>
    /// Callers check that shield_data is not null first. This destroys the visual, if any, and
    /// drops the shield.
    /// </summary>
    void RemoveShield()
    {
        if(shield_data.objEffect != null)
        {
            RemoveEffectObjList(shield_data.objEffect);
            ObjectManager.i.Destroy(shield_data.objEffect);
        }
        shield_data = null;
    }
}
