using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Rebirth popup. From stage REVIVE_ABLE_NUM on, the player gives up the stage, gold and hero levels for wings:
/// paying gems doubles them, watching an ad gives 1.3 times. Net_Revive_Enter tells the server, which also charges
/// the gems; on success the run restarts at stage 1 (REVIVE event) and infoGet shows what the rebirth gave.
/// </summary>
public class UIPopup_Reborn : MonoBehaviour
{
    public enum REBORN_CASH
    {
        BLUE_CASH,
        VIEW_ADS
    }

    public Text textWing;           // wings this rebirth gives
    public Text textCashWing;       // with gems
    public Text textAdsWing;        // with an ad
    public Button buttonCash;
    public Button buttonAds;
    public Button buttonClose;
    public UIRebornInfoGet infoGet; // result panel, hidden until the rebirth is done
    public Button buttonInfoOk;

    [HideInInspector]
    public REBORN_CASH Select_Cash = REBORN_CASH.BLUE_CASH;
    [HideInInspector]
    public double total_wing;
    [HideInInspector]
    public double event_wing;

    void Awake()
    {
        buttonCash.onClick.AddListener(() => OnReborn(REBORN_CASH.BLUE_CASH));
        buttonAds.onClick.AddListener(() =>
        {
            MonoSingleton<UnityAdsManager>.i.ShowAd((ShowResult result) =>
            {
                if (result == ShowResult.Finished)
                    OnReborn(REBORN_CASH.VIEW_ADS);
            });
        });
        if (buttonClose != null)
            buttonClose.onClick.AddListener(() => MonoSingleton<PopupManager>.i.BackPopup());
        if (buttonInfoOk != null)
            buttonInfoOk.onClick.AddListener(() => MonoSingleton<PopupManager>.i.BackPopup());
    }

    void OnEnable()
    {
        if (infoGet != null && infoGet.gameObject.activeSelf)
            infoGet.gameObject.SetActive(false);

        int stage = MonoSingleton<UserDataManager>.i.stage;
        // Wings: a tenth of the stage reached, raised by the rebirth wing buff (percent).
        MonoSingleton<SystemManager>.i.CheckHeroLevel();
        total_wing = System.Math.Floor(stage * 0.1 * (100 + MonoSingleton<SystemManager>.i.rebornLevelStat.wing_buff) / 100);
        // A running REBORN_ADD_WING event adds its wings while the player has uses of it left.
        OpenEventManager events = MonoSingleton<OpenEventManager>.i;
        event_wing = events.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.REBORN_ADD_WING) && events.GetOpentEventCount(OpenEventManager.OPEN_EVENT_TYPE.REBORN_ADD_WING) > 0
            ? events.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.REBORN_ADD_WING) : 0;

        double wing = total_wing + event_wing;
        if (textWing != null) textWing.text = wing.ToString();
        if (textCashWing != null) textCashWing.text = GetWing(REBORN_CASH.BLUE_CASH).ToString();
        if (textAdsWing != null) textAdsWing.text = GetWing(REBORN_CASH.VIEW_ADS).ToString();

        bool able = stage >= Local_Info.REVIVE_ABLE_NUM;
        buttonCash.interactable = able;
        buttonAds.interactable = able;
    }

    // The same amounts UIRebornInfoGet shows.
    double GetWing(REBORN_CASH select)
    {
        double wing = total_wing + event_wing;
        if (select == REBORN_CASH.BLUE_CASH)
            return wing * 2;
        wing *= 1.3;
        return wing - (wing % 1);
    }

    // A rebirth goes through the anti-macro check first; the check's OK does it if the stage still allows it.
    void OnReborn(REBORN_CASH select)
    {
        if (MonoSingleton<UserDataManager>.i.stage < Local_Info.REVIVE_ABLE_NUM)
            return;
        MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Macro>(POPUP_TYPE.POPUP_MACRO).SetData(() => Reborn(select));
    }

    void Reborn(REBORN_CASH select)
    {
        Select_Cash = select;
        int stage = MonoSingleton<UserDataManager>.i.stage;
        if (stage < Local_Info.REVIVE_ABLE_NUM)
            return;

        // cash 1 asks the server to charge the gems for the doubled wings.
        int cash = select == REBORN_CASH.BLUE_CASH ? 1 : 0;
        MonoSingleton<NetManager>.i.Net_Revive_Enter(cash, GetWing(select).ToString(), stage, (result) =>
        {
            if (result != NET_RESULT.SUCCESS)
            {
                MonoSingleton<NetManager>.i.ErrorPopup(result);
                return;
            }

            // The server has reset gold, hero levels and decks; the run starts again from the first stage.
            MonoSingleton<UserDataManager>.i.stage = 1;
            MonoSingleton<UserDataManager>.i.revive_date = GDateTimeUTC.Now.GetTimeMilliSecond();
            MonoSingleton<UserDataManager>.i.Save();
            MonoSingleton<QuestManager>.i.Clear();
            MonoSingleton<QuestManager>.i.Save();
            MonoSingleton<SystemManager>.i.CheckHeroLevel();

            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.REVIVE);
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);

            if (infoGet != null)
            {
                infoGet.gameObject.SetActive(true);
                infoGet.SetData(this);
            }
            else
                MonoSingleton<PopupManager>.i.BackPopup();
        });
    }
}
