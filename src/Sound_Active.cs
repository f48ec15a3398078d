/*
 * Plays a list of sounds through SoundManager on every enable after Start, waiting out each
 * entry's delay in turn and keeping isPlay true while the sequence runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sound_Active : MonoBehaviour
{
	private bool bstart = false;

	[HideInInspector]
	public bool isPlay = false;

	[HideInInspector]
	public int sound_index = -1;

	[HideInInspector]
	public List<Sound_Setting_Info> settings = new List<Sound_Setting_Info>();

	void Start()
	{
		this.bstart = true;
		OnEnable();
	}

	void OnEnable()
	{
		if (!bstart) return;
		StartCoroutine("coroutinePlay");
	}

	IEnumerator coroutinePlay()
	{
		isPlay = true;
		float time = 0f;
		float delay = 0f;
		foreach (Sound_Setting_Info info in settings)
		{
			// Entries are not sorted here, so an entry whose delay is not above the last waited
			// delay plays without waiting.
			if (time < info.delay)
			{
				delay = info.delay;
				yield return new WaitForSeconds(delay - time);
			}

			MonoSingleton<SoundManager>.i.PlayOnAwake(info.sound, 1f, "mp3");

			time = delay;
        }

        yield return new WaitForEndOfFrame();
		isPlay = false;
	}
}
