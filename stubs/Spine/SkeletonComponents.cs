// Stand-in for the spine-unity components (Spine.Unity). Nothing is drawn; SkeletonAnimation and SkeletonGraphic own
// an AnimationState (see AnimationState.cs), start their inspector animation on Awake, and advance it every Update
// by Time.deltaTime * timeScale, so it stops while the object is inactive, as in Unity. The followers only hold
// their settings.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public string initialSkinName;
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] private string _animationName;
        public bool loop;
        public float timeScale = 1f;

        [NonSerialized] private Spine.AnimationState animationState;

        public Spine.AnimationState state { get { return animationState ?? (animationState = new Spine.AnimationState()); } }

        /// <summary>The animation on track 0; setting it plays that animation with the loop setting.</summary>
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.Current(0);
                return entry != null ? entry.animationName : _animationName;
            }
            set
            {
                TrackEntry entry = state.Current(0);
                if (_animationName == value && entry != null && entry.loop == loop) return;
                _animationName = value;
                if (!string.IsNullOrEmpty(value)) state.SetAnimation(0, value, loop);
            }
        }

        void Awake()
        {
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonAnimator : SkeletonRenderer { }

    public class SkeletonGraphic : MonoBehaviour
    {
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;

        [NonSerialized] private Spine.AnimationState animationState;

        public Spine.AnimationState AnimationState { get { return animationState ?? (animationState = new Spine.AnimationState()); } }

        void Awake()
        {
            if (!string.IsNullOrEmpty(startingAnimation)) AnimationState.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }

    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;
    }

    public class BoundingBoxFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string slotName;
    }
}
