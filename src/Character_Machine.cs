/*
 * Drives one character in the scene. On Start it loads data, builds a Machine_Character subclass
 * chosen by the base character type, and routes animation events into that machine's OnEvent. Each
 * frame it advances timed attacks and cooldown option skills, and both paths end in
 * machine.ChangeMachine or char_skill calls. OnEnterAttack sorts the configured attacks into a
 * round-robin normal list and a timer list, OnAttack picks from them, and the private OnAttack
 * maps the chosen attack to a machine state. Data exists twice: char_info.data_info is the live
 * copy and char_setting.data_info the base copy used to restore it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Character_Machine : MonoBehaviour
{
    /// <summary>
    /// Timer for one TIME-triggered attack. time accumulates seconds toward trigger_info.value, and
    /// isplay blocks firing again until SetSkillTimePlay clears it.
    /// </summary>
    public class Attack_Time
    {
        public Attack_Setting_Info  info;
        public float                time;
        public float                cooltime;
        public bool                 isplay;

        public Attack_Time( Attack_Setting_Info info ) {
            this.info = info;
        }
    }

    [SerializeField]
    private int attack_count = 0;
    [HideInInspector]
    public Attack_Time                      attack_time;
    /// <summary>
    /// Selects which subset of getDataInfo.skills OnEnterAttack loads.
    /// </summary>
    private MACHINE_PLAY                    machine_play    = MACHINE_PLAY.PLAY1;
    private Character_Setting_Info          _setting        = null;
    private Character_Interface             _interface      = null;
    private Character_Collider              _collider       = null;
    private Character_Info                  _info           = null;
    [HideInInspector]
    public HeroStat                         heroStat;
    private List<Attack_Setting_Info>       attack_infos    = new List<Attack_Setting_Info>();
    private List<Attack_Time>               timeList        = new List<Attack_Time>();
    [HideInInspector]
    public float                            spawn_time      = 0;
    [HideInInspector]
    public ATTACK_CLASS_TYPE                attack_class;
    [HideInInspector]
    public Machine_Character                machine         = null;
    /// <summary>
    /// Starts as an empty lambda so OnDeath can invoke it before SetActionDeath is ever called.
    /// </summary>
    private Action<Character_Machine>       actionDeath     = ( Character_Machine a ) => { };
    private Skill_Setting_Info              skill_info      = null;
    public bool                             isAttack        = true;
    public bool                             isWalk          = true;
    [HideInInspector]
    public string                           ukey            = string.Empty;
    /// <summary>
    /// Guards OnInitialized so data loading and callback wiring run once. OnDisable clears it.
    /// </summary>
    private bool                            isInitialized   = false;
    /// <summary>
    /// Set at the end of Start. OnEnable does nothing before then.
    /// </summary>
    private bool                            bstart          = false;
    /// <summary>
    /// Active stat flags, filled from getDataInfo.stats in OnEnterSkill and trimmed by
    /// RemoveStatSkill.
    /// </summary>
    private List<SKILL_STAT_TYPE>           statSkill       = new List<SKILL_STAT_TYPE>();

    public MACHINE_PLAY                     play {
        get {
            return machine_play;
        }
    }
    /// <summary>
    /// Re-arms every timed attack. Until this is called, a timed attack that has fired is skipped
    /// by UpdateAttack and OnAttack.
    /// </summary>
    public void SetSkillTimePlay() {
        foreach( Attack_Time time in timeList ) {
            time.isplay = false;
        }
    }

    /// <summary>
    /// Rebuilds both attack lists from getDataInfo.skills for the given play. Entries with another
    /// machine_play, or with a trigger other than NORMAL or TIME, are left out.
    /// </summary>
    public void OnEnterAttack( MACHINE_PLAY play = MACHINE_PLAY.PLAY1 ) {
        machine_play = play;
        attack_infos.Clear();
        timeList.Clear();
        foreach( Attack_Setting_Info info in getDataInfo.skills ) {
            if( info.machine_play != machine_play ) {
                continue;
            }
            switch( info.trigger_info.attack_trigger ) {
                case ATTACK_TRIGGER.NORMAL:
                    attack_infos.Add( info );
                    break;
                case ATTACK_TRIGGER.TIME:
                    // When the normal skill has a positive cooltime, it replaces the timer
                    // threshold. The write goes into the skills entry itself, so it persists after
                    // the lists are cleared.
                    if( char_info.normal_skill != null && char_info.normal_skill.skilldata.cooltime > 0 ) {
                        info.trigger_info.value = char_info.normal_skill.skilldata.cooltime;
                    }
                    timeList.Add( new Attack_Time( info ) );
                    break;
            }
        }
    }

    /// <summary>
    /// Ticks each armed timer. A timer that reaches its threshold fires only while the machine is
    /// in IDLE or WALK; otherwise it keeps accumulating and fires on the first frame the machine is
    /// back in one of those states.
    /// </summary>
    private void UpdateAttack() {
        foreach( Attack_Time time in timeList ) {
            if( time.isplay == true ) {
                continue;
            }
            time.time += Time.deltaTime;
            if( time.time >= time.info.trigger_info.value ) {
				if( machine.TRIGGER == MACHINE_TRIGGER.IDLE || machine.TRIGGER == MACHINE_TRIGGER.WALK ) {
                    time.time   = 0;
                    // Random.Range with int arguments gives 0 to 99. With percent 30, rolls 0 to
                    // 29 fire, which is 30 in 100. A failed roll restarts the full wait.
                    if( time.info.trigger_info.percent > 0 ) {
                        float percent   = UnityEngine.Random.Range( 0, 100 );
                        if( percent >= time.info.trigger_info.percent ) {
                            time.time   = 0;
                            continue;
                        }
                    }
                    attack_time         = time;
                    time.isplay         = true;
                    OnAttack( time.info );
                }
            }
        }
    }

    /// <summary>
    /// A ready, unfired timed attack takes precedence and returns early. Otherwise the next normal
    /// attack in the rotation is tried.
    /// </summary>
    public void OnAttack() {
        foreach( Attack_Time time in timeList ) {
            if( time.isplay == true ) {
                continue;
            }
            if( time.time >= time.info.trigger_info.value ) {
                attack_time         = time;
                time.isplay         = true;
                OnAttack( time.info );
                time.time           = 0;
                return;
            }
        }
        if( attack_infos.Count > 0 ) {
            // With three normal attacks and attack_count 4, index 1 is used. A timed attack fired
            // in between also advances the count, which shifts the rotation.
            int idx     = attack_count % attack_infos.Count;
            Attack_Setting_Info info    = attack_infos[ idx ];
            // Percent 0 always attacks. Otherwise the attack runs only when the roll exceeds
            // percent, so percent 30 passes on rolls 31 to 99. A failed roll does not advance
            // attack_count, so the same entry is tried again on the next call.
            if( info.trigger_info.percent == 0 || UnityEngine.Random.Range( 0, 100 ) > info.trigger_info.percent ) {
                OnAttack( info );
            }
        }
    }

    /// <summary>
    /// Stores the chosen attack on the machine before switching, because the ATTACK and CAST states
    /// read machine.setting_info in OnEnter. A cast goes to CAST first, and ATTACK1 to ATTACK7
    /// share the ATTACK state. Any other animation trigger is cast straight to a MACHINE_TRIGGER,
    /// so the two enums must match for those values.
    /// </summary>
    private void OnAttack( Attack_Setting_Info info ) {
        attack_count++;
        machine.setting_info    = info;
        if( info.cast_info.isCast ) {
            ChangeMachine( MACHINE_TRIGGER.CAST );
        } else if( info.trigger_info.trigger >= ANIMATION_TRIGGER.ATTACK1 && info.trigger_info.trigger <= ANIMATION_TRIGGER.ATTACK7 ) {
            ChangeMachine( MACHINE_TRIGGER.ATTACK );
        } else {
            ChangeMachine( ( MACHINE_TRIGGER )info.trigger_info.trigger );
        }
    }

    /// <summary>
    /// These component lookups are cached on first access. char_interface and char_collider search
    /// child objects; char_setting searches this object.
    /// </summary>
    public  Character_Setting_Info  char_setting {
        get {
            if( _setting == null ) {
                _setting = GetComponent<Character_Setting_Info>();
            }
            return _setting;
        }
    }

    public  Character_Interface     char_interface {
        get {
            if( _interface == null ) {
                _interface = GetComponentInChildren<Character_Interface>();
            }
            return _interface;
        }
    }
    public  Character_Collider      char_collider {
        get {
            if( _collider == null ) {
                _collider = GetComponentInChildren<Character_Collider>();
            }
            return _collider;
        }
    }
    public  Character_Animation     char_animation {
        get {
            return char_interface.char_animation;
        }
    }
    public  Character_Info          char_info {
        get {
            if( _info == null ) {
                _info       = char_interface.char_info;
            }
            return _info;
        }
    }
    public  Character_Move          char_move {
        get {
            return char_interface.char_move;
        }
    }
    public  Character_Skill         char_skill {
        get {
            return char_interface.char_skill;
        }
    }
    public  Character_Machine       Target {
        get {
            return char_collider.Target_Machine;
        }
    }
    public  bool                    isTarget {
        get {
            return char_collider.IsTarget();
        }
    }
	public  CHARACTER_CAMP          camp {
		get {
			return getDataInfo.camp_type;
		}
	}
	public  MACHINE_TRIGGER         trigger {
		get {
			return machine.TRIGGER;
		}
	}
	public  bool 					isTrigger( MACHINE_TRIGGER type ) {
		return trigger == type;
	}
    /// <summary>
    /// An inactive GameObject counts as dead even if its info says otherwise.
    /// </summary>
    public  bool                    isDeath {
        get {
            return gameObject.activeInHierarchy == false || char_info.isDeath == true;
        }
    }
    public  bool                    isAttackTarget {
        get {
            return char_collider.IstAttackTarget();
        }
    }

    public  void                    TargetRayHitBox() {
        char_collider.TargetRayHitBox();
    }

    public  void                    OnTargetAttack( int idx ) {
        char_interface.OnTargetAttack( idx );
    }
    public  void                    OnTargetAttack( Attack_Setting_Info info ) {
        char_info.OnTargetAttack( info );
    }
    public  void                    SetAttackData( AttackData data ) {
        char_interface.SetAttackData( data );
    }

    public  void                    SetScale() {
        char_interface.SetScale( getBaseDataInfo.character_scale );
    }

    public  bool                    isHiding {
        get {
            return isStatSkill( SKILL_STAT_TYPE.HIDING );
        }
    }
    public  bool                    isDetect {
        get {
            return isStatSkill( SKILL_STAT_TYPE.DETECT );
        }
    }

    /// <summary>
    /// Live data that changes during play, such as camp_type. getBaseDataInfo returns the setting
    /// component's copy, which is used to restore it.
    /// </summary>
    public  Character_Data_Info     getDataInfo {
        get {
            return char_info.data_info;
        }
    }
    public  Character_Data_Info     getBaseDataInfo {
        get {
            return char_setting.data_info;
        }
    }
    public  bool                    isPotal {
        get {
            return getDataInfo.char_type == CHARACTER_TYPE.PORTAL;
        }
    }

    public void                     SetActionDeath( Action<Character_Machine> action ) {
        actionDeath = action;
    }
    public void                     SetActionDamage( Action<Character_Machine,double> action ) {
        char_interface.char_info.SetActionDamage( action );
    }

    private void Awake() {
    }
    /// <summary>
    /// On first activation Unity runs OnEnable before Start, and bstart turns that call into a
    /// no-op, so Start calls OnEnable itself once setup is done. Portals neither attack nor walk;
    /// other types walk unless isMoveLock is set.
    /// </summary>
    private void Start() {
        OnInitialized();
        spawn_time      = Time.time + getDataInfo.revival_time;
        if( getDataInfo.char_type == CHARACTER_TYPE.PORTAL ) {
            isAttack    = false;
            isWalk      = false;
        } else {
            isWalk      = getDataInfo.isMoveLock == false;
        }
        if( machine == null ) {
            Debug.LogError( "Character_Machine.Start() machine = null " );
        }
        bstart          = true;
        OnEnable();
    }

    /// <summary>
    /// Keeps an existing machine, so the state table is built once per component. Unlisted types
    /// fall back to Machine_Character.
    /// </summary>
    private void OnInitMachine() {
        if( machine != null ) {
            return;
        }
        switch( char_setting.data_info.char_type ) {
            case CHARACTER_TYPE.CHARACTER:
                machine     = new Machine_Character( this );
                break;
            case CHARACTER_TYPE.PORTAL:
                machine     = new Machine_Portal( this );
                break;
            case CHARACTER_TYPE.BOSS:
                machine     = new Machine_Boss( this );
                break;
            case CHARACTER_TYPE.SLEEP_BOSS:
                machine     = new Machine_SleepBoss( this );
                break;
            case CHARACTER_TYPE.GOBLIN:
                machine     = new Machine_Goblin( this );
                break;
            case CHARACTER_TYPE.BIRD:
                machine     = new Machine_Bird( this );
                break;
            case CHARACTER_TYPE.DOLL:
                machine     = new Machine_Doll( this );
                break;
            default:
                machine     = new Machine_Character( this );
                break;
        }
    }

    /// <summary>
    /// Runs on each activation after Start. It resumes animation, reloads the attack lists for
    /// PLAY1, re-enters the machine, and plays a spawn sound when one is named.
    /// </summary>
    private void OnEnable() {
        if( bstart == false ) {
            return;
        }
        machine.char_machine.char_animation.OnAnimationPause( false );
        OnEnterAttack();
        machine.OnEnter();
        if( string.IsNullOrEmpty( getDataInfo.spawn_sound.sound_name ) == false ) {
            SoundManager.i.PlayOnAwake( getDataInfo.spawn_sound, transform.position );
        }
    }
    /// <summary>
    /// Restores the camp from base data so a changed camp does not carry over to the next
    /// activation. This step is skipped when CharacterManager.IsInstance() returns false.
    /// </summary>
    private void OnDisable() {
        isInitialized = false;
        if( CharacterManager.IsInstance() == true ) {
            getDataInfo.camp_type   = getBaseDataInfo.camp_type;
        }
    }
    private void OnDestroy() {
    }
    public void OnEnter() {
        OnReset();
        OnEnterSkill();
    }

    /// <summary>
    /// Records when this character may revive, then passes itself to the death callback registered
    /// through SetActionDeath.
    /// </summary>
    public void OnDeath() {
        spawn_time      = Time.time + getDataInfo.revival_time;
        actionDeath( this );
    }

    void Update () {
		UpdateAttack();
        UpdateSkill();
    }

    public void ChangeMachine( MACHINE_TRIGGER type ) {
		// Inactive objects and a missing machine ignore state changes.
		if( gameObject.activeInHierarchy == false || machine == null ) {
			return;
		}
        machine.ChangeMachine( type );
    }

    public void LoadData( bool toolload = false ) {
        char_interface.LoadData( toolload );
    }
    public void SetSortingOrder( float localY ) {
        char_interface.SetSortingOrder( localY );
    }
    public void SetSortingOrder() {
        char_interface.SetSortingOrder();
    }

    /// <summary>
    /// LoadData runs before OnInitMachine because the machine type comes from
    /// char_setting.data_info. Sky-class characters get attack class TYPE2; all others get TYPE1.
    /// </summary>
    public void OnInitialized() {
        if( isInitialized == true ) {
            return;
        }
        isInitialized       = true;
        LoadData();
		OnInitMachine();
		attack_class    = getDataInfo.class_type == CHARACTER_CLASS.SKY ? ATTACK_CLASS_TYPE.TYPE2 : ATTACK_CLASS_TYPE.TYPE1;
        SetSortingOrder();
        // Animation callbacks reach machine.OnEvent as named events. The attack and cast states
        // match these names with string Contains.
        char_interface.char_animation.OnAnimationEnter( ( GameObject o ) => {
            if( machine != null ) {
                machine.OnEvent( "OnAnimationEnter", null );
            }
        });
        char_interface.char_animation.OnAnimationEnd( ( GameObject o ) => {
            if( machine != null ) {
                machine.OnEvent( "OnAnimationEnd", null );
            }
        });
        char_interface.char_animation.OnAnimationAttack( ( int idx ) => {
            machine.OnEvent( "OnAnimationAttack", idx );
        });
        // On death the machine moves to DEATH, the camp returns to its base value, and the death
        // option skills fire.
        char_interface.char_info.actionDeath    = () => {
            ChangeMachine( MACHINE_TRIGGER.DEATH );
            getDataInfo.camp_type   = getBaseDataInfo.camp_type;
            OnDeathSkill();
        };
    }

    public  void                    OnReset() {
        if( getDataInfo.char_type == CHARACTER_TYPE.PORTAL ) {
            isWalk     = false;
        } else {
            isWalk      = getDataInfo.isMoveLock == false;
        }
        char_interface.Reset();
    }

    /// <summary>
    /// Playing DEATH clears add_damage_per on the live data before the animation starts.
    /// </summary>
    public  void                    PlayAnimation( ANIMATION_TRIGGER play ) {
        if( play.Equals( ANIMATION_TRIGGER.DEATH ) ) {
            char_interface.char_machine.getDataInfo.add_damage_per = 0f;
        }
        char_interface.char_animation.PlayAnimation( play );
    }
    public  void                    PlayAnimation( string play ) {
        char_interface.char_animation.PlayAnimation( play );
    }

    /// <summary>
    /// Reports the next animation through action. A target in attack range gives ATTACK, and a
    /// target out of range gives WALK. With no target, it searches once: if CharacterManager
    /// reports the portal dead, it gives IDLE. A newly found target in range gives ATTACK; one out
    /// of range gives IDLE for move-locked characters and WALK otherwise; finding no target gives
    /// WALK.
    /// </summary>
    public  void                    TargetCheck( Action<ANIMATION_TRIGGER> action ) {
        if( isTarget == true ) {
            if( isAttackTarget == true ) {
                action( ANIMATION_TRIGGER.ATTACK );
            } else {
                // A portal target out of range triggers a new search, but this call still reports
                // WALK.
                if( Target != null && Target.getDataInfo.char_type == CHARACTER_TYPE.PORTAL ) {
                    char_collider.TargetSerche();
                }
                action( ANIMATION_TRIGGER.WALK );
            }
        } else {
            char_collider.TargetSerche();
            if( CharacterManager.i.IsPortalDeath() == true ) {
                action( ANIMATION_TRIGGER.IDLE );
            } else {
                if( isTarget == true ) {
                    if( isAttackTarget == true ) {
                        action( ANIMATION_TRIGGER.ATTACK );
                    } else {
                        if( getDataInfo.isMoveLock == true ) {
                            action( ANIMATION_TRIGGER.IDLE );
                        } else {
                            action( ANIMATION_TRIGGER.WALK );
                        }
                    }
                } else {
                    action( ANIMATION_TRIGGER.WALK );
                }
            }
        }
    }

    /// <summary>
    /// Attaches the loaded skill prefab under this transform at its origin. A failed load leaves
    /// skill_info null, and OnSkill then does nothing.
    /// </summary>
    public void LoadSkill( string file ) {
        GameObject effectp      = GResourceManager.i.Load_GameObject( GResourcePath.Skill_Path, file, "skill" );
        skill_info              = effectp == null ? null : effectp.GetComponent<Skill_Setting_Info>();
        if( skill_info != null ) {
            skill_info.transform.parent         = transform;
            skill_info.transform.localPosition  = Vector3.zero;
        }
    }
    public void OnSkill() {
        if( skill_info != null ) {
            char_skill.SetData( skill_info, this );
        }
    }

    public bool isStatSkill( SKILL_STAT_TYPE type ) {
        return statSkill.Contains( type );
    }
    /// <summary>
    /// List.Remove drops one occurrence. OnEnterSkill adds each type at most once.
    /// </summary>
    public void RemoveStatSkill( SKILL_STAT_TYPE type ) {
        if( statSkill.Contains( type ) == true ) {
            statSkill.Remove( type );
        }
    }

    /// <summary>
    /// Each cooldown skill whose time has come is rescheduled first, then gated by condition_value.
    /// With 40 it fires on rolls 0 to 40, and a failed roll still waits a full cooldown. A
    /// condition of 0 always fires.
    /// </summary>
    private void UpdateSkill() {
        foreach( Character_Info.Option_Skill_Data data in char_info.cooltimekillList ) {
            if( data.cooltime > Time.time ) {
                continue;
            }
            data.cooltime           = Time.time + data.skilldata.cooltime;
            if( data.skilldata.condition_value > 0 && data.skilldata.condition_value < UnityEngine.Random.Range( 0, 100 ) ) {
                continue;
            }
            GSkillDebug.LogCoolTimeSkill( this, data.skilldata.key, data.skilldata.cooltime );
            char_skill.SetOptionSkill( data.skilldata, this, Target );
        }
    }

    /// <summary>
    /// Order matters here. Stats are set, cooldowns restart from now, spawn skills fire, delayed
    /// spawn skills are scheduled, and hiding and detection are then resolved against the opposing
    /// camp.
    /// </summary>
    private void OnEnterSkill() {
        statSkill.Clear();
        foreach( SKILL_STAT_TYPE t in getDataInfo.stats ) {
            if( statSkill.Contains( t ) == false ) {
                statSkill.Add( t );
            }
            SetStatSkill( t );
        }
        foreach( Character_Info.Option_Skill_Data data in char_info.cooltimekillList ) {
            data.cooltime           = Time.time + data.skilldata.cooltime;
        }
        if( char_info.enterSpawnSkillList.Count > 0 ) {
            char_skill.SetOptionSkill( char_info.enterSpawnSkillList, this );
        }
        if( char_info.enterSpawnCooltimekillList.Count > 0 ) {
            char_skill.StartCoroutine( coroutineEnter() );
        }
        // A detecting character reveals every hiding character of the other camp, and a hiding
        // character reveals itself if any opponent detects. Together the two checks make the
        // reveal happen whichever of the two enters second. Allies check the enemy list; every
        // other camp checks the ally list.
        if( isDetect == true ) {
            List<Character_Machine> list    = getDataInfo.camp_type == CHARACTER_CAMP.Ally ? CharacterManager.i.enemys : CharacterManager.i.allys;
            foreach( Character_Machine machine in list ) {
                if( machine.isHiding == true ) {
                    machine.SetStatSkill( SKILL_STAT_TYPE.Unseal );
                }
            }
        }
        if( isHiding == true ) {
            List<Character_Machine> list    = getDataInfo.camp_type == CHARACTER_CAMP.Ally ? CharacterManager.i.enemys : CharacterManager.i.allys;
            foreach( Character_Machine machine in list ) {
                if( machine.isDetect == false ) {
                    continue;
                }
                SetStatSkill( SKILL_STAT_TYPE.Unseal );
                break;
            }
        }
    }

    /// <summary>
    /// Cooltimes are offsets from entry, not gaps between skills: with 2 and 5 it waits 2 seconds,
    /// fires, then waits 3 more. The coroutine is started on char_skill, so its lifetime follows
    /// that component.
    /// </summary>
    private IEnumerator coroutineEnter() {
        float time      = 0;
        foreach( Character_Info.Option_Skill_Data data in char_info.enterSpawnCooltimekillList ) {
            yield return new WaitForSeconds( data.cooltime - time );
            time        = data.cooltime;
            if( data.skilldata.condition_value > 0 && data.skilldata.condition_value < UnityEngine.Random.Range( 0, 100 ) ) {
                continue;
            }
            char_skill.SetOptionSkill( data.skilldata, this, Target );
        }
        yield break;
    }

    private void OnDeathSkill() {
        char_skill.SetOptionSkill( char_info.deadSkillList, this );
    }

    /// <summary>
    /// HIDING turns on the hiding visuals, and DETECT has no immediate effect. Unseal is never
    /// stored; it removes HIDING from the stat list and turns the visuals off.
    /// </summary>
    public void SetStatSkill( SKILL_STAT_TYPE type ) {
        switch( type ) {
            case SKILL_STAT_TYPE.HIDING:
                char_animation.SetHiding( true );
                break;
            case SKILL_STAT_TYPE.DETECT:
                break;
            case SKILL_STAT_TYPE.Unseal:
                RemoveStatSkill( SKILL_STAT_TYPE.HIDING );
                char_animation.SetHiding( false );
                break;
        }
    }
}
