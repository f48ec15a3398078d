/*
 * Restarts the SkeletonGraphic's starting animation on track 0, played once, every time the object
 * is enabled.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SpineGraphic : MonoBehaviour
{
    SkeletonGraphic skeleton;

    void Awake()
    {
        skeleton = GetComponent<SkeletonGraphic>();
    }

    void Start ()
    {
        
    }

    void OnEnable()
    {
        skeleton.AnimationState.SetAnimation(0, skeleton.startingAnimation, false);
    }
}
