/*
 * Knockback state that slides the character horizontally by the skill's value over the skill's
 * time, clamped to the map's x bounds, then changes to DEATH if the character died meanwhile or to
 * IDLE otherwise.
 */
using DG.Tweening;
using UnityEngine;

public class Character_Machine_KNOCKBACK : Character_Machine_Component
{
    public Character_Machine_KNOCKBACK(Machine_Character machine) : base(machine)
    {

    }

    public override void OnEnter()
    {
        char_machine.PlayAnimation(ANIMATION_TRIGGER.IDLE);
        char_machine.char_interface.char_move.OnDirection();

        // Pushes along the skill owner's facing; with no owner, opposite to the character's own
        // facing.
        float direction = machine.skill_stat.owner == null ? (-char_machine.transform.right.x) : machine.skill_stat.owner.transform.right.x;
        // Example: x 2, direction -1 and value 3 give a target x of -1 before clamping.
        float move = char_machine.transform.position.x + (direction * (float)machine.skill_stat.value);

        move = Mathf.Clamp(move, MonoSingleton<MapManager>.i.rect.xMin, MonoSingleton<MapManager>.i.rect.xMax);

        char_machine.char_move.rigidbody2d.DOMoveX(move, (float)machine.skill_stat.time).onComplete = new TweenCallback(() =>
        {
            // No state change while a scene is loading.
            if (GSceneManager.isSceneLoad)
            {
                return;
            }

            if (char_machine.isDeath)
            {
                machine.ChangeMachine(MACHINE_TRIGGER.DEATH);
            }
            else
            {
                machine.ChangeMachine(MACHINE_TRIGGER.IDLE);
            }
        });
    }
}
