// Stand-in for Unity's Animator, RuntimeAnimatorController, AnimationClip and AnimationEvent: an animator plays the
// clip a trigger names and calls each AnimationEvent's method on the object's behaviours when the clip reaches its time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public int intParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public float frameRate { get; set; } = 30f;
        public float length { get; set; } = 1f;
        public bool loop { get; set; }
        public AnimationEvent[] events { get { return eventList.ToArray(); } set { eventList.Clear(); eventList.AddRange(value); } }
        public void AddEvent(AnimationEvent e) { eventList.Add(e); }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] clips = new AnimationClip[0];
        public AnimationClip[] animationClips { get { return clips; } }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        AnimationClip playing;
        float clipTime;
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];

        /// <summary>
        /// The layer is ignored. The value is 1 when nothing is playing, and because looping clips
        /// wrap their time, normalizedTime stays between 0 and 1. In Unity, the whole-number part
        /// of normalizedTime counts the loops.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo { normalizedTime = playing == null || playing.length <= 0 ? 1f : clipTime / playing.length };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return playing == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = playing, weight = 1f } };
        }

        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) { return integers.TryGetValue(name, out int v) ? v : 0; }

        public void SetTrigger(string name)
        {
            // The state a trigger leads to plays the clip of that name, or the clip named "<character>_<trigger>".
            AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase)
                                                                                             || c.name.EndsWith("_" + name, StringComparison.OrdinalIgnoreCase));
            if (clip == null) return;
            playing = clip;
            clipTime = 0f;
            Fire(-1f, 0f);
        }

        /// <summary>Advances the playing clip by dt seconds (times speed), firing the events passed on the way.</summary>
        public void Update(float deltaTime)
        {
            if (playing == null || !enabled) return;
            float from = clipTime;
            clipTime += deltaTime * speed;
            Fire(from, clipTime);
            if (clipTime >= playing.length)
            {
                if (playing.loop) { clipTime -= playing.length; Fire(-1f, clipTime); }
                else playing = null;
            }
        }

        void Fire(float from, float to)
        {
            AnimationClip clip = playing;
            foreach (AnimationEvent e in clip.events.Where(e => e.time > from && e.time <= to).OrderBy(e => e.time))
            {
                if (playing != clip || destroyed) return;
                foreach (Component c in gameObject.components.ToArray())
                    if (c is MonoBehaviour mb && EngineLoop.HasMethod(mb, e.functionName)) EngineLoop.Call(mb, e.functionName, e);
            }
        }
    }
}
