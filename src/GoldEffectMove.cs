using UnityEngine;

/// <summary>
/// Gold dropped by a unit: it falls to its target point and then calls back once (EffectManager hands it on to the
/// gold display).
/// </summary>
public class GoldEffectMove : MonoBehaviour
{
    public double gold;
    public float speed = 4f;     // world units per second

    Vector3 target;
    System.Action<GoldEffectMove> actionArrive;

    public void SetTarget(Vector3 target, System.Action<GoldEffectMove> actionArrive)
    {
        this.target = target;
        this.actionArrive = actionArrive;
    }

    void Update()
    {
        if (actionArrive == null)
            return;

        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        if (transform.position == target)
        {
            System.Action<GoldEffectMove> action = actionArrive;
            actionArrive = null;
            action(this);
        }
    }
}
