/*
 * Cast wind-up state, entered from Character_Machine.OnAttack when cast_info.isCast is set. It
 * plays the cast animation from the attack's cast_info at that speed. After loop_count animation
 * ends it moves to RUSH for rush attacks, or to ATTACK otherwise.
 */
using System.Linq;
using UnityEngine;

using DG.Tweening;

public class Character_Machine_CAST : Character_Machine_Component
{
    public Character_Machine_CAST( Machine_Character machine ) : base( machine ) {
    }

    public override void OnEnter() {
        char_machine.PlayAnimation( machine.setting_info.cast_info.trigger );
        OnSoundPlay( machine.setting_info.cast_info.trigger );
        machine.loop_count      = machine.setting_info.cast_info.loop_count;
        machine.animation_speed = machine.setting_info.cast_info.animation_speed;
        char_machine.char_animation.speed   = machine.setting_info.cast_info.animation_speed;
    }

    public override void OnEvent( string trigger, object arg) {
        if( trigger.Contains( "OnAnimationEnd" ) ) {
            // Unlike ATTACK, the count is not reduced on entry. loop_count 2 leaves after the
            // second end; 0 or 1 leaves after the first.
            machine.loop_count      = Mathf.Max( 0, machine.loop_count - 1 );
            if( machine.loop_count > 0 ) {
            } else {
                if( machine.setting_info.attack_type == ATTACK_TYPE.RUSH ) {
                    machine.ChangeMachine( MACHINE_TRIGGER.RUSH );
                } else {
                    machine.ChangeMachine( MACHINE_TRIGGER.ATTACK );
                }
            }
        }
    }

    public override void OnExit() {
    }
}
