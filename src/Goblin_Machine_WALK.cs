/*
 * Goblin walk state that starts moving on entry and calls OnDeath from the event loop once 15
 * seconds have passed, so a goblin left untouched removes itself; leaving the state ends movement.
 */
using UnityEngine;

public class Goblin_Machine_WALK : Character_Machine_Component
{
    public Goblin_Machine_WALK(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.WALK);

        // The first event arrives only after the full 15 seconds.
        StartEventTimeLoop("OnTargetCheck", 15);

        char_machine.char_interface.char_move.OnDirection();
        char_machine.char_interface.char_move.StartMove();
    }

    public override void OnEvent(string trigger, object arg)
    {
        if (trigger.Contains("OnTargetCheck"))
        {
            char_machine.OnDeath();
        }
    }

    public override void OnExit()
    {
        char_machine.char_interface.char_move.EndMove();
        base.OnExit();
    }
}
