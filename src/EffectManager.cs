using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared hit effects, and the gold a killed unit drops: the gold falls from the unit's body to the ground beside
/// it and is then handed to the gold display (EVENT_ACTION.GET with the GoldEffectMove, see UIMoneyInfo), which
/// flies a copy to the money counter. The money itself is added by the callers.
/// </summary>
public class EffectManager : MonoSingleton<EffectManager>
{
    public Effect_Info[] eff_hits = new Effect_Info[0];
    public GameObject objGold;      // template of the dropped gold; a bare object is used when none is set

    List<GoldEffectMove> listGold = new List<GoldEffectMove>();

    public void OnGroundGold(double gold, Character_Machine m)
    {
        if (m == null)
            return;

        GameObject obj = objGold != null ? Instantiate(objGold) : new GameObject("gold");
        if (!obj.activeSelf)
            obj.SetActive(true);

        GoldEffectMove move = obj.GetComponent<GoldEffectMove>();
        if (move == null)
            move = obj.AddComponent<GoldEffectMove>();

        move.gold = gold;
        obj.transform.position = m.char_collider.getBodyPivot;
        Vector3 ground = m.transform.position;
        ground.x += Random.Range(-0.5f, 0.5f);
        move.SetTarget(ground, OnGoldArrive);

        listGold.Add(move);
    }

    void OnGoldArrive(GoldEffectMove move)
    {
        listGold.Remove(move);
        if (MonoSingleton<EventManager>.IsInstance())
            MonoSingleton<EventManager>.i.OnEventObject(EventManager.EVENT_ACTION.GET, move);
        Destroy(move.gameObject);
    }

    public void RemoveAllGoldObj()
    {
        foreach (GoldEffectMove move in listGold)
        {
            if (move != null)
                Destroy(move.gameObject);
        }
        listGold.Clear();
    }
}
