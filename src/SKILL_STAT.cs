/*
 * Plain data holders: Shield_Data pairs a shield amount with a delay and an effect object, and
 * SKILL_STAT carries one skill's owner, target, types, value and effect list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shield_Data
{
	public double shield = 0f;
	public float delay = 0f;
	public GameObject objEffect;
}

public class SKILL_STAT
{
  public int key;
  public Character_Machine owner;
  public Character_Machine target;
  public SKILL_TYPE skill_type = SKILL_TYPE.ACTIVE;
  public VALUE_TYPE value_type = VALUE_TYPE.DAMAGE;
  public TARGET_TYPE target_type = TARGET_TYPE.OWNER;
  public DAMAGE_TYPE damage_type = DAMAGE_TYPE.PHYSICAL;
  public int sub_type;
  public float time = 0f;
  public double value = 0.0;
  public bool isskill;
  public bool isblack;
  public double add = 0.0;
  public double calltime;
  /// <summary>
  /// Each instance starts with its own empty list.
  /// </summary>
  public List<Skill_Effect_Data> effectList = new List<Skill_Effect_Data>();
}
