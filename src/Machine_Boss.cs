/*
 * Boss machine. It fills the state table with the shared character states for walking, attacking,
 * casting, rushing, stun, stop, knockback, blow, up, down and death. Boss_Machine_IDLE is its only
 * boss-specific state. Each slot is indexed by its MACHINE_TRIGGER value cast to int, so a trigger
 * maps directly to the state object stored for it.
 */
using UnityEngine;
using DG.Tweening;

public class Machine_Boss : Machine_Character
{
    public Machine_Boss( Character_Machine machine ) : base( machine ) {
    }

    protected override void SetData()
    {
        machines[(int)MACHINE_TRIGGER.IDLE] = new Boss_Machine_IDLE( this );
        machines[(int)MACHINE_TRIGGER.WALK] = new Character_Machine_WALK( this );
        machines[(int)MACHINE_TRIGGER.ATTACK] = new Character_Machine_ATTACK( this );
        machines[(int)MACHINE_TRIGGER.DEATH] = new Character_Machine_DEATH( this );
        machines[(int)MACHINE_TRIGGER.RUSH] = new Character_Machine_RUSH( this );
        machines[(int)MACHINE_TRIGGER.CAST] = new Character_Machine_CAST( this );
        machines[(int)MACHINE_TRIGGER.CAST_END] = new Character_Machine_CAST_END( this );
        machines[(int)MACHINE_TRIGGER.STUN] = new Character_Machine_STUN( this );
        machines[(int)MACHINE_TRIGGER.STOP] = new Character_Machine_STOP( this );
        machines[(int)MACHINE_TRIGGER.KNOCKBACK] = new Character_Machine_KNOCKBACK( this );
        machines[(int)MACHINE_TRIGGER.BLOW] = new Character_Machine_BLOW( this );
        machines[(int)MACHINE_TRIGGER.UP] = new Character_Machine_UP( this );
        machines[(int)MACHINE_TRIGGER.DOWN] = new Character_Machine_DOWN( this );
    }
}
