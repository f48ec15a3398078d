/*
 * Plays background music and pooled one-shot sound effects. Init must run first: it restores the
 * BGM and sound on/off flags from GSaveManager, defaulting both to on, takes or adds a
 * PoolManager, builds the single BGM AudioSource from its prefab through the pool and loads the
 * effect prefab. Each effect play takes an object from the pool, sets its clip, pitch and mute,
 * plays it and copies the pool's counts into the public counters. isBGM and isSound store the
 * setting, and IsMuteBGM and IsMutSound apply its inverse to live sources.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager>
{
    /// <summary>
    /// Copied from the PoolManager after each play or SetSound.
    /// </summary>
    public int enableCount;     //Active인것들 
    public int disableCount;    //Deactive인것들
    public int totalCount;      //  = enableCount + diable count

    PoolManager manager;

    GameObject objSound;

    /// <summary>
    /// The getter reads the saved flag every time; the setter saves it and mutes or unmutes the
    /// music at once.
    /// </summary>
    public bool isBGM
    {
        set
        {
            GSaveManager.SetBool(bgmTag, value);
            IsMuteBGM = !value;
        }

        get
        {
            return GSaveManager.GetBool(bgmTag);
        }
    }

    public bool isSound
    {
        set
        {
            GSaveManager.SetBool(soundTag, value);
            IsMutSound = !value;
        }

        get
        {
            return GSaveManager.GetBool(soundTag);
        }
    }


    AudioSource audioBGM;

    bool Mute_BGM = false;
    bool Mute_Sound = false;

    const string bgmTag = "BGMPlay";
    const string soundTag = "SoundPlay";

    public override void Init()
    {
        // Assigns the singleton instance here; OnDisable clears it.
        m_Instance = this;

        // A missing key means a first run, so both channels default to on and are saved.
        if (GSaveManager.HasKey(bgmTag) == false)
        {
            isBGM = true;
        }
        Mute_BGM = !isBGM;

        if (GSaveManager.HasKey(soundTag) == false)
        {
            isSound = true;
        }
        Mute_Sound = !isSound;

        manager = this.GetComponent<PoolManager>();
        if (manager == null)
            manager = this.gameObject.AddComponent<PoolManager>();

        if (audioBGM == null)
        {
            // The music source is one pooled object built from the prefab named by bgmTag. If the
            // prefab or the pooled object is missing, PlayBGM does nothing.
            GameObject obj = GResourceLoad.Resource_Object<GameObject>("Prefab/", bgmTag);
            if (obj != null)
            {
                obj = manager.GetObject(obj, this.transform.position);

                if (obj != null)
                {
                    audioBGM = obj.GetComponent<AudioSource>();
                }
            }
        }

        if (objSound == null)
        {
            objSound = GResourceLoad.Resource_Object<GameObject>("Prefab/", soundTag);
        }
    }
    // Use this for initialization
    void Start()
    {
        
    }

    void OnDisable()
    {
        m_Instance = null;
    }


    //Puse시에 초기화 해준다. 
    public void Clear()
    {
        enableCount = disableCount = totalCount = 0;
        manager.Clear();
    }

    #region BGM

    public bool IsPlayBGM(string bgm)
    {
        if (audioBGM == null || audioBGM.clip == null)
            return false;

        return audioBGM.clip.name == bgm;
    }

    public void PlayBGM(Sound_Info sound, float pitch = 1f)
    {
        if (audioBGM == null)
            return;

        AudioClip audio = GResourceManager.i.Load_Sound(sound, "sound", "mp3");

        // The clip restarts only when it changes; asking for the track already playing leaves it
        // running and ignores the new pitch.
        if (audioBGM.clip == null || audioBGM.clip != audio)
        {
            audioBGM.mute = IsMuteBGM;
            audioBGM.pitch = pitch;
            audioBGM.clip = audio;
            audioBGM.Play();
        }
    }

    //BGM Mute
    public bool IsMuteBGM
    {
        set
        {
            if (audioBGM != null)
                audioBGM.mute = value;

            Mute_BGM = value;
        }
        get
        {
            return Mute_BGM;
        }
    }

    public bool IsMutSound
    {
        set
        {
            // Only active ObjectPlayEnable children are found, since GetComponentsInChildren skips
            // inactive objects by default. Sources played later take their mute from IsMutSound.
            ObjectPlayEnable[] play = GetComponentsInChildren<ObjectPlayEnable>();
            foreach (ObjectPlayEnable obj in play)
            {
                obj.Audio.mute = value;
            }

            Mute_Sound = value;

        }
        get
        {
            return Mute_Sound;
        }
    }
    #endregion

    #region PlayOnAwake
    public void PlayOnAwake(Sound_Info sounds, float pitch = 1f, string ext = "mp3")
    {
        PlayOnAwake(sounds, this.transform.position, pitch, ext);
    }


    public void PlayOnAwake(Sound_Info sound, Vector3 pos, float pitch = 1f, string ext = "mp3")
    {
        // Nothing plays without the effect prefab, a sound name and a loaded clip; an empty ext
        // falls back to mp3.
        if (objSound == null || string.IsNullOrEmpty(sound.sound_name))
            return;

        AudioClip audio = GResourceManager.i.Load_Sound(sound, "sound", string.IsNullOrEmpty(ext) ? "mp3" : ext);

        if (audio == null)
            return;

        //Pool에서 오브젝트를 가져온다.
        GameObject obj = manager.GetObject(objSound, this.transform.position);
        // The pooled object is moved to pos; the shorter overload passes the manager's own
        // position.
        obj.transform.position = pos;

        AudioSource audioSource = null;

        if (obj != null)
        {
            audioSource = obj.GetComponent<AudioSource>();
        }

        //Sound 소리를 내주고.
        if (audioSource != null)
        {
            audioSource.pitch = pitch;
            audioSource.mute = IsMutSound;
            audioSource.clip = audio;
            audioSource.Play();
        }

        enableCount = manager.enableCount;
        disableCount = manager.disableCount;
        totalCount = enableCount + disableCount;
    }


    public void PlayOnAwakeDelayTime(float time, Sound_Info sounds, float patch = 1f, string ext = "mp3")
    {
        StartCoroutine(coroutinePlayOnAwake(time, sounds, patch, ext));
    }

    IEnumerator coroutinePlayOnAwake(float time, Sound_Info sounds, float patch, string ext = "mp3")
    {
        // Realtime wait, so the delay ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(time);
        PlayOnAwake(sounds, patch, ext);
    }
    #endregion PlayOnAwake

    #region SetSound
    public void SetSound(GameObject obj)
    {

        if (manager != null)
        {
            // Hands the object to the pool's SetObject, then refreshes the counters.
            manager.SetObject(obj);
        }
 
        enableCount = manager.enableCount;
        disableCount = manager.disableCount;
        totalCount = enableCount + disableCount;
    }
    #endregion 

    #region PlayOne
    public void PlayOneDelayTime(float time,  Sound_Info sounds)
    {
        StartCoroutine(coroutinePlayOne(time, sounds));
    }

    IEnumerator coroutinePlayOne(float time,  Sound_Info sounds)
    {
        yield return new WaitForSecondsRealtime(time);
        PlayOne(sounds);
    }

    /// <summary>
    /// Works like PlayOnAwake at the manager's position, but always loads mp3 and plays at pitch 1.
    /// </summary>
    public void PlayOne(Sound_Info sound)
    {
        if (objSound == null || string.IsNullOrEmpty(sound.sound_name))
            return;

        AudioClip audio = GResourceManager.i.Load_Sound(sound, "sound", "mp3");

        if (audio == null)
            return;

        //Pool에서 오브젝트를 가져온다.
        GameObject obj = manager.GetObject(objSound, this.transform.position);
        obj.transform.position = this.transform.position;

        AudioSource audioSource = null;

        if (obj != null)
        {
            audioSource = obj.GetComponent<AudioSource>();
        }

        //Sound 소리를 내주고.
        if (audioSource != null)
        {
            audioSource.pitch = 1f;
            audioSource.mute = IsMutSound;
            audioSource.clip = audio;
            audioSource.Play();
        }

        enableCount = manager.enableCount;
        disableCount = manager.disableCount;
        totalCount = enableCount + disableCount;
    }
    #endregion PlayOne
}
