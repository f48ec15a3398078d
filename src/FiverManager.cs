/*
 * Runs the timed fever mode. A gauge fills through Addfiver; OnFiverEnter switches the mode on and
 * starts a coroutine that drains the gauge over fiverTime real seconds, and FiverEnd switches it
 * off, clears the gauge and restores the world BGM. Each gauge change raises the FIVER event for
 * listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FiverManager : MonoSingleton<FiverManager>
{
	#region MEMBER/FUNCTION
	private bool bfiver;
	private float fiver_value;
    private float fiver_max = 100;

	[HideInInspector] public double fiverGold;
	[HideInInspector] public double fiverCash = 0f;
	[HideInInspector] public float stageXSpeed = 3.5f;


	public bool isFiver
	{
		get { return bfiver; }
	}
	public bool isGageFull
	{
		get { return fiver_value >= fiver_max; }
	}
	public float fiver_gage
    {
        // Fill as a fraction from 0 to 1; e.g. 50 of 100 gives 0.5.
        get { return fiver_value / fiver_max; }
    }

	SystemValueData.FiverData fiverData;

	void Start()
	{
		fiverData = SystemValueData.i.getFiverData;
		fiver_max = fiverData.FiverPointMax;
	}


	public void Addfiver(float f)
	{
		// The gauge is frozen while fever is active, because the draining coroutine owns it then.
		if(bfiver == true) return;
		
		fiver_value = Mathf.Min(fiver_max, fiver_value + f);
		MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.FIVER);	
	}
	public void Reset()
	{
		if(bfiver == true)
		{
			fiver_value = 0;
			StopCoroutine("coroutineFiver");
			iscoroutineFiver = false;
		}
		bfiver = false;
	}
	public void OnFiverEnter()
	{
		bfiver = true;

		fiverGold = 10000f;
		fiverCash = 0f;

		// A positive speedFullMax fixes the speed; otherwise a random value between speedMin and
		// speedMax is picked on each entry.
		if(MonoSingleton<SystemManager>.i.fiverStat.speedFullMax > 0)
		{
			stageXSpeed = MonoSingleton<SystemManager>.i.fiverStat.speedFullMax;
		}
		else
		{
			stageXSpeed = Random.Range(MonoSingleton<SystemManager>.i.fiverStat.speedMin, MonoSingleton<SystemManager>.i.fiverStat.speedMax);
		}


		if(iscoroutineFiver == false)
		{
			StartCoroutine("coroutineFiver");
		}
        MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UP_MENU);
    }

	bool iscoroutineFiver;
	IEnumerator coroutineFiver()
	{
		iscoroutineFiver = true;

		float fiverTime = SystemValueData.i.getFiverData.fiverTime;
		// Gauge value at entry, which the drain scales down from.
		float fiverValue = fiver_value;


		MonoSingleton<SoundManager>.i.PlayBGM( new Sound_Info(SOUND_TYPE.BGM, "sky-way"), 1.2f);

		while(iscoroutineFiver == true)
		{
            // While the game is paused the remaining time does not decrease.
            if(Time.timeScale == 0f)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                // The gauge shrinks in proportion to time left; e.g. a start of 100 with fiverTime
                // 10 gives 60 after 4 seconds.
                fiver_value = fiverValue * (fiverTime / SystemValueData.i.getFiverData.fiverTime);
                if(fiverTime <= 0.0f)
                    break;

                MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.FIVER);

                yield return new WaitForSecondsRealtime(0.1f);
                fiverTime -= 0.1f;
            }
		}

		FiverEnd();
		yield break;
	}
	
	public void FiverEnd()
	{
		// Guards against a second call, so the popup and BGM change happen once per fever.
		if(bfiver == false) return;

		StopCoroutine("coroutineFiver");
		bfiver = false;

		MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.FIVER);
        MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UP_MENU);

        MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_FIVER);

		if( MonoSingleton<SoundManager>.IsInstance()== true && MonoSingleton<MapManager>.i.worldData != null) MonoSingleton<SoundManager>.i.PlayBGM( new Sound_Info(SOUND_TYPE.BGM, MonoSingleton<MapManager>.i.worldData.bgm_sound));

		iscoroutineFiver = false;
		fiver_value = 0;
	}
	#endregion
}
