/*
 * Wraps one child BaseAniComponent that holds the character's animation, forwarding speed, alpha,
 * color, sorting and event callbacks to it. The component is found under the character machine in
 * Awake. LoadCharacter replaces it with a freshly loaded prefab when a tool load is forced or when
 * the configured animation name differs from the current object's name. The last trigger played is
 * cached in play, so a repeated trigger is ignored, and that trigger also decides whether attack
 * speed scales playback. Most forwarders expect ani_com to be set, while a few return early or
 * give defaults when it is null.
 */
using System;
using DG.Tweening.Plugins;
using UnityEngine;

public class Character_Animation : MonoBehaviour
{
    private Character_Interface _interface;
    public Character_Interface char_interface
    {
        get {
            if (_interface == null)
                _interface = GetComponent<Character_Interface>();
            return _interface;
        }
    }
    public BaseAniComponent ani_com;
    public string sortingLayerName {
        get { return ani_com.sortingLayerName; }
    }

    public int sortingLayerID {
        get { return ani_com.sortingLayerID; }
    }

    public int sortingOrder {
        get { return ani_com.sortingOrder; }
    }
    
    /// <summary>
    /// MAX means no trigger has been played yet. LoadAnimation resets it to MAX so the first
    /// trigger after a reload is not skipped as a repeat.
    /// </summary>
    private ANIMATION_TRIGGER play = ANIMATION_TRIGGER.MAX;
    public bool isPlay (ANIMATION_TRIGGER trigger)
    {
        return play == trigger;
    }

    public float speed {
        get {
            return ani_com.speed;
        }
        set
        {
            ani_com.speed = value;
        }
    }
    /// <summary>
    /// This is a multiplier applied before any attack-speed factor. Awake sets it to 1, and
    /// SetBaseSpeed also writes it.
    /// </summary>
    public float baseSpeed { get; set; }

    public float alpha {
        get {
            // With no component loaded yet, the character reads as fully opaque and alpha writes
            // are dropped.
            return ani_com == null ? 1 : ani_com.alpha;
        }
        set
        {
            if (ani_com != null)
                ani_com.alpha = value;
        }
    }

    public Color color {
        get { return this.ani_com.color; }
        set { this.ani_com.color = value; }
    }

    public void OnAnimationPause(bool pause)
    {
        ani_com.OnAnimationPause(pause);
    }

    public bool isPossibleAlphaSmooth { get { return ani_com.isPossibleAlphaSmooth; } }
    public void OnAlphaSmooth(float to, float time, Action action)
    {
        ani_com.OnAlphaSmooth(to,time,action);
    }
    
    private void Awake()
    {
        baseSpeed = 1;
        // The component is looked up among the machine's children, not this object's, because
        // LoadAnimation parents the animation prefab under the machine transform.
        ani_com = char_interface.char_machine.GetComponentInChildren<BaseAniComponent>();
    }

    private void Start()
    {
    }

    public GameObject GetEffectObject(int index)
    {
        return ani_com == null ? null : ani_com.GetEffectObject(index);
    }
    
    public void LoadData(bool toolload = false)
    {
        LoadCharacter(toolload);
    }

    public void LoadCharacter(bool toolload = false)
    {
        var data = char_interface.char_info.data_info;
        // A reload happens when it is forced, when nothing is loaded, or when animation_name
        // differs from the loaded object's name. A matching name keeps the current object.
        if (toolload || ani_com == null || data.animation_name.CompareTo(ani_com.gameObject.name) != 0)
            LoadAnimation(data.animation_name,data.character_scale,data.animation_offset);
        
        // Effects are set up on whichever component is current after any reload. Tool loads skip
        // this step.
        if(!toolload && ani_com != null)
            ani_com.SetEffect();
    }

    public void LoadAnimation(string fileName)
    {
        var data = char_interface.char_info.data_info;
        LoadAnimation(fileName,data.character_scale,data.animation_offset);
    }
    
