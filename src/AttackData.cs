/*
 * Holds one attack's damage, critical flag, range and damage types, effect and attacking machine.
 */
using UnityEngine;

public class AttackData
{
	public Effect_Info effect;
	public ATTACK_RANGE_TYPE range_type = ATTACK_RANGE_TYPE.MELEE;
	public bool isCritical = false;
	public double damage = 1.0;
	public DAMAGE_TYPE damage_type = DAMAGE_TYPE.PHYSICAL;
	public Character_Machine owner_machine;
	public bool isskill;
}
