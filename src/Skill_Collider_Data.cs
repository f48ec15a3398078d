/*
 * Serializable settings for a skill's collision check: timing, size, offset, hit count and which
 * targets it searches, with defaults of all search types, one hit and no offset.
 */
using UnityEngine;

[System.Serializable]
public class Skill_Collider_Data
{
    public float delay;
    public float attack_delay;
    public float size;

    public SEARCH_TARGET_TYPE target_type = SEARCH_TARGET_TYPE.ALL;
    public int attack_count = 1;

    public TARGET_TYPE target = TARGET_TYPE.TARGET;

    public Vector2 offset = Vector2.zero;
}
