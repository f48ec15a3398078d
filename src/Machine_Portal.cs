/// <summary>
/// State machine for portals with only IDLE and DEATH slots, using the portal idle state and the
/// default character death state.
/// </summary>
public class Machine_Portal : Machine_Character
{
    public Machine_Portal(Character_Machine machine) : base(machine)
    {
    }

    protected override void SetData()
    {
        machines[(int)MACHINE_TRIGGER.IDLE] = new Portal_Machine_IDLE(this);
        machines[(int)MACHINE_TRIGGER.DEATH] = new Character_Machine_DEATH(this);
    }
}
