/*
 * Computes a character's world-space pivots from its BoxCollider2D, its facing and its scale, and
 * uses them to pick and validate an attack target. Facing is read from transform.right.x, which
 * mirrors the x offsets, and the char_scale set by SetScale multiplies collider offsets. A target
 * can come from TargetSerche, which asks the CharacterManager, or from TargetRayHitBox, which
 * box-casts ahead over the opposing camp's layer; SetAggrosTarget sets an override that
 * Target_Machine prefers while it is active. IsTarget and IstAttackTarget clear stale references
 * as they check them. The class also clones the child BoundCollider2D per bound key and toggles
 * those clones per attack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Character_Collider : MonoBehaviour
{
    public Character_Machine char_machine {
        get
        {
            if (_machine == null)
                _machine = GetComponentInParent<Character_Machine>();
            return _machine;
        }
    }

    public Character_Interface char_interface
    {
        get { return char_machine.char_interface; }
    }
    
    public Vector2 headPivot = new Vector2(0,1);
    private Vector2 _offset;
    /// <summary>
    /// This returns the body collider offset, mirrored by facing and multiplied by char_scale,
    /// without the world position added.
    /// </summary>
    public Vector2 BodyOffset
    {
        get
        {
            _offset = bodyCollider.offset;
            _offset.x = bodyCollider.offset.x * transform.right.x;
            if (char_scale != 1)
            {
                _offset.x *= char_scale;
                _offset.y *= char_scale;
            }
            return _offset;
        }
    }
    
    private Vector3 _boxRight;
    [HideInInspector]
    public Vector3 getBoxPivotRight
    {
        get { 
            _boxRight = getBodyPivot;
            // Steps from the body pivot to the collider's front edge: half the width, scaled, in
            // the facing direction. Example: width 2 at scale 1.5 facing left moves x by -1.5.
            _boxRight.x += bodyCollider.size.x / 2 * char_scale * transform.right.x;
            return _boxRight;
        }
    }
    
    private Vector3 _atk;
    [HideInInspector] public Vector3 getBodyPivot
    {
        get { 
            _atk.y = bodyCollider.offset.y;
            // The raw collider offset is mirrored by facing and scaled once here.
            _atk.x = bodyCollider.offset.x * transform.right.x;
            if (char_scale != 1)
            {
                _atk.x *= char_scale;
                _atk.y *= char_scale;
            }
            return _atk + transform.position;
        }
    }

    [HideInInspector] public Vector2 getAtkPivot
    {
        // This is the point attack_distence ahead of the body pivot along the current facing.
        get { return getBodyPivot + transform.right * attack_distence; }
    }
    
    private Vector3 _head;
    [HideInInspector] public Vector3 getHeadPivot
    {
        get {
            _head.y = headPivot.y;
            // headPivot is a local point that is mirrored and scaled like the body offset. The
            // default (0,1) sits one unit above the root.
            _head.x = headPivot.x * transform.right.x;
            if (char_scale != 1)
            {
                _head.x *= char_scale;
                _head.y *= char_scale;
            }
            return _head + transform.position;
            
        }
    }
    
    public bool isAttackCollider {
        set {
            // Turning this on takes the body collider out of any composite collider. Awake sets it
            // to false, so the body starts as part of the composite.
            bodyCollider.usedByComposite = !value;
        }
    }
    
    public float attack_distence
    {
        // attack_range is stored in hundredths of a world unit, so 150 becomes 1.5.
        get { return char_interface.char_info.data_info.attack_range * 0.01f; }
    }
    
    public BoxCollider2D bodyCollider;
    public BoundCollider2D bound;
    
    private Character_Machine _machine;

    private Vector2 sizeTarget = Vector2.zero;
    private Vector3 offsetTarget = Vector2.zero;

    private Character_Machine _target;
 
    private Character_Machine aggros_Machine;
    
    public Character_Machine Target_Machine
    {
        get {
            // If the normal target's object has been deactivated, it is dropped and null is
            // returned, even when an aggro target is set.
            if (_target != null && !_target.gameObject.activeSelf)
            {
                _target = null;
                return null;
            }
            // An active aggro target takes precedence over the normal target.
            if(aggros_Machine != null && aggros_Machine.gameObject.activeSelf)
                return aggros_Machine;
            return _target;
        }
    }

    public void SetTarget(Character_Machine target)
    {
        _target = target;
    }

    public void SetAggrosTarget(Character_Machine machine)
    {
        aggros_Machine = machine;
    }

    private float char_scale = 1;
    public float getScale
    {
        get { return char_scale; }
    }
    
    private int collider_layerMask;    
    private Dictionary<string, BoundCollider2D> boundDic = new Dictionary<string, BoundCollider2D>();
    
    private void Awake()
    {
        if (bound == null)
            bound = GetComponentInChildren<BoundCollider2D>();
        if (bound != null && bound.gameObject.activeInHierarchy)
            bound.gameObject.SetActive(false);
        
        isAttackCollider = false;
    }

    private void Start()
    {
        SetScale(char_scale);
        // Targets are searched on the opposite camp's layer: allies look on "Enemy" and any other
        // camp looks on "Ally".
        collider_layerMask = 1 << LayerMask.NameToLayer((char_interface.char_info.data_info.camp_type == CHARACTER_CAMP.Ally) ? "Enemy" : "Ally");
    }

    public void Clear()
    {
        _target = null;
    }

    public void SetScale(float scale)
    {
        char_scale = scale;
        transform.localScale = Vector3.one * char_scale;
        // The search box keeps the scaled body height but takes attack_distence as its width. Its
        // centre is pushed forward by half that width, so the box starts at the body offset; for
        // example, attack_range 200 gives width 2 and +1 on x.
        sizeTarget = bodyCollider.size * scale;
        sizeTarget.x = attack_distence;
        offsetTarget = bodyCollider.offset * scale;
        offsetTarget.x += (sizeTarget.x/2);
    }

    public void LoadData()
    {
        // Only the collider shape and head pivot come from data here. Scale is applied separately
        // through SetScale.
        bodyCollider.offset = char_interface.getDataInfo.body_offset;
        bodyCollider.size = char_interface.getDataInfo.body_size;
        headPivot = char_interface.getDataInfo.head_pivot;
    }
    
    public bool IsTarget()
    {
        
        if (_target == null)
            return false;

        // If the target is dead while an aggro target is set, the aggro reference is cleared and
        // false is returned, and _target is left unchanged for this call.
        if (aggros_Machine != null && _target.isDeath)
        {
            aggros_Machine = null;
            return false;
        }
        
        if (_target != null)
        {
            // Inactive, dead or same-camp targets are cleared, so the next call returns false
            // straight away.
            if (!_target.gameObject.activeSelf || _target.isDeath || 
                _target.getDataInfo.camp_type == char_interface.getDataInfo.camp_type)
                _target = null;
        }
        
        return _target != null;
    }
    
    public bool IstAttackTarget()
    {
        if (_target == null) return false;
        
        if (aggros_Machine != null && _target.isDeath)
        {
            aggros_Machine = null;
            return false;
        }
        // Reading Target_Machine here also drops an inactive _target as a side effect.
        if (Target_Machine == null)
        {
            return false;
        }

        if (!_target.gameObject.activeSelf || Target_Machine.isDeath)
        {
            // The aggro reference is cleared if it was the one chosen; otherwise the normal target
            // is cleared.
            if (Target_Machine == aggros_Machine) aggros_Machine = null; else _target = null;
            return false;
        }
        // Only horizontal distance counts: the gap from this body pivot to the target's front
        // edge. Example: edge x 5.2 and own pivot x 4.0 gives 1.2, which is in range when
        // attack_range is 120 or more.
        var dis = Mathf.Abs(Target_Machine.char_collider.getBoxPivotRight.x - getBodyPivot.x);
        if (dis > attack_distence)
            return false;
        return true;
    }
    
    public void TargetSerche()
    {
        _target = MonoSingleton<CharacterManager>.i.GetSercheFrontMachine(char_machine);
    }

    public void TargetRayHitBox()
    {
        // The cast runs only when no target is held, so an existing target is never replaced by
        // it.
        if (Target_Machine != null)
            return;
        
        // Half the box width is added before x is mirrored, so the box always lies ahead in the
        // facing direction.
        offsetTarget = bodyCollider.offset;
        offsetTarget.x += (sizeTarget.x / 2);
        offsetTarget.x = offsetTarget.x * transform.right.x;

        // A cast distance of 0 turns this into an overlap test of the box at its start position.
        var hits = Physics2D.BoxCastAll(transform.position + offsetTarget, sizeTarget, 0,
                   char_machine.transform.right, 0,collider_layerMask); 
        if(hits == null || hits.Length == 0)
            return;

        float nearestSqrDist = 10000000;
        float sqrDist = 0;
        Character_Collider target = null;
        foreach (var raycastHit2D in hits)
        {
            var h = raycastHit2D.collider.GetComponent<Character_Collider>();
            if (h == null || h.char_interface.isDeath)
                continue;
            // Sky-class units are skipped unless this character's data allows attacking the sky
            // class.
            if (h.char_interface.getDataInfo.class_type == CHARACTER_CLASS.SKY &&
                !char_interface.getDataInfo.isAttackClass(ATTACK_CLASS_TYPE.SKY))
                    continue;
            
            sqrDist = (h.getBodyPivot - getBodyPivot).sqrMagnitude;
            // The hit whose body pivot is nearest by squared distance wins. The first accepted hit
            // always replaces the large starting value.
            if (target == null || sqrDist < nearestSqrDist)
            {
                target = h;
                nearestSqrDist = sqrDist;
            }
        }
        
        if(target != null)
            _target = target.char_machine;
    }

    public Vector3 GetWorldPivot(PIVOT_TYPE type)
    {
        // Pivot types other than BODY and HEAD fall back to the machine's root position.
        var pivot = char_machine.transform.position;
        switch (type)
        {
            case PIVOT_TYPE.BODY:
                pivot = getBodyPivot;
                break;
            case PIVOT_TYPE.HEAD:
                pivot = getHeadPivot;
                break;
        }

        return pivot;
    }
    
    private void OnDrawGizmosSelected()
    {
        if (bodyCollider == null) return;
        Gizmos.color = Color.red;
        Gizmos.DrawLine(getBodyPivot,getAtkPivot);
        Gizmos.DrawCube(getHeadPivot,Vector3.one * 0.1f);
        
        Gizmos.color = Color.yellow;
        // The search box is recomputed from the current scale and facing before drawing.
        sizeTarget = bodyCollider.size * char_scale;
        sizeTarget.x = attack_distence;
        offsetTarget = bodyCollider.offset * char_scale;
        offsetTarget.x += (sizeTarget.x/2);
        offsetTarget.x = offsetTarget.x * transform.right.x;
        
        Gizmos.DrawWireCube(transform.position + offsetTarget, sizeTarget);
        Gizmos.DrawCube(getBoxPivotRight,Vector3.one * 0.1f);

        // Each skill's hit shape is drawn in blue: collider boxes for normal attacks, the spawn
        // point and straight path for bullets, and rush or collider boxes for rushes.
        foreach (var temp in char_machine.char_setting.data_info.skills)
        {
            if (temp == null)
                continue;
            if (temp.attack_type == ATTACK_TYPE.NORMAL)
            {
                Gizmos.color = Color.blue;
                if (temp.scarch_info.target_type == SEARCH_TARGET_TYPE.COLLIDER)
                {
                    var offset = temp.collider_info.pos_offset * char_scale;
                    offset.x = offset.x * transform.right.x;
                    Vector3 size = temp.collider_info.box_size;
                    var pivot = GetWorldPivot(temp.collider_info.pivot_type);
                    Gizmos.DrawWireCube(pivot + (Vector3)offset, size);
                }
            }
            else if (temp.attack_type == ATTACK_TYPE.BULLET)
            {
                Gizmos.color = Color.blue;
                var pivot = GetPivot(temp.bullet_info.pivot_type, temp.bullet_info.offset * char_scale);
                Gizmos.DrawCube(pivot, Vector3.one * 0.1f);
                
                if (temp.bullet_info.move_type == BULLET_MOVE_TYPE.STRAIGHT)
                {
                    // The angle is negated when facing left, so after mirroring an upward bullet
                    // angle still points upward.
                    var agl = temp.bullet_info.angle * char_machine.transform.right.x;
                    Vector3 dir = Quaternion.Euler(0,0, agl) * char_machine.transform.right;
                    Gizmos.DrawLine(pivot, pivot + dir); //직선
                }
            }
            else if (temp.attack_type == ATTACK_TYPE.RUSH)
            {
                if (temp.rush_info.rush_type == RUSH_ATTACK_TYPE.COLLIDER)
                {
                    Vector3 pivot = GetPivot(PIVOT_TYPE.ROOT, temp.rush_info.offset * char_scale);
                    Gizmos.DrawWireCube(pivot, temp.rush_info.size * char_scale);
                }
                else if (temp.scarch_info.target_type == SEARCH_TARGET_TYPE.COLLIDER)
                {
                    Vector3 pivot = GetPivot(temp.collider_info.pivot_type,temp.collider_info.pos_offset * char_scale);
                    Gizmos.DrawWireCube(pivot, temp.collider_info.box_size * char_scale);
                }
            }
        }
    }

    public Vector3 GetPivot(PIVOT_TYPE type, Vector2 offset)
    {
        // Only BODY starts from the body pivot; every other type starts from this transform's
        // position. The offset's x is mirrored by facing but not scaled here, so callers pass an
        // offset that is already scaled.
        var pivot = type == PIVOT_TYPE.BODY ? getBodyPivot : transform.position;
        pivot.y += offset.y;
        pivot.x += offset.x * transform.right.x;
        return pivot;
    }

    public void AddBounds(Attack_Setting_Info info)
    {
        if (bound == null) return;
        // Each key is split on commas and its first two parts go to SetData. boundDic makes sure
        // each key is cloned only once.
        foreach (var key in info.scarch_info.bounds)
        {
            if (string.IsNullOrEmpty(key) || boundDic.ContainsKey(key))
                continue;
            
            var boundstr = key.Split(',');
            
            // The template is cloned under the animation object, copying that object's local
            // position and scale, so an animation must already be loaded. The clone is left
            // inactive until ShowBounds.
            var obj = Instantiate(bound.gameObject);
            obj.transform.parent = char_interface.char_animation.ani_com.transform;
            obj.transform.localPosition = char_interface.char_animation.ani_com.transform.localPosition;
            obj.transform.localScale = char_interface.char_animation.ani_com.transform.localScale;
            if(!obj.activeInHierarchy)
                obj.SetActive(true);
            
            var newBound = obj.GetComponent<BoundCollider2D>();
            newBound.SetData(info, boundstr[0], boundstr[1]);
            boundDic.Add(key, newBound);
            newBound.gameObject.SetActive(false);
        }
    }

    public void ShowBounds(Attack_Setting_Info info)
    {
        // Every clone is hidden first, so only the bounds named by this attack end up visible.
        // Keys that were never added are skipped.
        foreach (var temp in boundDic)
        {
            if (temp.Value.gameObject.activeInHierarchy)
                temp.Value.gameObject.SetActive(false);
        }
        
        foreach (var key in info.scarch_info.bounds)
        {
            if(!boundDic.ContainsKey(key))
                continue;
            boundDic[key].gameObject.SetActive(true);
        }
    }
}
