/*
 * Loads and spawns the enemies for the current tower floor. Load reads the floor's deploy data and
 * calls Create once for each monster it lists, counting them in MonsterCount. Create reuses a
 * cached enemy object or builds one from a prefab and JSON data, applies the floor's level and
 * stat multipliers, and leaves it inactive. Spawn then runs a coroutine that activates random
 * enemies in waves until the count runs out, the enemy portal dies or spawning is locked.
 */
using System;
using System.Collections;
using UnityEngine;

public class TowerMonsterLoadManager : MonsterLoadManager
{
	private IEnumerator iespawnenemy;

	public override void Load()
	{
		TowerData.Data tower = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);
		StageData.DeployData deployData = StageData.i.GetDeployData(tower.reference_deploy);
		// The count is raised before each Create call, so it also counts entries for which Create
		// returns early.
		MonsterCount = 0;
		for (int i = 0; i < deployData.monsters_ID.Length; i++)
		{
			HeroData.Data data = HeroData.i.GetData(deployData.monsters_ID[i]);
			if (data == null)
			{
				continue;
			}
			// monsters_count is read in step with monsters_ID: entry i says how many copies of
			// monster i to create.
			for (int j = 0; j < deployData.monsters_count[i]; j++)
			{
				MonsterCount++;
				Create(data, tower);
			}
		}
	}

	public void Create(HeroData.Data heroData, TowerData.Data towerdata)
	{
		TextAsset textAsset = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterEnemy_Path, heroData.FILE, "enemy");
		if (textAsset == null)
		{
			Debug.LogError("MonsterLoadManager.Create  FILE = " + heroData.FILE);
			return;
		}
		Character_Setting_Info character_Setting_Info = null;
		GameObject gameObject = null;
		string text = "Character_Enemy_" + heroData.FILE;
		// The object name doubles as the cache key, so every enemy built from one FILE shares the
		// key.
		if (MonoSingleton<CharacterManager>.i.parent_enemy.PeekObject(text) == null)
		{
			gameObject = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Enemy", true);
			gameObject.name = text;
			MonoSingleton<CharacterManager>.i.parent_enemy.SetObject(gameObject, true);
			// The JSON is parsed only when a new object is built; a reused object keeps its
			// earlier data and only gets the resets below.
			Character_Data_Info data_info = JsonUtility.FromJson<Character_Data_Info>(textAsset.text);
			data_info.ID = heroData.ID;
			character_Setting_Info = gameObject.GetComponent<Character_Setting_Info>();
			character_Setting_Info.data_info.SetData(data_info, true);
			character_Setting_Info.char_machine.char_info.InitSkill(heroData);
		}
		else
		{
			gameObject = MonoSingleton<CharacterManager>.i.parent_enemy.GetObject(text, true);
			character_Setting_Info = gameObject.GetComponent<Character_Setting_Info>();
		}
		character_Setting_Info.data_info.SetHeroData(heroData, towerdata.soldier_Level);
		// Each multiplier adds a fraction of the base value, e.g. Damage 100 with atk_add_r 0.2
		// becomes 120.
		character_Setting_Info.data_info.Damage += character_Setting_Info.data_info.Damage * towerdata.atk_add_r;
		character_Setting_Info.data_info.Defense_Physical += character_Setting_Info.data_info.Defense_Physical * towerdata.def_add_r;
		character_Setting_Info.data_info.Defense_Magic += character_Setting_Info.data_info.Defense_Magic * towerdata.def_magick_add_r;
		character_Setting_Info.data_info.HP += character_Setting_Info.data_info.HP * towerdata.hp_add_r;
		character_Setting_Info.char_machine.OnInitialized();
		gameObject.transform.position = ((character_Setting_Info.data_info.class_type != CHARACTER_CLASS.SKY) ? MonoSingleton<MapManager>.i.getPivotSpawnGroundEnemy : MonoSingleton<MapManager>.i.getPivotSpawnSkyEnemy);
		character_Setting_Info.char_machine.SetActionDeath(MonoSingleton<CharacterManager>.i.DeathCharacter);
		MonoSingleton<CharacterManager>.i.AddMachine(character_Setting_Info.char_machine);
		// The enemy ends inactive and removed from CharacterManager until the spawn coroutine
		// activates it.
		character_Setting_Info.gameObject.SetActive(value: false);
		MonoSingleton<CharacterManager>.i.RemoveMachine(character_Setting_Info.char_machine);
		// Only PHYSICS and MAGIC load a skill, each with its own key; any other value loads none.
		switch ((RESISTANT_TYPE)towerdata.monster_skill_key)
		{
		case RESISTANT_TYPE.PHYSICS:
			character_Setting_Info.char_machine.LoadSkill("monster_skill_key_1");
			break;
		case RESISTANT_TYPE.MAGIC:
			character_Setting_Info.char_machine.LoadSkill("monster_skill_key_2");
			break;
		}
	}

	public override void Spawn()
	{
		// Stopping the earlier run first keeps at most one spawn loop going.
		if (iespawnenemy != null)
		{
			StopCoroutine(iespawnenemy);
		}
		iespawnenemy = coroutineSpawnTowerEnemy();
		StartCoroutine(iespawnenemy);
	}

	private IEnumerator coroutineSpawnTowerEnemy()
	{
		Vector3 pos = MonoSingleton<MapManager>.i.getPivotSpawnGroundEnemy;
		Vector2 topdown = MonoSingleton<MapManager>.i.getGroundTopDown;
		// The count drops only when an enemy is actually popped, so empty pops do not use it up.
		int monster_count = MonsterCount;
		while (monster_count > 0)
		{
			if (MonoSingleton<MapManager>.i.PotalEnemy.isDeath || MonoSingleton<CharacterManager>.i.isSpawnLock)
			{
				break;
			}
			// Each wave tries up to three pops, half a second apart; break here leaves only this
			// loop, and the outer check then ends the coroutine.
			for (int count = 3; count > 0; count--)
			{
				yield return new WaitForSeconds(0.5f);
				if (MonoSingleton<MapManager>.i.PotalEnemy.isDeath || MonoSingleton<CharacterManager>.i.isSpawnLock)
				{
					break;
				}
				Character_Machine character_Machine = MonoSingleton<CharacterManager>.i.PopEnemyRandom();
				if (character_Machine != null)
				{
					if (character_Machine.getDataInfo.class_type == CHARACTER_CLASS.SKY)
					{
						pos = MonoSingleton<MapManager>.i.getPivotSpawnSkyEnemy;
						topdown = MonoSingleton<MapManager>.i.getSkyTopDown;
					}
					else
					{
						pos = MonoSingleton<MapManager>.i.getPivotSpawnGroundEnemy;
						topdown = MonoSingleton<MapManager>.i.getGroundTopDown;
					}
					// Height is picked at random between the two bounds of the sky or ground band.
					pos.y = UnityEngine.Random.Range(topdown.y, topdown.x);
					character_Machine.transform.position = pos;
					if (!character_Machine.gameObject.activeInHierarchy)
					{
						character_Machine.gameObject.SetActive(value: true);
					}
					character_Machine.OnEnter();
					monster_count--;
				}
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(5f, 10f));
		}
	}
}
