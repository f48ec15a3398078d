/*
 * Runs one hit box for an attack. SetInfo takes an owner, an optional target and attack settings.
 * It sizes and enables the box, puts the object on the owner's camp layer, may spawn a hit effect
 * and sound, and attaches an ObjectPlayEnable timed by collider_time. After that, each trigger
 * contact with a living character that passes the search-flag test spends one hit and passes the
 * settings to that character's skill. When hits run out the box is disabled. SetInfo has to run
 * before any contact, because contacts read info and Owner_Machine.
 */
using UnityEngine;

public class AttackCollider2D : MonoBehaviour
{
    [HideInInspector]
    public Character_Machine Owner_Machine;
    [HideInInspector]
    public Character_Machine Target_Machine;
    [HideInInspector]
    public Attack_Setting_Info info;
    [HideInInspector]
    public AttackData data;
    [HideInInspector]
    public ObjectPlayEnable play;

    /// <summary>
    /// SetInfo overwrites this with 0.2 on every call, so the inspector value holds only until the
    /// first call.
    /// </summary>
    public float collider_time = 0.1f;
    public bool isEffect = true;
    [HideInInspector]
    public int attack_count = 1;

    private BoxCollider2D _box;
    /// <summary>
    /// Looks up the BoxCollider2D on first use and caches it.
    /// </summary>
    private BoxCollider2D box2D
    {
        get
        {
            if (_box == null)
            {
                _box = GetComponent<BoxCollider2D>();
            }
            return _box;
        }
    }

    void Start()
    {

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // An attack without an owner is removed through ObjectManager instead of hitting anything.
        if (Owner_Machine == null)
        {
            ObjectManager.i.Destroy(gameObject);
            return;
        }
        Character_Collider target_collider = other.GetComponent<Character_Collider>();

        if (target_collider == null || target_collider.char_machine.isDeath) return;

        if (target_collider != null && attack_count > 0)
        {
            if ((info.scarch_info.search_type & SEARCH_TYPE.ALLY) == SEARCH_TYPE.ALLY)
            {
            }

            OnTargetAttack(target_collider.char_machine);
        }


        // Checked after the hit so the box turns off as soon as the last allowed hit is spent. For
        // example, attack_count 1 drops to 0 on the first match, and further contacts are ignored.
        if (attack_count <= 0)
        {
            box2D.enabled = false;
        }
    }

    /// <summary>
    /// Decides whether the target counts from the search flags and the camps. With both ALLY and
    /// ENEMY set, either test can pass.
    /// </summary>
    private void OnTargetAttack(Character_Machine target)
    {
        bool isTarget = false;
        if ((info.scarch_info.search_type & SEARCH_TYPE.ALLY) == SEARCH_TYPE.ALLY)
        {
            // An Ally owner stays Ally and any other owner camp becomes Enemy, so ALLY matches
            // targets in that same camp.
            CHARACTER_CAMP check = Owner_Machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? CHARACTER_CAMP.Ally : CHARACTER_CAMP.Enemy;
            isTarget = isTarget || check == target.getDataInfo.camp_type;
        }

        if ((info.scarch_info.search_type & SEARCH_TYPE.ENEMY) == SEARCH_TYPE.ENEMY)
        {
            // The reverse mapping: an Ally owner looks for Enemy and any other owner looks for
            // Ally. For example, an Enemy owner with the ENEMY flag accepts an Ally target.
            CHARACTER_CAMP check = Owner_Machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? CHARACTER_CAMP.Enemy : CHARACTER_CAMP.Ally;
            isTarget = isTarget || check == target.getDataInfo.camp_type;
        }

        if (isTarget)
        {
            attack_count--;
            target.char_skill.SetData(info, Owner_Machine);
        }
    }

