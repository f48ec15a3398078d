/*
 * Places a stage map in world space and spawns the two portal characters that stand at its ends,
 * the ally portal on the left edge and the enemy portal on the right. Each stage loader parses a
 * JSON layout into data_info, reuses or builds the map prefab through LoadMap, rebuilds both
 * portals, and then points the parallax at the main camera and the ally portal. The position
 * getters work from data_info.rect, read as a rectangle whose x is the left edge and y the top
 * edge, plus the manager's transform, so they follow changes to either. Portal deaths pass through
 * OnDeath to the replaceable actionDeath callback, and a coroutine that starts after Start moves
 * the camera to the frontmost ally about once a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton component: Init stores this object as the shared instance and OnDisable clears it.
/// </summary>
public class MapManager : MonoSingleton<MapManager> {
    /// <summary>
    /// Scratch rectangle for the rect getter, which overwrites it on every call.
    /// </summary>
    private Rect _rect;
    private Vector2 _center;
    /// <summary>
    /// The vector fields from here through _spawnSEnemy are scratch storage for the getters below;
    /// each getter overwrites its field and returns a copy, because vectors are structs, so callers
    /// never share state through them.
    /// </summary>
    private Vector3 _potalAlly;
    private Vector3 _potalEnemy;
    private Vector3 _spawnGAlly;
    private Vector3 _spawnGEnemy;
    private Vector2 _grountTopDown;
    private Vector2 _skyTopDown;
    private Vector3 _gcenter;
    private Vector2 _gsize;
    private Vector3 _scenter;
    private Vector2 _ssize;
    private Vector3 _spawnSAlly;
    private Vector3 _spawnSEnemy;
    [HideInInspector]
    public Map_Data_Info data_info = new Map_Data_Info();
    /// <summary>
    /// Starts as an empty lambda so OnDeath has something to invoke before anyone subscribes;
    /// assigning with = replaces the handler and += chains another.
    /// </summary>
    public System.Action<Character_Machine> actionDeath = new System.Action<Character_Machine>((Character_Machine a) => {
    });
    /// <summary>
    /// Boss file name from the last world-data enemy load, checked against the next call's
    /// boss_file.
    /// </summary>
    private string enemy_portal = string.Empty;
    /// <summary>
    /// Resolved lazily through parallax and cleared by LoadMap when the map is swapped.
    /// </summary>
    public EZParallax _parallas;
    public Rect rect {
        get {
            // Size is set before center because the Rect.center setter places x and y from the
            // current width and height; the other order would position the rect with the old size.
            // Example: size 20x10 with center (0,0) gives position (-10,-5).
            this._rect.size = this.Size;
            this._rect.center = (Vector2)this.getCenter;
            return this._rect;
        }
    }

    /// <summary>
    /// World-space map center: the manager's position plus the layout's local center.
    /// </summary>
    private Vector3 getCenter {
        get {
            return (this.transform.position + this.localCenter);
        }
    }

    private Vector3 localCenter {
        get {
            // x is the horizontal midpoint; y goes down from the top edge. Example: rect x=-10,
            // y=5, width=20, height=10 gives (0,0), and the cast to Vector3 leaves z at 0.
            this._center.x = this.data_info.rect.x + this.data_info.rect.width / 2f;
            this._center.y = this.data_info.rect.y - this.data_info.rect.height / 2f;
            return (Vector3)this._center;
        }
    }

    public Vector2 Size {
        get {
            return this.data_info.rect.size;
        }
    }

    public Vector3 getGroundCenter {
        get {
            // With the example rect the bottom edge is 5-10=-5; ground_topdown (3,1) spans -4 to
            // -2, so the band's center y is -5+1+(3-1)/2 = -3.
            this._gcenter.x = this.data_info.rect.x + this.data_info.rect.width / 2f;
            this._gcenter.y = this.data_info.rect.y - this.data_info.rect.height + this.data_info.ground_topdown.y + (this.data_info.ground_topdown.x - this.data_info.ground_topdown.y) / 2f;
            return (this._gcenter + this.transform.position);
        }
    }

    /// <summary>
    /// Full map width by the band height top minus bottom; (3,1) on the example map gives 20x2.
    /// </summary>
    private Vector2 groundSize {
        get {
            this._gsize.x = this.data_info.rect.width;
            this._gsize.y = this.data_info.ground_topdown.x - this.data_info.ground_topdown.y;
            return this._gsize;
        }
    }

    /// <summary>
    /// Same arithmetic as the ground band, using sky_topdown.
    /// </summary>
    private Vector3 getSkyCenter {
        get {
            this._scenter.x = this.data_info.rect.x + this.data_info.rect.width / 2f;
            this._scenter.y = this.data_info.rect.y - this.data_info.rect.height + this.data_info.sky_topdown.y + (this.data_info.sky_topdown.x - this.data_info.sky_topdown.y) / 2f;
            return (this._scenter + this.transform.position);
        }
    }

    private Vector2 skySize {
        get {
            this._ssize.x = this.data_info.rect.width;
            this._ssize.y = this.data_info.sky_topdown.x - this.data_info.sky_topdown.y;
            return this._ssize;
        }
    }

    private Vector3 getPivotPotalAlly {
        get {
            // Ally portal pivot: the left edge plus potal_offset_ally in x, and the bottom edge
            // plus its y offset.
            this._potalAlly = this.transform.position;
            this._potalAlly.x += (this.data_info.rect.x + this.data_info.potal_offset_ally.x);
            this._potalAlly.y += this.data_info.rect.y - this.data_info.rect.height + this.data_info.potal_offset_ally.y;
            return this._potalAlly;
        }
    }

    private Vector3 getPivotPotalEnemy {
        get {
            this._potalEnemy = this.transform.position;
            // Enemy portal pivot measured from the right edge, rect.x + width; with the example
            // rect and an offset x of -2 it sits at 10-2 = 8 from the manager.
            this._potalEnemy.x += (this.data_info.rect.x + this.data_info.rect.width + this.data_info.potal_offset_enemy.x);
            this._potalEnemy.y += this.data_info.rect.y - this.data_info.rect.height + this.data_info.potal_offset_enemy.y;
            return this._potalEnemy;
        }
    }

    public Vector3 getPivotSpawnGroundAlly {
        get {
            this._spawnGAlly = this.transform.position;
            // Ground ally spawn: one unit right of the ally portal's x, at the ground band's
            // vertical middle. Example: offset x 2 gives -10+2+1 = -7 and y -3 on the example map.
            this._spawnGAlly.x += this.data_info.rect.x + this.data_info.potal_offset_ally.x + 1f;
            this._spawnGAlly.y += this.data_info.rect.y - this.data_info.rect.height + this.data_info.ground_topdown.y + (this.data_info.ground_topdown.x - this.data_info.ground_topdown.y) / 2f;
            return this._spawnGAlly;
        }
    }

    public Vector3 getPivotSpawnGroundEnemy {
        get {
            this._spawnGEnemy = this.transform.position;
            // Mirror of the ally spawn: one unit left of the enemy portal's x, at the same band
            // middle.
            this._spawnGEnemy.x += this.data_info.rect.x + this.data_info.rect.width + this.data_info.potal_offset_enemy.x - 1f;
            this._spawnGEnemy.y += this.data_info.rect.y - this.data_info.rect.height + this.data_info.ground_topdown.y + (this.data_info.ground_topdown.x - this.data_info.ground_topdown.y) / 2f;
            return this._spawnGEnemy;
        }
    }

    public Vector2 getGroundTopDown {
        get {
            // Returns two world y values rather than a point: the ground band's top in x and its
            // bottom in y. x is assigned first, and the next line still reads the transform's y
            // because only x was overwritten. Example: transform y 0 on the example map gives (-2,
            // -4).
            this._grountTopDown = this.transform.position;
            this._grountTopDown.x = this._grountTopDown.y + this.data_info.rect.y - this.data_info.rect.height + this.data_info.ground_topdown.x;
            this._grountTopDown.y = this._grountTopDown.y + this.data_info.rect.y - this.data_info.rect.height + this.data_info.ground_topdown.y;
            return this._grountTopDown;
        }
    }

    public Vector2 getSkyTopDown {
        get {
            // Same packing for the sky band: top world y in x, bottom in y.
            this._skyTopDown = this.transform.position;
            this._skyTopDown.x = this._skyTopDown.y + this.data_info.rect.y - this.data_info.rect.height + this.data_info.sky_topdown.x;
            this._skyTopDown.y = this._skyTopDown.y + this.data_info.rect.y - this.data_info.rect.height + this.data_info.sky_topdown.y;
            return this._skyTopDown;
        }
    }

    public Vector3 getPivotSpawnSkyAlly {
        get {
            this._spawnSAlly = this.transform.position;
            // Sky spawns use the same x as the ground spawns, with y at the sky band's middle.
            this._spawnSAlly.x += this.data_info.rect.x + this.data_info.potal_offset_ally.x + 1f;
            this._spawnSAlly.y += this.data_info.rect.y - this.data_info.rect.height + this.data_info.sky_topdown.y + (this.data_info.sky_topdown.x - this.data_info.sky_topdown.y) / 2f;
            return this._spawnSAlly;
        }
    }

    public Vector3 getPivotSpawnSkyEnemy {
        get {
            this._spawnSEnemy = this.transform.position;
            this._spawnSEnemy.x += this.data_info.rect.x + this.data_info.rect.width + this.data_info.potal_offset_enemy.x - 1f;
            this._spawnSEnemy.y += this.data_info.rect.y - this.data_info.rect.height + this.data_info.sky_topdown.y + (this.data_info.sky_topdown.x - this.data_info.sky_topdown.y) / 2f;
            return this._spawnSEnemy;
        }
    }

    public EZParallax parallax {
        get {
            // Lazy lookup; GetComponentInChildren skips inactive objects by default, and a null
            // result leaves the field null so the next access searches again.
            if (this._parallas == null) {
                this._parallas = base.GetComponentInChildren<EZParallax>();
            }
            return this._parallas;
        }
    }

    /// <summary>
    /// Portal characters built by the loaders; while alive they are registered with
    /// CharacterManager and report deaths to OnDeath.
    /// </summary>
    private Character_Machine _portalMachineAlly;
    private Character_Machine _portalMachineEnemy;

    public StageData.WorldData worldData {
        get {
            return this.world_data;
        }
    }

    /// <summary>
    /// Set only by LoadStage(int).
    /// </summary>
    private StageData.WorldData world_data;

    public DungeonData.StageData dungeonStage {
        get {
            return this.stage_data;
        }
    }

    /// <summary>
    /// Set only by LoadDungeonStage.
    /// </summary>
    private DungeonData.StageData stage_data;

    public bool isDeathPortalAlly {
        get {
            // A missing ally portal counts as not dead.
            return this._portalMachineAlly != null && this._portalMachineAlly.isDeath;
        }
    }

    public Character_Machine PotalEnemy {
        get {
            return this._portalMachineEnemy;
        }
    }

    public bool IsPortalDeath(CHARACTER_CAMP camp) {
        // Any camp other than Ally reads the enemy portal directly, so an enemy portal must exist
        // when this is called.
        return (camp == CHARACTER_CAMP.Ally) ? this.isDeathPortalAlly : this.PotalEnemy.isDeath;
    }

    public bool IsPortalDeath() {
        // True once either side has fallen; a missing enemy portal counts as fallen, while a
        // missing ally portal does not.
        return this.isDeathPortalAlly || this.PotalEnemy == null || this.PotalEnemy.isDeath;
    }

    public override void Init() {
        MonoSingleton<MapManager>.m_Instance = this;
    }

    /// <summary>
    /// False until Start has run; gates OnEnable.
    /// </summary>
    private bool bstart;

    private void Start() {
        // Unity calls OnEnable before Start on first activation, so the flag turns that first call
        // into a no-op and Start calls OnEnable itself; every later re-enable starts the coroutine
        // directly.
        this.bstart = true;
        this.OnEnable();
    }

    private void OnEnable() {
        if (!this.bstart) return;
        // Started by name, so this string must match the coroutine method; deactivating the
        // GameObject stops it, and re-enabling runs it again through OnEnable.
        this.StartCoroutine("coroutineTarget");
    }

    private IEnumerator coroutineTarget() {
        // Waits at least one frame, then polls every frame until the camera has a target.
        yield return new WaitForEndOfFrame();
        while (CameraManager.i.tr_target == null) {
            yield return new WaitForEndOfFrame();
        }
        // Last ally the camera was moved to; stays null until the first switch.
        Character_Machine machine_target = null;
        while (true) {
            // While the tracked ally is walking the camera is left alone and checked again a
            // second later.
            if (machine_target != null && machine_target.isTrigger(MACHINE_TRIGGER.WALK)) {
                yield return new WaitForSeconds(1f);
                continue;
            }
            Character_Machine machine = CharacterManager.i.GetSercheFront(CHARACTER_CAMP.Ally);
            // Retargets only when a front ally exists and differs from the camera's current
            // target, keeping the parallax player object and the camera on the same character.
            if (machine != null && CameraManager.i.tr_target != machine.transform) {
                machine_target = machine;
                if (this.parallax != null) this.parallax.m_playerObj = machine.gameObject;
                CameraManager.i.SetTarget(machine.transform);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Clears the shared instance that Init set.
    /// </summary>
    private void OnDisable() {
        MonoSingleton<MapManager>.m_Instance = null;
    }

    /// <summary>
    /// Cache filled by GetSpawnEffectObject.
    /// </summary>
    private GameObject objSpawnEffect;

    /// <summary>
    /// Returns the cache without a lookup, so it stays null until GetSpawnEffectObject has found an
    /// effect.
    /// </summary>
    public GameObject spawnEffectObject {
        get {
            return objSpawnEffect;
        }
    }

    public GameObject GetSpawnEffectObject() {
        // Only a non-null result is cached; a null outcome is retried on the next call.
        if (objSpawnEffect != null) {
            return objSpawnEffect;
        }

        if (_portalMachineAlly == null || _portalMachineAlly.char_animation.ani_com == null) {
            return null;
        }

        // Direct cast: the ally portal's animator component must be a SpineAnimatorComponent, or
        // the cast throws InvalidCastException.
        SpineAnimatorComponent spine = (SpineAnimatorComponent)_portalMachineAlly.char_animation.ani_com;
        // Takes the first entry of the effect list; an empty list yields null.
        objSpawnEffect = spine.objEffects.Count == 0 ? null : spine.objEffects[0];

        return objSpawnEffect;
    }

    public void LoadStage(int stage) {
        // world_data is overwritten before the file check, so it holds the requested stage even
        // when the load below fails.
        this.world_data = StageData.i.GetWorldDataStage(stage);
        TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Stage_Path, this.world_data.stage_map, "stage");
        // On missing or empty text it logs and returns, leaving the previous data_info, map and
        // portals in place.
        if (text_asset == null || string.IsNullOrEmpty(text_asset.text)) {
            Debug.LogError("LoadStage error : " + this.world_data.stage_map);
            return;
        }
        this.data_info = JsonUtility.FromJson<Map_Data_Info>(text_asset.text);
        // The map loads before the portals; the parallax wiring comes last because LoadMap may
        // replace _parallas.
        this.Load(false);
        this.LoadPortalAlly("portal");
        // The level argument of 1 is added to the world data's boss_level inside the overload.
        this.LoadPortalEnemy(this.world_data, 1);
        if (this._parallas != null) {
            // Wires the parallax to the main camera and to the ally portal as its player object;
            // the camera coroutine later swaps that player object for the front ally.
            this._parallas.m_mainCamera = CameraManager.i.mainCamera.gameObject;
            if (this._portalMachineAlly != null) this._parallas.m_playerObj = this._portalMachineAlly.gameObject;
        }
    }

    public void LoadStage(string fileName) {
        TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Stage_Path, fileName, "stage");
        if (text_asset == null || string.IsNullOrEmpty(text_asset.text)) {
            Debug.LogError("LoadStage error : " + fileName);
            return;
        }
        this.data_info = JsonUtility.FromJson<Map_Data_Info>(text_asset.text);
        this.Load(false);
        // With no stage data, both portals load the "portal" files and the enemy gets level 1.
        this.LoadPotal();
        if (this._parallas != null) {
            this._parallas.m_mainCamera = CameraManager.i.mainCamera.gameObject;
            if (this._portalMachineAlly != null) this._parallas.m_playerObj = this._portalMachineAlly.gameObject;
        }
    }

    public void LoadDungeonStage(DungeonData.StageData stageData) {
        // Stored before the file check, so dungeonStage returns the requested stage even if the
        // load fails.
        this.stage_data = stageData;

        TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Stage_Path, stageData.FILE, "stage");
        if (text_asset == null || string.IsNullOrEmpty(text_asset.text)) {
            Debug.LogError("LoadStage error : " + stageData.FILE);
            return;
        }
        this.data_info = JsonUtility.FromJson<Map_Data_Info>(text_asset.text);
        this.Load(false);
        // The dungeon's boss data supplies the enemy portal's name, level and starting skill.
        this.LoadPotal(stageData);
        if (this._parallas != null) {
            this._parallas.m_mainCamera = CameraManager.i.mainCamera.gameObject;
            if (this._portalMachineAlly != null) this._parallas.m_playerObj = this._portalMachineAlly.gameObject;
        }
    }


    public void LoadTowerStage(TowerData.Data towerData) {

        TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Stage_Path, towerData.FILE, "stage");
        if (text_asset == null || string.IsNullOrEmpty(text_asset.text)) {
            Debug.LogError("LoadStage error : " + towerData.FILE);
            return;
        }
        this.data_info = JsonUtility.FromJson<Map_Data_Info>(text_asset.text);
        this.Load(false);
        // The tower data supplies the enemy portal's file and level.
        this.LoadPotal(towerData);
        if (this._parallas != null) {
            this._parallas.m_mainCamera = CameraManager.i.mainCamera.gameObject;
            if (this._portalMachineAlly != null) this._parallas.m_playerObj = this._portalMachineAlly.gameObject;
        }
    }

    public void Load(bool toolload = false) {
        // Reads mapName from data_info, so it must run after the layout has been parsed.
        this.LoadMap(this.data_info.mapName, toolload);
    }

    public void LoadMap(string mapName, bool toolload = false) {
        if (this.parallax != null) {
            // The parallax's parent is treated as the map root; it is kept when its name equals
            // mapName unless toolload forces a rebuild.
            if (toolload || this.parallax.transform.parent.name != mapName) {
                // Destroy is deferred to the end of the frame, so deactivating first hides the old
                // map at once and stops the GetComponentInChildren call below from returning the
                // old parallax.
                this.parallax.transform.parent.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(this.parallax.transform.parent.gameObject);
                this._parallas = null;
            }
        }
        // Reached when no map existed or the old one was discarded.
        if (this._parallas == null) {
            GameObject map_prefab = MonoSingleton<GResourceManager>.i.Load_GameObject(GResourcePath.Map_Path, mapName, "map");
            if (map_prefab != null) {
                // Parented to the manager at its origin, one unit along z, so the map moves with
                // the transform that every pivot getter adds in.
                map_prefab.transform.parent = this.transform;
                map_prefab.transform.localPosition = new Vector3(0f, 0f, 1f);
                // Finds the parallax inside the new map; the field stays null if the prefab has
                // none.
                this._parallas = base.GetComponentInChildren<EZParallax>();
            }
        }
    }

    public void LoadDragon() {
        // Uses the world entry named by the dragon system value; unlike LoadStage(int), this does
        // not update world_data.
        StageData.WorldData stageData = StageData.i.GetWorldData(SystemValueData.i.dragonData.stageWorldKey);
        TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.Stage_Path, stageData.stage_map, "stage");
        if (text_asset == null || string.IsNullOrEmpty(text_asset.text)) {
            Debug.LogError("LoadDragon error : " + stageData.stage_map);
            return;
        }
        this.data_info = JsonUtility.FromJson<Map_Data_Info>(text_asset.text);
        // Same effect as Load(false).
        this.LoadMap(this.data_info.mapName, false);
        this.LoadPortalAlly("portal");
        // The dragon's current level is added to the world entry's boss_level inside the overload.
        this.LoadPortalEnemy(stageData, MonoSingleton<DragonStageManager>.i.stat.level);
        if (MonoSingleton<DragonStageManager>.i.stat.type == DragonStageManager.STAT_TYPE.PLAY) {
            // In PLAY mode the stored damage is restored but capped at HP-1, so the dragon always
            // starts with at least 1 HP. Example: HP 1000 and stored damage 1500 give 999 damage;
            // stored damage 300 stays 300.
            this._portalMachineEnemy.char_info.damage = Math.Min(this._portalMachineEnemy.getBaseDataInfo.HP - 1, MonoSingleton<DragonStageManager>.i.stat.damage);
            this._portalMachineEnemy.char_info.CheckHP();
        }
        // The HP display is turned on in every dragon mode, not only PLAY.
        this._portalMachineEnemy.char_info.ShowHP(true);
        if (this._parallas != null) {
            this._parallas.m_mainCamera = CameraManager.i.mainCamera.gameObject;
            if (this._portalMachineAlly != null) this._parallas.m_playerObj = this._portalMachineAlly.gameObject;
        }
    }

    private void LoadPortalAlly(string portal) {
        // Any existing ally portal is unregistered from CharacterManager before its object is
        // destroyed, so the null check below always passes and every call builds a fresh portal.
        if (this._portalMachineAlly != null) {
            CharacterManager.i.RemoveMachine(this._portalMachineAlly);
            UnityEngine.Object.Destroy(this._portalMachineAlly.gameObject);
            this._portalMachineAlly = null;
        }
        if (this._portalMachineAlly == null) {
            GameObject unitObj = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Ally", true);
            if (null != unitObj) {
                // The portal argument names both the ally JSON file and the object, as "portal"
                // becomes "portal_ally".
                TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterAlly_Path, portal, "ally");
                Character_Setting_Info setting_info = unitObj.GetComponent<Character_Setting_Info>();
                // Data is set before OnInitialized, and the death callback is attached once the
                // machine exists.
                setting_info.data_info.SetData(JsonUtility.FromJson<Character_Data_Info>(text_asset.text), true);
                setting_info.char_machine.OnInitialized();
                unitObj.name = portal + "_ally";
                unitObj.transform.parent = this.transform;
                this._portalMachineAlly = setting_info.char_machine;
                this._portalMachineAlly.SetActionDeath(new Action<Character_Machine>(this.OnDeath));
            }
        }
        if (this._portalMachineAlly != null) {
            // Placed before the sorting order is set, because the order comes from its y relative
            // to CharacterManager's transform.
            this._portalMachineAlly.transform.position = this.getPivotPotalAlly;
            this._portalMachineAlly.OnReset();
            if (!this._portalMachineAlly.gameObject.activeInHierarchy) {
                this._portalMachineAlly.gameObject.SetActive(true);
            }
            Vector3 position = this._portalMachineAlly.transform.position - CharacterManager.i.transform.position;
            this._portalMachineAlly.SetSortingOrder(position.y);
            this._portalMachineAlly.PlayAnimation(ANIMATION_TRIGGER.IDLE);
            // Registered last, once it is placed, active and idle.
            CharacterManager.i.AddMachine(this._portalMachineAlly);
        }
    }

    /// <summary>
    /// Builds an enemy portal from the named enemy JSON the same way as the ally portal, then
    /// applies the given monster level; it resets with OnReset rather than OnEnter.
    /// </summary>
    private void LoadPortalEnemy(string portal, double level = 1) {
        if (this._portalMachineEnemy != null) {
            CharacterManager.i.RemoveMachine(this._portalMachineEnemy);
            UnityEngine.Object.Destroy(this._portalMachineEnemy.gameObject);
            this._portalMachineEnemy = null;
        }
        if (this._portalMachineEnemy == null) {
            GameObject unitObj = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Enemy", true);
            if (null != unitObj) {
                TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterEnemy_Path, portal, "enemy");
                Character_Setting_Info setting_info = unitObj.GetComponent<Character_Setting_Info>();
                Character_Data_Info data_info = JsonUtility.FromJson<Character_Data_Info>(text_asset.text);
                setting_info.data_info.SetData(data_info, true);
                setting_info.data_info.SetMonsterLevel(data_info, level);
                setting_info.char_machine.OnInitialized();
                unitObj.name = portal + "_enemy";
                unitObj.transform.parent = this.transform;
                this._portalMachineEnemy = setting_info.char_machine;
                this._portalMachineEnemy.SetActionDeath(new Action<Character_Machine>(this.OnDeath));
            }
        }
        if (this._portalMachineEnemy != null) {
            this._portalMachineEnemy.transform.position = this.getPivotPotalEnemy;
            this._portalMachineEnemy.OnReset();
            if (!this._portalMachineEnemy.gameObject.activeInHierarchy) {
                this._portalMachineEnemy.gameObject.SetActive(true);
            }
            Vector3 position = this._portalMachineEnemy.transform.position - CharacterManager.i.transform.position;
            this._portalMachineEnemy.SetSortingOrder(position.y);
            this._portalMachineEnemy.PlayAnimation(ANIMATION_TRIGGER.IDLE);
            CharacterManager.i.AddMachine(this._portalMachineEnemy);
        }
    }

    private void LoadPortalEnemy(StageData.WorldData worlddata, double level = 1) {
        // With the block after it, this discards any existing enemy portal, so every call builds a
        // new one; enemy_portal then records the new boss file name.
        if (!worlddata.boss_file.Contains(this.enemy_portal) && this._portalMachineEnemy != null) {
            CharacterManager.i.RemoveMachine(this._portalMachineEnemy);
            UnityEngine.Object.Destroy(this._portalMachineEnemy.gameObject);
            this._portalMachineEnemy = null;
        }
        this.enemy_portal = worlddata.boss_file;
        if (this._portalMachineEnemy != null) {
            CharacterManager.i.RemoveMachine(this._portalMachineEnemy);
            UnityEngine.Object.Destroy(this._portalMachineEnemy.gameObject);
            this._portalMachineEnemy = null;
        }
        if (this._portalMachineEnemy == null) {
            GameObject unitObj = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Enemy", true);
            if (null != unitObj) {
                string name = worlddata.boss_file;
                TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterEnemy_Path, name, "enemy");
                Character_Data_Info data_info = JsonUtility.FromJson<Character_Data_Info>(text_asset.text);
                Character_Setting_Info setting_info = unitObj.GetComponent<Character_Setting_Info>();
                setting_info.data_info.SetData(data_info, true);
                // The effective level is boss_level plus the argument; boss_level 10 with level 1
                // gives 11.
                setting_info.data_info.SetMonsterLevel(data_info, worlddata.boss_level + level);
                // A skill key of 0 or less means no starting skill; the skill is given before
                // OnInitialized.
                if (worlddata.boss_skill > 0) {
                    HeroData.HeroSkillData skill_data = HeroData.i.GetHeroSkillData(worlddata.boss_skill);
                    setting_info.char_machine.char_info.StartSkillData(skill_data);
                }
                setting_info.char_machine.OnInitialized();
                unitObj.name = worlddata.boss_file + "_enemy";
                unitObj.transform.parent = this.transform;
                this._portalMachineEnemy = setting_info.char_machine;
                this._portalMachineEnemy.SetActionDeath(new Action<Character_Machine>(this.OnDeath));
            }
        }
        else {
            this._portalMachineEnemy.gameObject.SetActive(false);
        }
        if (this._portalMachineEnemy != null) {
            this._portalMachineEnemy.transform.position = this.getPivotPotalEnemy;
            if (!this._portalMachineEnemy.gameObject.activeInHierarchy) {
                this._portalMachineEnemy.gameObject.SetActive(true);
            }
            // Entered after activation with OnEnter, where LoadPortalEnemy(string) uses OnReset.
            this._portalMachineEnemy.OnEnter();
            Vector3 position = this._portalMachineEnemy.transform.position - CharacterManager.i.transform.position;
            this._portalMachineEnemy.SetSortingOrder(position.y);
            this._portalMachineEnemy.PlayAnimation(ANIMATION_TRIGGER.IDLE);
            CharacterManager.i.AddMachine(this._portalMachineEnemy);
        }
    }

    /// <summary>
    /// stageData is null when called from LoadStage(string), so both portals fall back to their
    /// defaults.
    /// </summary>
    private void LoadPotal(DungeonData.StageData stageData = null) {
        if (this._portalMachineAlly != null) {
            CharacterManager.i.RemoveMachine(this._portalMachineAlly);
            UnityEngine.Object.Destroy(this._portalMachineAlly.gameObject);
            this._portalMachineAlly = null;
        }
        if (this._portalMachineAlly == null) {
            GameObject unitObj = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Ally", true);
            if (null != unitObj) {
                TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterAlly_Path, "portal", "ally");
                Character_Setting_Info setting_info = unitObj.GetComponent<Character_Setting_Info>();
                setting_info.data_info.SetData(JsonUtility.FromJson<Character_Data_Info>(text_asset.text), true);
                setting_info.char_machine.OnInitialized();
                unitObj.name = "portal_ally";
                unitObj.transform.parent = this.transform;
                this._portalMachineAlly = setting_info.char_machine;
                this._portalMachineAlly.SetActionDeath(new Action<Character_Machine>(this.OnDeath));
            }
        }
        if (this._portalMachineAlly != null) {
            this._portalMachineAlly.transform.position = this.getPivotPotalAlly;
            this._portalMachineAlly.OnReset();
            if (!this._portalMachineAlly.gameObject.activeInHierarchy) {
                this._portalMachineAlly.gameObject.SetActive(true);
            }
            Vector3 position = this._portalMachineAlly.transform.position - CharacterManager.i.transform.position;
            this._portalMachineAlly.SetSortingOrder(position.y);
            this._portalMachineAlly.PlayAnimation(ANIMATION_TRIGGER.IDLE);
            CharacterManager.i.AddMachine(this._portalMachineAlly);
        }
        if (this._portalMachineEnemy != null) {
            CharacterManager.i.RemoveMachine(this._portalMachineEnemy);
            UnityEngine.Object.Destroy(this._portalMachineEnemy.gameObject);
            this._portalMachineEnemy = null;
        }
        if (this._portalMachineEnemy == null) {
            GameObject unitObj = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Enemy", true);
            if (null != unitObj) {
                string name = "portal";
                // The boss monster name replaces the default "portal" only when it is set; the
                // object is named "portal_enemy" either way.
                if (stageData != null && !string.IsNullOrEmpty(stageData.bossData.monsterName)) {
                    name = stageData.bossData.monsterName;
                }
                TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterEnemy_Path, name, "enemy");
                Character_Setting_Info setting_info = unitObj.GetComponent<Character_Setting_Info>();
                setting_info.data_info.SetData(JsonUtility.FromJson<Character_Data_Info>(text_asset.text), true);
                // Level 1 without stage data; the level is applied to the setting's own data after
                // SetData has filled it.
                setting_info.data_info.SetMonsterLevel(setting_info.data_info, (stageData == null) ? 1 : stageData.bossData.LEVEL);
                if (stageData != null && stageData.boss_skill_key > 0) {
                    HeroData.HeroSkillData skill_data = HeroData.i.GetHeroSkillData(stageData.boss_skill_key);
                    setting_info.char_machine.char_info.StartSkillData(skill_data);
                }
                setting_info.char_machine.OnInitialized();
                unitObj.name = "portal_enemy";
                unitObj.transform.parent = this.transform;
                this._portalMachineEnemy = setting_info.char_machine;
                this._portalMachineEnemy.SetActionDeath(new Action<Character_Machine>(this.OnDeath));
            }
        }
        if (this._portalMachineEnemy != null) {
            this._portalMachineEnemy.transform.position = this.getPivotPotalEnemy;
            if (!this._portalMachineEnemy.gameObject.activeInHierarchy) {
                this._portalMachineEnemy.gameObject.SetActive(true);
            }
            this._portalMachineEnemy.OnEnter();
            Vector3 position = this._portalMachineEnemy.transform.position - CharacterManager.i.transform.position;
            this._portalMachineEnemy.SetSortingOrder(position.y);
            this._portalMachineEnemy.PlayAnimation(ANIMATION_TRIGGER.IDLE);
            CharacterManager.i.AddMachine(this._portalMachineEnemy);
        }
    }

    /// <summary>
    /// Tower variant: the ally portal is built as in the dungeon variant, while the enemy portal
    /// takes bossID and bossLevel, gets no starting skill, and resets with OnReset.
    /// </summary>
    private void LoadPotal(TowerData.Data towerData) {
        if (this._portalMachineAlly != null) {
            CharacterManager.i.RemoveMachine(this._portalMachineAlly);
            UnityEngine.Object.Destroy(this._portalMachineAlly.gameObject);
            this._portalMachineAlly = null;
        }
        if (this._portalMachineAlly == null) {
            GameObject unitObj = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Ally", true);
            if (null != unitObj) {
                TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterAlly_Path, "portal", "ally");
                Character_Setting_Info setting_info = unitObj.GetComponent<Character_Setting_Info>();
                setting_info.data_info.SetData(JsonUtility.FromJson<Character_Data_Info>(text_asset.text), true);
                setting_info.char_machine.OnInitialized();
                unitObj.name = "portal_ally";
                unitObj.transform.parent = this.transform;
                this._portalMachineAlly = setting_info.char_machine;
                this._portalMachineAlly.SetActionDeath(new Action<Character_Machine>(this.OnDeath));
            }
        }
        if (this._portalMachineAlly != null) {
            this._portalMachineAlly.transform.position = this.getPivotPotalAlly;
            this._portalMachineAlly.OnReset();
            if (!this._portalMachineAlly.gameObject.activeInHierarchy) {
                this._portalMachineAlly.gameObject.SetActive(true);
            }
            Vector3 position = this._portalMachineAlly.transform.position - CharacterManager.i.transform.position;
            this._portalMachineAlly.SetSortingOrder(position.y);
            this._portalMachineAlly.PlayAnimation(ANIMATION_TRIGGER.IDLE);
            CharacterManager.i.AddMachine(this._portalMachineAlly);
        }
        if (this._portalMachineEnemy != null) {
            CharacterManager.i.RemoveMachine(this._portalMachineEnemy);
            UnityEngine.Object.Destroy(this._portalMachineEnemy.gameObject);
            this._portalMachineEnemy = null;
        }
        if (this._portalMachineEnemy == null) {
            GameObject unitObj = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Enemy", true);
            if (null != unitObj) {
                string name = "portal";
                // An empty bossID keeps the "portal" enemy file.
                if (towerData != null && !string.IsNullOrEmpty(towerData.bossID)) {
                    name = towerData.bossID;
                }
                TextAsset text_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterEnemy_Path, name, "enemy");
                Character_Setting_Info setting_info = unitObj.GetComponent<Character_Setting_Info>();
                setting_info.data_info.SetData(JsonUtility.FromJson<Character_Data_Info>(text_asset.text), true);
                setting_info.data_info.SetMonsterLevel(setting_info.data_info, (towerData == null) ? 1 : towerData.bossLevel);
                setting_info.char_machine.OnInitialized();
                unitObj.name = "portal_enemy";
                unitObj.transform.parent = this.transform;
                this._portalMachineEnemy = setting_info.char_machine;
                this._portalMachineEnemy.SetActionDeath(new Action<Character_Machine>(this.OnDeath));
            }
        }
        if (this._portalMachineEnemy != null) {
            this._portalMachineEnemy.transform.position = this.getPivotPotalEnemy;
            this._portalMachineEnemy.OnReset();
            if (!this._portalMachineEnemy.gameObject.activeInHierarchy) {
                this._portalMachineEnemy.gameObject.SetActive(true);
            }
            Vector3 position = this._portalMachineEnemy.transform.position - CharacterManager.i.transform.position;
            this._portalMachineEnemy.SetSortingOrder(position.y);
            this._portalMachineEnemy.PlayAnimation(ANIMATION_TRIGGER.IDLE);
            CharacterManager.i.AddMachine(this._portalMachineEnemy);
        }
    }

    /// <summary>
    /// Both portals route their deaths here, and each is forwarded to actionDeath; the null check
    /// covers a handler that was set to null.
    /// </summary>
    public void OnDeath(Character_Machine machine) {
        if (this.actionDeath != null) {
            this.actionDeath(machine);
        }
    }

    private void OnDrawGizmosSelected() {
        // Editor drawing while selected: the map rect in the default colour, the ground and sky
        // bands and the four spawn pivots in yellow, the portal pivots in red, each pivot as a 0.1
        // cube.
        Vector3 v = Vector3.one * 0.1f;
        // The Vector2 sizes convert to Vector3 with z 0, so the boxes are drawn flat.
        Gizmos.DrawWireCube(this.getCenter, this.Size);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(this.getGroundCenter, this.groundSize);
        Gizmos.DrawWireCube(this.getSkyCenter, this.skySize);
        Gizmos.DrawCube(this.getPivotSpawnGroundAlly, v);
        Gizmos.DrawCube(this.getPivotSpawnGroundEnemy, v);
        Gizmos.DrawCube(this.getPivotSpawnSkyAlly, v);
        Gizmos.DrawCube(this.getPivotSpawnSkyEnemy, v);
        Gizmos.color = Color.red;
        Gizmos.DrawCube(this.getPivotPotalAlly, v);
        Gizmos.DrawCube(this.getPivotPotalEnemy, v);
    }
}
