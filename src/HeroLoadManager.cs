/*
 * Creates ally characters from the hero list, keeps one object per hero under a name built from
 * the data file, and spawns them onto the map. Load calls Create for each hero; Create either
 * loads a new prefab or reuses a registered one, sets its stats, wires the death callback and
 * leaves the object inactive. Spawn restarts a coroutine. It first releases every queued ally in
 * order of revival time, one per second, and then, unless spawn_type is one, keeps reviving queued
 * allies once their spawn_time has passed. The ukey registry persists across loads until Clear
 * empties it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class HeroLoadManager : CharacterLoad
{
    /// <summary>
    /// Handle to the running spawn coroutine, so that a repeated Spawn stops the earlier run.
    /// </summary>
    private IEnumerator iespawnally;

    /// <summary>
    /// Maps an object name ("Character_Ally_" plus the data file) to the ukeys that already have an
    /// object. Create uses it to decide between loading a prefab and reusing a registered one.
    /// </summary>
    private Dictionary<string, List<string>> dicHero = new Dictionary<string, List<string>>();

    /// <summary>
    /// Name of the spawn effect, filled in by the coroutine when the map has an effect object.
    /// While it stays empty, no effect is played.
    /// </summary>
    private string spawnName = string.Empty;

    private void Start()
    {
    }

    public override void Clear()
    {
        // Only the ukey registry is emptied, so the next Create for any hero loads a fresh prefab.
        dicHero.Clear();

    }

    public override void Load()
    {
        // BastDamage is rebuilt as the maximum damage over heroList. It is read from the original
        // stat, even when a level-1 copy is created.
        MonoSingleton<HeroManager>.i.BastDamage = 0;
        spawn_count = 0;

        foreach (var _stat in MonoSingleton<HeroManager>.i.heroList)
        {
            // Outside the Main scene, each hero is copied at level 1 and buffed before creation.
            // In Main, the hero's own stat object is passed.
            if (!GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Main))
            {
                HeroStat _stat_mercenary = new HeroStat(_stat);
                _stat_mercenary.ukey = _stat.ukey;
                _stat_mercenary.LEVEL = 1;
                MonoSingleton<BuffManager>.i.UpdateHeroStat(_stat_mercenary);
                this.Create(_stat_mercenary);
            }
            else
            {
                this.Create(_stat);
            }
            // spawn_count counts every hero in the list, whichever branch created it.
            spawn_count++;            

            if (MonoSingleton<HeroManager>.i.BastDamage < _stat.damage)
                MonoSingleton<HeroManager>.i.BastDamage = _stat.damage;
        }
    }

    public void Create(HeroStat stat, bool isbuffUpdate = true)
    {
        HeroData.Data data = HeroData.i.GetData(stat.ID);

        Character_Setting_Info setting_info = null;
        GameObject obj = null;
        string objName = "Character_Ally_" + data.FILE;
        List<string> list_ukey = null;
        if (dicHero.ContainsKey(objName))
        {
            list_ukey = dicHero[objName];
        }
        else
        {
            list_ukey = new List<string>();
            dicHero.Add(objName, list_ukey);
        }

        // This is the first time this ukey appears under this name. Load the shared prefab, rename
        // it, hand it to the ally parent, and parse the file's JSON into fresh data before
        // applying the stats.
        if (!list_ukey.Contains(stat.ukey))
        {
            obj = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Ally", true);
            obj.name = objName;
            MonoSingleton<CharacterManager>.i.parent_ally.SetObject(obj, true);

            TextAsset json_asset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterAlly_Path, data.FILE, "ally");
            Character_Data_Info info = JsonUtility.FromJson<Character_Data_Info>(json_asset.text);            
            info.ID = data.ID;
            // When isbuffUpdate is true, stats go through BuffManager. When it is false, the raw
            // stat is copied; the dungeon hero loader uses this.
            if (isbuffUpdate)
                MonoSingleton<BuffManager>.i.UpdateHeroStat(info, stat);
            else
                info.SetHeroStat(stat);

            setting_info = obj.GetComponent<Character_Setting_Info>();
            setting_info.data_info.SetData(info, true);
            setting_info.data_info.SetSkill(data);
            setting_info.char_machine.char_info.InitSkill(data);

            // Registering the ukey makes later calls for the same hero take the reuse branch.
            list_ukey.Add(stat.ukey);
        }
        else
        {
            // Reuse: the object is fetched by name from the ally parent, and only its stats are
            // refreshed.
            obj = MonoSingleton<CharacterManager>.i.parent_ally.GetObject(objName, true);
            setting_info = obj.GetComponent<Character_Setting_Info>();

            if (isbuffUpdate)
                MonoSingleton<BuffManager>.i.UpdateHeroStat(setting_info.data_info, stat);
            else
                setting_info.data_info.SetHeroStat(stat);
        }
        // Both branches converge here: ID, heroStat, initialization, the death callback, and a
        // starting position picked by sky or ground class.
        setting_info.data_info.ID = data.ID;
        setting_info.char_machine.heroStat = stat;
        setting_info.char_machine.OnInitialized();
        obj.transform.position = setting_info.data_info.class_type == CHARACTER_CLASS.SKY ? MonoSingleton<MapManager>.i.getPivotSpawnSkyAlly : MonoSingleton<MapManager>.i.getPivotSpawnGroundAlly;
        setting_info.char_machine.SetActionDeath(DeathCharacter);
        MonoSingleton<CharacterManager>.i.AddMachine(setting_info.char_machine);

        // Create finishes with the object inactive. Spawning later calls SetActive(true) on popped
        // machines that are not active.
        setting_info.gameObject.SetActive(false);

        MonoSingleton<CharacterManager>.i.RemoveMachine(setting_info.char_machine);
    }

    private void DeathCharacter(Character_Machine machine)
    {
        // After the manager handles the death, spawn_allys is re-sorted by ascending spawn_time,
        // earliest first.
        MonoSingleton<CharacterManager>.i.DeathCharacter(machine);
        MonoSingleton<CharacterManager>.i.spawn_allys.Sort((a, b) =>
        {
            return a.spawn_time.CompareTo(b.spawn_time);
        });
    }

    
    public override void Spawn()
    {
        if (iespawnally != null)
            StopCoroutine(iespawnally);
        iespawnally = coroutineSpawnAlly();
        StartCoroutine(iespawnally);
    }

    private IEnumerator coroutineSpawnAlly()
    {
        // A one-second pause comes before any ally appears.
        yield return new WaitForSeconds(1);

        // The effect prefab is instantiated and registered with ObjectManager under its own name
        // only if that name is not loaded yet. Later spawns take instances by that name.
        if (MonoSingleton<MapManager>.i.GetSpawnEffectObject() != null)
        {
            if (!MonoSingleton<ObjectManager>.i.IsLoadObject(MonoSingleton<MapManager>.i.spawnEffectObject.name))
            {
                GameObject PrefabObj = GameObject.Instantiate(MonoSingleton<MapManager>.i.spawnEffectObject);
                PrefabObj.name = MonoSingleton<MapManager>.i.spawnEffectObject.name;
                MonoSingleton<ObjectManager>.i.LoadObject(PrefabObj, 1);
            }
            spawnName = MonoSingleton<MapManager>.i.spawnEffectObject.name;
        }

        // Every queued ally is drained into a local list, with its revival_time used as the
        // ordering key. Revival times 2, 5 and 3 spawn in the order 2, 3, 5.
        List<Character_Machine> spawnMachines = new List<Character_Machine>();
        Character_Machine spawnMachine = MonoSingleton<CharacterManager>.i.PopAlly();
        while (spawnMachine != null)
        {
            if (spawnMachine != null)
            {
                spawnMachine.spawn_time = spawnMachine.getDataInfo.revival_time;                
                spawnMachines.Add(spawnMachine);
            }
            spawnMachine = MonoSingleton<CharacterManager>.i.PopAlly();
        }
        spawnMachines.Sort((a, b) => { return a.spawn_time.CompareTo(b.spawn_time); });

        Vector3 pos = MonoSingleton<MapManager>.i.getPivotSpawnGroundAlly;
        Vector2 topdown = MonoSingleton<MapManager>.i.getGroundTopDown;

        foreach (var machine in spawnMachines)
        {
            // isDeathPortalAlly ends this first wave early.
            if (MonoSingleton<MapManager>.i.isDeathPortalAlly) break;

            if (machine != null)
            {
                if (machine.getDataInfo.class_type == CHARACTER_CLASS.SKY)
                {
                    pos = MonoSingleton<MapManager>.i.getPivotSpawnSkyAlly;
                    topdown = MonoSingleton<MapManager>.i.getSkyTopDown;
                }
                else
                {
                    pos = MonoSingleton<MapManager>.i.getPivotSpawnGroundAlly;
                    topdown = MonoSingleton<MapManager>.i.getGroundTopDown;
                }

                pos.y = UnityEngine.Random.Range(topdown.y, topdown.x);
                machine.transform.position = pos;

                if (!machine.gameObject.activeInHierarchy)
                {
                    machine.gameObject.SetActive(true);
                }
                machine.OnEnter();


                if (!string.IsNullOrEmpty(spawnName))
                {
                    SpawnEffect(spawnName, machine);
                }
            }

            // After each placement, the camera and the parallax follow the front character, but
            // only if it belongs to the ally camp.
            Character_Machine target_cam = MonoSingleton<CharacterManager>.i.GetSercheFront();
            if (target_cam != null && target_cam.getBaseDataInfo.camp_type == CHARACTER_CAMP.Ally)
            {
                MonoSingleton<MapManager>.i.parallax.m_playerObj = target_cam.gameObject;
                MonoSingleton<CameraManager>.i.SetTarget(target_cam.transform);
            }

            // Allies in the first wave appear one second apart.
            yield return new WaitForSeconds(1);

        }

        // With spawn_type one, no revival loop runs after the first wave.
        if (spawn_type == SPAWN_TYPE.one)
            yield break;

        // The revival loop polls every 0.01 seconds. It peeks without removing and pops only once
        // Time.time reaches the head's spawn_time.
        while (true)
        {
            if (MonoSingleton<MapManager>.i.isDeathPortalAlly) break;
            spawnMachine = MonoSingleton<CharacterManager>.i.PeekAlly();

            if (spawnMachine != null && Time.time >= spawnMachine.spawn_time)
            {
                spawnMachine = MonoSingleton<CharacterManager>.i.PopAlly();

                if (spawnMachine.getDataInfo.class_type == CHARACTER_CLASS.SKY)
                {
                    pos = MonoSingleton<MapManager>.i.getPivotSpawnSkyAlly;
                    topdown = MonoSingleton<MapManager>.i.getSkyTopDown;
                }
                else
                {
                    pos = MonoSingleton<MapManager>.i.getPivotSpawnGroundAlly;
                    topdown = MonoSingleton<MapManager>.i.getGroundTopDown;
                }

                pos.y = UnityEngine.Random.Range(topdown.y, topdown.x);
                spawnMachine.transform.position = pos; 
                // Revived allies get OnReset rather than OnEnter.
                spawnMachine.OnReset();
                // The next revival time is absolute. At Time.time 20 with revival_time 5,
                // spawn_time becomes 25.
                spawnMachine.spawn_time = Time.time + spawnMachine.getDataInfo.revival_time;
                if (!spawnMachine.gameObject.activeInHierarchy)
                {
                    spawnMachine.gameObject.SetActive(true);
                }

                if (!string.IsNullOrEmpty(spawnName))
                {
                    SpawnEffect(spawnName, spawnMachine);
                }
            }

            yield return new WaitForSeconds(0.01f);
        }
    }

    private void SpawnEffect(string spawnName, Character_Machine machine)
    {
        // Nothing plays when the effect name was never loaded into ObjectManager.
        if (!MonoSingleton<ObjectManager>.i.IsLoadObject(spawnName))
            return;

        GameObject gobj = MonoSingleton<ObjectManager>.i.Instantiate(spawnName);
        if (gobj != null)
        {
            gobj.transform.position = machine.char_collider.getBodyPivot;
            SpineAnimationComponent _spineAnimation = gobj.GetComponent<SpineAnimationComponent>();
            // The effect's sorting order is one below the character's, so it draws behind the
            // character.
            _spineAnimation.SetSortingOrder(machine.char_animation.sortingOrder - 1);
            _spineAnimation.OnPlay(false);
        }
    }
}
