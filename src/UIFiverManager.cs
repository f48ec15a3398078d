/*
 * Drives the fever gauge HUD: the fill bar with a white flash over it, the full-gauge light, ring
 * and icon, the title animation on activation, and gold effects spawned near the camera while
 * fever lasts. Start hides the title animation, hooks the button that enters fever when the gauge
 * is full, and preloads the gold effect. It then sets bstart and calls OnEnable. OnEnable redraws
 * and subscribes OnFiver and OnOpenEvent to events that OnDisable removes. OnFiver switches
 * between the full-gauge visuals and the gold coroutine, whose handle ieFiver keeps a single copy
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using DG.Tweening;

public class UIFiverManager : MonoBehaviour
{
	public Button buttonFiver;

	public Image imageBar;
	public Image imageFiver;
	public DOTweenAnimation tweenLight;
	public SkeletonGraphic skeletonRing;
	public SkeletonGraphic skeletonFiver;
	public Image imageBarWhite;

	public GameObject objEvent;	

	private string fiver_gold_effect = "fiver_gold_effect";

	private bool bstart;

	// Start is called before the first frame update
	void Start()
	{
		if (skeletonFiver.gameObject.activeInHierarchy)
			skeletonFiver.gameObject.SetActive(false);

		buttonFiver.onClick.AddListener(() => {
			if (!MonoSingleton<FiverManager>.i.isFiver && MonoSingleton<FiverManager>.i.isGageFull)
			{
				MonoSingleton<FiverManager>.i.OnFiverEnter();

				skeletonFiver.gameObject.SetActive(true);
				skeletonFiver.AnimationState.SetAnimation(0, "fever_ani_title", false);
				// A new Complete handler is added on every activation. Each one hides the title
				// object when an animation finishes.
				skeletonFiver.AnimationState.Complete += (Spine.TrackEntry e) => {
					skeletonFiver.gameObject.SetActive(false);
				};
				GooglePlayServiceManager.i.UseFiver();
			}
		});

		GameObject goFiverGold = MonoSingleton<GResourceManager>.i.Load_GameObject(GResourcePath.Effect_Path, fiver_gold_effect, "effect");
		// Registers the loaded effect with the object manager with a count of 3. The coroutine
		// later spawns it by the same name.
		MonoSingleton<ObjectManager>.i.LoadObject(goFiverGold, 3);

		bstart = true;
		OnEnable();
	}

	private void OnEnable()
	{
		// The engine's first OnEnable runs before Start and is skipped here; Start calls it once
		// setup is complete.
		if (!bstart)
			return;

		OnReset();
		OnOpenEvent();
		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.FIVER, OnFiver);
		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
	}

	private void OnDisable()
	{
		if(MonoSingleton<EventManager>.IsInstance())
		{
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.FIVER, OnFiver);
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.OPEN_EVENT,  OnOpenEvent);
		}
	}

	private void OnOpenEvent()
	{
		var openEvent = MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.FIVER_GAGE_ADD);

		// The event marker is shown only while the gauge-add event is open, and the object is
		// touched only when its state differs.
		if (objEvent.gameObject.activeInHierarchy != openEvent)
			objEvent.gameObject.SetActive(openEvent);
	}

	Vector3 tweenPos = new Vector3(-347, 13.5f, 0);

	private void OnReset()
	{
		imageBar.fillAmount = MonoSingleton<FiverManager>.i.fiver_gage;

		OnFiver();
	}

	private void OnFiver()
	{
		imageBar.fillAmount = MonoSingleton<FiverManager>.i.fiver_gage;

		imageBarWhite.gameObject.SetActive(true);
		imageBarWhite.fillAmount = MonoSingleton<FiverManager>.i.fiver_gage;
		imageBarWhite.color = new Color(1, 1, 1, 0.74f);
		// The flash fades alpha from 0.74 to 0 over one second, then hides itself.
		imageBarWhite.DOBlendableColor(new Color(1, 1, 1, 0), 1).onComplete = () => { imageBarWhite.gameObject.SetActive(false); };


		if (MonoSingleton<FiverManager>.i.isFiver)
		{
			if (tweenLight.gameObject.activeInHierarchy)
				tweenLight.gameObject.SetActive(false);

			if (skeletonRing.gameObject.activeInHierarchy)
				skeletonRing.gameObject.SetActive(false);

			if (imageFiver.gameObject.activeInHierarchy)
				imageFiver.gameObject.SetActive(false);

			// The handle check prevents a second gold coroutine when OnFiver runs repeatedly
			// during fever.
			if (ieFiver == null)
			{
				ieFiver = coroutineFiverGold();
				StartCoroutine(ieFiver);
			}
		}
		else
		{
			bool active = MonoSingleton<FiverManager>.i.isGageFull;

			// The light is moved back to tweenPos and its tween restarted only when its visibility
			// actually changes.
			if (tweenLight.gameObject.activeInHierarchy != active)
			{
				tweenLight.transform.localPosition = tweenPos;
				tweenLight.DORestart(false);
				tweenLight.gameObject.SetActive(active);
			}

			if(active && tweenLight.isValid)
            {
				tweenLight.CreateTween();
                tweenLight.tween.Play();
			}
				

			if (skeletonRing.gameObject.activeInHierarchy != active)
				skeletonRing.gameObject.SetActive(active);

			if (imageFiver.gameObject.activeInHierarchy != active)
				imageFiver.gameObject.SetActive(active);

			// Leaving fever stops the gold spawns immediately instead of waiting for the loop to
			// notice.
			if (ieFiver != null)
			{
				StopCoroutine(ieFiver);
				ieFiver = null;
			}
		}
	}

	private IEnumerator ieFiver;

	IEnumerator coroutineFiverGold()
	{		
		while (MonoSingleton<FiverManager>.i.isFiver)
		{
			yield return new WaitForSecondsRealtime(Random.Range(0.2f, 0.5f));
			Vector3 pos = MonoSingleton<CameraManager>.i.mainCamera.transform.position;
			// The int overload of Random.Range excludes the maximum, so x shifts by -3 to 2 and y
			// by -1 to 1 around the camera.
			pos.x += Random.Range(-3, 3);
			pos.y += Random.Range(-1, 2);
            pos.z = MonoSingleton<CharacterManager>.i.transform.position.z;
			MonoSingleton<ObjectManager>.i.Instantiate(fiver_gold_effect, pos, Quaternion.identity);
		}

		// Clearing the handle when fever ends on its own lets the next fever start a fresh
		// coroutine.
		ieFiver = null;
	}
}
