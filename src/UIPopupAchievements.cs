/*
 * Container popup for the achievement tabs. Awake collects the child toggles and sends a deck
 * request for the current account nickname; its result is not used. The back button closes the
 * popup through PopupManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupAchievements : MonoBehaviour
{

    public Button buttonBack;

    private Toggle[] toggles;

    private void Awake()
    {
        // Toggle order follows the child hierarchy, so toggles[0] and toggles[1] depend on how the
        // children are ordered under this object.
        toggles = GetComponentsInChildren<Toggle>();
        MonoSingleton<NetManager>.i.Net_User_Deck(MonoSingleton<UserDataManager>.i.ACC_NICK, (result) => 
        {
        });
    }

    private void Start()
    {
        buttonBack.onClick.AddListener(delegate
        {
            MonoSingleton<PopupManager>.i.BackPopup();
        });
    }

    /// <summary>
    /// Shows or hides the first toggle's graphic to match its state. The activeInHierarchy check
    /// avoids calling SetActive when nothing would change.
    /// </summary>
    public void OnToggle1(bool value)
    {
        if (toggles[0].graphic.gameObject.activeInHierarchy != value)
        {
            toggles[0].graphic.gameObject.SetActive(value);
        }
    }

    public void OnToggle2(bool value)
    {
        if (toggles[1].graphic.gameObject.activeInHierarchy != value)
        {
            toggles[1].graphic.gameObject.SetActive(value);
        }
    }

   
}
