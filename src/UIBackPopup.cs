/*
 * Makes the Button on the same GameObject call PopupManager's BackPopup when clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIBackPopup : MonoBehaviour
{
    void Awake()
    {
        var btn = GetComponent<Button>();
        // Without a Button component no listener is registered.
        if (btn != null)
            btn.onClick.AddListener(() =>
            {
                MonoSingleton<PopupManager>.i.BackPopup();
            });
    }

    void Start ()
    {

    }
}
