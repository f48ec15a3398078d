/*
 * Builds the monster roster for the current stage and later releases it onto the map. Load reads
 * the stage's world entry and picks either a single monster or one deploy entry from a range, then
 * calls Create once per monster. Create fills an enemy character object with parsed data, skills,
 * level and the stage's stat bonuses, places it at the sky or ground pivot, and leaves it
 * inactive. Spawn starts a coroutine that pops machines from CharacterManager's enemy spawn queue,
 * waits a delay based on each one's revival time, and activates it at a random height. The
 * coroutine reads the world entry that Load stores, so Load must run before Spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using enums;
using static HeroData;
using static StageData;

public class MonsterLoadManager : CharacterLoad
{
    #region Variables
    /// <summary>
    /// World entry for the current stage, set by Load. The spawn coroutine reads its
    /// appearance_time later, so it has to be set before Spawn runs.
    /// </summary>
    private WorldData world_data;
    
    /// <summary>
    /// Parsed character data keyed by hero FILE. When a key is present, Create uses the stored
    /// object instead of reading the text asset, and writes the current hero's ID into it.
    /// </summary>
    private Dictionary<string, Character_Data_Info> chardataMap = new Dictionary<string, Character_Data_Info>();
    
    /// <summary>
    /// Number of Create calls made by the last Load. It is reset at the start of Load and raised
    /// before each call, so a Create that returns early on a missing text asset is still counted.
    /// </summary>
    protected int MonsterCount;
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
        // The stage number selects the world entry, and every later decision in Load and Create
        // reads from it.
        world_data = StageData.i.GetWorldDataStage((int)UserDataManager.i.stage);
        MonsterCount = 0;

        // A MONSTER deploy type means deploy_start is itself a hero ID, so exactly one monster is
        // created.
        if (world_data.deploy_type == DEPLOY_TYPE.MONSTER)
        {
            var heroData = HeroData.i.GetData(world_data.deploy_start);
            
            MonsterCount++;
            this.Create(heroData, world_data);
        }
        else
        {
            // Otherwise deploy_start and deploy_end bound a range of deploy entries, and the
            // stage's offset from stage_min picks one, wrapping around. With stage 14, stage_min
            // 10 and 3 entries, the index is 4 and 4 % 3 = 1. The range must yield at least one
            // entry, because the index is taken modulo its length.
            var deploys = StageData.i.GetDeployData(world_data.deploy_start, world_data.deploy_end).ToArray();
            int index = (int)UserDataManager.i.stage - world_data.stage_min;
            var deploy_data = deploys[index % deploys.Length];

            // monsters_ID and monsters_count are parallel arrays: for each i, monsters_count[i]
            // copies of monster monsters_ID[i] are created.
            for (int i = 0; i < deploy_data.monsters_ID.Length; i++)
            {
                HeroData.Data heroData = HeroData.i.GetData(deploy_data.monsters_ID[i]);

                // An ID with no hero data is skipped as a whole, so none of its count is created
                // or added to MonsterCount.
                if (heroData == null)
                {
                    continue;
                }

                for (int j = 0; j < deploy_data.monsters_count[i]; j++)
                {
                    MonsterCount++;
                    this.Create(heroData, world_data);
                }
            }
        }
    }
    
    /// <summary>
    /// Create
    /// </summary>
    /// <param name="heroData"></param>
    /// <param name="worlddata"></param>
    public void Create(HeroData.Data heroData, WorldData worlddata)
    {
        // Character data comes from the FILE cache when present, and is otherwise parsed from the
        // enemy JSON text asset.
        Character_Data_Info data_info = null;

        if (chardataMap.ContainsKey(heroData.FILE))
        {
            data_info = chardataMap[heroData.FILE];
            data_info.ID = heroData.ID;
        }
        else
        {
            TextAsset text = GResourceManager.i.Load_Text(GResourcePath.CharacterEnemy_Path, heroData.FILE, "enemy");
            
            if (text == null)
            {
                // Without the text asset nothing is built for this hero. The error is logged and
                // the method returns before any object is taken or created.
                Debug.LogError("MonsterLoadManager.Create  FILE = " + heroData.FILE);
                return;
            }

            data_info = JsonUtility.FromJson<Character_Data_Info>(text.text);
            data_info.ID = heroData.ID;   
        }
        
        GameObject go = null;
        Character_Setting_Info setting_info = null;

        // Objects are stored under a per-FILE key. A new enemy prefab instance is loaded only when
        // the enemy parent holds nothing under that key; otherwise the stored object is taken.
        string key = "Character_Enemy_" + heroData.FILE;
        if (CharacterManager.i.parent_enemy.PeekObject(key) == null)
        {
            go = GResourceManager.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Enemy", true);
            go.name = key;

            CharacterManager.i.parent_enemy.SetObject(go);
            setting_info = go.GetComponent<Character_Setting_Info>();
        }
        else
        {
            //  아이템 가져옴.
            go = CharacterManager.i.parent_enemy.GetObject(key, true);
            setting_info = go.GetComponent<Character_Setting_Info>();
        }

        // A reused object may still hold an earlier hero's skills, so ClearSkill runs before
        // InitSkill.
        setting_info.data_info.SetData(data_info);
        setting_info.data_info.SetSkill(heroData);
        
        setting_info.char_machine.char_info.ClearSkill();
        setting_info.char_machine.char_info.InitSkill(heroData);
        // A positive monster_skill adds one stage-wide skill to every monster; 0 means none.
        if(worlddata.monster_skill > 0)
        {
            HeroData.HeroSkillData heroSkillData = HeroData.i.GetHeroSkillData(worlddata.monster_skill);
            setting_info.char_machine.char_info.StartSkillData(heroSkillData);
        }

        // The level comes from the world entry's soldier_level. The stat bonuses below run after
        // this call, so they apply to the values SetHeroData leaves.
        setting_info.data_info.SetHeroData(heroData, worlddata.soldier_level);
        
        // Each stat grows by its fraction, which multiplies it by (1 + add). For example, Damage
        // 100 with atk_add 0.2 becomes 120.
        setting_info.data_info.Damage += setting_info.data_info.Damage * worlddata.atk_add;
        setting_info.data_info.Defense_Physical += setting_info.data_info.Defense_Physical * worlddata.def_physics_add;
        setting_info.data_info.Defense_Magic += setting_info.data_info.Defense_Magic * worlddata.def_magic_add;
        setting_info.data_info.HP += setting_info.data_info.HP * worlddata.hp_add;
        
        setting_info.char_machine.OnInitialized();
        // SKY-class characters start at the sky pivot and all others at the ground pivot; the
        // spawn coroutine later picks the height.
        go.transform.position = setting_info.data_info.class_type == CHARACTER_CLASS.SKY ? MapManager.i.getPivotSpawnSkyEnemy : MapManager.i.getPivotSpawnGroundEnemy;
        
        setting_info.char_machine.SetActionDeath(CharacterManager.i.DeathCharacter);

        // The machine is added to CharacterManager, deactivated, then removed again, so it leaves
        // Create inactive and out of the machine list. The spawn coroutine reactivates the
        // machines it pops.
        CharacterManager.i.AddMachine(setting_info.char_machine);
        setting_info.gameObject.SetActive(false);
        CharacterManager.i.RemoveMachine(setting_info.char_machine);
    }
    
    /// <summary>
    /// Create
    /// </summary>
    /// <param name="heroData"></param>
    /// <param name="level"></param>
    /// <param name="scale"></param>
    /// <param name="skill_key"></param>
    public void Create(Data heroData, double level, float scale, int skill_key = 0)
    {
        // Unlike the other overload, this one always loads the text asset first, even when the
        // object is reused. It sets data and skills only on a newly created object; a reused
        // object keeps its earlier data and skills and only receives SetHeroData with the given
        // level.
        TextAsset text = GResourceManager.i.Load_Text(GResourcePath.CharacterEnemy_Path, heroData.FILE, "enemy");
        
        if(text == null)
        {
            Debug.LogError("MonsterLoadManager.Create  FILE = " + heroData.FILE);
            return;
        }

        Character_Setting_Info setting_info = null;
        GameObject go = null;
        string key = "Character_Enemy_" + heroData.FILE;
        if(CharacterManager.i.parent_enemy.PeekObject(key) == null)
        {
            go = GResourceManager.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Enemy", true);
            go.name = key;

            CharacterManager.i.parent_enemy.SetObject(go);

            Character_Data_Info data_info = JsonUtility.FromJson<Character_Data_Info>(text.text);
            data_info.ID = heroData.ID;

            setting_info = go.GetComponent<Character_Setting_Info>();
            setting_info.data_info.SetData(data_info);
            setting_info.char_machine.char_info.InitSkill(heroData);

            // skill_key defaults to 0, which adds no extra skill.
            if (skill_key > 0)
            {
                HeroData.HeroSkillData heroSkillData = HeroData.i.GetHeroSkillData(skill_key);
                setting_info.char_machine.char_info.StartSkillData(heroSkillData);
            }
        }
        else
        {
            //  아이템 가져옴.
            go = CharacterManager.i.parent_enemy.GetObject(key, true);
            setting_info = go.GetComponent<Character_Setting_Info>();
        }

        setting_info.data_info.SetHeroData(heroData, level);
        setting_info.char_machine.OnInitialized();
        go.transform.position = setting_info.data_info.class_type == CHARACTER_CLASS.SKY ? MapManager.i.getPivotSpawnSkyEnemy : MapManager.i.getPivotSpawnGroundEnemy;
        setting_info.char_machine.SetActionDeath(CharacterManager.i.DeathCharacter);

        CharacterManager.i.AddMachine(setting_info.char_machine);
        setting_info.gameObject.SetActive(false);
        CharacterManager.i.RemoveMachine(setting_info.char_machine);
    }
    #endregion

    #region Spawn
    /// <summary>
    /// Spawn
    /// </summary>
    public override void Spawn()
    {
        // Stops any running spawn loop first, so each call restarts from the current queue and
        // only one loop runs for this loader.
        if (iespawnenemy != null)
        {
            StopCoroutine(iespawnenemy);
        }

        iespawnenemy = coroutineSpawnEnemy();
        StartCoroutine(iespawnenemy);
    }

    /// <summary>
    /// Holds the running spawn coroutine so that Spawn can stop it.
    /// </summary>
    private IEnumerator iespawnenemy;
    
    /// <summary>
    /// 몬스터 소환.
    /// </summary>
    /// <returns></returns>
    private IEnumerator coroutineSpawnEnemy()
    {
        Vector3 pos = MapManager.i.getPivotSpawnGroundEnemy;
        Vector2 topdown = MapManager.i.getGroundTopDown;

        // The queue length is read once, so the loop pops at most that many times. A null pop
        // still uses up one iteration.
        int count = CharacterManager.i.spawn_enemys.Count;
        while (count-- > 0) //  스폰 큐에 등록된 일반 적군을 먼저 소환.
        {
            Character_Machine machine = CharacterManager.i.PopEnemy();

            if (machine != null)
            {
                // The delay is revival_time × (1 − appearance_time), floored at 0. Revival 10 with
                // appearance 0.3 waits 7 seconds; with appearance 1.5 the result is −5, so the
                // wait is 0.
                float delay = Mathf.Max(0f, machine.getDataInfo.revival_time - (machine.getDataInfo.revival_time * world_data.appearance_time));
                yield return new WaitForSeconds(delay);
                
                // When the enemy portal is dead or spawning is locked, the whole coroutine ends
                // after the wait. Machines not yet popped stay in the queue.
                if (MapManager.i.PotalEnemy.isDeath || CharacterManager.i.isSpawnLock)
                {
                    yield break;
                }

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
                
                // Only the height is randomised, between the two components of the chosen top/down
                // range; x and z come from the pivot.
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
