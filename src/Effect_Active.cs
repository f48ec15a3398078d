/*
 * Plays a timed sequence of effects each time the object is enabled, using pooled instances from
 * ObjectManager. Awake preloads one instance per setting, Start sorts the settings by delay and
 * marks the component as started, and each later OnEnable runs the coroutine that shows every
 * effect at its delay. ShowEffect places each instance by its position type and can parent it to
 * the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effect_Active : MonoBehaviour
{
	private bool bstart = false;

	[HideInInspector]
	public bool isPlay = false;

	[HideInInspector]
	public List<Effect_Setting_Info> settings = new List<Effect_Setting_Info>();

	[HideInInspector]
	public int effect_index = -1;

	void Awake()
	{
		// Preloads one instance per entry; when ObjectManager cannot load the object by name, the
		// prefab is first loaded from the effect folder chosen by effect_type.
		foreach (Effect_Setting_Info info in settings)
		{
			if (MonoSingleton<ObjectManager>.i.IsLoadObject(info.effect_name))
				MonoSingleton<ObjectManager>.i.LoadObject(info.effect_name, 1);
			else
			{
				GameObject eff_object = MonoSingleton<GResourceManager>.i.Load_GameObject(GResourcePath.Effect_Path + GResourcePath.Effects_Path[(int)info.effect_type], info.effect_name, "effect");
				if (eff_object != null)
					MonoSingleton<ObjectManager>.i.LoadObject(eff_object, 1);
			}
		}
	}

	private int Compere(Effect_Setting_Info x, Effect_Setting_Info y)
	{
		return x.delay_time.CompareTo(y.delay_time);
	}

	void Start()
	{
		// The coroutine only waits when delays grow, so the list has to be in ascending delay_time
		// order before the first play.
		settings.Sort(Compere);
		this.bstart = true;

		OnEnable();
	}
    
	void OnEnable()
	{
		// Unity calls OnEnable before Start, so this guard skips that first call; the first play
		// then comes from the explicit call in Start, after sorting.
		if (!bstart) return;
		StartCoroutine("coroutinePlay");
	}

	IEnumerator coroutinePlay()
	{
		isPlay = true;
		float time = 0f;
		float delay = 0f;
		foreach (Effect_Setting_Info info in settings)
		{
			if (time < info.delay_time)
			{
				delay = info.delay_time;
				// Waits only the gap since the last waited delay: delays of 0, 0.5, 0.5 and 1.2
				// show the first effect at once, wait 0.5 for the next two, then wait 0.7 for the
				// last.
				yield return new WaitForSeconds(delay - time);
			}

			ShowEffect(info);

			time = delay;
        }

        // isPlay stays true until the end of the frame that showed the last effect.
        yield return new WaitForEndOfFrame();
		isPlay = false;
	}

	void ShowEffect(Effect_Setting_Info info)
	{
		GameObject effObj = MonoSingleton<ObjectManager>.i.Instantiate(info.effect_name);
		Vector3 eff_pos = info.offset;
		if (info.pos_type == POS_TYPE.OFFSET)
		{
			effObj.transform.position = transform.position + eff_pos;
		}
		else if (info.pos_type == POS_TYPE.RANDOM)
		{
			float xHalf = info.size.x / 2;
			eff_pos.x += Random.Range(-xHalf, xHalf);
			float yHalf = info.size.y / 2;
			eff_pos.y += Random.Range(-yHalf, yHalf);

			effObj.transform.position = transform.position + eff_pos;
		}
		else if (info.pos_type == POS_TYPE.GROUND)
		{
			float posx = MonoSingleton<CameraManager>.i.transform.position.x;
			Vector3 vGroundPos = MonoSingleton<MapManager>.i.getGroundCenter;
			vGroundPos.x = posx;
			effObj.transform.position = vGroundPos + eff_pos;
        }
		if (info.attach_camera)
        {
			effObj.transform.SetParent(MonoSingleton<CameraManager>.i.mainCamera.transform);
        }

		var spine = effObj.GetComponent<SpineAnimationComponent>();
		if (spine != null)
			spine.OnPlay(spine.getSkeleton.AnimationName, true);
    }

	void OnDrawGizmosSelected()
	{
		Vector2 pointsize = Vector3.one * 0.1f;
		Gizmos.color = Color.red;
		if (effect_index < 0 || effect_index >= settings.Count)
			return;

		Effect_Setting_Info info = settings[effect_index];
		Vector2 spos = transform.position;
		if (info.pos_type == POS_TYPE.OFFSET)
		{
			Gizmos.DrawCube(spos + info.offset, pointsize);
		}
		else if (info.pos_type == POS_TYPE.RANDOM)
		{
			Gizmos.DrawWireCube(spos + info.offset, info.size);
		}
	}
}
