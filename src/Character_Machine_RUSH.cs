/*
 * Rush state that runs a charge configured by setting_info.rush_info. On entry it plays the rush
 * animation and sound, shows an effect drawn above the character, picks a destination (target
 * body, target x, or a fixed distance forward) and moves there at a speed derived from move_speed.
 * Collider rushes scan a box in front of the character several times and apply the skill to
 * enemies hit; target rushes hit on arrival or through animation events. On arrival the character
 * returns to its start point or stays, and the state ends in CAST_END or IDLE.
 */
using DG.Tweening;
using UnityEngine;

public class Character_Machine_RUSH : Character_Machine_Component
{
    /// <summary>
    /// Created on the first entry, reused on later rushes and hidden when each move ends.
    /// </summary>
    private GameObject objEffect;
    /// <summary>
    /// Start position kept for rushes that return.
    /// </summary>
    private Vector3 vTarget_Back;

    public Character_Machine_RUSH(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(machine.setting_info.rush_info.trigger);
        OnSoundPlay(machine.setting_info.rush_info.trigger);

        char_machine.char_move.OnDirection();

        if (objEffect == null)
        {
            objEffect = char_machine.char_info.OnEffect(machine.setting_info.rush_info.effect, char_machine.getDataInfo.character_scale);
        }

        if (objEffect != null && !objEffect.activeInHierarchy)
        {
            objEffect.SetActive(true);
        }

        if (objEffect != null)
        {
            SpriteRenderer sprite = objEffect.GetComponent<SpriteRenderer>();
            if (sprite != null)
            {
                // Draws the effect one layer above the character, through a SpriteRenderer if
                // present, else through a BaseAniComponent.
                sprite.sortingOrder = char_machine.char_animation.sortingOrder + 1;
            }
            else
            {
                BaseAniComponent anim = objEffect.GetComponent<BaseAniComponent>();
                if (anim != null)
                {
                    anim.sortingOrder = char_machine.char_animation.sortingOrder + 1;
                }
            }
        }

        // False for target rushes while moving; both arrival paths set it back to true.
        char_machine.char_collider.isAttackCollider = machine.setting_info.rush_info.rush_type == RUSH_ATTACK_TYPE.COLLIDER;

        vTarget_Back = char_machine.transform.position;

        // Starts from the current position, so a move type not listed here leaves the destination
        // unchanged.
        Vector3 vTarget = char_machine.transform.position;
        if(machine.setting_info.rush_info.rush_move == RUSH_MOVE_TYPE.TARGET_BODY)
        {
            vTarget = char_machine.Target.char_collider.getBodyPivot;
        }
        else if(machine.setting_info.rush_info.rush_move == RUSH_MOVE_TYPE.TARGET_X)
        {
            vTarget.x = char_machine.Target.transform.position.x;
        }
        else if(machine.setting_info.rush_info.rush_move == RUSH_MOVE_TYPE.DISTANCE)
        {
            // The sign follows the facing: facing left (right.x below 0) with distance 3 moves x
            // by -3.
            vTarget.x += char_machine.transform.right.x < 0 ? -machine.setting_info.rush_info.distance : machine.setting_info.rush_info.distance;
        }

        if (machine.setting_info.rush_info.rush_type == RUSH_ATTACK_TYPE.COLLIDER)
        {
            // Runs count box scans spaced by delay while the move is underway.
            char_machine.char_interface.StartCoroutine(coroutineAttack());
        }

        // Example: move_speed 200 and rush speed 3 give 200 * 0.01 * 3 = 6.
        float speed = char_machine.getDataInfo.move_speed * (0.01f) * machine.setting_info.rush_info.speed;
        char_machine.char_move.OnTarget(vTarget, speed, () =>
        {
            if (objEffect != null && objEffect.activeInHierarchy)
            {
                objEffect.SetActive(false);
            }
            if (machine.setting_info.rush_info.isBack)
            {
                // Returning target rushes hit on arrival whatever the search type, while
                // non-returning ones also need a TARGET search type.
                if (machine.setting_info.rush_info.rush_type == RUSH_ATTACK_TYPE.TARGET)
                {
                    char_machine.OnTargetAttack(machine.setting_info);
                }

                // The idle animation plays during the return trip.
                char_machine.PlayAnimation(ANIMATION_TRIGGER.IDLE);

                char_machine.char_move.OnTargetReTurn(vTarget_Back, machine.setting_info.rush_info.back_speed, new System.Action(() =>
                {
                    char_machine.char_collider.isAttackCollider = true;
                    OnRushEnd();
                }));
            }
            else
            {
                if (machine.setting_info.rush_info.rush_type == RUSH_ATTACK_TYPE.TARGET && 
                    machine.setting_info.scarch_info.target_type == SEARCH_TARGET_TYPE.TARGET)
                {
                    char_machine.OnTargetAttack(machine.setting_info);
                }

                char_machine.char_collider.isAttackCollider = true;
                OnRushEnd();
            }
        });
    }

    void OnRushEnd()
    {
        // end_info.isEnd routes through a closing CAST_END state; otherwise the state goes
        // straight to IDLE.
        if (machine.setting_info.end_info.isEnd)
        {
            machine.ChangeMachine(MACHINE_TRIGGER.CAST_END);
        }
        else
        {
            machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
        }
    }

    public override void OnEvent(string trigger, object arg)
    {
        if (trigger.Contains("OnAnimationAttack"))
        {
            // Animation hit events apply for target rushes or collider searches; arg must hold an
            // int, which is passed to OnTargetAttack.
            if (machine.setting_info.rush_info.rush_type == RUSH_ATTACK_TYPE.TARGET ||
                machine.setting_info.scarch_info.target_type == SEARCH_TARGET_TYPE.COLLIDER)
            {
                char_machine.OnTargetAttack((int)arg);
            }
        }
    }

    public override void OnExit()
    {
        // Records when the rush ended; the idle state waits attack_delay after this before
        // attacking again.
        machine.attack_time = Time.time;
        char_machine.char_interface.char_move.EndMove();
        base.OnExit();
    }

    System.Collections.IEnumerator coroutineAttack()
    {
        var delay = machine.setting_info.rush_info.delay;
        var count = machine.setting_info.rush_info.count;
        for (int i = 0; i < count; i++)
        {
            Vector3 pos = GetPivot(machine.setting_info.rush_info.offset);
            // With no distance given, Unity's BoxCast reaches an unlimited distance, and only the
            // first collider hit is used.
            RaycastHit2D hit = Physics2D.BoxCast(pos, machine.setting_info.rush_info.size, 0f, char_machine.transform.right);
            if (hit.collider != null)
            {
                Character_Machine target = hit.collider.GetComponentInParent<Character_Machine>();
                // Only a hit on a different camp receives the skill.
                if (machine != null && target != null && target.getDataInfo.camp_type != char_machine.getDataInfo.camp_type)
                {
                    target.char_skill.SetData(machine.setting_info, char_machine);
                }
            }

            yield return new WaitForSeconds(delay);
        }
        yield break;
    }

    /// <summary>
    /// Mirrors the x offset by facing: offset (1, 0.5) on a character at (0, 0) whose right.x is -1
    /// gives (-1, 0.5).
    /// </summary>
    public Vector3 GetPivot(Vector2 offset)
    {
        Vector3 pos = char_machine.transform.position;
        pos.y += offset.y;
        pos.x += offset.x * char_machine.transform.right.x;
        return pos;
    }
}
