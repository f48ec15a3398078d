/*
 * On each enable, sets the Spine starting skin to the serialized name plus _0 when the language
 * index is 0, else _1.
 */
using Spine.Unity;
using UnityEngine;

public class SpineAnimationTextChange : MonoBehaviour
{
    [SerializeField]
    private string skinname;

    void OnEnable()
    {
        var raw = GetComponent<SkeletonAnimation>();
        raw.initialSkinName = $"{skinname}_{(StringManager.iLanguage == 0 ? "0" : "1")}";
    }
}
