/*
 * Turns the Button on the same GameObject into an opener for the configured popup type. On each
 * click, some types are first remapped. A guild request then loads guild info through
 * UserDataManager and chooses a popup from the result. Every other type opens directly through
 * PopupManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIShowPopup : MonoBehaviour
{
    /// <summary>
    /// As a public MonoBehaviour field, Unity serializes this so it can be set per button.
    /// </summary>
    public POPUP_TYPE popup;

    void Awake()
    {
        var btn = GetComponent<Button>();
        if (btn != null)
            btn.onClick.AddListener(() =>
            {
                switch (popup)
                {
                    case POPUP_TYPE.POPUP_OPTION_LANGUAGE:
                        {
                            // This overwrites the field itself, so the change persists. Later
                            // clicks already hold the GLOBAL value.
                            popup = POPUP_TYPE.POPUP_OPTION_LANGUAGE_GLOBAL;
                        }
                        break;
                    case POPUP_TYPE.POPUP_CHAT:
                        {
                        }
                        break;

                }

                if (popup == POPUP_TYPE.POPUP_GUILD)
                {
                    // The guild popup is shown only when this callback runs.
                    MonoSingleton<UserDataManager>.i.Load_GuildInfo((result) =>
                    {
                        if (result == NET_RESULT.NET_RS_SUCCESS)
                        {
                            MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_GUILD, null);
                        }
                        else
                        {
                            MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_GUILD_JOIN, null);
                        }
                    });
                }
                else
                    MonoSingleton<PopupManager>.i.ShowPopup(popup, null);
            });
    }

    // Start is called before the first frame update
    void Start()
    {

    }
}
