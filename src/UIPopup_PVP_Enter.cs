/*
 * PVP entry popup. On each enable it refreshes the entry counter and runs a countdown to the next
 * entry while entries are below the maximum. It then asks the server for the selected league's
 * data before showing its content. On success, the server's rank_info is copied into the stored
 * league and rank entries, and the player and opponent panels are filled. The buttons open the
 * team, rank and reward popups, pay gems to change the opponent, or start the PVP scene, offering
 * a paid entry reset when none are left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIPopup_PVP_Enter : MonoBehaviour
{
    public GameObject objPopup = null;
    public UIMoneyInfo money = null;
    public Button buttonTeam = null;
    public Button buttonClose = null;
    public Button buttonRank = null;
    public Button buttonChange = null;
    public Button buttonEnter = null;
    public Button buttonReward = null;

    public Text textChangeCash = null;
    public Text textEnter = null;
    public Text textTime = null;
    public Text textTitle = null;

    //유저 정보
    public UIPvpVsUserInfo userInfo = null;
    public UIPvpVsUserInfo enemyInfo = null;

    /// <summary>
    /// Set at the end of Start. OnEnable does nothing until then, because the buttons are not wired
    /// yet and Start calls OnEnable itself.
    /// </summary>
    private bool bstart = false;
    /// <summary>
    /// True while coroutineTime runs, so a re-enable stops the old countdown before starting a new
    /// one.
    /// </summary>
    private bool bcoroutine = false;

    /// <summary>
    /// Overwritten from UserDataManager.selectLeague in every OnEnable. Each button hands this
    /// value to the popup or request it opens.
    /// </summary>
    private int league = 3;

    void Awake()
    { 
        // Content stays hidden until Net_PVP_Enter succeeds in OnEnable.
        objPopup.SetActive(false); 
    }

    void Start()
    {
        // 팀 변경하기
        buttonTeam.onClick.AddListener(() =>
        {
            var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_PVP_Team>(POPUP_TYPE.POPUP_PVP_TEAM);
            popup.SetData(league);
        });

        // 닫기
        buttonClose.onClick.AddListener(() =>
        {
            // Raises UPDATE before closing. This popup is still registered at that point, so its
            // own SetData also runs.
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
            MonoSingleton<PopupManager>.i.BackPopup();
        });

        // 리그 보기
        buttonRank.onClick.AddListener(() =>
        {
            var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_PVP_Rank>(POPUP_TYPE.POPUP_PVP_RANK);
            popup.SetData(league);
        });

        // 상대팀 변경하기
        buttonChange.onClick.AddListener(() => {
            double ruby = MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.GEM);
            // With too few gems, only an OK message is shown, and its callback closes that
            // message.
            if (ruby < Local_Info.PVP_CHANGE_USER_CASH)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetGUI(1101), (res) =>
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
            }
            else
            {
                MonoSingleton<NetManager>.i.Net_PVP_Change_UserInfo(league, (result) =>
                {
                    if (result == NET_RESULT.SUCCESS)
                    {
                        // On success, the opponent panel is redrawn from the new data and the
                        // money display is refreshed, since the change costs gems.
                        enemyInfo.SetPVPDate();
                        money.UpdateMoney();
                    }
                    else
                        MonoSingleton<NetManager>.i.ErrorPopup(result);
                });
            }
        });

        //PVP 입장하기
        buttonEnter.onClick.AddListener(() => {
            // With no entries left, an offer to buy a reset for PVP_ENTER_RESET_CASH gems is
            // shown; otherwise the PVP scene is loaded.
            if (MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM <= 0)
            {
                UIPopup_Button_Cash.ShowButtonCash(StringManager.GetMsg(21000), MONEY_TYPE.GEM, Local_Info.PVP_ENTER_RESET_CASH, (res) => {

                    // The cash popup is closed for either answer, and only OK sends the reset
                    // request.
                    MonoSingleton<PopupManager>.i.BackPopup();

                    if (res == UIPopup_Button.BUTTON_TYPE.BATTON_OK)
                    {
                        MonoSingleton<NetManager>.i.Net_PVP_Reset((result) => {

                            if (result == NET_RESULT.SUCCESS)
                            {
                                // After a reset only the MONEY event is raised; this callback does
                                // not redraw the entry text here.
                                MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                            }
                            else
                                MonoSingleton<NetManager>.i.ErrorPopup(result);
                        });
                    }
                });
            }
            else
            {
                GSceneManager.LoadScene(GSceneManager.SCENE_TYPE.PVP, true);
            }
        });
        // 배틀 보상 보기
        buttonReward.onClick.AddListener(() => {
            var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_PVP_Reward>(POPUP_TYPE.POPUP_PVP_REWARD);
            popup.SetData(league);
        });

        bstart = true;
        // Unity calls OnEnable before Start, while bstart is still false, so the first real
        // refresh happens here. Later activations go through OnEnable directly.
        OnEnable();
    }

    void OnEnable()
    {
        if (bstart == false)
            return;

        if (bcoroutine == true)
        {
            // StopAllCoroutines also ends coroutineTime, which is started by name below.
            StopAllCoroutines();
            bcoroutine = false;
        }

        // Brings PVP_ENTER_NUM and isPVPEnterMax up to date before they are shown.
        MonoSingleton<UserDataManager>.i.CheckPVPEnter();

        textChangeCash.text = Local_Info.PVP_CHANGE_USER_CASH.ToString();

        textEnter.text = string.Format(StringManager.GetGUI(6003), MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM, Local_Info.PVP_ENTER_MAX);

        if (MonoSingleton<UserDataManager>.i.isPVPEnterMax == true)
        {
            textTime.text = StringManager.GetGUI(2011);
        }
        else
        {
            StartCoroutine("coroutineTime");
        }

        league = MonoSingleton<UserDataManager>.i.selectLeague;

        MonoSingleton<NetManager>.i.Net_PVP_Enter(league, (result) =>
        {
            if (result == NET_RESULT.SUCCESS)
            {
                // Any exception while copying or drawing the response closes the popup.
                try
                {
                    var info = MonoSingleton<UserDataManager>.i.rank_info;
                    // The server totals overwrite the matching league record and its rank entry. A
                    // league missing from either list is left unchanged.
                    var leagueData = MonoSingleton<UserDataManager>.i.pvpleague_list.Find(I => I.LEAGUE == league);
                    if (leagueData != null)
                    {
                        leagueData.WIN = info.USER_WIN;
                        leagueData.LOSE = info.USER_LOSE;
                        leagueData.PLAY_TOTAL = info.USER_PLAY_TOTAL;
                        leagueData.POINT = info.USER_POINT;
                    }
                    var rankData = MonoSingleton<UserDataManager>.i.pvp_rank_list.Find(I => I.league == league);
                    if (rankData != null)
                    {
                        rankData.rank = info.USER_RANK;
                    }

                    if (objPopup != null)
                        objPopup.SetActive(true);

                    money.UpdateMoney();

                    textTitle.text = String.Format(StringManager.GetGUI(6204), league);

                    userInfo.SetData(league);
                    enemyInfo.SetPVPDate();

                    MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                }
                catch (Exception)
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                }
            }
            else
            {
                MonoSingleton<PopupManager>.i.BackPopup();
                MonoSingleton<NetManager>.i.ErrorPopup(result);
            }
        });

        // Paired with RemoveEvent in OnDisable, so each enable registers SetData once.
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
    }

    void OnDisable()
    {
        // The handler is removed only when an EventManager instance exists.
        if (MonoSingleton<EventManager>.IsInstance() == true)
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
        }
    }

    void SetData()
    {
        userInfo.SetData(league);
    }

    IEnumerator coroutineTime()
    {
        bcoroutine = true;

        while (MonoSingleton<UserDataManager>.i.isPVPEnterMax == false)
        {
            // Seconds left until PVP_ENTER_TIME, taken from a millisecond difference. For example,
            // 3,725,000 ms gives 3725 s, shown as "01:02:05".
            int sec = (int) ((MonoSingleton<UserDataManager>.i.PVP_ENTER_TIME - GDateTimeUTC.Now.GetTimeMilliSecond()) / 1000);

            textTime.text = String.Format("{0:D2}:{1:D2}:{2:D2}", sec / 3600, sec / 60 % 60, sec % 60);

            // A real-time wait, so the countdown keeps running when Time.timeScale changes.
            yield return new WaitForSecondsRealtime(1);

            // The count is read before CheckPVPEnter so the entry text is redrawn only when the
            // count has changed.
            int num = MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM;
            MonoSingleton<UserDataManager>.i.CheckPVPEnter();

            if (num != MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM)
            { 
                textEnter.text = string.Format(StringManager.GetGUI(6003), MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM, Local_Info.PVP_ENTER_MAX);
            }
                
        }

        // Reached once entries are full: the count gets its final value, the time text shows the
        // full-state message, and user data is saved.
        textEnter.text = string.Format(StringManager.GetGUI(6003), MonoSingleton<UserDataManager>.i.PVP_ENTER_NUM, Local_Info.PVP_ENTER_MAX);

        textTime.text = StringManager.GetGUI(2011);

        MonoSingleton<UserDataManager>.i.Save();

        bcoroutine = false;
    }
}
