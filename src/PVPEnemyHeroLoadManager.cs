/*
 * Builds the opponent's PvP heroes as enemies and releases them one at a time. Load makes a
 * level-1 HeroStat for each entry of the enemy PvP list and calls Create. Create fills an enemy
 * object from ally JSON, marks it as the Enemy camp, applies enemy PvP stat updates, and counts it
 * in spawnCount. The spawn coroutine releases a first enemy after one second, then one every two
 * seconds until spawnCount reaches 0 or the enemy portal dies.
 */
using System.Collections;
using UnityEngine;
using enums;

public class PVPEnemyHeroLoadManager : CharacterLoad
{
    #region Variables
    /// <summary>
    /// Enemies created but not yet released. Each Create raises it, and each successful pop in the
    /// coroutine lowers it; the loop runs while it is above 0.
    /// </summary>
    private int spawnCount;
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
    }
    #endregion

    #region Load
    /// <summary>
    /// Load
    /// </summary>
    public override void Load()
    {
        foreach(HeroPvp hero in HeroManager.i.enemyPvpList)
        {
            HeroStat stat = new HeroStat();
            stat.ukey = hero.ukey;
            stat.ID = hero.ID;
            // LEVEL is fixed at 1 and the hero's LEVEL goes into WING_LEVEL before UpdateStat.
            stat.LEVEL = 1;
            stat.WING_LEVEL = hero.LEVEL;
            stat.UpdateStat();

            Create(stat);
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
        // Only one object is tracked per FILE key. A new instance is built when the enemy parent
        // holds nothing under the key; otherwise the stored object is taken.
        string key = "Character_Enemy_" + heroData.FILE;
        
        if(CharacterManager.i.parent_enemy.PeekObject(key) == null)
        {
            go = GResourceManager.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Enemy", true);
            go.name = key;

            CharacterManager.i.parent_enemy.SetObject(go);

            // Enemy heroes reuse the ally JSON, so camp_type is overwritten to Enemy before the
            // data is applied.
            TextAsset textAsset = GResourceManager.i.Load_Text(GResourcePath.CharacterAlly_Path, heroData.FILE, "ally");
            Character_Data_Info data_info = JsonUtility.FromJson<Character_Data_Info>(textAsset.text);
            data_info.ID = heroData.ID;
            data_info.camp_type = CHARACTER_CAMP.Enemy;
            
            BuffManager.i.UpdateEnemyStatPvP(data_info, stat);

            setting_info = go.GetComponent<Character_Setting_Info>();
            setting_info.data_info.SetData(data_info);
            setting_info.char_machine.char_info.InitSkill(heroData);
        }
        else
        {
            //  아이템 가져옴.
            go = CharacterManager.i.parent_enemy.GetObject(key, true);
            setting_info = go.GetComponent<Character_Setting_Info>();
            
            // A reused object has the enemy PvP update applied to the data it already holds.
            BuffManager.i.UpdateEnemyStatPvP(setting_info.data_info, stat);
        }

        setting_info.data_info.ID = heroData.ID;
        setting_info.char_machine.heroStat = stat;
        setting_info.char_machine.OnInitialized();
        go.transform.position = setting_info.data_info.class_type == CHARACTER_CLASS.SKY ? MapManager.i.getPivotSpawnSkyEnemy : MapManager.i.getPivotSpawnGroundEnemy;
        
        setting_info.char_machine.SetActionDeath(DeathCharacter);

        // Counted before the machine is added and deactivated, so spawnCount matches the number of
        // Create calls.
        ++spawnCount;
        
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
    }
    #endregion

    #region Spawn
    /// <summary>
    /// main_coroutine
    /// </summary>
    private IEnumerator iespawnenemy;
    
    /// <summary>
    /// Spawn
    /// </summary>
    public override void Spawn()
    {
        if(iespawnenemy != null)
        {
            StopCoroutine(iespawnenemy);
        }

        iespawnenemy = coroutineSpawnEnemy();
        StartCoroutine(iespawnenemy);
    }

    /// <summary>
    /// 소환.
    /// </summary>
    private IEnumerator coroutineSpawnEnemy()
    {
        yield return new WaitForSeconds(1f);

        Vector3 pos = MapManager.i.getPivotSpawnGroundEnemy;
        Vector2 topdown = MapManager.i.getGroundTopDown;

        // The first enemy always uses the ground pivot and ground height range whatever its class,
        // and it is started with OnReset rather than OnEnter.
        Character_Machine machine = CharacterManager.i.PopEnemy();

        if (machine != null)
        {
            --spawnCount;
            pos.y = Random.Range(topdown.y, topdown.x);

            machine.transform.position = pos;
            machine.OnReset();

            if (!machine.gameObject.activeInHierarchy)
            {
                machine.gameObject.SetActive(true);
            }
        }

        // A null pop does not lower spawnCount, so the loop keeps polling every two seconds until
        // enough machines are popped or the enemy portal dies.
        while (spawnCount > 0)
        {
            yield return new WaitForSeconds(2f);

            if (MapManager.i.PotalEnemy.isDeath)
            {
                break;
            }

            machine = CharacterManager.i.PopEnemy();

            if (machine != null)
            {
                // From the second enemy onward, SKY-class machines use the sky pivot and height
                // range.
                if (machine.getDataInfo.class_type == CHARACTER_CLASS.SKY)
                {
                    pos = MapManager.i.getPivotSpawnSkyEnemy;
                    topdown = MapManager.i.getSkyTopDown;
                }
                else
                {
                    pos = MapManager.i.getPivotSpawnGroundEnemy;
                    topdown = MapManager.i.getGroundTopDown;
                }

                --spawnCount;
                pos.y = Random.Range(topdown.y, topdown.x);

                machine.transform.position = pos;

                if (!machine.gameObject.activeInHierarchy)
                {
                    machine.gameObject.SetActive(true);
                }

                machine.OnEnter();
            }
        }
    }
    #endregion
}
