/*
 * Portal death state that plays a camp-specific lose animation by name, plays the death sound and
 * calls OnDeath after two seconds, without setting a revival time or clearing skills.
 */
using UnityEngine;

public class Portal_Machine_DEATH : Character_Machine_Component
{
    public Portal_Machine_DEATH(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(char_machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? "portal_ally_lose" : "portal_enemy_lose");
        OnSoundPlay(ANIMATION_TRIGGER.DEATH);

        OnTimerElapsed(2f, () =>
        {
            char_machine.OnDeath();
        });
    }
}
