/// <summary>
/// Freeze state that pauses the animation, switches to IDLE after the skill's time (1 second when
/// there is no skill stat), and unpauses on exit.
/// </summary>
public class Character_Machine_STOP : Character_Machine_Component
{
    public Character_Machine_STOP(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        machine.char_machine.char_animation.OnAnimationPause(true);

        float time = machine.skill_stat == null ? 1f : machine.skill_stat.time;
        OnTimerElapsed(time, () =>
        {
            machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
        });
    }

    public override void OnExit()
    {
        machine.char_machine.char_animation.OnAnimationPause(false);

        base.OnExit();
    }
}
