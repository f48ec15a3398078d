/*
 * Card for the daily stage, showing whether the daily window is open, whether the player has
 * already entered, and the time left. Its enter button either opens the daily ranking or asks the
 * server to join. Open state comes from comparing the match_info start and end timestamps with
 * now; entered state is STAGE_DAILY_ENTRY_NOW equal to 1. SetData repaints the card on enable, on
 * every UPDATE event and after a successful join.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch_Day_Item : MonoBehaviour
{
    public Button buttonInfo;
    public Image imageIcon;
    public Button buttonEnter;
    public Text textButton;
    public Text textTitle;
    public Text textContents;

    bool bstart = false;

    // Start is called before the first frame update
    void Start()
    {
        buttonInfo.onClick.AddListener(() =>
        {
            MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_DAY_REWARD);
        });

        buttonEnter.onClick.AddListener(() =>
        {
            // Without match_info, both timestamps parse from the same fixed string, so start
            // equals end and start <= now < end can never hold; the window then reads as closed.
            GDateTime sdate = new GDateTime(MonoSingleton<UserDataManager>.i.match_info == null ? "19000101010000" : MonoSingleton<UserDataManager>.i.match_info.STAGE_DAILY_START_TIME, "yyyyMMddHHmmss");
            GDateTime edate = new GDateTime(MonoSingleton<UserDataManager>.i.match_info == null ? "19000101010000" : MonoSingleton<UserDataManager>.i.match_info.STAGE_DAILY_END_TIME, "yyyyMMddHHmmss");
            long now = GDateTime.Now.GetTimeSecond();
            bool isopen = sdate.GetTimeSecond() <= now && now < edate.GetTimeSecond();
            if (!isopen)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(42005), (type) =>
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
                return;
            }
            // A player who has already entered goes to the ranking popup instead of joining again.
            bool isplay = MonoSingleton<UserDataManager>.i.match_info == null ? false : MonoSingleton<UserDataManager>.i.match_info.STAGE_DAILY_ENTRY_NOW == 1;
            if(isplay)
            {
                MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_DAY_RANK);
            }
            else
            {
                // Milliseconds since revive_date, reduced to whole minutes: 7,200,000 ms gives
                // 120. Entry is refused when revive_num is below 1 or this value exceeds
                // Local_Info.DAY_ENTER_TIME.
                long revive_time = (GDateTimeUTC.Now.GetTimeMilliSecond() - MonoSingleton<UserDataManager>.i.revive_date) / 1000 / 60;
                if (MonoSingleton<UserDataManager>.i.revive_num < 1 || revive_time > Local_Info.DAY_ENTER_TIME)
                {
                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(42001), (type) =>
                    {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });
                    return;
                }
                // On success the card is repainted, a confirmation is shown, and the current stage
                // is sent with Net_Day_Update. That second call refreshes the day rank on success
                // and shows an error popup on failure; a failed join does nothing here.
                MonoSingleton<NetManager>.i.Net_Day_Enter((result) =>
                {
                    if(result == NET_RESULT.SUCCESS)
                    {
                        SetData();
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(42000), (type) =>
                        {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        MonoSingleton<NetManager>.i.Net_Day_Update((int)MonoSingleton<UserDataManager>.i.stage, (res) =>
                        {
                            if (res == NET_RESULT.SUCCESS)
                            {
                                MonoSingleton<RealTimeEventManager>.i.OnDayRankUpdate();
                            }
                            else
                            {
                                MonoSingleton<NetManager>.i.ErrorPopup(res);
                            }
                        });
                    }
                });

            }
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

    void SetData()
    {
        GDateTime sdate = new GDateTime(MonoSingleton<UserDataManager>.i.match_info == null ? "19000101010000" : MonoSingleton<UserDataManager>.i.match_info.STAGE_DAILY_START_TIME, "yyyyMMddHHmmss");
        GDateTime edate = new GDateTime(MonoSingleton<UserDataManager>.i.match_info == null ? "19000101010000" : MonoSingleton<UserDataManager>.i.match_info.STAGE_DAILY_END_TIME, "yyyyMMddHHmmss");
        long now = GDateTime.Now.GetTimeSecond();
        bool isopen = sdate.GetTimeSecond() <= now && now < edate.GetTimeSecond();
        bool isplay = MonoSingleton<UserDataManager>.i.match_info == null ? false : MonoSingleton<UserDataManager>.i.match_info.STAGE_DAILY_ENTRY_NOW == 1;
        // The icon is grayed until the player has entered, and the enter button is grayed while
        // the window is closed.
        PopupManager.SetGray(imageIcon.transform, !isplay);

        textButton.text = StringManager.GetGUI(isplay ? 6102 : 6101);

        textTitle.text = StringManager.GetGUI(isopen ? 6200 : 6201);
        // Minutes until the end time, split into hours and minutes: 150 minutes shows as 2 and 30.
        // This is computed even when the window is closed, so it can be negative.
        long time = (edate.GetTimeSecond() - GDateTime.Now.GetTimeSecond()) / 60;
        textContents.text = string.Format(StringManager.GetGUI(isplay ? 6203 : 6202), time / 60, time % 60);
        textContents.color = isplay ? Color.cyan : Color.white;

        PopupManager.SetGray(buttonEnter.transform, !isopen);
    }
}
