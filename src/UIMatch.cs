/*
 * Switches a match screen between three panels (the match menu, PVP and tower), showing one at a
 * time along with the player's ruby count. Child item cards call OnPVP, OnTower and OnMatch to
 * swap panels. The back event reopens the match menu, or exits through PopupManager if the menu is
 * already showing. Back and money listeners are registered only while the component is enabled,
 * and the static isMatch flag mirrors that enabled state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIMatch : MonoBehaviour
{
    public Button buttonTRIBE_VALUE;
    public GameObject objMatch;
    public GameObject objPVP;
    public GameObject objTower;
    public Text textRuby;

    /// <summary>
    /// Stays false until Start has wired the button, so the OnEnable call that Unity makes before
    /// Start registers nothing.
    /// </summary>
    bool bstart = false;

    void Awake()
    {
        Active_Init();
    }

    // Start is called before the first frame update
    void Start()
    {
        buttonTRIBE_VALUE.onClick.AddListener(() =>
        {
            UIPopup_Button popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Button>(POPUP_TYPE.POPUP_TRIBE_VALUE, false);
            popup.SetActionClick((msg) =>
            {
                MonoSingleton<PopupManager>.i.BackPopup();
            });
        });

        // Unity runs OnEnable before Start on first activation, while bstart is still false.
        // Setting the flag and calling OnEnable here makes that first enable register its
        // listeners; later re-enables go through OnEnable normally.
        bstart = true;
        OnEnable();
        MonoSingleton<RealTimeEventManager>.i.OnOpenEvent();
    }
    void OnEnable()
    {
        if (!bstart) return;

        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.BACK, OnBack);

        // Painted at once instead of waiting for the next MONEY event.
        UpdateRuby();
        isMatch = true;
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.MONEY, UpdateRuby);
    }

    void OnDisable()
    {
        if(MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.BACK, OnBack);
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.MONEY, UpdateRuby);
        }
        isMatch = false;
    }

    public void Active_Init()
    {
        if (!objMatch.activeInHierarchy)
            objMatch.SetActive(true);
        if (objPVP.activeInHierarchy)
            objPVP.SetActive(false);
        if (objTower.activeInHierarchy)
            objTower.SetActive(false);
    }

    void UpdateRuby()
    {
        // The ruby amount is read as a double and cast to long, which truncates toward zero:
        // 1234.9 shows as 1234.
        textRuby.text = string.Format(StringManager.GetGUI(2043), (long)MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.RUBY));
    }

    void OnBack()
    {
        // While a sub-panel is open the match panel is hidden, so back reopens it; if the match
        // panel is already showing, back leaves through Exit. The PVP and tower panels are hidden
        // in both cases.
        if (objMatch != null && !objMatch.activeInHierarchy)
            objMatch.SetActive(true);
        else 
            MonoSingleton<PopupManager>.i.Exit();
        if (objPVP != null && objPVP.activeInHierarchy)
            objPVP.SetActive(false);
        if (objTower != null && objTower.activeInHierarchy)
            objTower.SetActive(false);
    }
    /// <summary>
    /// Static, so other code can ask whether a match screen is enabled without holding a reference;
    /// set in OnEnable and cleared in OnDisable.
    /// </summary>
    public static bool isMatch = false;

    public void OnMatch()
    {
        if (objMatch != null && !objMatch.activeInHierarchy)
            objMatch.SetActive(true);
        if (objPVP.activeInHierarchy)
            objPVP.SetActive(false);
        if (objTower != null && objTower.activeInHierarchy)
            objTower.SetActive(false);
    }
    public void OnPVP()
    {
        if (objMatch != null && objMatch.activeInHierarchy)
            objMatch.SetActive(false);
        if (!objPVP.activeInHierarchy)
            objPVP.SetActive(true);
        if (objTower != null && objTower.activeInHierarchy)
            objTower.SetActive(false);
    }
    public void OnTower()
    {
        if (objMatch != null && objMatch.activeInHierarchy)
            objMatch.SetActive(false);
        if (objPVP.activeInHierarchy)
            objPVP.SetActive(false);
        if (objTower != null && !objTower.activeInHierarchy)
            objTower.SetActive(true);
    }
}
