/*
 * Forwards stage moves to a BattleManager, taking one from the same GameObject at Start if none is
 * assigned.
 */
using UnityEngine;

public class Battle_Stage_Manager : MonoBehaviour
{
    public BattleManager battle;

    // Use this for initialization
    void Start()
    {
        if (battle == null)
            battle = this.GetComponent<BattleManager>();
    }

    public void OnNextState(int stage)
    {
        Debug.Log(  "Move Stage : " + stage);
        battle.MoveStage(stage);
    }
}
