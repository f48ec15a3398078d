/*
 * Walk state that moves the character and checks every 0.1 seconds for a target. Each check first
 * turns the character back when it has drifted more than one unit past the map's x bounds, then
 * asks the character to classify the target: attack and drop to IDLE, go IDLE, or keep walking and
 * replay the walk sound. With no target it resets its direction and keeps moving.
 */
using UnityEngine;

public class Character_Machine_WALK : Character_Machine_Component
{
    public Character_Machine_WALK(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.WALK);
        Enter();
        StartEventTimeLoop("OnTargetCheck", 0.1f);

        char_machine.char_interface.char_move.OnDirection();
        char_machine.char_interface.char_move.StartMove();
    }

    void Enter()
    {
        OnSoundPlay(ANIMATION_TRIGGER.WALK);
    }

    public override void OnEvent(string trigger, object arg)
    {
        if (trigger.Contains("OnTargetCheck"))
        {
            // Example: with map xMax 10 the character turns left once its x exceeds 11.
            if(MonoSingleton<MapManager>.i.rect.xMax + 1f < char_machine.transform.position.x)
            {
                char_machine.char_interface.char_move.OnDirection(DIRECTION.LEFT);
                char_machine.char_interface.char_move.StartMove();
            }
            else if(MonoSingleton<MapManager>.i.rect.xMin - 1f > char_machine.transform.position.x)
            {
                char_machine.char_interface.char_move.OnDirection(DIRECTION.RIGHT);
                char_machine.char_interface.char_move.StartMove();
            }

            char_machine.TargetCheck(new System.Action<ANIMATION_TRIGGER>((res) =>
            {
                // A null target means resetting the direction and walking on, whatever res is.
                if(char_machine.Target == null)
                {
                    char_machine.char_interface.char_move.OnDirection();
                    char_machine.char_interface.char_move.StartMove();
                    return;
                }

                switch (res)
                {
                    case ANIMATION_TRIGGER.ATTACK:
                        if (char_machine.Target.isTrigger(MACHINE_TRIGGER.SLEEP)
                            || char_machine.Target.isTrigger(MACHINE_TRIGGER.SPAWN))
                        {
                            // A sleeping or spawning target makes the walker wait in IDLE instead
                            // of attacking.
                            char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                        }
                        else
                        {
                            char_machine.OnAttack();

                            // OnAttack may already have changed the state; only a character still
                            // in WALK is sent to IDLE.
                            if (char_machine.isTrigger(MACHINE_TRIGGER.WALK))
                            {
                                char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                            }
                        }
                        break;
                    case ANIMATION_TRIGGER.IDLE:
                        char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                        break;
                    case ANIMATION_TRIGGER.WALK:
                        // Walking disabled: stop in IDLE.
                        if (char_machine.isWalk == false)
                        {
                            char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
                        }
                        else
                        {
                            Enter();
                        }
                        break;
                }
            }));
        }
    }

    public override void OnExit()
    {
        // Stops movement before the base cleanup.
        char_machine.char_interface.char_move.EndMove();
        base.OnExit();
    }
}
