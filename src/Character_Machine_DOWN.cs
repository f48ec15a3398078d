/// <summary>
/// Down state that plays the DOWN animation facing the default direction and, when that animation
/// ends, hands control to the character's attack entry.
/// </summary>
public class Character_Machine_DOWN : Character_Machine_Component
{
    public Character_Machine_DOWN(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.DOWN);
        char_machine.char_interface.char_move.OnDirection();
    }

    public override void OnEvent(string trigger, object arg)
    {
        if (trigger.Contains("OnAnimationEnd"))
        {
            char_machine.OnEnterAttack();
        }
    }
}
