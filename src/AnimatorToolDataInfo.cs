/*
 * Defines a ScriptableObject asset holding trigger-to-tag pairs, tags to exclude, effect trigger
 * pairs, and sorting-layer and frame-rate settings. Each Data entry pairs a trigger name with a
 * tag and carries loop and flip flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimatorToolDataInfo : ScriptableObject
{
    public List<Data> TriggerToTag = new List<Data>()
        {
        new Data("IDLE","_idle"),
        new Data("WALK","_walk"),
        new Data("ATTACK","_attack"),
        new Data("DEATH","_death"),

        };

    public List<string> excepTag = new List<string>()
        {
        "_ef"
        };

    /// <summary>
    /// Both entries share the trigger EFFECT, so trigger names need not be unique in this list.
    /// </summary>
    public List<Data> EffectToTag = new List<Data>()
        {
        new Data("EFFECT","_ef"),
        new Data("EFFECT","_dagger"),
        };


    [Serializable]
    public class Data
    {
        /// <summary>
        /// Entries created without arguments get these placeholder names instead of the
        /// empty-string initializers.
        /// </summary>
        public Data()
        {
            TriggerName = "New Trigger";
            TagName = "New Tag";
        }

        public Data(string trigger, string tag)
        {
            TriggerName = trigger;
            TagName = tag;
        }
        public string TriggerName = string.Empty;
        public string TagName = string.Empty;
        public bool loop = true;
        public bool flip;
    }

    public SettingInfo setting = new SettingInfo();

    [Serializable]
    public class SettingInfo
    {
        public string sortingLayer = string.Empty;
        public int frameRate = 12;
    }
}
