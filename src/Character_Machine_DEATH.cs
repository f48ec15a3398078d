/*
 * Default death state: plays the death animation and sound, sets when the character may revive,
 * clears its skills, then hands off to OnDeath after a delay. When alpha fading is possible,
 * monsters wait 0.5 seconds, fade out over 0.5 seconds and call OnDeath when the fade ends,
 * sky-class monsters also sinking one unit; other types call OnDeath after the wait. Without
 * fading, OnDeath runs after 2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class Character_Machine_DEATH : Character_Machine_Component
{
    public Character_Machine_DEATH(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.DEATH);
        OnSoundPlay(ANIMATION_TRIGGER.DEATH);

        // Example: Time.time 50 and revival_time 10 give spawn_time 60.
        char_machine.spawn_time = Time.time + char_machine.getDataInfo.revival_time;


        machine.char_machine.char_skill.Clear();

        if (machine.char_machine.char_animation.isPossibleAlphaSmooth)
        {
            OnTimerElapsed(0.5f, () =>
            {
                if (machine.char_machine.getDataInfo.char_type == CHARACTER_TYPE.MONSTER)
                {
                    char_machine.char_animation.OnAlphaSmooth(0, 0.5f, new System.Action(() =>
                    {
                        char_machine.OnDeath();
                    }));

                    if(char_machine.getDataInfo.class_type == CHARACTER_CLASS.SKY)
                    {
                        float y = char_machine.transform.position.y - 1f;
                        // The tween lasts as long as the fade, so the drop and the fade end
                        // together.
                        char_machine.transform.DOMoveY(y, 0.5f);
                    }
                }
                else
                {
                    char_machine.OnDeath();
                }
            });
        }
        else
        {
            OnTimerElapsed(2f, ()=>
            {
                char_machine.OnDeath();
            });
        }
    }

    public override void OnEvent(string trigger, object arg)
    {
        if (trigger.Contains("OnAnimationEnd"))
        {
        }
    }
}
