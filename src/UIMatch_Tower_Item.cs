/*
 * Card for tower mode that shows tower tickets against Local_Info.TOWER_ENTER_MAX and the number
 * of entries in tower_list. It opens a tower info popup and switches the parent UIMatch to the
 * tower panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch_Tower_Item : MonoBehaviour
{
    public Button buttonInfo;
    public Button buttonEnter;
    public Text textButton;
    public Text textTitle;
    public Text textContents;

    UIMatch match = null;
    bool bstart = false;

    // Start is called before the first frame update
    void Start()
    {
        buttonInfo.onClick.AddListener(() =>
        {
            MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_TOWER_INFO);
        });
        match = GetComponentInParent<UIMatch>();
        buttonEnter.onClick.AddListener(() =>
        {
            match.OnTower();
        });

        bstart = true;
        OnEnable();
    }

    void OnEnable()
    {
        if (!bstart) return;

        SetData();
    }

    /// <summary>
    /// The ticket text is refreshed every frame, while SetData runs only on enable and sets the
    /// title and tower count once.
    /// </summary>
    void Update()
    {
        textButton.text = string.Format(StringManager.GetGUI(6103), MonoSingleton<UserDataManager>.i.TOWER_ENTER_NUM, Local_Info.TOWER_ENTER_MAX);
    }

    void SetData()
    {
        textButton.text = string.Format(StringManager.GetGUI(6103), MonoSingleton<UserDataManager>.i.TOWER_ENTER_NUM, Local_Info.TOWER_ENTER_MAX);
        textTitle.text = StringManager.GetGUI(6104);
        textContents.text = string.Format(StringManager.GetGUI(6105), MonoSingleton<UserDataManager>.i.tower_list.Count);
    }
}
