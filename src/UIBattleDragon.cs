/*
 * Runs the dragon battle screen. It ranks hero damage entries, fills a fixed pool of child item
 * widgets from BattleDragonManager.heroList, and counts down the remaining play time. Start wires
 * the back button to a quit confirmation, asks the manager to set up the dungeon heroes, fills the
 * items, starts the countdown and subscribes SetData to damage events. It then sets bstart and
 * calls OnEnable itself. OnEnable installs the same quit confirmation as the popup manager's back
 * action and restarts the countdown. When the countdown runs out, the battle is reported as lost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HeroDragonStat
{
    public HeroStat stat;
    public double damage;

    /// <summary>
    /// Sorts in descending order: higher damage comes first, ties go to the higher STAR, then to
    /// the higher WING_LEVEL. Comparing y to x instead of x to y is what reverses the order, so
    /// entries with damage 500 and 800 put the 800 entry first.
    /// </summary>
    public static int Comparer(HeroDragonStat x, HeroDragonStat y)
    {
        if (y.damage != x.damage)
            return y.damage.CompareTo(x.damage);
        else if (y.stat.STAR != x.stat.STAR)
            return y.stat.STAR.CompareTo(x.stat.STAR);
        else
            return y.stat.WING_LEVEL.CompareTo(x.stat.WING_LEVEL);
    }
}

public class UIBattleDragon : MonoBehaviour
{
    public Button buttonBack;
    public Text textTime;

	private UIBattleDragonItem[] items;

    /// <summary>
    /// Keeps OnEnable from acting before Start has cached the items, because Unity calls OnEnable
    /// before Start on first activation.
    /// </summary>
    private bool bstart = false;

	// Start is called before the first frame update
	void Start()
	{
		buttonBack.onClick.AddListener(() =>
		{
			UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg((int)MSG_ID.DRAGON_QUIT), (type) => {

				MonoSingleton<PopupManager>.i.BackPopup();

				if (type == UIPopup_Button.BUTTON_TYPE.OK)
				{
					MonoSingleton<BattleDragonManager>.i.OnLose();
				}
			});
		});

		items = GetComponentsInChildren<UIBattleDragonItem>();

        MonoSingleton<BattleDragonManager>.i.OnDungeonHero();

        SetData();

        StartCoroutine("coroutineTime");

		// This listener is added once in Start and removed in OnDestroy.
		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.DAMAGE, SetData);

        bstart = true;

        // The engine's first OnEnable was skipped by the bstart guard, so it is called here once
        // setup is done.
        OnEnable();
	}

    private void OnEnable()
    {
		if (!bstart)
			return;

		MonoSingleton<PopupManager>.i.actionBack = () =>
		{
			UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg((int)MSG_ID.DRAGON_QUIT), (type) => {

				MonoSingleton<PopupManager>.i.BackPopup();

				if (type == UIPopup_Button.BUTTON_TYPE.OK)
				{
					MonoSingleton<BattleDragonManager>.i.OnLose();
				}
			});
		};

        // Stopping by name before starting means re-enabling the screen never leaves two
        // countdowns running.
        StopCoroutine("coroutineTime");
        StartCoroutine("coroutineTime");
	}

    void OnDestroy()
    {
        if (EventManager.IsInstance() == true)
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.DAMAGE, SetData);
    }

	private void SetData()
    {
        int index = 0;

        // Items are filled in list order. Entries beyond items.Length are dropped, and leftover
        // items are hidden in the loop below.
        foreach (HeroDragonStat I in BattleDragonManager.heroList)
        {
            if (index >= items.Length)
                break;

            if (!items[index].gameObject.activeInHierarchy)
                items[index].gameObject.SetActive(true);

            items[index].SetData(I);
            index++;
        }

        for (; index < items.Length; index++)
        {
            if (items[index].gameObject.activeInHierarchy)
                items[index].gameObject.SetActive(false);
        }
	}

    IEnumerator coroutineTime()
    {
		long now = GDateTimeUTC.Now.GetTimeMilliSecond();

		// Shows the full configured duration until the first frame ends.
		textTime.text = string.Format("[{0:D2}:{1:D2}]", Local_Info.DUNGEON_PLAY_TIME_SEC / 60, Local_Info.DUNGEON_PLAY_TIME_SEC % 60);

		yield return new WaitForEndOfFrame();

		// playTime is compared against the current millisecond clock, so it is an absolute end
		// time. For example, 125000 ms left gives 125 seconds, shown as [02:05].
		while (now < MonoSingleton<BattleDragonManager>.i.playTime)
		{
			long time = (MonoSingleton<BattleDragonManager>.i.playTime - now) / 1000;
			textTime.text = string.Format("[{0:D2}:{1:D2}]", time / 60, time % 60);
			// A realtime wait keeps the countdown ticking even when timeScale changes.
			yield return new WaitForSecondsRealtime(1);
			now = GDateTimeUTC.Now.GetTimeMilliSecond();
		}

        // This is reached when the end time passes, including when it had already passed on entry.
        MonoSingleton<BattleDragonManager>.i.OnLose();
	}

}
