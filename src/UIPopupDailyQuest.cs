/*
 * Runs the daily quest popup. It lists quests from MissionManager.questList in the child
 * UIDailyQuestInfo rows and shows the time left until the quest reset. The reset button opens a
 * confirmation; on OK with enough gems it asks the server to reset, then resets the local quests
 * and redraws. SetData runs at Start and on every UPDATE event while the popup is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopupDailyQuest : MonoBehaviour
{
    public Text textTime;
    public Button buttonReset;
    public Button buttonOK;

    /// <summary>
    /// Starts as an empty array so SetData does nothing harmful if UPDATE fires between OnEnable
    /// and Start.
    /// </summary>
    private UIDailyQuestInfo[] infos = new UIDailyQuestInfo[0];

    // Start is called before the first frame update
    void Start()
    {
        infos = GetComponentsInChildren<UIDailyQuestInfo>();

        buttonReset.onClick.AddListener(() => { 
            
            UIPopupDailyQuestReset.ShowDailyQuestReset(StringManager.GetMsg((int)MSG_ID.DAILY_QUEST_RESET), (type) => {

                MonoSingleton<PopupManager>.i.BackPopup();

                if (type == UIPopup_Button.BUTTON_TYPE.OK)
                {
                    if (!MonoSingleton<MoneyManager>.i.Check_Money(MONEY_TYPE.GEM, Local_Info.DAILY_QUEST_RESET_CASH))
                        return;

                    MonoSingleton<NetManager>.i.Net_Daily_Quest_Reset((result) => {
                        if(result == NET_RESULT.SUCCESS)
                        {
                            MonoSingleton<MissionManager>.i.ResetDailyQuest();
                            SetData();
                        }
                        else
                            MonoSingleton<NetManager>.i.ErrorPopup(result);
                    });
                }
            });
        });

        buttonOK.onClick.AddListener(() => {
            MonoSingleton<PopupManager>.i.BackPopup();
        });

        SetData();
    }

	private void OnEnable()
	{
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
	}

	private void OnDisable()
	{
        if (MonoSingleton<EventManager>.IsInstance())
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
	}

	private void SetData()
    {
        int index = 0;

        foreach(DailyQuestStat I in MonoSingleton<MissionManager>.i.questList)
        {
            if (index >= infos.Length)
                break;

            // Each quest is rechecked before it is drawn, so its row reflects current progress.
            MonoSingleton<MissionManager>.i.OnQuestCheck(I);
			infos[index].SetData(I, index+1);

            index++;
        }

        // Rows beyond the quest count are hidden, and this method does not re-activate rows that
        // are filled.
        for (; index < infos.Length; index++)
            if (infos[index].gameObject.activeInHierarchy)
                infos[index].gameObject.SetActive(false);

		GDateTime resetTime = new GDateTime(MonoSingleton<MissionManager>.i.questDate.ToString(), "yyyyMMdd");
		resetTime.SetSecondTime(resetTime.GetTimeSecond() + 24 * 60 * 60);
		// The reset falls 24 hours after questDate's midnight. Minutes left are split into hours
		// and minutes, so 150 minutes shows 02:30.
		long restTime = (resetTime.GetTimeSecond() - GDateTime.Now.GetTimeSecond()) / 60;
		textTime.text = string.Format("{0:00}:{1:00}", restTime / 60, restTime % 60);
	}
}
