/*
 * Confirmation popup for the daily quest reset. It shows the message and the gem cost, and hands
 * the chosen button to the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopupDailyQuestReset : UIPopup_Button
{
	public Text textCash;

	void Start()
	{
		
	}

	public void OnPupuDailyQuestReset(string text, System.Action<BUTTON_TYPE> actionClick)
	{
        textMessage.text = text;
        textCash.text = Local_Info.DAILY_QUEST_RESET_CASH.ToString();
        this.actionClick = actionClick;
	}

	public static void ShowDailyQuestReset(string text, System.Action<BUTTON_TYPE> actionClick)
	{
		UIPopupDailyQuestReset i = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupDailyQuestReset>(POPUP_TYPE.POPUP_DAILY_QUESET_RESET, true);
		i.OnPupuDailyQuestReset(text, actionClick);
	}
}
