/*
 * Info panel of the options popup: shows the account and game IDs and the nickname, several
 * lifetime stats, and the nickname-change buttons. The first change is free; once
 * `CHANGE_NICK_NUM` is above zero, only the gem-priced button is shown. Both buttons open the
 * nickname popup and refresh the text through its callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPopup_Option_Info : MonoBehaviour
{
	public Text textInfo;
	public Text textStat;
	public Text textValue;

    public Button buttonChange;
	public Button buttonCash;
	public Text textCash;

	void Start ()
    {
        buttonChange.onClick.AddListener(() =>
        {
            UIPopup_Option_Nick view = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Option_Nick>(POPUP_TYPE.POPUP_OPTION_NICK);

            view.SetData(new Action(() =>
            {
                SetInfo();
                // After a change is made, the free button is swapped for the paid one.
                bool isFull = MonoSingleton<UserDataManager>.i.server_info.CHANGE_NICK_NUM > 0;
                buttonChange.gameObject.SetActive(!isFull);
                buttonCash.gameObject.SetActive(isFull);
            }));
        });

        buttonCash.onClick.AddListener(() =>
        {
			// The gem check runs before the popup opens; on too few gems it returns and no popup
			// is shown.
			if (false == MonoSingleton<MoneyManager>.i.Check_Money(MONEY_TYPE.GEM, Local_Info.NICK_CREATE_GEM, true))
            {
                return;
            }

            UIPopup_Option_Nick view = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Option_Nick>(POPUP_TYPE.POPUP_OPTION_NICK);

            view.SetData(new Action(() =>
            {
                // Only the text is refreshed, because a paid change leaves the buttons in the paid
                // state.
                SetInfo();
            }));
        });

        SetData();
    }

    /// <summary>
    /// Rebuilds all three lines, so it can run again after a rename without adding duplicate text.
    /// </summary>
    void SetInfo()
    {
        textInfo.text = string.Format(StringManager.GetGUI(20112), MonoSingleton<UserDataManager>.i.ACC_ID);
        textInfo.text += "\n" + string.Format(StringManager.GetGUI(24001), MonoSingleton<UserDataManager>.i.server_info.GAME_ID);
        textInfo.text += "\n" + string.Format(StringManager.GetGUI(24002), MonoSingleton<UserDataManager>.i.ACC_NICK);
    }

    void SetData()
    {
        SetInfo();
        // Labels and values are built as matching newline lists, so line n of `textStat` sits
        // beside line n of `textValue`; both lists must keep the same order.
        textStat.text = StringManager.GetGUI(20000);
        textStat.text += "\n" + StringManager.GetGUI(20001);
        textStat.text += "\n" + StringManager.GetGUI(20002);
        textStat.text += "\n" + StringManager.GetGUI(20003);
        textStat.text += "\n" + StringManager.GetGUI(20006);

        textValue.text = MonoSingleton<UserDataManager>.i.revive_num.ToString();

		textValue.text += "\n" + MonoSingleton<UserDataManager>.i.big_accrue_wing.ToString();
		textValue.text += "\n" + MonoSingleton<UserDataManager>.i.accure_stage_max;
		textValue.text += "\n" + MonoSingleton<UserDataManager>.i.accure_stage_total;

        double ruby = MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.RUBY);
        // "0,0" adds group separators, e.g. 1234567 becomes "1,234,567".
        textValue.text += "\n" + ruby.ToString("0,0");

        textCash.text = Local_Info.NICK_CREATE_GEM.ToString();

        // Same rule as after a free rename: once a change is used, only the paid button shows.
        bool isFull = MonoSingleton<UserDataManager>.i.server_info.CHANGE_NICK_NUM > 0;
		
        buttonChange.gameObject.SetActive(!isFull);
        buttonCash.gameObject.SetActive(isFull);
    }
}