    /// <summary>
    /// Returns without changing anything when owner is null.
    /// </summary>
    public void SetInfo(Character_Machine owner,Character_Machine target, Attack_Setting_Info info)
    {
        if (owner == null) return;
        this.Owner_Machine = owner;
        this.Target_Machine = target;
        this.info = info;

        collider_time = 0.2f;

        box2D.enabled = true;
        box2D.size = info.collider_info.box_size;
        box2D.offset = Vector2.zero;
        attack_count = info.collider_info.attack_count;

        // Relies on physics layers named exactly like the camp enum values.
        gameObject.layer = LayerMask.NameToLayer(Owner_Machine.getDataInfo.camp_type.ToString());

        if (info.collider_info.effect_bomb.hit_eff_type > EFFECT_OBJ_TYPE.NONE)
        {
            // Draws the effect two orders above the owner's animation, raised to two above the
            // target's when that is higher. An owner at 10 and a target at 15 give 17.
            int sortingOrder = Owner_Machine == null ? 2000 : Owner_Machine.char_interface.char_animation.sortingOrder + 2;
            if(Target_Machine != null && sortingOrder < Target_Machine.char_animation.sortingOrder + 2)
            {
                sortingOrder = Target_Machine.char_animation.sortingOrder + 2;
            }

            Vector3 pos = transform.position;

            // The default position is this collider's. OWNER moves it to a pivot on the owner
            // instead.
            if (info.collider_info.effect_bomb.target == TARGET_TYPE.OWNER)
            {
                pos = GetPivot(owner, info.collider_info.effect_bomb.pivot_type, info.collider_info.effect_bomb.offset);
            }

            if (isEffect)
            {
                var obj = ObjectManager.i.Instantiate(info.collider_info.effect_bomb.obj_name, pos, Quaternion.identity);
                // A SpriteRenderer takes the order directly. Otherwise a BaseAniComponent is
                // tried, and objects with neither keep their own order.
                var sp = obj.GetComponent<SpriteRenderer>();
                if (sp != null)
                {
                    sp.sortingOrder = sortingOrder;
                }
                else
                {
                    var ani = obj.GetComponent<BaseAniComponent>();
                    if (ani != null)
                    {
                        ani.sortingOrder = sortingOrder;
                    }
                }
            }
        }

        // The sound depends on neither the effect type nor isEffect.
        if (!string.IsNullOrEmpty(info.collider_info.effect_bomb.sound.sound_name))
        {
            SoundManager.i.PlayOnAwake(info.collider_info.effect_bomb.sound, 1f, "mp3");
        }

        // Added once and reused on later SetInfo calls. Each call resets it to time mode with
        // collider_time as its delay.
        if (play == null)
        {
            play = gameObject.AddComponent<ObjectPlayEnable>();
        }

        if (play != null)
        {
            play.type = ObjectPlayEnable.DESTORY_TYPE._TIME;
            play.delay = collider_time;
        }
    }

    /// <summary>
    /// Builds a position relative to the machine, flipping x by transform.right.x when the machine
    /// faces left, then adds the machine's world position. A pivot value not handled below leaves
    /// the local part at zero.
    /// </summary>
    private Vector3 GetPivot(Character_Machine machine, PIVOT_TYPE pivot, Vector2 offset)
    {
        Vector3 localPos = Vector3.zero;

        switch (pivot)
        {
            case PIVOT_TYPE.BODY:
                {
                    // BodyOffset is already mirrored; multiplying by transform.right.x mirrors the x
                    // offset when the character faces left. For example, x=1.5 facing left gives -1.5.
                    localPos.Set(machine.char_collider.BodyOffset.x + offset.x * machine.transform.right.x, machine.char_collider.BodyOffset.y + offset.y, 0);
                    break;
                }
            case PIVOT_TYPE.ROOT:
                {
                    // Offset (1, 0.5) facing left (right.x = -1) gives (-1, 0.5).
                    localPos.Set(offset.x, offset.y, 0);
                    localPos.x = localPos.x * machine.transform.right.x;
                    break;
                }
            case PIVOT_TYPE.HEAD:
                {

                    // Unlike BODY, the head pivot and the offset are summed first and then the
                    // whole x is mirrored.
                    localPos.Set(machine.char_collider.headPivot.x + offset.x, machine.char_collider.headPivot.y + offset.y, 0);
                    localPos.x = localPos.x * machine.transform.right.x;
                    break;
                }
        }

        return localPos + machine.transform.position;
    }
}
