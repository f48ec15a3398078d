using UnityEngine;
using DG.Tweening;

public class Machine_Boss : Machine_Character
{
    public Machine_Boss( Character_Machine machine ) : base( machine ) {
    }

    /// <summary>
    /// Slots are indexes into machines; the boss only swaps in its own idle state at slot 0.
    /// </summary>
    protected override void SetData()
    {
        machines[ 0 ]           = new Boss_Machine_IDLE( this );
        machines[ 1 ]           = new Character_Machine_WALK( this );
        machines[ 2 ]           = new Character_Machine_ATTACK( this );
        machines[ 9 ]           = new Character_Machine_DEATH( this );
        machines[ 14 ]          = new Character_Machine_RUSH( this );
        machines[ 15 ]          = new Character_Machine_CAST( this );
        machines[ 16 ]          = new Character_Machine_CAST_END( this );
        machines[ 17 ]          = new Character_Machine_STUN( this );
        machines[ 18 ]          = new Character_Machine_STOP( this );
        machines[ 19 ]          = new Character_Machine_KNOCKBACK( this );
        machines[ 20 ]          = new Character_Machine_BLOW( this );
        machines[ 10 ]          = new Character_Machine_UP( this );
        machines[ 11 ]          = new Character_Machine_DOWN( this );
    }
}
