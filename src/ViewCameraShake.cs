/*
 * Singleton that shakes a camera by offsetting its local position each LateUpdate with an
 * intensity that falls linearly to zero. ShakeStart sets intensity to the scale and decay to scale
 * divided by time, so a shake lasts the given time. When it ends, the base position is restored,
 * the component disables itself, and the one-shot callback runs.
 */
using System;
using UnityEngine;

public class ViewCameraShake : MonoSingleton<ViewCameraShake>
{
	private Action<ViewCameraShake> _callback;

	public Camera shakcamera;

	public float shake_scale = 1f;

	public float shake_time = 1f;

	public bool is2D = true;

	public bool isUnscaledDeltaTime = true;

	private float shake_intensity;

	private float shake_decay = 1f;

	private Vector3 vshake = Vector3.zero;

	private Transform tr_camera;

	private bool isStart;

	/// <summary>
	/// Base position that every shake offset is added to; the setter lets other code move the base
	/// during a shake.
	/// </summary>
	private Vector3 localpos = Vector3.zero;

	public Vector3 localPosition
	{
		set
		{
			localpos = value;
		}
	}

	public Vector3 shake_pos => vshake;

	public bool isshake => shake_intensity != 0f;

	public float Intensity
	{
		get
		{
			return shake_intensity;
		}
		set
		{
			shake_intensity = value;
		}
	}

	public float Decay
	{
		get
		{
			return shake_decay;
		}
		set
		{
			shake_decay = value;
		}
	}

	public Action<ViewCameraShake> callback
	{
		set
		{
			_callback = value;
		}
	}

	private void Awake()
	{
	}

	public override void Init()
	{
		// OnDisable clears this reference, and ShakeStop disables the component at the end of
		// every shake.
		MonoSingleton<ViewCameraShake>.m_Instance = this;
	}

	private void Start()
	{
		if (shakcamera == null)
		{
			shakcamera = GetComponent<Camera>();
		}
		if (shakcamera != null)
		{
			tr_camera = shakcamera.transform;
		}
		else
		{
			tr_camera = base.transform;
		}
		isStart = true;
		OnEnable();
	}

	private void OnEnable()
	{
		if (isStart)
		{
			// Recaptures the base position each time the component is re-enabled after Start.
			localpos = tr_camera.localPosition;
		}
	}

	private void OnDisable()
	{
		MonoSingleton<ViewCameraShake>.m_Instance = null;
	}

	private void LateUpdate()
	{
		if (!(shake_intensity <= 0f))
		{
			float num = (isUnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime);
			// A zero frame time, as when paused, leaves the intensity unchanged.
			if (num != 0f)
			{
				// The 2D mode uses a circle, so the z offset stays zero.
				vshake = ((!is2D) ? (UnityEngine.Random.insideUnitSphere * shake_intensity) : ((Vector3)(UnityEngine.Random.insideUnitCircle * shake_intensity)));
				shake_intensity -= shake_decay * num;
				if (shake_intensity <= 0f)
				{
					ShakeStop();
					tr_camera.transform.localPosition = localpos;
					// The callback is cleared before it runs, so a callback that starts a new
					// shake keeps its own new callback.
					Action<ViewCameraShake> action = _callback;
					_callback = null;
					action?.Invoke(this);
				}
				else
				{
					tr_camera.localPosition = localpos + vshake;
				}
			}
		}
	}

	public void ShakeStart()
	{
		ShakeStart((Action<ViewCameraShake>)null);
	}

	public void ShakeStartScale(float scale)
	{
		ShakeStart(shake_time, scale);
	}

	public void ShakeStart(Action<ViewCameraShake> call)
	{
		ShakeStart(shake_time, shake_scale, call);
	}

	public void ShakeStart(float time, float size)
	{
		ShakeStart(time, size, (Action<ViewCameraShake>)null);
	}

	public void ShakeStart(float time, float size, Action<ViewCameraShake> call)
	{
		_callback = call;
		shake_time = time;
		shake_scale = size;
		shake_intensity = shake_scale;
		// E.g. size 0.3 over 0.5 s gives a decay of 0.6 per second, reaching zero after 0.5 s.
		shake_decay = shake_scale / shake_time;
		// Re-enabling runs OnEnable, which records the current position as the new base.
		if (!base.enabled)
		{
			base.enabled = true;
		}
	}

	public void ShakeStop()
	{
		vshake = Vector3.zero;
		// The camera is put back only if a shake was in progress.
		if (shake_intensity > 0f && tr_camera != null)
		{
			tr_camera.localPosition = localpos;
		}
		shake_intensity = 0f;
		base.enabled = false;
	}
}
