/*
 * Component with an empty Start; it does nothing when attached.
 */
using UnityEngine;
using DG.Tweening;

public class Battle_Setting_Manager : MonoBehaviour
{
    void Start()
    {

    }
}
