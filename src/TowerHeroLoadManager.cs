/*
 * Builds the ally heroes for a battle-tower run and sends them onto the map one per second. Load
 * resets BastDamage, skips entries flagged ben, and calls Create for each remaining tower hero's
 * stat, tracking the highest damage. Create gives each distinct ukey its own ally object on first
 * sight, fills it from the ally JSON with tower stat updates, and leaves it inactive. The spawn
 * coroutine drains CharacterManager's ally queue, sorts the machines by spawn_time, and activates
 * them in that order with a spawn effect and camera follow. Clear empties the ukey record, so the
 * next Load builds fresh objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using enums;

public class TowerHeroLoadManager : CharacterLoad
{
    #region Variables
    /// <summary>
    /// Maps each object key ("Character_Ally_" + FILE) to the ukeys already given an object under
    /// it. An unlisted ukey gets a new instance; a listed one takes the stored object.
    /// </summary>
    private Dictionary<string, List<string>> dicHero = new Dictionary<string, List<string>>();
    /// <summary>
    /// Name of the spawn effect loaded into ObjectManager. It stays empty when the map has no
    /// effect object, and then no effect is played.
    /// </summary>
    private string spawnName = string.Empty;
    #endregion
    
    #region Init
    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// Clear
    /// </summary>
    public override void Clear()
    {
        dicHero.Clear();
    }

    /// <summary>
    /// Load
    /// </summary>
    public override void Load()
    {
        // BastDamage restarts at 0 and ends as the highest damage among the heroes created in this
        // Load.
        HeroManager.i.BastDamage = 0;

        foreach (HeroTowerStat kv in BattleTowerManager.heroList)
        {
            // Entries with ben set are not created at all.
            if (kv.ben)
            {
                continue;
            }

            // The stat is taken as stored, with no UpdateStat call, unlike the PvP loaders.
            HeroStat stat = kv.stat;

            this.Create(stat);

            if(HeroManager.i.BastDamage < stat.damage)
            {
                HeroManager.i.BastDamage = stat.damage;
            }
        }
    }

    /// <summary>
    /// Create
    /// </summary>
    /// <param name="stat"></param>
    public void Create(HeroStat stat)
    {
        HeroData.Data heroData = HeroData.i.GetData(stat.ID);
        
        Character_Setting_Info setting_info = null;
        GameObject go = null;
        string key = "Character_Ally_" + heroData.FILE;
        List<string> list = null;
        
        if (dicHero.ContainsKey(key))
        {
            list = dicHero[key];
        }
        else
        {
            list = new List<string>();
            dicHero.Add(key, list);
        }

        // A first-seen ukey gets a new prefab instance filled from freshly parsed ally data. Tower
        // stat updates are applied to that data before SetData copies it in.
        if (!list.Contains(stat.ukey))
        {
            go = GResourceManager.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Ally", true);
            go.name = key;

            CharacterManager.i.parent_ally.SetObject(go);

            TextAsset textAsset = GResourceManager.i.Load_Text(GResourcePath.CharacterAlly_Path, heroData.FILE, "ally");
            Character_Data_Info data_info = JsonUtility.FromJson<Character_Data_Info>(textAsset.text);
            data_info.ID = heroData.ID;

            BuffManager.i.UpdateHeroStatTower(data_info, stat);

            setting_info = go.GetComponent<Character_Setting_Info>();
            setting_info.data_info.SetData(data_info);
            setting_info.char_machine.char_info.InitSkill(heroData);

            // Recording the ukey makes a later Create with the same ukey take the stored object
            // instead of building another.
            list.Add(stat.ukey);
        }
        else
        {
            //  아이템 가져옴.
            go = CharacterManager.i.parent_ally.GetObject(key, true);
            setting_info = go.GetComponent<Character_Setting_Info>();

            // On a reused object, the tower update is applied to the data it already holds.
            BuffManager.i.UpdateHeroStatTower(setting_info.data_info, stat);
        }

        // The ID is written on both paths, so a reused object carries the current hero's ID.
        setting_info.data_info.ID = heroData.ID;

        setting_info.char_machine.heroStat = stat;
        setting_info.char_machine.OnInitialized();
        go.transform.position = setting_info.data_info.class_type == CHARACTER_CLASS.SKY ? MapManager.i.getPivotSpawnSkyAlly : MapManager.i.getPivotSpawnGroundAlly;
        setting_info.char_machine.SetActionDeath(DeathCharacter);
        
        // The machine is added, deactivated and removed, so it leaves Create inactive until the
        // coroutine activates it.
        CharacterManager.i.AddMachine(setting_info.char_machine);
        setting_info.gameObject.SetActive(false);
        CharacterManager.i.RemoveMachine(setting_info.char_machine);
    }
    
    /// <summary>
    /// 캐릭터 데드.
    /// </summary>
    /// <param name="machine"></param>
    private void DeathCharacter(Character_Machine machine)
    {
        CharacterManager.i.DeathCharacter(machine);
        // After a death, the ally spawn queue is re-sorted by ascending spawn_time.
        CharacterManager.i.spawn_allys.Sort((a, b) => a.spawn_time.CompareTo(b.spawn_time));
    }
    #endregion

    #region Spawn
    /// <summary>
    /// main_coroutine
    /// </summary>
    private IEnumerator iespawnally = null;

    /// <summary>
    /// Spawn
    /// </summary>
    public override void Spawn()
    {
        // Stops any running ally spawn loop, so only one runs for this loader.
        if (iespawnally != null)
        {
            StopCoroutine(iespawnally);
        }

        iespawnally = coroutineSpawnAlly();
        StartCoroutine(iespawnally);
    }

    /// <summary>
    /// coroutineSpawn
    /// </summary>
    /// <returns></returns>
    private IEnumerator coroutineSpawnAlly()
    {
        // If the map has a spawn effect object, one copy is instantiated under the same name and
        // loaded once, so SpawnEffect can find it by name.
        yield return new WaitForSeconds(1f);

        if (MapManager.i.GetSpawnEffectObject() != null)
        {
            if (!ObjectManager.i.IsLoadObject(MapManager.i.spawnEffectObject.name))
            {
                GameObject effect = GameObject.Instantiate(MapManager.i.spawnEffectObject);
                effect.name = MapManager.i.spawnEffectObject.name;
                ObjectManager.i.LoadObject(effect, 1);
            }

            spawnName = MapManager.i.spawnEffectObject.name;
        }

        List<Character_Machine> list = new List<Character_Machine>();
        Character_Machine char_machine = CharacterManager.i.PopAlly();

        //  1.스폰대기 시간에 모일 머신을 모음.
        do
        {
            // The first pop is added even if it is null and keeps its spawn_time; every later
            // machine has spawn_time set from its revival_time.
            list.Add(char_machine);
            char_machine = CharacterManager.i.PopAlly();

            if (char_machine != null)
            {
                char_machine.spawn_time = char_machine.getDataInfo.revival_time;    
            }
        }
        while (char_machine != null);

        //  2.스폰 시간으로 정렬.
        list.Sort((a, b) => a.spawn_time.CompareTo(b.spawn_time));
        
        //  3.스폰.
        Vector3 pos = MapManager.i.getPivotSpawnGroundAlly;
        // The pivot and height range are reselected for each machine by its class before use.
        Vector2 topdown = MapManager.i.getGroundTopDown;

        foreach (Character_Machine machine in list)
        {
            // Once the ally portal is dead, the remaining machines in the list are not released.
            if(MapManager.i.isDeathPortalAlly)
            {
                break;
            }

            if (machine != null)
            {
                if (machine.getDataInfo.class_type == CHARACTER_CLASS.SKY)
                {
                    pos = MapManager.i.getPivotSpawnSkyAlly;
                    topdown = MapManager.i.getSkyTopDown;
                }
                else
                {
                    pos = MapManager.i.getPivotSpawnGroundAlly;
                    topdown = MapManager.i.getGroundTopDown;
                }

                // Only the height is randomised, between the two components of the top/down range;
                // x and z come from the pivot.
                pos.y = Random.Range(topdown.y, topdown.x);

                machine.transform.position = pos;

                if(!machine.gameObject.activeInHierarchy)
                {
                    machine.gameObject.SetActive(true);
                }

                machine.OnEnter();

                if (!string.IsNullOrEmpty(spawnName))
                {
                    SpawnEffect(spawnName, machine);
                }
            }

            //  카메라 타겟 셋팅.
            Character_Machine target_cam = CharacterManager.i.GetSercheFront();

            if(target_cam != null)
            {
                MapManager.i.parallax.m_playerObj = target_cam.gameObject;
                CameraManager.i.SetTarget(target_cam.transform);
            }

            // Releases are a fixed one second apart; spawn_time only decides the order.
            yield return new WaitForSeconds(1f);
        }
    }
    
    /// <summary>
    /// 이펙트 스폰 연출.
    /// </summary>
    /// <param name="spawnName"></param>
    /// <param name="machine"></param>
    void SpawnEffect(string spawnName, Character_Machine machine)
    {
        // Does nothing unless the effect is loaded. The effect is placed at the body pivot and
        // sorted one order below the character, so it draws behind it.
        if (!ObjectManager.i.IsLoadObject(spawnName))
        {
            return;
        }

        GameObject obj = ObjectManager.i.Instantiate(spawnName);

        if (obj != null)
        {
            obj.transform.position = machine.char_collider.getBodyPivot;

            SpineAnimationComponent anim = obj.GetComponent<SpineAnimationComponent>();
            anim.SetSortingOrder(machine.char_animation.sortingOrder - 1);
            anim.OnPlay(false);
        }
    }
    #endregion
}
