/*
 * Idle state that plays one of several idle variants and polls every 0.1 seconds for a target.
 * Each poll asks the character to classify the target as ATTACK, WALK or IDLE; the state then
 * attacks once the attack delay has passed, switches to WALK when walking is allowed, or replays
 * the idle sound. Variants are picked through the animator's idle_idx value and reshuffled after
 * every third animation end.
 */
using UnityEngine;

public class Character_Machine_IDLE : Character_Machine_Component
{
    /// <summary>
    /// Highest idle variant index, read once from the animator; 0 turns variant picking off.
    /// </summary>
    private int index = 0;
    private int rand_count;

    public Character_Machine_IDLE(Machine_Character machine) : base(machine)
    {
        if(char_machine.char_animation.ani_com != null)
        {
            index = char_machine.char_animation.ani_com.GetInteger("idle_idx");   
        }
    }

    public override void OnEnter()
    {
        if(index > 0)
        {
            // Random.Range with ints excludes the upper bound, so index + 1 makes every value from
            // 0 to index possible; with index 2 it picks 0, 1 or 2.
            char_machine.char_animation.ani_com.SetInteger("idle_idx", Random.Range(0, index + 1));
        }

        char_machine.PlayAnimation(ANIMATION_TRIGGER.IDLE);
        Enter();

        StartEventTimeLoop("OnTargetCheck", 0.1f);

        char_machine.char_interface.char_move.OnDirection();
    }

    void Enter()
    {
        OnSoundPlay(ANIMATION_TRIGGER.IDLE);
    }

    public override void OnEvent(string trigger, object arg)
    {
        // Cleared on every event, before the trigger is checked.
        if (char_machine.attack_time != null)
        {
            char_machine.attack_time.isplay = false;
        }

        // With index 0 an OnAnimationEnd falls through to the next test and does nothing.
        if (index > 0 && trigger.Contains("OnAnimationEnd"))
        {
            rand_count++;
            // The counter reaches 3 on the third animation end and resets, so the variant changes
            // every third loop.
            if(rand_count > 2)
            {
                rand_count = 0;
                char_machine.char_animation.ani_com.SetInteger("idle_idx", Random.Range(0, index + 1));
            }
        }
        else if (trigger.Contains("OnTargetCheck"))
        {
            if (char_machine.isAttack)
            {
                char_machine.TargetCheck(new System.Action<ANIMATION_TRIGGER>((res) =>
                {
                    switch (res)
                    {
                        case ANIMATION_TRIGGER.ATTACK:
                            // A target still asleep or spawning gets no attack this tick and the
                            // state stays idle.
                            if(char_machine.Target.isTrigger(MACHINE_TRIGGER.SLEEP)
                                || char_machine.Target.isTrigger(MACHINE_TRIGGER.SPAWN))
                            {
                            }
                            else
                            {
                                // Example: attack_time 10 and attack_delay 1.5 block attacks until
                                // Time.time passes 11.5; attack_time 0 means no rush has ended yet
                                // and blocks nothing.
                                if (machine.attack_time > 0 && machine.attack_time + char_machine.getDataInfo.attack_delay > Time.time)
                                {
                                    break;
                                }
                                char_machine.OnAttack();
                            }
                            break;
                        case ANIMATION_TRIGGER.WALK:
                            if (char_machine.isWalk)
                            {
                                char_machine.ChangeMachine(MACHINE_TRIGGER.WALK);
                            }
                            break;

                        case ANIMATION_TRIGGER.IDLE:
                            Enter();
                            break;
                    }
                }));
            }
            else
            {
                Enter();
            }
        }
    }
}
