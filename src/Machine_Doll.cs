/// <summary>
/// State machine for dolls with only IDLE and ATTACK slots; it starts in the doll idle state, and
/// changes to any other trigger are dropped.
/// </summary>
public class Machine_Doll : Machine_Character
{
    public Machine_Doll(Character_Machine machine) : base(machine)
    {
    }

    protected override void SetData()
    {
        machines[(int)MACHINE_TRIGGER.IDLE] = new Doll_Machine_IDLE(this);
        machines[(int)MACHINE_TRIGGER.ATTACK] = new Doll_Machine_ATTACK(this);
    }

    public override void OnEnter()
    {
        machine_idx = (int)MACHINE_TRIGGER.IDLE;
        machines[machine_idx].OnEnter();
    }
}
