// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening): an animation set up in the editor. Nothing is
// drawn here, so its tween only takes its time (duration, loops; -1 loops forever) and then raises onComplete.
// With autoPlay the tween restarts each time the object is enabled and pauses while it is disabled (the effect
// objects the game switches on to play).
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public int loops = 1;
        public bool autoPlay = true;
        public bool autoKill = true;
        public bool isValid = true;
        public UnityEvent onComplete = new UnityEvent();

        [NonSerialized] public Tween tween;

        void Awake()
        {
            if (isValid && tween == null) CreateTween();
        }

        void OnEnable()
        {
            if (autoPlay && isValid) DORestart();
        }

        void OnDisable()
        {
            if (tween != null) tween.playing = false;
        }

        /// <summary>Replaces the tween with a new one, playing if autoPlay is set.</summary>
        public void CreateTween()
        {
            if (tween != null) tween.killed = true;
            tween = DOTween.To(new Tweener(), this, () => 0f, f => { }, 1f, duration, Mathf.Lerp);
            tween.loops = loops;
            tween.autoKill = autoKill;
            tween.onComplete = () => onComplete.Invoke();
            tween.playing = autoPlay;
        }

        public void DOPlay()
        {
            if (tween == null || tween.killed) CreateTween();
            tween.Play();
        }

        public void DORestart(bool fromHere = false)
        {
            if (tween == null || tween.killed) CreateTween();
            tween.Restart();
            DOTween.Add(tween);
        }
    }
}
