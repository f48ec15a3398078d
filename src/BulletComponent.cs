using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit's bullet (the pooled "bullet_" objects Character_Info makes from Prefab/Bullet). TARGET and CURVE bullets
/// home on their target and hit it on arrival; STRAIGHT bullets fly along the owner's facing, turned by angle, and
/// hit up to AttackCount units of the other camp they pass, until move_length is flown. A hit goes through
/// Character_Skill.SetData(info, owner), as AttackCollider2D's hits do; then the bullet returns to the pool.
/// </summary>
public class BulletComponent : MonoBehaviour
{
    // speed (per second) and move_length are in tenths of a world unit: the default 100 is 10 units.
    const float BULLET_UNIT = 0.1f;
    const float HIT_RADIUS = 0.3f;

    Character_Machine target;
    Character_Machine owner;
    Attack_Setting_Info info;

    bool isFly = false;
    Vector3 direction;
    float moved;
    int hitCount;
    List<Character_Machine> hitList = new List<Character_Machine>();

    /// <summary>
    /// Puts a copy of the pooled effect obj_name under the bullet as its look.
    /// </summary>
    public void LoadEffect(string obj_name, float scale)
    {
        if (string.IsNullOrEmpty(obj_name))
            return;

        GameObject org = MonoSingleton<ObjectManager>.i.GetOrgData(obj_name);
        if (org == null)
            return;

        GameObject effect = Instantiate(org, transform);
        effect.name = obj_name;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one * scale;
        if (!effect.activeSelf)
            effect.SetActive(true);
    }

    public void SetInfo(Character_Machine target, Character_Machine owner, Attack_Setting_Info info)
    {
        this.target = target;
        this.owner = owner;
        this.info = info;

        float facing = owner == null ? 1f : owner.transform.right.x;
        direction = Quaternion.Euler(0, 0, info.bullet_info.angle * facing) * new Vector3(facing, 0, 0);
        moved = 0f;
        hitCount = Mathf.Max(1, info.bullet_info.AttackCount);
        hitList.Clear();
        isFly = true;

        MonoSingleton<BulletManager>.i.Add(this);
    }

    void Update()
    {
        if (!isFly)
            return;

        // A bullet whose owner is gone hits nothing, as with AttackCollider2D.
        if (owner == null)
        {
            Pop();
            return;
        }

        Bullet_Info bullet = info.bullet_info;
        float step = bullet.speed * BULLET_UNIT * Time.deltaTime;

        if (bullet.move_type == BULLET_MOVE_TYPE.STRAIGHT)
        {
            transform.position += direction * step;
            moved += step;
            HitPassing(bullet);
            if (isFly && moved >= bullet.move_length * BULLET_UNIT)
                Pop();
            return;
        }

        if (target == null || target.isDeath)
        {
            Pop();
            return;
        }

        Vector3 goal = target.char_collider.GetPivot(bullet.target_pivot, bullet.target_offset);
        transform.position = Vector3.MoveTowards(transform.position, goal, step);
        if (transform.position == goal)
        {
            target.char_skill.SetData(info, owner);
            Pop();
        }
    }

    void HitPassing(Bullet_Info bullet)
    {
        if (!MonoSingleton<CharacterManager>.IsInstance())
            return;

        List<Character_Machine> others = owner.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? MonoSingleton<CharacterManager>.i.enemys : MonoSingleton<CharacterManager>.i.allys;
        float radius = bullet.isCollider ? Mathf.Max(HIT_RADIUS, bullet.collider_size.x * 0.5f) : HIT_RADIUS;

        foreach (Character_Machine machine in others.ToArray())
        {
            if (machine == null || machine.isDeath || hitList.Contains(machine))
                continue;
            if (Vector2.Distance(transform.position, machine.char_collider.getBodyPivot) > radius)
                continue;

            hitList.Add(machine);
            machine.char_skill.SetData(info, owner);
            if (--hitCount <= 0)
            {
                Pop();
                return;
            }
        }
    }

    /// <summary>
    /// Ends the flight and returns the bullet to the pool.
    /// </summary>
    public void Pop()
    {
        if (!isFly)
            return;

        isFly = false;
        if (MonoSingleton<BulletManager>.IsInstance())
            MonoSingleton<BulletManager>.i.Remove(this);
        if (MonoSingleton<ObjectManager>.IsInstance())
            MonoSingleton<ObjectManager>.i.Destroy(gameObject);
        else
            Destroy(gameObject);
    }
}
