/*
 * Boss state machine that adds SLEEP and SPAWN states to the boss set and starts asleep, so the
 * boss wakes through SPAWN once an ally comes close.
 */
using UnityEngine;

public class Machine_SleepBoss : Machine_Boss
{
    public Machine_SleepBoss(Character_Machine machine) : base(machine)
    {

    }

    protected override void SetData()
    {
        base.SetData();
        machines[(int)MACHINE_TRIGGER.SLEEP] = new Character_Machine_SLEEP(this);
        machines[(int)MACHINE_TRIGGER.SPAWN] = new Character_Machine_SPAWN(this);
    }

    public override void OnEnter()
    {
        machine_idx = (int)MACHINE_TRIGGER.SLEEP;
        machines[machine_idx].OnEnter();
    }
}
