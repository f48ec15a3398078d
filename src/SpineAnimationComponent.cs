/*
 * Drives a SkeletonAnimation found among its children and forwards sorting layer and order to the
 * first child MeshRenderer. Playing sets track 0 with no mixing and hooks a Complete handler. That
 * handler unhooks itself, optionally deactivates the object, and calls the end callback once. With
 * playOnEnable, every enable after Start replays the skeleton's current animation.
 */
using Spine.Unity;
using System;
using UnityEngine;
/// <summary>
/// 애니매이션 컴포넌트
/// 기본 드레곤 본 과 스파인 
/// </summary>
public class SpineAnimationComponent : BaseAniComponent
{
    private SkeletonAnimation _skeleton;
    private MeshRenderer _meshrenderer;

    public SkeletonAnimation getSkeleton
    {
        get
        {
            if (_skeleton == null)
            {
                _skeleton = GetComponentInChildren<SkeletonAnimation>();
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
                _meshrenderer = GetComponentInChildren<MeshRenderer>();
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
        set { meshRenderer.sortingOrder = value; }
    }
    public override string AnimationName
    {
        get { 
            return getSkeleton.AnimationName;
        }
        set {  getSkeleton.AnimationName = value; }
    }
    public bool playOnEnable = false;
    public bool playEndDisable = false;
    public bool unscaledime = false;

    private bool bstart = false;

    /// <summary>
    /// Does nothing by default. OnAnimationEnd replaces it rather than adding to it.
    /// </summary>
    protected Action<GameObject> actionAniEnd = (GameObject a) => { };

    private void Start()
    {
        bstart = true;
        OnEnable();
    }
    private void OnEnable()
    {
        // Unity runs OnEnable before Start, so the first enable waits for Start to call this.
        if (!bstart) return;

        if (playOnEnable)
        {
            OnPlay(getSkeleton.loop);
        }
    }
       
    public override void OnPlay(string play, bool loop = true)
    {
        if (getSkeleton != null)
        {
         
            // A mixDuration of 0 switches at once, with no crossfade from the previous animation.
            getSkeleton.state.SetAnimation(0, play, loop).mixDuration =0;
            // The handler is removed before it is added, so at most one stays attached.
            getSkeleton.state.Complete -= AnimationEnd;
            getSkeleton.state.Complete += AnimationEnd;
        }
    }
    
    public override void OnAnimationEnd(Action<GameObject> action)
    {
        actionAniEnd = action;
    }
    public override void SetSortingOrder(int sortingOrder)
    {
        this.sortingOrder = sortingOrder;
    }

    /// <summary>
    /// Replays the AnimationName the skeleton already holds. Unlike the string overload, it does
    /// not check for a missing skeleton.
    /// </summary>
    public void OnPlay(bool loop = true)
    {
        getSkeleton.state.SetAnimation(0, getSkeleton.AnimationName, loop).mixDuration =0;
        getSkeleton.state.Complete -= AnimationEnd;
        getSkeleton.state.Complete += AnimationEnd;
    }

    /// <summary>
    /// Unhooking here means a looping animation reports its end only once per play call.
    /// </summary>
    void AnimationEnd(Spine.TrackEntry trackEntry)
    {
        getSkeleton.state.Complete -= AnimationEnd;

        if (playEndDisable)
        {
            // The object is deactivated before the callback runs, but the callback still receives
            // it.
            gameObject.SetActive(false); //종료후 꺼줌
        }
        actionAniEnd(gameObject);
    }
}
