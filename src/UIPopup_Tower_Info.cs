/*
 * Closes the tower info popup when the back button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Tower_Info : MonoBehaviour
{
    public Button           buttonBack;

    void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            MonoSingleton<PopupManager>.i.BackPopup();
        });
    }
}
