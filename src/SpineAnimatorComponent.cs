/*
 * Wraps a SkeletonAnimator and a MeshRenderer on the same GameObject, each looked up once and
 * cached. It exposes the renderer's sorting layer name, layer ID and order through the
 * AnimatorComponent overrides.
 */
using UnityEngine;

/// <summary>
/// 애니매이션 컴포넌트
/// 기본 드레곤 본 과 스파인 
/// </summary>
public class SpineAnimatorComponent : AnimatorComponent
{
    private Spine.Unity.SkeletonAnimator _skeleton;
    private MeshRenderer _meshrenderer;

    public Spine.Unity.SkeletonAnimator getSkeleton
    {
        get
        {
            if (_skeleton == null)
            {
                // Searches only this GameObject, not its children, so both components must sit
                // beside this one.
                _skeleton = GetComponent<Spine.Unity.SkeletonAnimator>();
            }
            return _skeleton;
        }
    }
    public MeshRenderer meshRenderer
    {
        get
        {
            if (_meshrenderer == null)
            {
                _meshrenderer = GetComponent<MeshRenderer>();
            }
            return _meshrenderer;
        }
    }
    public override string sortingLayerName
    {
        get { return meshRenderer.sortingLayerName; }
    }
    public override int sortingLayerID
    {
        get { return meshRenderer.sortingLayerID; }
    }

    public override int sortingOrder
    {
        get { return meshRenderer.sortingOrder; }
        // The order is stored on the renderer itself, not in this component.
        set { meshRenderer.sortingOrder = value; }
    }

    public void Animation_Collider(string boneName)
    {

    }
}
