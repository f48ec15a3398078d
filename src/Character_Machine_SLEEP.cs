/*
 * Sleeping state that polls every 0.5 seconds for the nearest ally and wakes into SPAWN once that
 * ally is within attack range along x; leaving it ends movement before the base cleanup.
 */
using UnityEngine;

public class Character_Machine_SLEEP : Character_Machine_Component
{
    public Character_Machine_SLEEP(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.SLEEP);
        StartEventTimeLoop("OnTargetCheck", 0.5f);

        char_machine.char_interface.char_move.OnDirection();
    }

    public override void OnEvent(string trigger, object arg)
    {
        if (trigger.Contains("OnTargetCheck"))
        {
            Character_Machine ally = MonoSingleton<CharacterManager>.i.GetAllyNear(char_machine.transform.position);
            if (ally != null)
            {
                float dis = Mathf.Abs(ally.transform.position.x - char_machine.transform.position.x);
                // attack_range is in hundredths of a unit: a range of 300 wakes the character when
                // the ally is within 3 units.
                if (dis <= (char_machine.getDataInfo.attack_range * (0.01f)))
                {
                    char_machine.ChangeMachine(MACHINE_TRIGGER.SPAWN);
                }
            }
        }
    }

    public override void OnExit()
    {
        char_machine.char_interface.char_move.EndMove();
        base.OnExit();
    }
}
