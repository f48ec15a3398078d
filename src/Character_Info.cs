/*
 * Tracks a character's combat state and runs its attacks and the hits it takes. Current health is
 * never stored: damage taken piles up in one field and is measured against data_info.HP. LoadData
 * registers effect and bullet objects with ObjectManager and writes their names onto the effect
 * and bullet infos. OnTargetAttack, ShowEffect and OnEffect later create objects from those names,
 * so LoadData has to run first or those names stay empty. InitSkill sorts hero skills into lists
 * by trigger condition, and SetAttackData, GetDamage and OnDamage pass an incoming hit through
 * shields, dodging, option skills and defenses before the damage and death callbacks fire.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLibrary.Pattern;
using InputEvent;

/// <summary>
/// Health works only through the damage field: OnDamage and SetSteal add to it, OnHeal subtracts
/// from it, and Reset and LoadData set it back to zero, while data_info.HP stays the maximum.
/// </summary>
public class Character_Info : MonoBehaviour
{
    /// <summary>
    /// Wraps a hero skill record with its own cooltime copy, so a character's timer can be changed
    /// or zeroed (as Reset does) without writing to skilldata.cooltime.
    /// </summary>
    public class Option_Skill_Data
    {
        public float cooltime;
        public HeroData.HeroSkillData skilldata;
        public Option_Skill_Data(HeroData.HeroSkillData data)
        {
            this.skilldata = data;
            // Starts from the record's cooltime; InitSkill also orders enterSpawnCooltimekillList
            // by this value.
            this.cooltime = data.cooltime;
        }
    }

    /// <summary>
    /// This and the other cached component fields below start null and are filled the first time
    /// their property is read.
    /// </summary>
    Character_Interface _interface;
    /// <summary>
    /// Found with GetComponent, so a Character_Interface must sit on the same GameObject; every
    /// other component property below reaches its target through this one.
    /// </summary>
    public Character_Interface char_interface
    {
        get
        {
            // Unity's overloaded == also treats a destroyed component as null, so the lookup runs
            // again after destruction instead of returning a dead reference.
            if (_interface == null)
                _interface = GetComponent<Character_Interface>();

            return _interface;
        }
    }

    Character_Machine _machine;
    public Character_Machine char_machine
    {
        get
        {
            if (_machine == null)
                _machine = char_interface.char_machine;

            return _machine;
        }
    }

    Character_Setting_Info _setting;
    public Character_Setting_Info char_setting
    {
        get
        {
            if (_setting == null)
                _setting = char_machine.char_setting;

            return _setting;
        }
    }

    Character_Move _move;
    public Character_Move char_move
    {
        get
        {
            if (_move == null)
                _move = char_interface.char_move;

            return _move;
        }
    }

    Character_Skill _skill;
    public Character_Skill char_skill
    {
        get
        {
            if (_skill == null)
                _skill = char_interface.char_skill;

            return _skill;
        }
    }

    Character_Collider _collider;
    public Character_Collider char_collider
    {
        get
        {
            // Reads the collider through the interface's machine directly, not through the
            // char_machine property, so reading it does not fill _machine.
            if (_collider == null)
                _collider = char_interface.char_machine.char_collider;

            return _collider;
        }
    }
    
    [HideInInspector]
    public Character_Data_Info data_info = new Character_Data_Info();
    [HideInInspector]
    public double damage = 0;

    /// <summary>
    /// Only LoadData assigns this, and only for a char_type below 100, so the HP bar code paths
    /// check it for null first.
    /// </summary>
    Character_Hp _hp = null;

    /// <summary>
    /// Tribe icon that LoadData creates for heroes; SetSortingOrder draws it two orders above the
    /// value it is given.
    /// </summary>
    GameObject objIcon;

    public bool isImmune(SKILL_IMMUNE_TYPE type)
    {
        // Immunity is a plain membership test on data_info.immunes, so adding a type twice changes
        // nothing.
        return data_info.immunes.Contains(type);
    }

    public bool isDeath
    {
        get
        {
            // Death needs damage strictly above HP: with HP 100, damage 100 still counts as alive,
            // with getRealHP at 0.
            return data_info.HP < damage;
        }
    }

    public double getRealHP
    {
        get
        {
            return data_info.HP - damage;
        }
    }

    public bool isFullHP
    {
        get
        {
            // Tests for exactly zero, the value that Reset, LoadData and the clamp in OnHeal
            // produce.
            return damage == 0;
        }
    }

    public float hp_bar
    {
        get
        {
            // Fraction of health left, e.g. HP 200 and damage 50 gives 150 / 200 = 0.75; it goes
            // below 0 after overkill, and OnTargetAttack sorts HP targets by it in ascending
            // order.
            return (float)(getRealHP / data_info.HP);
        }
    }

    public Character_Hp char_hp
    {
        get
        {
            return _hp;
        }
    }
    /// <summary>
    /// OnDamage calls this once damage passes HP; the empty default lets it be called without a
    /// null check.
    /// </summary>
    public System.Action actionDeath = () => { };
    /// <summary>
    /// OnDamage calls this with the attacker and the amount left after shields; SetActionDamage
    /// replaces it rather than adding to it.
    /// </summary>
    System.Action<Character_Machine, double> actionDamage = (a, b) => { };

    public void SetActionDamage(System.Action<Character_Machine, double> action)
    {
        // Overwrites any earlier handler, and OnDamage invokes it without a check, so the argument
        // must not be null.
        this.actionDamage = action;
    }

    // Use this for initialization
    void Start()
    {
        
    }

    /// <summary>
    /// Empties the six condition lists that StartSkillData fills, but leaves normal_skill and
    /// super_skill as they are; InitSkill resets those two itself.
    /// </summary>
    public void ClearSkill() {
        if (this.cooltimekillList.Count > 0)
            this.cooltimekillList.Clear();

        if (this.hitSkillList.Count > 0)
            this.hitSkillList.Clear();

        if (this.attackSkillList.Count > 0)
            this.attackSkillList.Clear();

        if (this.enterSpawnSkillList.Count > 0)
            this.enterSpawnSkillList.Clear();

        if (this.enterSpawnCooltimekillList.Count > 0)
            this.enterSpawnCooltimekillList.Clear();

        if (this.deadSkillList.Count > 0)
            this.deadSkillList.Clear();
    }

    /// <summary>
    /// Set by InitSkill only when some attack option carries the matching key; otherwise the hero's
    /// normal skill goes through StartSkillData into the condition lists.
    /// </summary>
    public Option_Skill_Data normal_skill;
    public Option_Skill_Data super_skill;

    /// <summary>
    /// Holds condition 0 skills whose cooltime is above zero.
    /// </summary>
    public List<Option_Skill_Data> cooltimekillList = new List<Option_Skill_Data>();
    /// <summary>
    /// Holds condition 1 skills; SetAttackData runs them on this character for each hit that is not
    /// a skill hit.
    /// </summary>
    public List<Option_Skill_Data> hitSkillList = new List<Option_Skill_Data>();
    /// <summary>
    /// Holds condition 2 skills; when this character is the attacker of a non-skill hit, the
    /// target's SetAttackData runs them.
    /// </summary>
    public List<Option_Skill_Data> attackSkillList = new List<Option_Skill_Data>();
    /// <summary>
    /// Holds condition 3 skills whose cooltime is zero or less.
    /// </summary>
    public List<Option_Skill_Data> enterSpawnSkillList = new List<Option_Skill_Data>();
    /// <summary>
    /// Holds condition 3 skills with a positive cooltime, sorted shortest first by InitSkill.
    /// </summary>
    public List<Option_Skill_Data> enterSpawnCooltimekillList = new List<Option_Skill_Data>();
    /// <summary>
    /// Holds condition 4 skills.
    /// </summary>
    public List<Option_Skill_Data> deadSkillList = new List<Option_Skill_Data>();
    /// <summary>
    /// Normal and super skills are cleared first. A skill is taken from the loop only when the
    /// option key matches and the hero has a positive key for it.
    /// </summary>
    public void InitSkill(HeroData.Data heroData)
    {
        this.normal_skill = null;
        this.super_skill = null;
        if (heroData != null)
        {
            SKILL_KEY_TYPE skil_key = SKILL_KEY_TYPE.NONE;

            // Goes through every option of every attack. If several options carry the same key,
            // each one builds a new wrapper from the same hero key, and the last one is kept.
            foreach (Attack_Setting_Info attack_info in this.data_info.skills)
            {
                foreach (Skill_Option_Data option_info in attack_info.optionList)
                {
                    skil_key = option_info.skill_key;
                    // Example: an option with the normal key and a hero normal key of 12 looks up
                    // record 12; if that record exists, normal_skill wraps it and the fallback
                    // below is skipped.
                    if (skil_key == SKILL_KEY_TYPE.normal_action_skil_key && heroData.normal_action_skil_key > 0)
                    {
                        HeroData.HeroSkillData data = HeroData.i.GetHeroSkillData(heroData.normal_action_skil_key);
                        if (data != null)
                        {
                            normal_skill = new Option_Skill_Data(data);
                        }
                    }
                    if (skil_key == SKILL_KEY_TYPE.super_action_skil_key && heroData.super_action_skil_key > 0)
                    {
                        HeroData.HeroSkillData data = HeroData.i.GetHeroSkillData(heroData.super_action_skil_key);
                        if (data != null)
                        {
                            super_skill = new Option_Skill_Data(data);
                        }
                    }
                }
            }

            // Each fallback tests its own hero key. A normal or super skill that was not
            // set in the loop is registered as a passive through StartSkillData instead.
            if (heroData.normal_action_skil_key > 0 && normal_skill == null)
            {
                HeroData.HeroSkillData data = HeroData.i.GetHeroSkillData(heroData.normal_action_skil_key);
                if (data != null)
                {
                    StartSkillData(data);
                }
            }

            if (heroData.super_action_skil_key > 0 && super_skill == null)
            {
                HeroData.HeroSkillData data = HeroData.i.GetHeroSkillData(heroData.super_action_skil_key);
                if (data != null)
                {
                    StartSkillData(data);
                }
            }
            // Special keys always go to the condition lists; a key whose record lookup returns
            // null is skipped.
            for (int i = 0; i < heroData.skill_key_special.Length; i++)
            {
                HeroData.HeroSkillData data = HeroData.i.GetHeroSkillData(heroData.skill_key_special[i]);
                if (data == null)
                    continue;

                StartSkillData(data);
            }

            if (enterSpawnCooltimekillList.Count > 0)
            {
                // Sorting by ascending cooltime turns 10, 3, 5 into 3, 5, 10. List.Sort is not
                // stable, so skills with equal cooltimes may swap places.
                enterSpawnCooltimekillList.Sort((a, b) => a.cooltime.CompareTo(b.cooltime));
            }
        }
    }

    public void StartSkillData(HeroData.HeroSkillData skilldata)
    {
        // A condition 0 skill with a cooltime of zero or less lands in no list, and neither do
        // conditions outside 0 to 4.
        if (skilldata.condition == 0 && skilldata.cooltime > 0)
        {
            cooltimekillList.Add(new Option_Skill_Data(skilldata));
        }

        if (skilldata.condition == 1)
        {
            hitSkillList.Add(new Option_Skill_Data(skilldata));
        }
        else if (skilldata.condition == 2)
        {
            attackSkillList.Add(new Option_Skill_Data(skilldata));
        }
        else if (skilldata.condition == 3)
        {
            // The cooltime splits condition 3: cooltime 2 goes to enterSpawnCooltimekillList, and
            // cooltime 0 goes to enterSpawnSkillList.
            if (skilldata.cooltime > 0)
            {
                enterSpawnCooltimekillList.Add(new Option_Skill_Data(skilldata));
            }
            else
            {
                enterSpawnSkillList.Add(new Option_Skill_Data(skilldata));
            }
        }
        else if (skilldata.condition == 4)
        {
            deadSkillList.Add(new Option_Skill_Data(skilldata));
        }
    }

    /// <summary>
    /// Keeps LoadData from adding this character's bound boxes to the collider a second time; Reset
    /// does not clear it.
    /// </summary>
    bool loadBound = false;
    /// <summary>
    /// Brings the character back to full health with its bar hidden, and zeroes the timers on hit
    /// and attack skills; timers in the cooldown, spawn and death lists keep their values.
    /// </summary>
    public void Reset()
    {
        damage = 0;
        if (char_hp != null)
        {
            // Passing HP as both maximum and current value draws a full bar before hiding it.
            char_hp.SetHP(data_info.HP, data_info.HP);
            if (char_hp.gameObject.activeSelf)
                char_hp.gameObject.SetActive(false);
        }

        foreach (Option_Skill_Data info in hitSkillList)
        {
            info.cooltime = 0;
        }

        foreach (Option_Skill_Data info in attackSkillList)
        {
            info.cooltime = 0;
        }
    }

    /// <summary>
    /// Puts the HP bar one order above and the icon two orders above the given value, e.g. 10 gives
    /// bar 11 and icon 12.
    /// </summary>
    public void SetSortingOrder(int sortingOrder)
    {
        if (char_hp != null)
        {
            char_hp.SetSortingOrder(sortingOrder + 1);
        }

        if (objIcon != null)
        {
            SpriteRenderer sprite = objIcon.GetComponent<SpriteRenderer>();
            sprite.sortingOrder = sortingOrder + 2;
        }
    }

    public void CheckHP()
    {
        if (char_hp == null)
            return;

        // The current value is HP minus damage and may be negative after overkill; this refreshes
        // the bar but does not change whether it is shown.
        char_hp.SetHP(this.data_info.HP, this.data_info.HP - this.damage);
    }

    /// <summary>
    /// Switches the bar only when its active-in-hierarchy state differs. It reads char_hp without a
    /// check, so callers need LoadData to have created the bar first.
    /// </summary>
    public void ShowHP(bool benable=true)
    {
        if (char_hp.gameObject.activeInHierarchy != benable)
            char_hp.gameObject.SetActive(benable);
    }

    #region LoadData

    /// <summary>
    /// With toolload true, this only clears damage. Otherwise it loads in order: the critical and
    /// miss effects, bound boxes, the HP bar, the tribe icon, then every attack's effects and
    /// bullets. Each step checks a cached name, flag or field, so later calls mostly reuse what the
    /// first call loaded.
    /// </summary>
    public void LoadData(bool toolload)
    {
        damage = 0;
        if (!toolload)
        {
            // An empty obj_name means this component's critical effect has not been loaded yet;
            // LoadEffect writes the name once the object is registered.
            if (string.IsNullOrEmpty(effect_critical.obj_name))
            {
                effect_critical.hit_eff_type = EFFECT_OBJ_TYPE.EFFECT;
                effect_critical.pivot_type = PIVOT_TYPE.BODY;
                effect_critical.effect_type = EFFECT_TYPE.HIT;
                effect_critical.eff_name = "critical_effect";

                LoadEffect(effect_critical, false);
            }

            if (string.IsNullOrEmpty(effect_non.obj_name))
            {
                effect_non.hit_eff_type = EFFECT_OBJ_TYPE.EFFECT;
                effect_non.pivot_type = PIVOT_TYPE.BODY;
                effect_non.effect_type = EFFECT_TYPE.HIT;
                effect_non.eff_name = "damage_effect_non";

                LoadEffect(effect_non, false);
            }

            if (!loadBound)
            {
                loadBound = true;
                // Only attacks that search by BOUNDBOX add bounds to the collider; OnTargetAttack
                // later shows those bounds.
                foreach (Attack_Setting_Info info in this.data_info.skills)
                {
                    if (info.scarch_info.target_type != SEARCH_TARGET_TYPE.BOUNDBOX)
                        continue;

                    this.char_collider.AddBounds(info);
                }
            }

            // A character whose char_type, read as an int, is 100 or more gets no HP bar, so
            // char_hp stays null.
            if (char_hp == null && (int)this.data_info.char_type < 100)
            {
                // The prefab name depends on camp, e.g. camp Ally gives hp_bar_ally; the first
                // time a name is used, it is loaded from Resources/Prefab and registered with
                // ObjectManager.
                string path = "hp_bar_" + this.data_info.camp_type.ToString().ToLower();
                if (!ObjectManager.i.IsLoadObject(path))
                {
                    GameObject res_obj = Resources.Load<GameObject>("Prefab/" + path);
                    ObjectManager.i.Load(res_obj, 1);
                }

                GameObject temp = ObjectManager.i.Instantiate(path);
                if (temp != null)
                {
                    // The head pivot is scaled by character_scale, e.g. pivot (0, 1.2) at scale 2
                    // gives (0, 2.4).
                    Vector2 trans = char_interface.char_collider.headPivot;
                    if (this.data_info.character_scale != 1)
                    {
                        trans.x *= this.data_info.character_scale;
                        trans.y *= this.data_info.character_scale;
                    }

                    // The bar is parented to this object's parent, not to this transform, and
                    // placed at the scaled head pivot in that parent's space.
                    temp.transform.parent = this.transform.parent;
                    temp.transform.localPosition = trans;

                    _hp = temp.GetComponent<Character_Hp>();
                    // Stays hidden until OnDamage, OnHeal or SetSteal shows it.
                    temp.SetActive(false);
                }
            }

            if (char_hp != null)
            {
                // Here the bar takes the animation's sorting order as it is; SetSortingOrder later
                // places it one above its argument.
                int sortingOrder = char_interface.char_animation.ani_com.sortingOrder;
                char_hp.SetSortingOrder(sortingOrder);
            }

            if (objIcon == null && this.data_info.isHero)
            {
                string path = string.Empty;
                // A tribe not listed here leaves path empty, and that hero gets no icon.
                switch (this.data_info.tribe_type)
                {
                    case CHARACTER_TRIBE.HUMAN:
                        path = "hero_human";
                        break;
                    case CHARACTER_TRIBE.DEMON:
                        path = "hero_asmodian";
                        break;
                    case CHARACTER_TRIBE.UNDEAD:
                        path = "hero_undead";
                        break;
                    case CHARACTER_TRIBE.FURRY:
                        path = "hero_beast";
                        break;
                }

                if (!string.IsNullOrEmpty(path))
                {
                    objIcon = GResourceManager.i.Load_GameObject(GResourcePath.Effect_Path, path, "effect");

                    // Same scaled head-pivot placement as the HP bar, taken from the machine's
                    // collider.
                    Vector2 trans = char_machine.char_collider.headPivot;
                    if (this.data_info.character_scale != 1)
                    {
                        trans.x *= this.data_info.character_scale;
                        trans.y *= this.data_info.character_scale;
                    }

                    objIcon.transform.parent = this.transform.parent;
                    objIcon.transform.localPosition = trans;
                }
            }

            if (objIcon != null)
            {
                SpriteRenderer sprite = objIcon.GetComponent<SpriteRenderer>();
                sprite.sortingOrder = char_interface.char_animation.ani_com.sortingOrder;
            }

            // What each attack type loads: NORMAL loads its collider's bomb effect when it
            // searches by collider; BULLET does the same and also builds its bullet; RUSH loads
            // its rush effect and, for collider search, the bomb effect without ObjectPlayEnable.
            // Other types load only their option effects.
            foreach (Attack_Setting_Info info in this.data_info.skills)
            {
                switch (info.attack_type)
                {
                    case ATTACK_TYPE.NORMAL:
                        if (info.scarch_info.target_type == SEARCH_TARGET_TYPE.COLLIDER)
                            LoadColliderInfo(info.collider_info);
                        break;
                    case ATTACK_TYPE.BULLET:
                        if (info.scarch_info.target_type == SEARCH_TARGET_TYPE.COLLIDER)
                        {
                            //콜라이더의 폭발 이펙트
                            LoadColliderInfo(info.collider_info);
                        }
                        LoadBullet(info.bullet_info);
                        break;
                    case ATTACK_TYPE.RUSH:
                        LoadEffect(info.rush_info.effect, false);
                        if (info.scarch_info.target_type == SEARCH_TARGET_TYPE.COLLIDER)
                            LoadEffect(info.collider_info.effect_bomb, false);
                        break;
                }

                //OptionData들의 이펙트 로드
                foreach (Skill_Option_Data option_data in info.optionList)
                {
                    // Option effects load with isAddEnable true, so the objects registered for
                    // them carry an ObjectPlayEnable.
                    foreach (Skill_Effect_Data effect_data in option_data.effectList)
                    {
                        LoadEffect(effect_data);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a bullet template named bullet_ plus the loaded effect name. The first attack with
    /// that name creates it from the Bullet prefab and registers it; later ones only store the name
    /// and ask ObjectManager to load the registered object.
    /// </summary>
    void LoadBullet(Bullet_Info info)
    {

        Effect_Info effect_info2 = new Effect_Info();
        effect_info2.hit_eff_type = info.hit_eff_type;
        effect_info2.eff_index = info.eff_index;
        effect_info2.eff_name = info.eff_name;

        LoadEffect(effect_info2, false);

        // For an EFFECT named spark, the bullet name is bullet_spark; if obj_name stays empty, the
        // name is just bullet_.
        string name = "bullet_" + effect_info2.obj_name;
        if (ObjectManager.i.IsLoadObject(name))
        {
            info.bullet_name = name;
            ObjectManager.i.LoadObject(name, 1);
        }
        else
        {
            GameObject prefab_bullet = GResourceLoad.Resource_Object<GameObject>(GResourcePath.Resource_Prefab_Path, "Bullet");
            GameObject temp_bullet = Instantiate(prefab_bullet) as GameObject;
            temp_bullet.name = name;
            info.bullet_name = name;

            // The tag and a layer named after the camp (camp Ally uses layer Ally) are set on the
            // template before it is registered.
            temp_bullet.tag = "Character";
            temp_bullet.layer = LayerMask.NameToLayer(this.data_info.camp_type.ToString());
            BulletComponent bullet_com = temp_bullet.GetComponent<BulletComponent>();
            bullet_com.LoadEffect(effect_info2.obj_name, this.data_info.character_scale);
            // isLoad is set here only, where the template is built; an attack that reuses an
            // existing bullet name does not set it.
            info.isLoad = true;

            ObjectManager.i.LoadObject(temp_bullet, 1);
        }
    }

    void LoadEffect(Skill_Effect_Data data)
    {
        LoadEffect(data.effect, true);
    }

    /// <summary>
    /// Turns an Effect_Info into a registered object name stored in obj_name, which ShowEffect and
    /// OnEffect use to create instances. An already-loaded info returns at once. Otherwise obj_name
    /// is cleared first, so a failed load leaves it empty: no object is shown later, but the
    /// effect's sound still plays.
    /// </summary>
    void LoadEffect(Effect_Info effect, bool isAddEnable=true)
    {
        if (effect.isLoad == true)
            return;

        effect.obj_name = string.Empty;
        switch (effect.hit_eff_type)
        {
            case EFFECT_OBJ_TYPE.EFFECT:
                {
                    if (string.IsNullOrEmpty(effect.eff_name))
                        break;

                    // EFFECT entries use eff_name itself as the name, so every character that asks
                    // for the same eff_name shares one registration.
                    string name = effect.eff_name;
                    if (!ObjectManager.i.IsLoadObject(name))
                    {
                        GameObject temp = GResourceManager.i.Load_GameObject(GResourcePath.Effect_Path, GResourcePath.Effects_Path[3] + effect.eff_name, "effect");
                        if (temp == null)
                            break;

                        temp.name = name;
                        effect.obj_name = name;

                        if (isAddEnable)
                        {
                            ObjectPlayEnable enable = temp.GetComponent<ObjectPlayEnable>();
                            if (enable == null)
                                enable = temp.AddComponent<ObjectPlayEnable>();
                        }

                        effect.isLoad = true;
                        ObjectManager.i.LoadObject(temp, 1);
                    }
                    else
                    {
                        // When the name is already registered, this info just takes the name; no
                        // object is loaded and no ObjectPlayEnable is added on this path.
                        effect.isLoad = true;
                        effect.obj_name = name;
                    }
                }
                break;
            case EFFECT_OBJ_TYPE.ANIMATION:
                {
                    // ANIMATION entries copy an effect child from this character's animation by
                    // index; a missing index leaves the effect unloaded.
                    GameObject find_effect_obj = char_interface.char_animation.GetEffectObject(effect.eff_index);
                    if (find_effect_obj == null)
                        break;

                    // The name is prefixed with file_name, e.g. file_name knight and object slash
                    // give knight_slash, so same-named effects from different characters are
                    // registered separately.
                    string name = this.data_info.file_name + "_" + find_effect_obj.name;
                    if (!ObjectManager.i.IsLoadObject(name))
                    {
                        GameObject temp = Instantiate(find_effect_obj) as GameObject;
                        temp.name = name;
                        effect.obj_name = name;

                        if (isAddEnable)
                        {
                            ObjectPlayEnable enable = temp.GetComponent<ObjectPlayEnable>();
                            if (enable == null)
                                enable = temp.AddComponent<ObjectPlayEnable>();
                        }

                        effect.isLoad = true;
                        ObjectManager.i.LoadObject(temp, 1);
                    }
                    else
                    {
                        effect.isLoad = true;
                        effect.obj_name = name;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Loads the bomb effect only when its type is above NONE; the effects' ObjectPlayEnable is
    /// added in this case.
    /// </summary>
    void LoadColliderInfo(Collider_Info info)
    {
        //폭발 이펙트
        if (info.effect_bomb.hit_eff_type > EFFECT_OBJ_TYPE.NONE)
            LoadEffect(info.effect_bomb, true);
    }
    #endregion
    #region Attack

    /// <summary>
    /// An index past the end is clamped to the last attack, e.g. 5 with 3 attacks uses index 2;
    /// with no attacks, nothing happens.
    /// </summary>
    public void OnTargetAttack(int idx)
    {
        if (this.data_info.skills.Count == 0)
            return;

        if (idx >= this.data_info.skills.Count)
        {
            idx = this.data_info.skills.Count - 1;
        }

        Attack_Setting_Info info = this.data_info.skills[idx];
        OnTargetAttack(info);
    }

    /// <summary>
    /// Chooses how to deliver the attack by attack type: NORMAL and RUSH find targets by search
    /// target type, BULLET fires a bullet at the collider's target, and BOMB spawns an attack
    /// collider at the machine's position. A dead attacker does nothing.
    /// </summary>
    public void OnTargetAttack(Attack_Setting_Info info)
    {
        if (this.char_machine.isDeath)
            return;

        switch (info.attack_type)
        {
            case ATTACK_TYPE.NORMAL:
            case ATTACK_TYPE.RUSH:
                {
                    //타겟대상
                    if (info.scarch_info.target_type == SEARCH_TARGET_TYPE.TARGET)
                    {
                        // Acts only on a current, living target; without one, the attack does
                        // nothing.
                        if (this.char_machine.Target != null && !this.char_machine.Target.isDeath)
                        {
                            this.char_machine.Target.char_skill.SetData(info, this.char_machine);
                        }
                    }
                    else if (info.scarch_info.target_type == SEARCH_TARGET_TYPE.BOUNDBOX)
                    {
                        this.char_collider.ShowBounds(info);
                    }
                    //충돌형
                    else if (info.scarch_info.target_type == SEARCH_TARGET_TYPE.COLLIDER)
                    {
                        // With no delay or a search count of 0, a single collider spawns at once;
                        // otherwise coroutineSearch spawns them over time.
                        if (info.scarch_info.search_delay <= 0 || info.scarch_info.search_count == 0)
                        {
                            GameObject temp = ObjectManager.i.Instantiate("Attack_Collider2D");
                            // The offset is scaled by the collider's scale and its x is mirrored
                            // by facing, e.g. (1, 0.5) at scale 2 facing left (right.x = -1) gives
                            // (-2, 1).
                            Vector3 offset = info.collider_info.pos_offset * this.char_collider.getScale;

                            offset.x = offset.x * this.char_interface.char_machine.transform.right.x;
                            temp.transform.position = this.char_collider.GetWorldPivot(info.collider_info.pivot_type) + offset;

                            AttackCollider2D attack_col = temp.GetComponent<AttackCollider2D>();
                            attack_col.SetInfo(this.char_interface.char_machine, this.char_interface.char_collider.Target_Machine, info);
                        }
                        else
                        {
                            StartCoroutine(coroutineSearch(info));
                        }
                    }
                    //범위형
                    else
                    {
                        // Builds the target list from the OWNER, ALLY and ENEMY flags in that
                        // order, skipping dead characters and ones already added. ALLY and ENEMY
                        // are relative to this camp, so for an Enemy-camp caster ALLY reads
                        // CharacterManager.enemys.
                        List<Character_Machine> targetList = new List<Character_Machine>();
                        if ((info.scarch_info.search_type & SEARCH_TYPE.OWNER) == SEARCH_TYPE.OWNER)
                        {
                            if (!targetList.Contains(this.char_machine))
                                targetList.Add(this.char_machine);
                        }

                        if ((info.scarch_info.search_type & SEARCH_TYPE.ALLY) == SEARCH_TYPE.ALLY)
                        {
                            List<Character_Machine> machineList = this.data_info.camp_type == CHARACTER_CAMP.Ally ? CharacterManager.i.allys : CharacterManager.i.enemys;
                            foreach (Character_Machine _machine in machineList)
                            {
                                if (_machine.isDeath || targetList.Contains(_machine))
                                    continue;

                                targetList.Add(_machine);
                            }
                        }

                        if ((info.scarch_info.search_type & SEARCH_TYPE.ENEMY) == SEARCH_TYPE.ENEMY)
                        {
                            List<Character_Machine> machineList = this.data_info.camp_type == CHARACTER_CAMP.Ally ? CharacterManager.i.enemys : CharacterManager.i.allys;
                            foreach (Character_Machine _machine in machineList)
                            {
                                if (_machine.isDeath || targetList.Contains(_machine))
                                    continue;

                                targetList.Add(_machine);
                            }
                        }

                        // Sorts only when fewer targets are wanted than were found. Ascending
                        // hp_bar puts the most hurt first, e.g. ratios 0.3, 0.8, 0.5 with count 2
                        // hit 0.3 and 0.5.
                        if (info.scarch_info.target_type == SEARCH_TARGET_TYPE.HP)
                        {
                            if (info.scarch_info.search_count > 0 && info.scarch_info.search_count < targetList.Count)
                            {
                                targetList.Sort((a, b) => a.char_info.hp_bar.CompareTo(b.char_info.hp_bar));
                            }
                        }

                        // A search_count of zero or less hits every target in the list; otherwise
                        // the loop stops once it has hit that many.
                        int count = 0;
                        foreach (Character_Machine _machine in targetList)
                        {
                            count++;
                            _machine.char_skill.SetData(info, this.char_interface.char_machine);

                            if (info.scarch_info.search_count > 0 && info.scarch_info.search_count <= count)
                                break;
                        }
                    }
                }
                break;
            //총알 형식
            case ATTACK_TYPE.BULLET:
                {
                    // An empty bullet_name means LoadBullet has not named a bullet for this
                    // attack, so it is logged and nothing is fired.
                    if (string.IsNullOrEmpty(info.bullet_info.bullet_name))
                        Debug.LogError("load error bullet = " + info.bullet_info.bullet_name);
                    else
                    {
                        // TARGET and CURVE bullets need a target; without one, no bullet is taken
                        // from ObjectManager.
                        if ((info.bullet_info.move_type == BULLET_MOVE_TYPE.TARGET || info.bullet_info.move_type == BULLET_MOVE_TYPE.CURVE) && this.char_interface.char_collider.Target_Machine == null)
                            break;
                        GameObject obj = ObjectManager.i.Instantiate(info.bullet_info.bullet_name);
                        if (obj == null)
                            break;

                        obj.transform.position = this.char_interface.char_collider.GetPivot(info.bullet_info.pivot_type, info.bullet_info.offset);

                        BulletComponent bullet = obj.GetComponent<BulletComponent>();
                        bullet.SetInfo(this.char_interface.char_collider.Target_Machine, this.char_interface.char_machine, info);

                        if (!string.IsNullOrEmpty(info.bullet_info.sound_info.sound_name))
                            SoundManager.i.PlayOnAwake(info.bullet_info.sound_info);
                    }
                }
                break;
                //스킬에 의한 폭발 이펙트
            case ATTACK_TYPE.BOMB:
                {
                    GameObject temp = ObjectManager.i.Instantiate("Attack_Collider2D");
                    // The BOMB offset is mirrored by facing but not scaled, and is added to the
                    // machine's root position rather than a collider pivot.
                    Vector3 offset = info.collider_info.pos_offset;

                    offset.x = offset.x * this.char_interface.char_machine.transform.right.x;
                    temp.transform.position = this.char_interface.char_machine.transform.position + offset;

                    AttackCollider2D attack_col = temp.GetComponent<AttackCollider2D>();
                    attack_col.SetInfo(this.char_interface.char_machine, this.char_interface.char_collider.Target_Machine, info);
                }
                break;
        }
    }

    /// <summary>
    /// Spawns max(1, search_count) colliders and waits search_delay seconds after each, so count 3
    /// with delay 0.2 spawns at 0, 0.2 and 0.4 s. Each spawn reads the current pivot and facing, so
    /// it follows the attacker, and the coroutine runs on this component.
    /// </summary>
    IEnumerator coroutineSearch(Attack_Setting_Info info)
    {
        int count = Mathf.Max(1, info.scarch_info.search_count);
        for(int i = 0, max = count; i < max; i++)
        {
            GameObject obj = ObjectManager.i.Instantiate("Attack_Collider2D");
            Vector3 offset = info.collider_info.pos_offset * this.char_collider.getScale;

            offset.x = offset.x * this.char_interface.char_machine.transform.right.x;
            obj.transform.position = this.char_collider.GetWorldPivot(info.collider_info.pivot_type) + offset;

            AttackCollider2D atk_col = obj.GetComponent<AttackCollider2D>();
            // With effectOne set, only the first collider (i == 0) shows its effect.
            atk_col.isEffect = !info.scarch_info.effectOne || i == 0;
            atk_col.SetInfo(this.char_interface.char_machine, this.char_interface.char_collider.Target_Machine, info);
            yield return new WaitForSeconds(info.scarch_info.search_delay);
        }
    }
    #endregion
    #region OnDamage, OnHeal
    /// <summary>
    /// Adds value to damage and reports through action how much was counted. If it would reach HP,
    /// value is cut to the health left and damage is held at HP - 1: HP 100, damage 90 and value 20
    /// give value 10 and damage 99.
    /// </summary>
    public void SetSteal(double value, System.Action<double> action)
    {
        if (damage + value >= this.data_info.HP)
        {
            value = this.data_info.HP - damage;
            
            //흡혈로 인해 사망하지 않음?
            damage = this.data_info.HP - 1;
        }
        else
        {
            damage += value;
        }
        
        if(this.data_info.HP < damage)
        {
            if(char_hp != null && char_hp.gameObject.activeInHierarchy)
                char_hp.gameObject.SetActive(false);
        }
        else if(char_hp != null)
        {
            if(!char_hp.gameObject.activeInHierarchy)
                char_hp.gameObject.SetActive(true);
            char_hp.SetHP(this.data_info.HP, this.data_info.HP - damage);
        }

        action(value);
    }
    
    /// <summary>
    /// The order matters. Death, invincibility shields and dodging return before any option skill
    /// fires; then the attacker's attack skills and this character's hit skills run, and those may
    /// kill it. After that, hiding is broken, and only then is the amount computed, shown and
    /// applied. Hits marked isskill start no option skills.
    /// </summary>
    public void SetAttackData(AttackData data)
    {
        if (isDeath)
            return;

                if (char_skill.IsShieldSkill(SKILL_SHIELD_TYPE.INVINCIBILITY))
        {
            ShowEffect(effect_non, data.owner_machine);
            return;
        }
        else if (data.damage_type == DAMAGE_TYPE.PHYSICAL && char_skill.IsShieldSkill(SKILL_SHIELD_TYPE.MELEE_INVINCIBILITY))
        {
            ShowEffect(effect_non, data.owner_machine);
            return;
        }
        else if (data.damage_type == DAMAGE_TYPE.MAGIC && char_skill.IsShieldSkill(SKILL_SHIELD_TYPE.MAGIC_INVINCIBILITY))
        {
            ShowEffect(effect_non, data.owner_machine);
            return;
        }

        //회피
        if (data.range_type == ATTACK_RANGE_TYPE.MELEE)
        {
            // Random.Range with int bounds returns 0 to 99, so avoidance 25 dodges on rolls 0 to
            // 24, a 25% chance; avoidance 0 never dodges, and 100 or more always does.
            if (this.data_info.avoidance_melee > UnityEngine.Random.Range(0, 100))
            {
                ShowEffect(effect_non, data.owner_machine);
                return;
            }
        }
        else if (data.range_type == ATTACK_RANGE_TYPE.RANGE)
        {
            if (this.data_info.avoidance_range > UnityEngine.Random.Range(0, 100))
            {
                ShowEffect(effect_non, data.owner_machine);
                return;
            }
        }

        if(data.owner_machine != null)
        {
            if (!data.isskill && data.owner_machine.char_info.attackSkillList.Count > 0)
            {
                this.char_skill.SetOptionSkill(data.owner_machine.char_info.attackSkillList, data.owner_machine, this.char_machine);
                // An attack skill may have just killed this character, so the hit stops here.
                if (this.isDeath)
                    return;
            }
        }

        if(hitSkillList.Count > 0)
        {
            if (!data.isskill)
            {
                this.char_skill.SetOptionSkill(this.hitSkillList, this.char_machine, data.owner_machine);
            }
        }

        // Any hit that gets this far ends hiding, even one that later counts as a miss.
        if (this.char_machine.isHiding)
            this.char_machine.SetStatSkill(SKILL_STAT_TYPE.Unseal);
        
        double value = GetDamage(data);

        Effect_Info effect_info = data.effect;
        // Anything under 1 after defenses counts as a miss: the miss effect shows and nothing is
        // applied, so results such as 0.5 or -3 do no damage.
        if (value < 1)
        {
            ShowEffect(effect_non, data.owner_machine);
            return;
        }
        else if (data.isCritical)
        {
            ShowEffect(effect_critical, data.owner_machine);
        }
        else if (MonoSingleton<EffectManager>.i.eff_hits != null && MonoSingleton<EffectManager>.i.eff_hits.Length > 0)
        {
            // A normal hit picks a random entry from EffectManager's hit effects and sets its x
            // offset within half the body collider's width. The entry is changed in place, so that
            // offset stays on it afterwards.
            int rand_index = UnityEngine.Random.Range(0, MonoSingleton<EffectManager>.i.eff_hits.Length);
            effect_info = MonoSingleton<EffectManager>.i.eff_hits[rand_index];

            float offsetx = (float)this.char_collider.bodyCollider.size.x / 2f;
            effect_info.offset.x = UnityEngine.Random.Range(-offsetx, offsetx);

            ShowEffect(effect_info, data.owner_machine);
        }

        // DAMAGE_DECREASE is used as a fraction as it stands, while GetDamage divides its shields
        // by 100; e.g. 200 with shield 0.25 gives 150. Results under 1 are raised to 1.
        if (char_skill.IsShieldSkill(SKILL_SHIELD_TYPE.DAMAGE_DECREASE))
        {
            double shield = char_skill.GetShieldSkillValue(SKILL_SHIELD_TYPE.DAMAGE_DECREASE);
            value -= value * shield;

            if (value < 1)
                value = 1;
        }
        
        OnDamage(data, value);
    }

    /// <summary>
    /// These two are filled by LoadData: one for critical hits, and one for misses, dodges and
    /// blocked hits.
    /// </summary>
    Effect_Info effect_critical = new Effect_Info();
    Effect_Info effect_non = new Effect_Info();

    /// <summary>
    /// Places a one-shot effect at a character's body, root or head pivot plus an offset, and plays
    /// its sound there. The anchor is this character when the effect targets TARGET or there is no
    /// owner; otherwise it is the attacker.
    /// </summary>
    public void ShowEffect(Effect_Info effect,Character_Machine owner)
    {
        if (effect == null)
            return;
        
        Character_Machine top = effect.target == TARGET_TYPE.TARGET || owner == null ? this.char_machine : owner;

        Vector3 pos = effect.pivot_type == PIVOT_TYPE.BODY ? top.char_collider.getBodyPivot : top.transform.position;
        switch (effect.pivot_type)
        {
            case PIVOT_TYPE.BODY:
                pos = top.char_collider.getBodyPivot;
                break;
            case PIVOT_TYPE.ROOT:
                pos = top.transform.position;
                break;
            case PIVOT_TYPE.HEAD:
                pos = top.char_collider.getHeadPivot;
                break;
        }

        // The x offset follows this character's facing: right.x > 0 adds offset.x, otherwise it is
        // subtracted.
        pos.x += this.char_interface.char_machine.transform.right.x > 0 ? effect.offset.x : -effect.offset.x;
        pos.y += effect.offset.y;

        if (!string.IsNullOrEmpty(effect.obj_name))
        {
            int sortingOrder = this.char_interface.char_animation.sortingOrder;

            GameObject obj = ObjectManager.i.Instantiate(effect.obj_name, pos, Quaternion.identity);
            SpriteRenderer spr = obj.GetComponent<SpriteRenderer>();
            if (spr != null)
            {
                // Five orders above this character's animation puts the effect over its body; an
                // object with neither renderer component keeps its own order.
                spr.sortingOrder = sortingOrder + 5;
            }
            else
            {
                BaseAniComponent comp = obj.GetComponent<BaseAniComponent>();
                if (comp != null)
                {
                    comp.sortingOrder = sortingOrder + 5;
                }
            }
        }

        if (!string.IsNullOrEmpty(effect.sound.sound_name))
        {
            SoundManager.i.PlayOnAwake(effect.sound, pos);
        }
    }

    /// <summary>
    /// Unlike ShowEffect, this returns the instance, sets a uniform scale, anchors only on this
    /// character, and can parent the effect to the machine.
    /// </summary>
    public GameObject OnEffect(Effect_Info info, float scale=1.0f)
    {
        // A hit_eff_type of 0 means no effect and returns null. A ROOT pivot gives the
        // character's world position.
        if (info == null || info.hit_eff_type == EFFECT_OBJ_TYPE.NONE)
        {
            return null;
        }
        
        GameObject EffectObj = null;
        if (info != null)
        {
            // Pivot types other than the three listed leave the base position at the world origin.
            Vector3 pos = Vector3.zero;
            switch (info.pivot_type)
            {
                case PIVOT_TYPE.BODY:
                    pos = char_collider.getBodyPivot;
                    break;
                case PIVOT_TYPE.ROOT:
                    pos = this.char_machine.transform.position;
                    break;
                case PIVOT_TYPE.HEAD:
                    pos = char_collider.getHeadPivot;
                    break;
            }

            // The x offset is multiplied by right.x, so facing left (-1) mirrors it.
            pos.x += (info.offset.x * this.char_machine.transform.right.x);
            pos.y += (info.offset.y);

            if (!string.IsNullOrEmpty(info.obj_name))
            {
                EffectObj = ObjectManager.i.Instantiate(info.obj_name, pos, Quaternion.identity);
                EffectObj.transform.localScale = Vector3.one * scale;

                // Attached effects are reparented after being placed; Unity keeps their world
                // position and they then move with the machine.
                if(info.attach)
                    EffectObj.transform.parent = this.char_machine.transform;
            }

            if (!string.IsNullOrEmpty(info.sound.sound_name))
            {
                SoundManager.i.PlayOnAwake(info.sound);
            }
        }

        return EffectObj;
    }

    #endregion
    #region Utils
    /// <summary>
    /// Starts from the raw damage, applies the PVP tribe multiplier as a percentage, then the
    /// type's shield and flat defense. E.g. in PVP, 100 with a tribe value of 120 gives 120;
    /// PHYSICAL with MELEE_DECREASE 30 gives 84; Defense_Physical 20 leaves 64. Damage types other
    /// than PHYSICAL and MAGIC skip shield and defense.
    /// </summary>
    double GetDamage(AttackData data)
    {
        double value = data.damage;

        if (GSceneManager.IsScene(GSceneManager.SCENE_TYPE.PVP))
        {
            if (data.owner_machine != null)
            {
                Character_Data_Info owner = data.owner_machine.getBaseDataInfo;
                Character_Data_Info taker = _machine.getBaseDataInfo;
                value *= Tribe_Value.i.getValue(owner.tribe_type, taker.tribe_type) * 0.01;
            }
        }

        switch (data.damage_type)
        {
            case DAMAGE_TYPE.PHYSICAL:
                {
                    if (char_skill.IsShieldSkill(SKILL_SHIELD_TYPE.MELEE_DECREASE))
                    {
                        double shield = char_skill.GetShieldSkillValue(SKILL_SHIELD_TYPE.MELEE_DECREASE) * 0.01;
                        // The shield floor of 1 comes before defense is subtracted, so the result
                        // can still drop below 1 or go negative.
                        value -= value * shield;

                        if (value < 1)
                            value = 1;
                    }

                    value = value - this.data_info.Defense_Physical;
                }
                break;
            case DAMAGE_TYPE.MAGIC:
                {
                    if (char_skill.IsShieldSkill(SKILL_SHIELD_TYPE.MAGIC_DECREASE))
                    {
                        double shield = char_skill.GetShieldSkillValue(SKILL_SHIELD_TYPE.MAGIC_DECREASE) * 0.01;
                        value -= value * shield;

                        if (value < 1)
                            value = 1;
                    }

                    value = value - this.data_info.Defense_Magic;
                }
                break;
        }

        return value;
    }

    /// <summary>
    /// The parameter hides the field, so this.damage is the running total. The shield check can
    /// absorb part or all of the amount; a result of 0 stops here with no callbacks. Otherwise the
    /// damage callback fires before the death check, and each call made while damage is past HP
    /// fires actionDeath again.
    /// </summary>
    public void OnDamage(AttackData data, double damage)
    {
        damage = char_skill.GetShieldCheckValue(damage);
        if (damage == 0)
            return;
        
        this.damage += damage;
        
        this.actionDamage(data.owner_machine, damage);
        if (this.data_info.HP < this.damage)
        {
            if (char_hp != null)
            {
                // An Enemy-camp character hides its bar on death; any other camp shows the bar
                // empty.
                if (char_machine.getBaseDataInfo.camp_type == CHARACTER_CAMP.Enemy)
                {
                    if (char_hp.gameObject.activeInHierarchy)
                        char_hp.gameObject.SetActive(false);
                }
                else
                {
                    if (!char_hp.gameObject.activeInHierarchy)
                        char_hp.gameObject.SetActive(true);
                    
                    char_hp.SetHP(this.data_info.HP, 0);
                }
            }

            this.actionDeath();
        }
        else if (char_hp != null && this.damage > 0)
        {
            if (!char_hp.gameObject.activeInHierarchy)
                char_hp.gameObject.SetActive(true);

            char_hp.SetHP(this.data_info.HP, this.data_info.HP - this.damage);
        }
    }

    /// <summary>
    /// Healing is ignored while HP_LOCK is active. The heal is subtracted and clamped at 0, e.g.
    /// damage 30 healed by 50 gives 0, not -20. The bar is then shown even at full health.
    /// </summary>
    public void OnHeal(double heal)
    {
        if (char_skill.isActiveSkill(SKILL_ACTIVE_TYPE.HP_LOCK))
            return;

        damage -= heal;
        if (damage < 0)
        {
            damage = 0;
        }

        if (char_hp != null)
        {
            if (!char_hp.gameObject.activeInHierarchy)
                char_hp.gameObject.SetActive(true);

            char_hp.SetHP(this.data_info.HP, this.data_info.HP - damage);
        }
    }
    #endregion
}
