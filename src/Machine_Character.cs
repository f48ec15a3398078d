/*
 * State machine for one character: holds one state object per MACHINE_TRIGGER slot, tracks the
 * current slot in machine_idx and forwards events to the current state. ChangeMachine calls OnExit
 * on the old state before OnEnter on the new one. Subclasses fill their own slots in SetData and
 * choose a starting state in OnEnter; empty slots are skipped by both OnEvent and ChangeMachine.
 * setting_info and skill_stat carry the data the rush, knockback and stop states read.
 */
using UnityEngine;

public class Machine_Character
{
    /// <summary>
    /// Index of the current state; 0 until OnEnter sets a start state.
    /// </summary>
    protected int machine_idx = 0;
    private Character_Machine _machine;

    public int loop_count = 1;
    public float animation_speed = 1f;
    public Attack_Setting_Info setting_info;
    public SKILL_STAT skill_stat;
    /// <summary>
    /// One slot for each MACHINE_TRIGGER value below MAX.
    /// </summary>
    protected Character_Machine_Component[] machines = new Character_Machine_Component[(int)MACHINE_TRIGGER.MAX];

    public Character_Machine char_machine { get { return _machine; } }

    public MACHINE_TRIGGER TRIGGER { get { return (MACHINE_TRIGGER)machine_idx; } }

    /// <summary>
    /// Time the last rush ended, set by the rush state; 0 means none yet.
    /// </summary>
    public float attack_time { get; set; }

    public Machine_Character(Character_Machine machine)
    {
        attack_time = 0f;
        _machine = machine;
        // SetData is virtual and runs from this constructor, so overrides run before any subclass
        // constructor body; char_machine is assigned just above so overrides can use it.
        SetData();
    }
     
    protected virtual void SetData()
    {
        machines[(int)MACHINE_TRIGGER.IDLE] = new Character_Machine_IDLE(this);
        machines[(int)MACHINE_TRIGGER.WALK] = new Character_Machine_WALK(this);
        machines[(int)MACHINE_TRIGGER.ATTACK] = new Character_Machine_ATTACK(this);
        machines[(int)MACHINE_TRIGGER.DEATH] = new Character_Machine_DEATH(this);
        machines[(int)MACHINE_TRIGGER.RUSH] = new Character_Machine_RUSH(this);
        machines[(int)MACHINE_TRIGGER.CAST] = new Character_Machine_CAST(this);
        machines[(int)MACHINE_TRIGGER.CAST_END] = new Character_Machine_CAST_END(this);
        machines[(int)MACHINE_TRIGGER.STUN] = new Character_Machine_STUN(this);
        machines[(int)MACHINE_TRIGGER.STOP] = new Character_Machine_STOP(this);
        machines[(int)MACHINE_TRIGGER.KNOCKBACK] = new Character_Machine_KNOCKBACK(this);
        machines[(int)MACHINE_TRIGGER.BLOW] = new Character_Machine_BLOW(this);
    }

    public void OnEvent(string evt, object arg = null)
    {
        if(machines[machine_idx] != null)
        {
            machines[machine_idx].OnEvent(evt, arg);
        }
    }

    public void ChangeMachine(MACHINE_TRIGGER type)
    {
        // A change to an empty slot, or from an empty current slot, is dropped without calling
        // OnExit or OnEnter.
        if(machines[(int)type] == null || machines[machine_idx] == null)
        {
            return;
        }
        machines[machine_idx].OnExit();
        machine_idx = (int)type;
        machines[machine_idx].OnEnter();
    }

    /// <summary>
    /// Enters the start state directly, without calling OnExit on whatever was current.
    /// </summary>
    public virtual void OnEnter()
    {
        machine_idx = (int)MACHINE_TRIGGER.IDLE;
        machines[machine_idx].OnEnter();
    }
}
