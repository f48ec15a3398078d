/*
 * Builds a dungeon's enemies from the stage level picked by the dungeon ID and its enter ID, then
 * releases them onto the map one at a time. Load must run before Spawn, because the spawn
 * coroutine reads stageData for appearance_time. Spawn restarts a single coroutine. That coroutine
 * pops enemies from the character manager until none remain, waits a shortened revival delay, and
 * then places each one at a sky or ground spawn point.
 */
using System.Collections;
using UnityEngine;

public class DungeonMonsterLoadManager : MonsterLoadManager
{
    /// <summary>
    /// Stored by Load so that the coroutine can read appearance_time later.
    /// </summary>
    private DungeonData.StageData stageData;
    private IEnumerator iespawnenemy;

    public override void Load()
    {
        // The enter ID for the current dungeon picks which stage level is used.
        stageData = DungeonData.i.GetStageLevel(DungeonManager.dungeon_ID, MonoSingleton<DungeonManager>.i.GetEnterID(DungeonManager.dungeon_ID));
        MonsterCount = 0;
        foreach (DungeonData.MonsterData monster in stageData.monsterList)
        {
            // Each entry is created COUNT times, so a COUNT of 0 adds nothing to MonsterCount.
            // Every copy shares the entry's level, scale and the stage's skill key.
            for (int i = 0; i < monster.COUNT; i++)
            {
                MonsterCount++;
                HeroData.Data data = HeroData.i.GetData(monster.monster_id);
                Create(data, monster.LEVEL, monster.SCALE, stageData.monster_skill_key);
            }
        }
    }

    public override void Spawn()
    {
        if (iespawnenemy != null)
            StopCoroutine(iespawnenemy);
        iespawnenemy = coroutineSpawnDungeonEnemy();
        StartCoroutine(iespawnenemy);
    }

    private IEnumerator coroutineSpawnDungeonEnemy()
    {
        Vector3 pos = MonoSingleton<MapManager>.i.getPivotSpawnGroundEnemy;
        Vector2 topdown = MonoSingleton<MapManager>.i.getGroundTopDown;

        while (MonoSingleton<CharacterManager>.i.isPopEnemy)
        {
            Character_Machine spawnMachine = MonoSingleton<CharacterManager>.i.PopEnemy();
            if (spawnMachine != null)
            {
                // The delay is revival_time minus its appearance_time fraction, clamped at 0. For
                // example, revival 8 and appearance 0.25 give 6 seconds.
                var delay = Mathf.Max(0, spawnMachine.getDataInfo.revival_time - (spawnMachine.getDataInfo.revival_time * stageData.appearance_time));
                yield return new WaitForSeconds(delay);

                if (spawnMachine.getDataInfo.class_type == CHARACTER_CLASS.SKY)
                {
                    pos = MonoSingleton<MapManager>.i.getPivotSpawnSkyEnemy;
                    topdown = MonoSingleton<MapManager>.i.getSkyTopDown;
                }
                else
                {
                    pos = MonoSingleton<MapManager>.i.getPivotSpawnGroundEnemy;
                    topdown = MonoSingleton<MapManager>.i.getGroundTopDown;
                }

                // Only y is randomized, within topdown.y to topdown.x. x and z stay at the pivot.
                pos.y = Random.Range(topdown.y, topdown.x);
                spawnMachine.transform.position = pos;

                if (!spawnMachine.gameObject.activeInHierarchy)
                {
                    spawnMachine.gameObject.SetActive(true);
                }

                spawnMachine.OnEnter();
            }
        }
    }
}
