/// <summary>
/// Idle state for bosses that switches to the UP state once HP drops to a configured percentage,
/// but only if some skill belongs to PLAY2 and the machine is still in PLAY1; otherwise it behaves
/// like the normal idle state.
/// </summary>
public class Boss_Machine_IDLE : Character_Machine_IDLE
{
    private bool isCheck;
    private bool isPlay2;

    public Boss_Machine_IDLE(Machine_Character machine) : base(machine)
    {
        foreach (var v in char_machine.getDataInfo.skills)
        {
            if (v.machine_play == MACHINE_PLAY.PLAY2)
            {
                isPlay2 = true;
                break;
            }
        }

    }

    public override void OnEnter()
    {
        // The skill scan runs again on the first entry; isPlay2 is only ever set to true here,
        // never back to false.
        if (!isCheck)
        {
            isCheck = true;

            foreach (var v in char_machine.getDataInfo.skills)
            {
                if (v.machine_play == MACHINE_PLAY.PLAY2)
                {
                    isPlay2 = true;
                    break;
                }
            }
        }

        // Example: HP 1000 and boss_persent 30 give a threshold of 1000 * 0.3 = 300, so UP
        // triggers at 300 real HP or less.
        double hp = char_machine.getDataInfo.HP * (char_machine.getDataInfo.boss_persent * 0.01f);
        if (isPlay2 && char_machine.play == MACHINE_PLAY.PLAY1 && char_machine.char_interface.char_info.getRealHP <= hp)
        {
            char_machine.ChangeMachine(MACHINE_TRIGGER.UP);
        }
        else
        {
            base.OnEnter();
        }
    }
}
