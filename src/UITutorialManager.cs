/*
 * Chooses on scene start between nickname entry, the tutorial and the Main scene. A user whose
 * nickname-change count is zero must first get a non-empty nickname accepted by the server. A user
 * who has not claimed the tutorial reward then runs the tutorial; anyone else goes straight to
 * Main.
 */
using UnityEngine;

/// <summary>
/// 튜토리얼 팝업을 띄우고 튜토리얼이 완료 할 수 있도록 처리
/// </summary>
public class UITutorialManager : MonoBehaviour
{
    void Start()
    {
        if(MonoSingleton<UserDataManager>.i.server_info.CHANGE_NICK_NUM == 0)
        {
            UIPopupInputID popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupInputID>(POPUP_TYPE.POPUP_INPUT_NICKNAME, true);
            popup.set_OK_Label(StringManager.GetString(StringManager.STRING_TYPE.LOCAL, 100));
            popup.SetActionClick((type) =>
            {
                // An empty field shows message 46000, whose OK only closes that message, leaving
                // the nickname popup open. A failed server result shows the error popup without
                // advancing.
                if (!string.IsNullOrEmpty(popup.inputID.text))
                {
                    MonoSingleton<NetManager>.i.Net_NickName(popup.inputID.text, (result) =>
                    {
                        if (result == NET_RESULT.SUCCESS)
                        {
                            OnTutorial();
                        }
                        else
                        {
                            MonoSingleton<NetManager>.i.ErrorPopup(result);
                        }
                    });
                }
                else
                {
                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(46000), (msg) => {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });
                }
            });
        }
        else
        {
            if (!MonoSingleton<UserDataManager>.i.TUTORIAL_IS_REWARD)
                OnTutorial();
            else
                MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Main);
        }
    }

    void OnTutorial()
    {
        // Closes the nickname popup, then chains popups through their close callbacks: intro talk
        // box, tutorial popup, and a closing talk box with the option mark shown. Each step first
        // closes the current popup with BackPopup. Main loads only after the reward request
        // succeeds and its OK popup is pressed; a failure stops on the error popup.
        MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_INPUT_NICKNAME);

        UIPopup_TalkBox.ShowTalkBox(TALK.ACHI_NONE_TALK, ILLUST_TYPE.YUI_NOMAL, ()=> {
            MonoSingleton<PopupManager>.i.BackPopup();
            UIPopup_Tutorial tutorial = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Tutorial>(POPUP_TYPE.POPUP_TUTORIAL);
            tutorial.SetActionComplete(() =>
            {
                MonoSingleton<PopupManager>.i.BackPopup();
                UIPopup_TalkBox.ShowTalkBox(TALK.TUTO_END, ILLUST_TYPE.YUI_SMILE, () =>
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                    MonoSingleton<NetManager>.i.Net_Tutorial_Reward((result) =>
                    {
                        if(result == NET_RESULT.SUCCESS)
                        {
                            UIPopup_Button.ShowButtonOk(StringManager.GetGUI(40044), (type) =>
                            {
                                MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Main);
                            });
                        }
                        else
                            MonoSingleton<NetManager>.i.ErrorPopup(result);
                    });
                }, true);
            });
        }, false);
    }
}
