/*
 * Spawn state that plays the spawn animation and sound facing the default direction, then switches
 * to IDLE when the animation ends; leaving it ends any movement before the base cleanup.
 */
using UnityEngine;

public class Character_Machine_SPAWN : Character_Machine_Component
{
    public Character_Machine_SPAWN(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.SPAWN);
        OnSoundPlay(ANIMATION_TRIGGER.SPAWN);
        char_machine.char_interface.char_move.OnDirection();
    }

    public override void OnEvent(string trigger, object arg)
    {
        if (trigger.Contains("OnAnimationEnd"))
        {
            char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
        }
    }

    public override void OnExit()
    {
        char_machine.char_interface.char_move.EndMove();
        base.OnExit();
    }
}
