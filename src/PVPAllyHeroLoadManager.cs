/*
 * Builds the player's PvP heroes for the selected league and sends them onto the map one per
 * second. Load turns each PvP hero into a HeroStat and calls Create. Create gives each distinct
 * ukey its own ally object the first time it is seen, fills it from the ally JSON with PvP stat
 * updates, and leaves it inactive. Spawn starts a coroutine that drains CharacterManager's ally
 * queue, sorts the machines by spawn_time, and activates them in that order with a spawn effect
 * and camera follow. Clear empties the ukey record, so the next Load creates fresh objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using enums;

public class PVPAllyHeroLoadManager : CharacterLoad
{
    #region Variables
    /// <summary>
    /// Maps each object key ("Character_Ally_" + FILE) to the ukeys that already have an object
    /// built under it. A ukey not yet listed gets a new instance; a listed one takes the stored
    /// object.
    /// </summary>
    private Dictionary<string, List<string>> dicHero = new Dictionary<string, List<string>>();
    /// <summary>
    /// Name of the spawn effect registered with ObjectManager. It stays empty until the coroutine
    /// finds an effect object on the map, and while empty no effect is played.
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
    #endregion

    #region Clear
    /// <summary>
    /// Clear
    /// </summary>
    public override void Clear()
    {
        dicHero.Clear();
    }
    #endregion

    #region Load
    /// <summary>
    /// Load
    /// </summary>
    public override void Load()
    {
        // The hero's LEVEL is copied into WING_LEVEL before UpdateStat computes the stat.
        List<HeroPvp> heroList = HeroManager.i.GetHeroPVPList(UserDataManager.i.selectLeague);

        foreach(HeroPvp hero in heroList)
        {
            HeroStat stat = new HeroStat();
            stat.ukey = hero.ukey;
            stat.ID = hero.ID;
            stat.WING_LEVEL = hero.LEVEL;
            stat.UpdateStat();

            Create(stat);

            //  단체 팔라딘 대전 베슽뎀지 셋팅.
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
        var heroData = HeroData.i.GetData(stat.ID);
        Character_Setting_Info setting_info = null;
        GameObject go = null;
        
        // The key depends only on FILE, so heroes sharing a FILE share the key, and dicHero tells
        // their ukeys apart.
        string key = "Character_Ally_" + heroData.FILE;
        
        List<string> list = null;
        
        if(dicHero.ContainsKey(key))
        {
            list = dicHero[key];
        }
        else
        {
            list = new List<string>();
            dicHero.Add(key, list);
        }

        // A first-seen ukey gets a new prefab instance filled from freshly parsed ally data. PvP
        // stat updates are applied to that data before SetData copies it in.
        if(!list.Contains(stat.ukey))
        {
            go = GResourceManager.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Ally", true);
            go.name = key;

            CharacterManager.i.parent_ally.SetObject(go);

            TextAsset textAsset = GResourceManager.i.Load_Text(GResourcePath.CharacterAlly_Path, heroData.FILE, "ally");
            Character_Data_Info data_info = JsonUtility.FromJson<Character_Data_Info>(textAsset.text);
            data_info.ID = heroData.ID;
            
            BuffManager.i.UpdateHeroStatPvP(data_info, stat);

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
            
            // On a reused object, the PvP update is applied straight to the data it already holds.
            BuffManager.i.UpdateHeroStatPvP(setting_info.data_info, stat);
        }

        // The ID is written on both paths, so a reused object always carries the current hero's
        // ID.
        setting_info.data_info.ID = heroData.ID;
        setting_info.char_machine.heroStat = stat;
        setting_info.char_machine.OnInitialized();
        go.transform.position = setting_info.data_info.class_type == CHARACTER_CLASS.SKY ? MapManager.i.getPivotSpawnSkyAlly : MapManager.i.getPivotSpawnGroundAlly;
        setting_info.char_machine.SetActionDeath(DeathCharacter);

        // As in the other loaders, the machine is added, deactivated and removed, so it leaves
        // Create inactive until the coroutine activates it.
        CharacterManager.i.AddMachine(setting_info.char_machine);
        setting_info.gameObject.SetActive(false);
        CharacterManager.i.RemoveMachine(setting_info.char_machine);
    }
    
    /// <summary>
    /// DeathCharacter
    /// </summary>
    /// <param name="machine"></param>
    private void DeathCharacter(Character_Machine machine)
    {
        CharacterManager.i.DeathCharacter(machine);
        // After a death, the ally spawn queue is re-sorted by ascending spawn_time, so the
        // smallest spawn_time comes first.
        CharacterManager.i.spawn_allys.Sort((a, b) => a.spawn_time.CompareTo(b.spawn_time));
    }
    #endregion

    #region Spawn
    public override void Spawn()
    {
        if(iespawnally != null)
        {
            StopCoroutine(iespawnally);
        }

        iespawnally = coroutineSpawnAlly();
        StartCoroutine(iespawnally);
    }
    
    private IEnumerator iespawnally = null;

    /// <summary>
    /// 소환.
    /// </summary>
    /// <returns></returns>
    private IEnumerator coroutineSpawnAlly()
    {
        // If the map has a spawn effect object, one copy is instantiated under the same name and
        // loaded into ObjectManager once, so SpawnEffect can find it by name.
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

        // Drains the ally queue. The first pop is added even if it is null and keeps its
        // spawn_time; every later machine has its spawn_time set to its revival_time before it is
        // added.
        do
        {
            list.Add(char_machine);
            char_machine = CharacterManager.i.PopAlly();

            if (char_machine != null)
            {
                char_machine.spawn_time = char_machine.getDataInfo.revival_time;
            }
        }
        while (char_machine != null);

        // spawn_time only fixes the order; the pace is a fixed one-second wait per machine.
        list.Sort((a, b) => a.spawn_time.CompareTo(b.spawn_time));
        
        Vector3 pos = MapManager.i.getPivotSpawnGroundAlly;
        Vector2 topdown = MapManager.i.getGroundTopDown;

        foreach (Character_Machine machine in list)
        {
            // Once the ally portal is dead, no further machines are released.
            if(MapManager.i.isDeathPortalAlly) break;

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

                pos.y = Random.Range(topdown.y, topdown.x);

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

            // After each release the camera and the parallax follow whichever machine
            // GetSercheFront returns, if any.
            Character_Machine target_cam = CharacterManager.i.GetSercheFront();

            if (target_cam != null)
            {
                MapManager.i.parallax.m_playerObj = target_cam.gameObject;
                CameraManager.i.SetTarget(target_cam.transform);
            }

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
        // Does nothing unless the effect was loaded under this name. The effect is placed at the
        // body pivot and sorted one order below the character, so it draws behind it.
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
