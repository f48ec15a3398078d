/*
 * Base for the states of a character's state machine: Machine_Character calls OnEnter and OnExit
 * as it switches states and forwards OnEvent to the current one. The helpers here start coroutines
 * on the character behaviour for delayed shakes, sounds and callbacks, and for a repeating event
 * loop that feeds OnEvent. OnExit stops all coroutines on that behaviour, so timers and loops
 * started through these helpers end when the state is left.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;



public class Character_Machine_Component
{
    public Machine_Character machine;

    /// <summary>
    /// Shortcut to the character behaviour that owns this state; the helper coroutines are started
    /// on it.
    /// </summary>
    protected Character_Machine char_machine { get { return machine.char_machine; } }

    public Character_Machine_Component(Machine_Character machine)
    {
        this.machine = machine;
    }

    public virtual void OnEnter()
    {

    }

    /// <summary>
    /// Stopping all coroutines is the only way a StartEventTimeLoop loop ends.
    /// </summary>
    public virtual void OnExit()
    {
        machine.char_machine.StopAllCoroutines();
    }

    public virtual void OnEvent(string trigger, object arg = null)
    {

    }

    private List<Animation_Shake_Info> shakes;

    public void OnShakePlay(ANIMATION_TRIGGER trigger, MACHINE_PLAY play)
    {
        // Returns early when the character has no shakes configured at all.
        if (char_machine.getDataInfo.shakes.Count == 0) return;

        // Each matching entry starts its own delayed shake, so several entries for one trigger and
        // play phase give several shakes, each at its own start_time offset.
        shakes = char_machine.getDataInfo.shakes.FindAll(I => I.trigger == trigger && I.machine_play == play);
        if (shakes != null && shakes.Count > 0)
        {
            foreach (var v in shakes)
            {
                char_machine.StartCoroutine(coroutineShake(v.shakeTime, v.shakeScale, v.start_time));
            }
        }
    }

    IEnumerator coroutineShake(float shakeTime, float shakeScale, float time)
    {
        yield return new WaitForSeconds(time);
        MonoSingleton<ViewCameraShake>.i.ShakeStart(shakeTime, shakeScale);
    }

    /// <summary>
    /// Holds the last match list for both OnSoundPlay overloads; each call overwrites it.
    /// </summary>
    private List<Animation_Sound_Info> infos;

    /// <summary>
    /// Filters by the given play phase instead of the machine's current one.
    /// </summary>
    public void OnSoundPlay(ANIMATION_TRIGGER trigger, MACHINE_PLAY play)
    {
        infos = char_machine.getDataInfo.sounds.FindAll(I => I.trigger == trigger && I.machine_play == play);
        if (infos != null && infos.Count > 0)
        {
            foreach (var v in infos)
            {
                char_machine.StartCoroutine(coroutineSound(v.sound, v.start_time));
            }
        }
    }

    /// <summary>
    /// Plays the sounds of this trigger for the machine's current play phase.
    /// </summary>
    public void OnSoundPlay(ANIMATION_TRIGGER trigger)
    {
        infos = char_machine.getDataInfo.sounds.FindAll(I => I.trigger == trigger && I.machine_play == char_machine.play);

        if (infos != null && infos.Count > 0)
        {
            foreach (var v in infos)
            {
                char_machine.StartCoroutine(coroutineSound(v.sound, v.start_time));
            }
        }
    }

    IEnumerator coroutineSound(Sound_Info info, float time)
    {
        yield return new WaitForSeconds(time);
        MonoSingleton<SoundManager>.i.PlayOnAwake(info);
    }

    public void OnTimerElapsed(float time, System.Action action)
    {
        // Unity cannot start a coroutine on an inactive object, so on an inactive character the
        // callback is dropped and never runs.
        if (char_machine.gameObject.activeInHierarchy)
        {
            char_machine.StartCoroutine(coroutineTimer(time, action));
        }
    }

    IEnumerator coroutineTimer(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    /// <summary>
    /// Repeats OnEvent(trigger) every time seconds until OnExit stops the coroutines; the first
    /// event comes after one full interval, not at once.
    /// </summary>
    public void StartEventTimeLoop(string trigger, float time)
    {
        if (!char_machine.gameObject.activeInHierarchy)
        {
            return;
        }

        char_machine.StartCoroutine(coroutineEvent(trigger, time));
    }

    IEnumerator coroutineEvent(string trigger, float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);
            OnEvent(trigger);
        }
    }
}
