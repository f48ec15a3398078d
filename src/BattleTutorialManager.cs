/*
 * Tutorial battle whose Start overrides BattleManager's and only loads stage 1.
 */
using UnityEngine;

public class BattleTutorialManager : BattleManager
{
    protected override void Start()
    {
        MonoSingleton<MapManager>.i.LoadStage(1);
    }
}
