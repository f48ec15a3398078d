/*
 * Drives a sprite character's Unity Animator and SpriteRenderer behind the BaseAniComponent
 * interface, and spawns the effect objects that its animations call for. Start caches the
 * controller's parameter names and adds enter and end events to every clip, while SetEffect adds
 * attack events per skill and effect events per effect entry, using data from the parent
 * Character_Machine. At run time Unity animation events call the public *Event methods, which
 * forward to callbacks registered through OnAnimationEnter, OnAnimationEnd and OnAnimationAttack,
 * or create effect instances kept in effMap. OnPlay destroys every effect in effMap before firing
 * the next trigger, so effects last only until the next OnPlay.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AnimatorComponent : BaseAniComponent
{
	private Character_Machine _machine;

	private Animator _animator;

	private SpriteRenderer _renderer;

	/// <summary>
	/// Scratch colour reused by the alpha setter so only the alpha channel changes.
	/// </summary>
	private Color _color = Color.white;

	/// <summary>
	/// Starts as an empty delegate, but the registration methods can store null, which is why the
	/// event handlers check for null.
	/// </summary>
	protected Action<GameObject> actionAniEnter = delegate
	{
	};

	protected Action<GameObject> actionAniEnd = delegate
	{
	};

	protected Action<int> actionAniAttack = delegate
	{
	};

	/// <summary>
	/// Effect prefabs, indexed by Animation_Effect_Info.effect_index in SetEffect and by
	/// GetEffectObject.
	/// </summary>
	public List<GameObject> objEffects = new List<GameObject>();

	protected Dictionary<string, Sound_Info> effSound = new Dictionary<string, Sound_Info>();

	/// <summary>
	/// Effect instances created by AnimationEffectEvent, keyed by object name; ClearEffect destroys
	/// them through ObjectManager.
	/// </summary>
	protected Dictionary<string, AnimatorComponent> effMap = new Dictionary<string, AnimatorComponent>();

	/// <summary>
	/// Filled in Start; until then GetInteger returns 0 for every name.
	/// </summary>
	private List<string> parameterList = new List<string>();

	/// <summary>
	/// Per-clip copy of the event list, so repeated SetEffect calls find attack events they added
	/// before and do not add them again.
	/// </summary>
	private Dictionary<string, List<AnimationEvent>> dicEvent = new Dictionary<string, List<AnimationEvent>>();

	/// <summary>
	/// Looked up lazily in this object and its parents, and looked up again whenever the cached
	/// reference compares equal to null.
	/// </summary>
	public Character_Machine char_machine
	{
		get
		{
			if (_machine == null)
			{
				_machine = GetComponentInParent<Character_Machine>();
			}
			return _machine;
		}
	}

	public Animator getAnimator
	{
		get
		{
			if (_animator == null)
			{
				_animator = GetComponent<Animator>();
			}
			return _animator;
		}
	}

	private SpriteRenderer spriteRenderer
	{
		get
		{
			if (_renderer == null)
			{
				_renderer = GetComponent<SpriteRenderer>();
			}
			return _renderer;
		}
	}

	public override string sortingLayerName => spriteRenderer.sortingLayerName;

	public override int sortingLayerID => spriteRenderer.sortingLayerID;

	public override int sortingOrder
	{
		get
		{
			return spriteRenderer.sortingOrder;
		}
		set
		{
			spriteRenderer.sortingOrder = value;
		}
	}

	public override float speed
	{
		get
		{
			return getAnimator.speed;
		}
		set
		{
			getAnimator.speed = value;
		}
	}

	public override Color color
	{
		get
		{
			// With no SpriteRenderer the colour reads as white and writes are ignored.
			return (!(spriteRenderer == null)) ? spriteRenderer.color : Color.white;
		}
		set
		{
			if (!(spriteRenderer == null))
			{
				spriteRenderer.color = value;
			}
		}
	}

	public override float alpha
	{
		get
		{
			return (!(spriteRenderer == null)) ? spriteRenderer.color.a : 1f;
		}
		set
		{
			if (!(spriteRenderer == null))
			{
				// Keeps RGB and replaces only alpha, e.g. (1,0,0,1) set to 0.5 becomes
				// (1,0,0,0.5).
				_color = color;
				_color.a = value;
				color = _color;
			}
		}
	}

	public override bool isPossibleAlphaSmooth => spriteRenderer != null;

	/// <summary>
	/// Without a renderer the action runs at once; otherwise a DOTween blendable colour tween fades
	/// to the target alpha, and the action runs on completion only if no scene load is in progress.
	/// </summary>
	public override void OnAlphaSmooth(float to, float time, Action action)
	{
		if (spriteRenderer == null)
		{
			action();
			return;
		}
		Color endValue = color;
		endValue.a = to;
		spriteRenderer.DOBlendableColor(endValue, time).onComplete = delegate
		{
			if (!GSceneManager.isSceneLoad)
			{
				action();
			}
		};
	}

	private void Start()
	{
		// Parameter names must be cached before GetInteger can return real values.
		foreach (AnimatorControllerParameter parameter in getAnimator.parameters)
		{
			parameterList.Add(parameter.name);
		}
		SetEvent();
	}

	private void OnApplicationQuit()
	{
	}

	/// <summary>
	/// Destroys every spawned effect still alive and empties the map, so the next
	/// AnimationEffectEvent creates fresh instances.
	/// </summary>
	private void ClearEffect()
	{
		foreach (KeyValuePair<string, AnimatorComponent> item in effMap)
		{
			if (!(item.Value == null))
			{
				MonoSingleton<ObjectManager>.i.Destroy(item.Value.gameObject);
			}
		}
		effMap.Clear();
	}

	private void Update()
	{
	}

	/// <summary>
	/// The loop argument is not used; playback is started only by the Animator trigger.
	/// </summary>
	public override void OnPlay(string play, bool loop = true)
	{
		ClearEffect();
		getAnimator.SetTrigger(play);
	}

	public override void OnAnimationEnter(Action<GameObject> action)
	{
		actionAniEnter = action;
	}

	public override void OnAnimationEnd(Action<GameObject> action)
	{
		actionAniEnd = action;
	}

	public override void OnAnimationAttack(Action<int> action)
	{
		actionAniAttack = action;
	}

	public override void SetInteger(string name, int n)
	{
		getAnimator.SetInteger(name, n);
	}

	public override int GetInteger(string name)
	{
		// Reading a parameter that is not in the cached list returns 0 instead of calling the
		// Animator.
		return (!parameterList.Contains(name)) ? 0 : getAnimator.GetInteger(name);
	}

	public override GameObject GetEffectObject(int index)
	{
		return (index >= objEffects.Count) ? null : objEffects[index];
	}

	/// <summary>
	/// This sprite takes the given order and each effect takes the next value in dictionary order,
	/// e.g. 5 gives effects 6 and 7.
	/// </summary>
	public override void SetSortingOrder(int sortingOrder)
	{
		this.sortingOrder = sortingOrder;
		foreach (KeyValuePair<string, AnimatorComponent> item in effMap)
		{
			sortingOrder++;
			item.Value.sortingOrder = sortingOrder;
		}
	}

	public override void OnAnimationPause(bool pause)
	{
		// Pausing disables the Animator; the check skips the write when it is already in the
		// requested state.
		if (getAnimator.enabled == pause)
		{
			getAnimator.enabled = !pause;
		}
	}

	/// <summary>
	/// Called through the event that SetEvent adds at time 0 of every clip.
	/// </summary>
	public void AnimationEnterEvent(AnimationEvent aniev)
	{
		if (actionAniEnter != null)
		{
			actionAniEnter(base.gameObject);
		}
	}

	public void AnimationEndEvent(AnimationEvent aniev)
	{
		if (actionAniEnd != null)
		{
			actionAniEnd(base.gameObject);
		}
	}

	public void AnimationAttackEvent(AnimationEvent aniev)
	{
		if (actionAniAttack != null)
		{
			actionAniAttack(aniev.intParameter);
		}
	}

	/// <summary>
	/// Rush events use the same attack callback, passing their integer parameter unchanged.
	/// </summary>
	public void AnimationRushEvent(AnimationEvent aniev)
	{
		if (actionAniAttack != null)
		{
			actionAniAttack(aniev.intParameter);
		}
	}

	/// <summary>
	/// The string parameter names the effect object to create, and the integer is an index into the
	/// character's effects list; events failing either check do nothing.
	/// </summary>
	public void AnimationEffectEvent(AnimationEvent aniev)
	{
		if (!string.IsNullOrEmpty(aniev.stringParameter) && aniev.intParameter >= 0 && aniev.intParameter < char_machine.char_setting.data_info.effects.Count)
		{
			AnimatorComponent animatorComponent = null;
			// An existing instance under this name is reused, so only its speed and sorting order
			// are refreshed.
			if (effMap.ContainsKey(aniev.stringParameter))
			{
				animatorComponent = effMap[aniev.stringParameter];
			}
			else
			{
				Animation_Effect_Info animation_Effect_Info = char_machine.char_setting.data_info.effects[aniev.intParameter];
				GameObject gameObject = MonoSingleton<ObjectManager>.i.Instantiate(aniev.stringParameter);
				if (gameObject == null)
				{
					return;
				}
				if (animation_Effect_Info.attach)
				{
					gameObject.transform.SetParent(char_machine.transform);
				}
				// The horizontal offset is mirrored by the character's facing: offset.x 0.5 with
				// right.x of -1 places the effect 0.5 to the left.
				gameObject.transform.position = char_machine.transform.position + new Vector3(animation_Effect_Info.offset.x * char_machine.transform.right.x, animation_Effect_Info.offset.y);
				gameObject.transform.localRotation = char_machine.char_animation.ani_com.transform.localRotation;
				animatorComponent = gameObject.GetComponent<AnimatorComponent>();
				// Stored under the new object's name, while the lookup above uses the event's
				// string, so reuse depends on the two matching.
				if (!effMap.ContainsKey(gameObject.name))
				{
					effMap.Add(gameObject.name, animatorComponent);
				}
			}
			if (animatorComponent != null)
			{
				// The effect follows this sprite's playback speed and draws one sorting step above
				// it.
				animatorComponent.speed = speed;
				animatorComponent.sortingOrder = sortingOrder + 1;
			}
		}
	}

	public void AddEffect(GameObject obj)
	{
		objEffects.Add(obj);
	}

	public void AddEffects(List<GameObject> list)
	{
		// A null or empty list leaves objEffects unchanged.
		if (list != null && list.Count != 0)
		{
			objEffects.InsertRange(objEffects.Count, list);
		}
	}

	/// <summary>
	/// Adds to each clip an end event at its last frame and an enter event at time 0, unless the
	/// clip already has one, so enter and end callbacks fire for every state.
	/// </summary>
	protected void SetEvent()
	{
		if (!(getAnimator != null))
		{
			return;
		}
		AnimationClip[] animationClips = getAnimator.runtimeAnimatorController.animationClips;
		foreach (AnimationClip animationClip in animationClips)
		{
			List<AnimationEvent> animationEvents = new List<AnimationEvent>(animationClip.events);
			AnimationEvent animationEvent = animationEvents.Find((AnimationEvent I) => I.functionName == "AnimationEndEvent");
			if (animationEvent == null)
			{
				animationEvent = new AnimationEvent();
				animationEvent.functionName = "AnimationEndEvent";
				animationEvent.stringParameter = animationClip.name;
				animationEvent.time = animationClip.length;
				animationClip.AddEvent(animationEvent);
			}
			animationEvent = animationEvents.Find((AnimationEvent I) => I.functionName == "AnimationEnterEvent");
			if (animationEvent == null)
			{
				animationEvent = new AnimationEvent();
				animationEvent.functionName = "AnimationEnterEvent";
				animationEvent.stringParameter = animationClip.name;
				animationEvent.time = 0f;
				animationClip.AddEvent(animationEvent);
			}
		}
	}

	public override void SetEffect()
	{
		if (!(getAnimator == null))
		{
			List<AnimationClip> animationClips = new List<AnimationClip>(getAnimator.runtimeAnimatorController.animationClips);
			// num counts every skill, even one whose clip is missing, so each attack event's
			// integer equals that skill's index in the skills list.
			if (char_machine.getDataInfo.skills.Count > 0)
			{
				int num = 0;
				foreach (Attack_Setting_Info skill in char_machine.getDataInfo.skills)
				{
					// With no clip name the clip is looked up as "<object name>_attack".
					string clipName = ((!string.IsNullOrEmpty(skill.clip_name)) ? skill.clip_name : $"{base.gameObject.name}_{"attack"}");
					AnimationClip animationClip = animationClips.Find((AnimationClip I) => I.name == clipName);
					if (animationClip != null)
					{
						if (!dicEvent.ContainsKey(animationClip.name))
						{
							dicEvent.Add(animationClip.name, new List<AnimationEvent>(animationClip.events));
						}
						List<AnimationEvent> list = dicEvent[animationClip.name];
						AnimationEvent animationEvent = list.Find((AnimationEvent I) => I.functionName == "AnimationAttackEvent" && I.intParameter == num);
						if (animationEvent == null)
						{
							animationEvent = new AnimationEvent();
							animationEvent.functionName = "AnimationAttackEvent";
							animationEvent.intParameter = num;
							animationEvent.stringParameter = animationClip.name;
							// Frames are converted to seconds: skill_frameRate 12 on a 30 fps clip
							// puts the event at 0.4 s.
							animationEvent.time = skill.skill_frameRate * (1f / animationClip.frameRate);
							animationClip.AddEvent(animationEvent);
							list.Add(animationEvent);
						}
					}
					num++;
				}
			}
			if (objEffects.Count <= 0)
			{
				return;
			}
			// Effect events need at least one effect prefab; entries whose effect_index is outside
			// objEffects are skipped.
			animationClips = new List<AnimationClip>(getAnimator.runtimeAnimatorController.animationClips);
			for (int i = 0; i < char_machine.char_setting.data_info.effects.Count; i++)
			{
				Animation_Effect_Info animation_Effect_Info = char_machine.char_setting.data_info.effects[i];
				if (animation_Effect_Info.effect_index < 0 || animation_Effect_Info.effect_index >= objEffects.Count)
				{
					continue;
				}
				// With no clip name the clip is "<object name>_<trigger in lower case>".
				string clipName2 = ((!string.IsNullOrEmpty(animation_Effect_Info.clip_name)) ? animation_Effect_Info.clip_name : $"{base.gameObject.name}_{animation_Effect_Info.trigger.ToString().ToLower()}");
				AnimationClip animationClip2 = animationClips.Find((AnimationClip I) => I.name == clipName2);
				if (!(animationClip2 == null))
				{
					GameObject gameObject = objEffects[animation_Effect_Info.effect_index];
					// A prefab not yet registered by name is copied, given an AnimatorComponent if
					// it lacks one, and registered with ObjectManager.
					if (!MonoSingleton<ObjectManager>.i.IsLoadObject(gameObject.name))
					{
						gameObject = MonoSingleton<ObjectManager>.i.Instantiate(gameObject);
						AnimatorComponent animatorComponent = gameObject.GetComponent<AnimatorComponent>();
						if (animatorComponent == null)
						{
							gameObject.AddComponent<AnimatorComponent>();
						}
						MonoSingleton<ObjectManager>.i.LoadObject(gameObject, 1);
					}
					// An instance is created by name, set up under this object's parent at the
					// character's scale, then deactivated and handed back through Destroy; its
					// name becomes the event's string parameter.
					GameObject gameObject2 = MonoSingleton<ObjectManager>.i.Instantiate(gameObject.name);
					gameObject2.transform.parent = base.transform.parent;
					gameObject2.transform.localPosition = Vector3.zero;
					gameObject2.transform.localScale = Vector3.one * char_machine.char_setting.data_info.character_scale;
					gameObject2.transform.localRotation = Quaternion.identity;
					AnimatorComponent animatorComponent2 = gameObject2.GetComponent<AnimatorComponent>();
					if (animatorComponent2 == null)
					{
						animatorComponent2 = gameObject2.AddComponent<AnimatorComponent>();
					}
					gameObject2.SetActive(value: false);
					MonoSingleton<ObjectManager>.i.Destroy(gameObject2);
					if (!dicEvent.ContainsKey(animationClip2.name))
					{
						dicEvent.Add(animationClip2.name, new List<AnimationEvent>(animationClip2.events));
					}
					AnimationEvent animationEvent2 = new AnimationEvent();
					animationEvent2.functionName = "AnimationEffectEvent";
					animationEvent2.stringParameter = gameObject2.name;
					// The event fires at start_frame converted to seconds, and carries index i,
					// which AnimationEffectEvent uses to read the same effect entry.
					animationEvent2.time = animation_Effect_Info.start_frame * (1f / animationClip2.frameRate);
					animationEvent2.intParameter = i;
					animationClip2.AddEvent(animationEvent2);
				}
			}
		}
	}
}
