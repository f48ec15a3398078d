/*
 * Knock-up state. The character hops a small random distance sideways while invincible, then
 * returns to IDLE. OnEnter starts the jump tween, and its completion handler ends the state.
 * OnExit kills a jump still running and removes the shield in that case.
 */
using UnityEngine;

using DG.Tweening;

public class Character_Machine_BLOW : Character_Machine_Component
{
    private Vector3 pos = Vector3.zero;
    private Tween jump_tween = null;

    public Character_Machine_BLOW( Machine_Character machine ) : base( machine ) {
    }

    public override void OnEnter() {
        char_machine.PlayAnimation( ANIMATION_TRIGGER.IDLE );
        pos                         = char_machine.transform.position;
        pos.x                       += UnityEngine.Random.Range( -0.1f, 0.1f );
        // Random offset of up to 0.1 to either side, kept inside the map rectangle.
        pos.x                       = Mathf.Clamp( pos.x, MapManager.i.rect.xMin, MapManager.i.rect.xMax );
        char_machine.char_skill.SetShieldSkill( SKILL_SHIELD_TYPE.INVINCIBILITY, 0f );
        // A jump of height 1, one hop, over 0.7 seconds, moved through the Rigidbody2D.
        jump_tween = char_machine.char_move.rigidbody2d.DOJump( pos, 1, 1, 0.7f, false );
        jump_tween.onComplete = () => {
            jump_tween = null;
            // During a scene load the handler stops here, leaving the shield and the state as they
            // are.
            if( GSceneManager.isSceneLoad == true ) {
                return;
            }
            // Keeps the landing x but restores the starting y.
            pos.x                   = char_machine.transform.position.x;
            char_machine.transform.position = pos;
            char_machine.char_skill.RemoveShieldSkill( SKILL_SHIELD_TYPE.INVINCIBILITY, 0f );
            machine.ChangeMachine( MACHINE_TRIGGER.IDLE );
        };
    }
    public override void OnExit() {
        if( jump_tween != null && jump_tween.IsActive() ) {
            jump_tween.Kill();
            char_machine.char_skill.RemoveShieldSkill( SKILL_SHIELD_TYPE.INVINCIBILITY, 0f );
        }
        jump_tween = null;
        pos.x                       = char_machine.transform.position.x;
        char_machine.transform.position = pos;
        base.OnExit();
    }
}
