/*
 * Attack state for doll machines. It plays the attack animation and sound, turns the character to
 * face right, and returns to IDLE when the animation ends. Hit-frame events get no handling here.
 */
using System.Linq;
using UnityEngine;

using DG.Tweening;

//
//  공격 모션 (State)
//
public class Doll_Machine_ATTACK : Character_Machine_Component
{
    private float           speed       = 1;

    public Doll_Machine_ATTACK( Machine_Character machine ) : base( machine ) {
    }

    public override void OnEnter() {
        if( machine.setting_info == null ) {
            char_machine.PlayAnimation( ANIMATION_TRIGGER.ATTACK );
            OnSoundPlay( ANIMATION_TRIGGER.ATTACK );
        } else {
            char_machine.PlayAnimation( machine.setting_info.trigger_info.trigger );
            OnSoundPlay( machine.setting_info.trigger_info.trigger );
        }
        char_machine.char_move.OnDirection( DIRECTION.RIGHT );
    }

    public override void OnEvent( string trigger, object arg) {
        if( trigger.Contains( "OnAnimationEnd" ) ) {
            machine.ChangeMachine( MACHINE_TRIGGER.IDLE );
        } else if( trigger.Contains( "OnAnimationAttack" ) ) {
        }
    }
    public override void OnExit() {
        // speed is never changed in this class, so exiting sets the animation speed to 1.
        char_machine.char_animation.speed   = speed;
        machine.attack_time     = Time.time;
        char_machine.char_interface.char_move.EndMove();
        base.OnExit();
    }
}
