/*
 * Attack state for character machines. It plays the chosen attack animation, sound and screen
 * shake at the attack's speed, and forwards hit frames to the character. On the final animation
 * end, a BOMB attack kills its user through OnDeath, an attack with end_info.isEnd moves to
 * CAST_END, and any other returns to IDLE. The animation speed is saved on entry and restored on
 * exit.
 */
using System.Linq;
using UnityEngine;

using DG.Tweening;

//
//  공격 모션 (State)
//
public class Character_Machine_ATTACK : Character_Machine_Component
{
    /// <summary>
    /// Animation speed from before entry, put back in OnExit.
    /// </summary>
    private float           speed       = 1;

    public Character_Machine_ATTACK( Machine_Character machine ) : base( machine ) {
    }

    public override void OnEnter() {
        if( machine.setting_info == null ) {
            char_machine.PlayAnimation( ANIMATION_TRIGGER.ATTACK );
            OnSoundPlay( ANIMATION_TRIGGER.ATTACK );
        } else {
            char_machine.PlayAnimation( machine.setting_info.trigger_info.trigger );
            OnSoundPlay( machine.setting_info.trigger_info.trigger, char_machine.play );
        }
        OnShakePlay( machine.setting_info.trigger_info.trigger, char_machine.play );
        char_machine.char_move.OnDirection();
        machine.loop_count      = machine.setting_info.trigger_info.loop_count;
        machine.animation_speed = machine.setting_info.trigger_info.animation_speed;
        speed                   = char_machine.char_animation.speed;
        char_machine.char_animation.speed   = machine.setting_info.trigger_info.animation_speed;
        // One loop is counted here and one at each animation end. loop_count 3 becomes 2, stays
        // after the first end and leaves after the second; a loop_count of 0 or 1 leaves after the
        // first end.
        machine.loop_count      = Mathf.Max( 0, machine.loop_count - 1 );
        // Attacking reveals a hiding character.
        if( char_machine.isHiding == true ) {
            char_machine.SetStatSkill( SKILL_STAT_TYPE.Unseal );
        }
    }

    public override void OnEvent( string trigger, object arg) {
        if( trigger.Contains( "OnAnimationEnd" ) ) {
            machine.loop_count      = Mathf.Max( 0, machine.loop_count - 1 );
            if( machine.loop_count > 0 ) {
            } else {
                if( machine.setting_info.attack_type == ATTACK_TYPE.BOMB ) {
                    char_machine.OnDeath();
                } else if( machine.setting_info.end_info.isEnd == true ) {
                    machine.ChangeMachine( MACHINE_TRIGGER.CAST_END );
                } else {
                    machine.ChangeMachine( MACHINE_TRIGGER.IDLE );
                }
            }
        } else if( trigger.Contains( "OnAnimationAttack" ) ) {
            // The animation event's index selects the hit through
            // Character_Machine.OnTargetAttack(int).
            char_machine.OnTargetAttack( (int)arg );
        }
    }
    public override void OnExit() {
        char_machine.char_animation.speed   = speed;
        // Time of the last attack end, stored on the machine.
        machine.attack_time     = Time.time;
        char_machine.char_interface.char_move.EndMove();
        base.OnExit();
    }
}