    private void LoadAnimation(string fileName,float scale,Vector2 offset)
    {
        if (ani_com == null)
            ani_com = char_interface.char_machine.GetComponentInChildren<BaseAniComponent>();

        if (ani_com != null)
        {
            // The old prefab is destroyed at once rather than at frame end, so later child lookups
            // cannot find it.
            DestroyImmediate(ani_com.gameObject);
            ani_com = null;
            play = ANIMATION_TRIGGER.MAX;
        }
        if (ani_com == null)
        {
            var obj = MonoSingleton<GResourceManager>.i.Load_GameObject(GResourcePath.AnimationAlly_Path, fileName, "animation");
            // The prefab's own local rotation is kept across reparenting, while its position and
            // scale are reset to identity.
            var rot = obj.transform.localRotation;
            obj.transform.parent = char_interface.char_machine.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = rot;
            ani_com = obj.GetComponent<BaseAniComponent>();
        }  
        // The data offset is applied last, replacing the zero local position set above.
        if(ani_com != null)
            ani_com.transform.localPosition = offset;
    }

    public void SetOffset(Vector2 offset)
    {
        if (ani_com == null)
            ani_com = char_interface.char_machine.GetComponentInChildren<BaseAniComponent>();
        if (ani_com != null)
        {
            // The offset is also written back into the data info, so a later LoadCharacter reload
            // reuses it.
            char_interface.getDataInfo.animation_offset = offset;
            ani_com.transform.localPosition = offset;
        }
    }
    
    public void SetScale(float scale)
    {
        if (ani_com == null)
            ani_com = char_interface.char_machine.GetComponentInChildren<BaseAniComponent>();
        if (ani_com != null)
            ani_com.transform.localScale = Vector3.one * scale;
    }
    
    public void SetSortingOrder(int sortingOrder)
    {
        ani_com.SetSortingOrder(sortingOrder);
    }

    public void OnAnimationEnter(Action<GameObject> action)
    {
        if (ani_com == null) return;
        ani_com.OnAnimationEnter(action);
    }

    public void OnAnimationEnd(Action<GameObject> action)
    {
        if (ani_com == null) return;
        ani_com.OnAnimationEnd(action);
    }

    public void OnAnimationAttack(Action<int> action)
    {
        if (ani_com == null) return;
        ani_com.OnAnimationAttack(action);
    }

    public void SetBaseSpeed(float value)
    {
        baseSpeed = value;
        // This relies on the attack triggers lying between ATTACK and ATTACK9 in enum order.
        // Example: baseSpeed 1 with attack_speed 25 gives 1 * 100/125 = 0.8, and attack_speed 0
        // leaves the speed at baseSpeed.
        if (play >= ANIMATION_TRIGGER.ATTACK && play <= ANIMATION_TRIGGER.ATTACK9)
            ani_com.speed = baseSpeed * (100f / (100f + char_interface.getDataInfo.attack_speed));
        else
        {
            ani_com.speed = baseSpeed;
        }
    }
    
    
    public void PlayAnimation(ANIMATION_TRIGGER play)
    {
        // If the requested trigger is already the cached one, the method returns without changing
        // speed or restarting the clip.
        if (ani_com == null || this.play == play) return;
        this.play = play;
        // Any attack trigger from ATTACK to ATTACK9 gets the attack-speed factor, as in SetBaseSpeed.
        if (play >= ANIMATION_TRIGGER.ATTACK && play <= ANIMATION_TRIGGER.ATTACK9)
            ani_com.speed = baseSpeed * (100f / (100f + char_interface.getDataInfo.attack_speed));
        else
        {
            ani_com.speed = baseSpeed;
        }
        // The trigger's enum name is used as the clip name for the string overload.
        PlayAnimation(play.ToString());
    }

    public void PlayAnimation(string play, bool loop = true)
    {
        if (ani_com == null || string.IsNullOrEmpty(play)) return;
        ani_com.OnPlay(play, true);
    }

    public void SetHiding(bool value)
    {
        // Hiding shows the character at half alpha instead of removing it; false restores full
        // opacity.
        ani_com.alpha = value ? 0.5f : 1f;
    }
}
