/// <summary>
/// Portal idle state that only plays the idle animation and reacts to no events.
/// </summary>
public class Portal_Machine_IDLE : Character_Machine_Component
{
    public Portal_Machine_IDLE(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.IDLE);
    }
}
