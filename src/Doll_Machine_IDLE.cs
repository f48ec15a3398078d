/// <summary>
/// Idle state for dolls that only plays the idle animation, without sounds, target checks or
/// variant picks.
/// </summary>
public class Doll_Machine_IDLE : Character_Machine_IDLE
{
    public Doll_Machine_IDLE(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.IDLE);
    }
}
