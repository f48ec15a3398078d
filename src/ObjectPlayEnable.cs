/*
 * Releases its GameObject at the end of a play cycle. Each activation starts either a timer of
 * delay seconds or, without the _TIME flag, per-frame polling of the child particles, animators
 * and audio chosen by the type flags. On release, _Destroy runs the one-shot SetDelegate callback
 * and then does one of three things: destroys the object, hands it to SoundManager or
 * ObjectManager, or stops its particles and deactivates it. A non-null ienum means the timer owns
 * the release, and Update stays idle.
 */
using System;
using System.Collections;
using UnityEngine;

public class ObjectPlayEnable : MonoBehaviour
{
	public bool isUnscaleTime;
	public bool time_out_destroy;

	public enum DESTORY_TYPE
	{
		_TIME = 1 << 0,
		_PARTICLE = 1 << 1,
		_ANIMATOR = 1 << 2,
		_SOUND = 1 << 3,
		_max = 1 << 3 | 1,
	}

	public DESTORY_TYPE type		= DESTORY_TYPE._TIME;
	public float delay	= 1f;

	public bool isobjectmansger = true;	

	private ParticleSystem[] _particle = null;
	public ParticleSystem[] particles{get{return _particle;}}
	private Animator[] animators = null;
	private AudioSource _audio = null;
	public AudioSource Audio{ get { return _audio; } }

	int destroymax;
	int destroycount;

	private Action<GameObject> FunActive = null;

	IEnumerator ienum = null; 

	/// <summary>
	/// Unity calls OnEnable before Start on first activation, so this flag makes that first OnPlay
	/// come from Start; later re-activations run it from OnEnable.
	/// </summary>
	bool bstart = false;
	void Start()
	{		
		bstart = true;
		OnEnable();		
	}

	void OnEnable()
	{
		if (!bstart)
			return;

		OnPlay ();
	}

	public void OnPlay()
	{
		ienum = null;

		if ((type & DESTORY_TYPE._TIME) == DESTORY_TYPE._TIME)
		{
			ienum = coroutineDestroy();
			StartCoroutine(ienum);
		}

		if (_particle == null && (type & DESTORY_TYPE._PARTICLE) == DESTORY_TYPE._PARTICLE)
		{
			_particle = gameObject.GetComponentsInChildren<ParticleSystem>();
		}

		if (animators == null && (type & DESTORY_TYPE._ANIMATOR) == DESTORY_TYPE._ANIMATOR)
		{
			animators = gameObject.GetComponentsInChildren<Animator>();
		}

		if (_audio == null && (type & DESTORY_TYPE._SOUND) == DESTORY_TYPE._SOUND)
		{
			_audio = gameObject.GetComponentInChildren<AudioSource>();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (ienum != null)
			return;

		if (AniChecker())
		{
			_Destroy();
		}
	}

	/// <summary>
	/// Counts the cached groups in destroymax and the finished ones in destroycount. For example,
	/// particles all stopped with audio still playing gives 2 and 1, so the result is false. With
	/// no group cached it returns true, releasing on the first polled frame.
	/// </summary>
	bool AniChecker()
	{
		destroymax = 0;
		destroycount = 0;

		if (_particle != null) 
		{
			destroymax++;

			int i = 0;
			for( ; i < _particle.Length ; ++i)
			{
				if (_particle[i].isPlaying)
					break;
			}

			if (_particle.Length == i)
				destroycount++;
			
		}
		if (animators != null) 
		{
			destroymax++;

			int i = 0;
			for( ; i < animators.Length ; ++i)
			{
				Animator ani = animators[i];
				if (ani.GetCurrentAnimatorStateInfo (0).normalizedTime < 1)
					break;				
			}

			if (animators.Length == i)
				destroycount++;

		}

		if (_audio != null) 
		{			
			destroymax++;			

			if (_audio.isPlaying == false)
			{
				destroycount++;
			}				
		}

		return destroymax < 1 || (destroymax > 0 && destroymax == destroycount);
	}

	private IEnumerator coroutineDestroy()
	{		
		if (isUnscaleTime)
			yield return new GWaitForUnscaleSeconds(delay);	
		else 
			yield return new WaitForSeconds(delay);	

		_Destroy ();
	}

	private void _Destroy()
	{
		if (ienum != null)
			StopCoroutine(ienum);

		// Cleared before it runs, so the callback fires once per SetDelegate.
		if (FunActive != null) {

			var fun = FunActive;
			FunActive = null;

			if (fun != null)
				fun.Invoke (this.gameObject);
		}

		if (time_out_destroy) 
		{
			Destroy (gameObject);
			return;
		}

		if (isobjectmansger == true) {

			// This is an exact comparison: only a type of _SOUND alone goes to SoundManager, and
			// combined flags go to ObjectManager.
			if (type == DESTORY_TYPE._SOUND) {
				SoundManager.i.SetSound (this.gameObject);
			} else {
				ObjectManager.i.Destroy (this.gameObject);
			}

		} else {					

			if (_particle != null)
			{	
				for (int i = 0; i < _particle.Length; ++i) 
				{
					_particle [i].Stop ();
					_particle [i].Clear ();
					_particle [i].time = 0;
				}
			}
			gameObject.SetActive (false);
		}

		ienum = null;
	}


	public void SetDelegate(Action<GameObject> del)
	{
		FunActive = del;
	}

	/// <summary>
	/// Only restarts a running timer with the new delay; with no timer, delay is left unchanged.
	/// </summary>
	public void ResetTime(float time)
	{
		if (ienum != null)
		{
			StopCoroutine(ienum);
			delay = time;
			ienum = coroutineDestroy();
			StartCoroutine(ienum);
		}
	}
}
