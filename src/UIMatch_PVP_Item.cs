/*
 * Card for PVP that shows the entry count against Local_Info.PVP_ENTER_MAX and the time left until
 * the PVP end time. Its button switches the parent UIMatch to the PVP panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch_PVP_Item : MonoBehaviour
{
    public Button buttonEnter;
    public Text textButton;
    public Text textTitle;
    public Text textContents;

    UIMatch match = null;
    bool bstart = false;

    // Start is called before the first frame update
    void Start()
    {
        // Looked up once in the parent chain; the enter button relies on a UIMatch above this
        // object.
        match = GetComponentInParent<UIMatch>();
        buttonEnter.onClick.AddListener(() =>
        {
            // When revive_num is exactly 0, a message is shown and the panel is not opened.
            if(MonoSingleton<UserDataManager>.i.revive_num == 0)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(41000), (type) =>
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
                return;
            }
            match.OnPVP();
        });

        bstart = true;
        OnEnable();
    }

    void OnEnable()
    {
        if (!bstart) return;

        SetData();
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
    }

    void OnDisable()
    {
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
        }
    }

    /// <summary>
    /// The entry counter is rewritten every frame, so it tracks changes without waiting for an
    /// UPDATE event.
    /// </summary>
    void Update()
    {
        textButton.text = string.Format(StringManager.GetGUI(6100), MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM, Local_Info.PVP_ENTER_MAX);
    }

    void SetData()
    {
        textTitle.text = StringManager.GetGUI(20007);
        textButton.text = string.Format(StringManager.GetGUI(6100), MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM, Local_Info.PVP_ENTER_MAX);
        if (MonoSingleton<UserDataManager>.i.match_info != null && !string.IsNullOrEmpty(MonoSingleton<UserDataManager>.i.match_info.STAGE_PVP_END_TIME))
        {
            GDateTime edate = new GDateTime(MonoSingleton<UserDataManager>.i.match_info.STAGE_PVP_END_TIME, "yyyyMMddHHmmss");
            // Seconds remaining, shown as hours and minutes: 3725 seconds gives 1 and 2. Zero or
            // less, or a missing end time, shows the ended text instead.
            long value = edate.GetTimeSecond() - GDateTime.Now.GetTimeSecond();
            if(value <= 0)
            {
                textContents.text = StringManager.GetGUI(6504);
            }
            else
            {
                textContents.text = string.Format(StringManager.GetGUI(6503), value / 3600, (value / 60) % 60);
            }
        }
        else
        {
            textContents.text = StringManager.GetGUI(6504);
        }
    }
}
