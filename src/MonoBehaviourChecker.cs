/*
 * Declares a component whose Awake and Update hooks are empty.
 */
using UnityEngine;

public class MonoBehaviourChecker : MonoBehaviour
{
    private void Awake()
    {
    }

    private void Update()
    {
    }
}
