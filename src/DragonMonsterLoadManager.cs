/*
 * Builds the dragon stage's enemies from the deploy data of the lowest stage in the configured
 * world, then releases them onto the map one at a time. Load must run before Spawn, because the
 * spawn coroutine reads the world record that Load stores to shorten each enemy's delay. Spawn
 * restarts a single coroutine. That coroutine keeps popping enemies from the character manager
 * until it reports none left, waiting before each placement and choosing a sky or ground spawn
 * point.
 */
using System.Collections;
using UnityEngine;

public class DragonMonsterLoadManager : MonsterLoadManager
{
    /// <summary>
    /// Set by Load and read later by the spawn coroutine for appearance_time.
    /// </summary>
    private StageData.WorldData world;

    /// <summary>
    /// Handle to the running spawn coroutine, so that a repeated Spawn stops the earlier run first.
    /// </summary>
    private IEnumerator iespawnenemy;

    public override void Load()
    {
        world = StageData.i.GetWorldData(SystemValueData.i.dragonData.stageWorldKey);

        StageData.DeployData a = StageData.i.GetDeployData(world.stage_min);

        // The count is reset before the null check, so a missing deploy record leaves MonsterCount
        // at zero and creates nothing.
        MonsterCount = 0;
        if (a == null) return;
        // monsters_ID and monsters_count are read as parallel arrays by index. An ID with no hero
        // data skips its whole count.
        for (int i = 0; i < a.monsters_ID.Length; i++)
        {
            HeroData.Data data = HeroData.i.GetData(a.monsters_ID[i]);
            if (data == null) continue;

            for (int j = 0; j < a.monsters_count[i]; j++)
            {
                MonsterCount++;
                Create(data, world);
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
                // The delay is revival_time reduced by the appearance_time fraction. For example,
                // revival_time 10 and appearance_time 0.3 give 10 - 3 = 7 seconds. A fraction
                // above 1 would make it negative, so Mathf.Max clamps it to 0.
                var delay = Mathf.Max(0, spawnMachine.getDataInfo.revival_time - (spawnMachine.getDataInfo.revival_time * world.appearance_time));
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

                // Only y is randomized, between topdown.y as the lower bound and topdown.x as the
                // upper. x and z come from the pivot.
                pos.y = Random.Range(topdown.y, topdown.x);
                spawnMachine.transform.position = pos;

                if (!spawnMachine.gameObject.activeInHierarchy)
                {
                    spawnMachine.gameObject.SetActive(true);
                }

                // OnEnter runs after the object has been activated.
                spawnMachine.OnEnter();
            }
        }
    }
}
