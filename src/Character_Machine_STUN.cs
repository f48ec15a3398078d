/// <summary>
/// Stun state that shows the idle animation and faces the default direction; it sets no timer and
/// makes no state change of its own.
/// </summary>
public class Character_Machine_STUN : Character_Machine_Component
{
    public Character_Machine_STUN(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.IDLE);
        char_machine.char_interface.char_move.OnDirection();
    }
}
