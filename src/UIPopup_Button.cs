/*
 * Reusable message popup with OK, second OK and Cancel buttons. Awake wires each button that is
 * present to a method that passes its BUTTON_TYPE to the stored actionClick callback. The OnPupup
 * setters fill the message and button labels and replace that callback. The static Show helpers
 * open the OK or OK/Cancel popup through PopupManager and then call the matching setter, so
 * callers get a configured popup in one call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using DG.Tweening;


/// 팝업
public class UIPopup_Button : MonoBehaviour
{
	public enum BUTTON_TYPE
	{
		OK,
		OK2,
		CANCEL
		// The buttons report only OK, OK2 and CANCEL; the other names callers test mean the confirm button.
		, YES = OK
		, BTN_YES = OK
		, BATTON_OK = OK
		, OK1 = OK
		, RIGHT = OK
		, LEFT_RIGHT_YES = OK
		, BUTTON_LEFT_A = OK
		, AD = OK
	}

	public Text textMessage;
	public Button buttonOK;
	public Button buttonOK2;
	public Button buttonCancel;
	public Text TextOk;
	/// <summary>
	/// Starts as an empty delegate, so a click before any setter runs does nothing instead of
	/// failing.
	/// </summary>
	protected Action<BUTTON_TYPE> actionClick = delegate (BUTTON_TYPE e){ };

	/// <summary>
	/// Buttons left unassigned are skipped, so a layout may carry any subset of the three.
	/// </summary>
	private void Awake()
	{
		if (buttonOK != null)
			buttonOK.onClick.AddListener(() => { Action_ClickOK(); });
		if (buttonOK2 != null)
			buttonOK2.onClick.AddListener(() => { Action_ClickOK2(); });
		if (buttonCancel != null)
			buttonCancel.onClick.AddListener(() => { Action_ClickCancel(); });
	}
	void Start()
	{
		if (TextOk != null)
			TextOk.text = StringManager.GetString(StringManager.STRING_TYPE.LOCAL, 100); // 확인
	}

	public void OnPupupButtonOK(string text, Action<BUTTON_TYPE> actionClick)
	{
		textMessage.text = text;
		if (buttonOK != null)
		{
			Text but = buttonOK.GetComponentInChildren<Text>();
			if (but != null)
				but.text = StringManager.GetGUI(100); // 확인
		}
		this.actionClick = actionClick;
	}

	/// <summary>
	/// Sets only the message and callback; the button labels keep whatever they last showed.
	/// </summary>
	public void OnPupupButtonCancel(string text, Action<BUTTON_TYPE> actionClick)
	{
		textMessage.text = text;
		this.actionClick = actionClick;
	}

	/// <summary>
	/// Uses the caller's ok text as the OK label; the label is the first Text found under the
	/// button.
	/// </summary>
	public void OnPupupButtonOK(string text, string ok, Action<BUTTON_TYPE> actionClick)
	{
		textMessage.text = text;
		if (buttonOK != null)
		{
			Text but = buttonOK.GetComponentInChildren<Text>();
			if (but != null)
				but.text = ok;
		}
		this.actionClick = actionClick;
	}

	public void OnPupupButtonCancel(string text, string ok, string cancel, Action<BUTTON_TYPE> actionClick)
	{
		textMessage.text = text;
		if (buttonOK != null)
		{
			Text but = buttonOK.GetComponentInChildren<Text>();
			if (but != null)
				but.text = ok;
		}
		if (buttonCancel != null)
		{
			Text but = buttonCancel.GetComponentInChildren<Text>();
			if (but != null)
				but.text = cancel;
		}
		this.actionClick = actionClick;
	}

    public virtual void SetActionClick(Action<BUTTON_TYPE> actionClick)
    {
        this.actionClick = actionClick;
    }


    /// <summary>
    /// Each click method reports a fixed BUTTON_TYPE, so the callback tells the buttons apart only
    /// by this value.
    /// </summary>
    public void Action_ClickOK()
	{
		actionClick(BUTTON_TYPE.OK);
	}

	public void Action_ClickOK2()
	{
		actionClick(BUTTON_TYPE.OK2);
	}

	public void Action_ClickCancel()
	{
		actionClick(BUTTON_TYPE.CANCEL);
	}

	/// <summary>
	/// Each helper passes true as ShowPopup's second argument and then configures the returned
	/// popup; the int overload looks up its message with StringManager.GetMsg.
	/// </summary>
	public static void ShowButtonOk(string text, Action<BUTTON_TYPE> actionClick)
	{
		UIPopup_Button ui = PopupManager.i.ShowPopup<UIPopup_Button>(POPUP_TYPE.POPUP_BUTTON_OK, true);
		ui.OnPupupButtonOK(text, actionClick);
	}

	public static void ShowButtonOk(int text_id, Action<BUTTON_TYPE> actionClick)
	{
		UIPopup_Button ui = PopupManager.i.ShowPopup<UIPopup_Button>(POPUP_TYPE.POPUP_BUTTON_OK, true);
		ui.OnPupupButtonOK(StringManager.GetMsg(text_id), actionClick);
	}

	public static void ShowButtonOk(string text, string ok, Action<BUTTON_TYPE> actionClick)
	{
		UIPopup_Button ui = PopupManager.i.ShowPopup<UIPopup_Button>(POPUP_TYPE.POPUP_BUTTON_OK, true);
		ui.OnPupupButtonOK(text, ok, actionClick);
	}

    public static void ShowButtonOkCancel(string text, string ok, string cancel, Action<BUTTON_TYPE> actionClick)
	{
		UIPopup_Button ui = PopupManager.i.ShowPopup<UIPopup_Button>(POPUP_TYPE.POPUP_BUTTON_OKCANCEL, true);
		ui.OnPupupButtonCancel(text, ok, cancel, actionClick);
	}

	public static void ShowButtonOkCancel(string text, Action<BUTTON_TYPE> actionClick)
	{
		UIPopup_Button ui = PopupManager.i.ShowPopup<UIPopup_Button>(POPUP_TYPE.POPUP_BUTTON_OKCANCEL, true);
		ui.OnPupupButtonCancel(text, actionClick);
	}

	public static void BackPopup()
	{
		PopupManager.i.BackPopup();
	}
}
