/*
 * Recovery state after an attack whose end_info.isEnd is set. It plays the end animation and
 * shifts the character by end_info.vEndPos when the animation starts. It returns to IDLE after
 * loop_count animation ends, counted the same way as in CAST.
 */
using System.Linq;
using UnityEngine;

using DG.Tweening;

public class Character_Machine_CAST_END : Character_Machine_Component
{
    public Character_Machine_CAST_END( Machine_Character machine ) : base( machine ) {
    }

    public override void OnEnter() {
        char_machine.PlayAnimation( machine.setting_info.end_info.trigger );
        OnSoundPlay( machine.setting_info.end_info.trigger );
        machine.loop_count      = machine.setting_info.end_info.loop_count;
        machine.animation_speed = machine.setting_info.end_info.animation_speed;
        char_machine.char_animation.speed   = machine.setting_info.end_info.animation_speed;
    }

    public override void OnEvent( string trigger, object arg) {
        if( trigger.Contains( "OnAnimationEnter" ) ) {
            // Only x is mirrored by facing; y and z apply as given, and only when x is nonzero.
            // With vEndPos (2, 1, 0) and right.x of -1, the character moves by (-2, 1, 0).
            Vector3 pos     = machine.setting_info.end_info.vEndPos;
            if( pos.x != 0 ) {
                pos.x       = pos.x * char_machine.transform.right.x;
                char_machine.transform.position += pos;
            }
        } else if( trigger.Contains( "OnAnimationEnd" ) ) {
            machine.loop_count      = Mathf.Max( 0, machine.loop_count - 1 );
            if( machine.loop_count > 0 ) {
            } else {
                machine.ChangeMachine( MACHINE_TRIGGER.IDLE );
            }
        }
    }

    public override void OnExit() {
    }
}
