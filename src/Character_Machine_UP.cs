/// <summary>
/// Phase-up state that plays the UP animation and sound; when the animation ends it enters attack
/// with PLAY2 and switches to IDLE.
/// </summary>
public class Character_Machine_UP : Character_Machine_Component
{
    public Character_Machine_UP(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.UP);
        OnSoundPlay(ANIMATION_TRIGGER.UP);
        char_machine.char_interface.char_move.OnDirection();
    }

    public override void OnEvent(string trigger, object arg)
    {
        if (trigger.Contains("OnAnimationEnd"))
        {
            //UP 을 사용하면서 플레이 를 늘리는 방법
            char_machine.OnEnterAttack(MACHINE_PLAY.PLAY2);
            char_machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
        }
    }
}
