/*
 * Closes the book popup through the popup manager when the back button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupBook : MonoBehaviour
{
    public Button buttonBack;


    void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            MonoSingleton<PopupManager>.i.BackPopup();
        });
    }
}
