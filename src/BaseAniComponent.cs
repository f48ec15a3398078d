/*
 * Base animation interface whose members do nothing by default: the sorting layer name is empty
 * and its ID is -1, sorting order reads 0 and ignores writes, and getters return 0 or null.
 * Subclasses such as AnimatorComponent override what they support.
 */
using System;
using UnityEngine;

public class BaseAniComponent : MonoBehaviour
{
	public virtual string sortingLayerName => string.Empty;

	public virtual int sortingLayerID => -1;

	public virtual int sortingOrder
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}

	public virtual string AnimationName { get; set; }

	public virtual float speed { get; set; }

	public virtual float alpha { get; set; }

	public virtual Color color { get; set; }

	private void Start()
	{
	}

	public virtual void OnPlay(string play, bool loop = true)
	{
	}

	public virtual void OnAnimationEnter(Action<GameObject> action)
	{
	}

	public virtual void OnAnimationEnd(Action<GameObject> action)
	{
	}

	public virtual void OnAnimationAttack(Action<int> action)
	{
	}

	public virtual void SetInteger(string name, int n)
	{
	}

	public virtual int GetInteger(string name)
	{
		return 0;
	}

	public virtual void SetEffect()
	{
	}

	public virtual void SetSortingOrder(int sortingOrder)
	{
	}

	public virtual GameObject GetEffectObject(int index)
	{
		return null;
	}

	public virtual void OnAnimationPause(bool pause)
	{
	}

	/// <summary>
	/// Without smoothing support the callback still runs, at once, so callers can rely on it being
	/// called.
	/// </summary>
	public virtual bool isPossibleAlphaSmooth => false;

	public virtual void OnAlphaSmooth(float to, float time, Action action)
	{
		action();
	}
}
