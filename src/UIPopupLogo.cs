using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Driver of the Logo scene (the object "POPUP_LOGO"): language, config download, patch check and download,
/// strings and tables, login with the saved account (or a new guest id), user info, then Tutorial or Main.
/// </summary>
public class UIPopupLogo : MonoBehaviour
{
    // Texts shown before the string tables are downloaded come from the bundled local strings (Config/StringLocal).
    const int LOCAL_OK = 100, LOCAL_CHECK = 200, LOCAL_DOWNLOAD = 201, LOCAL_PATCH_ERROR = 202, LOCAL_LOADING = 203, LOCAL_LOGIN = 204;

    public Text textState;
    public Slider sliderPatch;

    // Set by the first start; a later Logo is a restart (language change, loaded save).
    static bool started;

    void Start()
    {
        // A restart reads the save file again (a loaded save has replaced it) and the managers kept across scenes
        // load their state from it anew, the account first since the others' keys hold its key.
        if (started)
        {
            GSaveManager.Init();
            MonoSingleton<UserDataManager>.i.Init();
            MonoSingleton<MoneyManager>.i.Init();
            MonoSingleton<QuestManager>.i.Init();
            MonoSingleton<MissionManager>.i.Init();
            MonoSingleton<DungeonManager>.i.Init();
            MonoSingleton<ShopManager>.i.Init();
        }
        started = true;

        StringManager.LanguageText();

        // A failed download keeps the bundled config.
        MonoSingleton<ConfigManager>.i.NetConfigLoad((result) => PatchCheck());
    }

    void PatchCheck()
    {
        SetState(StringManager.GetStringLocal(LOCAL_CHECK));
        MonoSingleton<PatchManager>.i.OnPatchCheck((result, size) =>
        {
            if (result != 0)
            {
                PatchError();
                return;
            }

            if (size <= 0)
            {
                OnPatchComplete(0);
                return;
            }

            MonoSingleton<PatchManager>.i.OnPatchDownLoad(OnPatchComplete, (progress) =>
            {
                SetState(string.Format(StringManager.GetStringLocal(LOCAL_DOWNLOAD), (long)(size * progress), size));
                if (sliderPatch != null)
                    sliderPatch.value = progress;
            });
        });
    }

    void OnPatchComplete(int result)
    {
        if (result != 0)
        {
            PatchError();
            return;
        }

        SetState(StringManager.GetStringLocal(LOCAL_LOADING));
        StringManager.Init();
        TableManager.Init();
        // The store lists the shop's money products (their prices show in the shop) once the tables are read.
        MonoSingleton<InAppManager>.i.BillingInit();
        Login();
    }

    void PatchError()
    {
        UIPopup_Button.ShowButtonOk(StringManager.GetStringLocal(LOCAL_PATCH_ERROR), StringManager.GetStringLocal(LOCAL_OK), (btn) => PatchCheck());
    }

    void Login()
    {
        SetState(StringManager.GetStringLocal(LOCAL_LOGIN));
        string acc = MonoSingleton<UserDataManager>.i.ACC_ID;
        if (string.IsNullOrEmpty(acc))
        {
            acc = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetInt("LOGINTYPE", (int)LOGIN_TYPE.GUEST);
            PlayerPrefs.Save();
        }

        MonoSingleton<NetManager>.i.NetLogin(acc, string.Empty, (result) =>
        {
            if (result == NET_RESULT.SUCCESS)
            {
                OnUserInfo();
            }
            else if (result == NET_RESULT.SERVICE_CHECK)
            {
                UIPopup_Button.ShowButtonOk(MonoSingleton<ConfigManager>.i.config.NOTICE_TEXT.Replace("\\", "\n"), StringManager.GetStringLocal((int)StringKey.Notice), (btn) =>
                {
                    Application.OpenURL(MonoSingleton<ConfigManager>.i.config.NOTICE_URL);
                });
            }
            else
            {
                MonoSingleton<NetManager>.i.ErrorPopup(result);
            }
        });
    }

    public void OnUserInfo()
    {
        SetState(StringManager.GetStringLocal(LOCAL_LOADING));
        MonoSingleton<NetManager>.i.NetUserInfo((result) =>
        {
            if (result != NET_RESULT.SUCCESS)
            {
                MonoSingleton<NetManager>.i.ErrorPopup(result);
                return;
            }

            // The hero book: every hero the account has owned, kept by the server.
            MonoSingleton<NetManager>.i.Net_HeroGetList((book) =>
            {
                UserDataManager user = MonoSingleton<UserDataManager>.i;
                bool tutorial = user.server_info.CHANGE_NICK_NUM == 0 || !user.TUTORIAL_IS_REWARD;
                MonoSingleton<GSceneManager>.i.OnLoadScene(tutorial ? GSceneManager.SCENE_TYPE.Tutorial : GSceneManager.SCENE_TYPE.Main);
            });
        });
    }

    void SetState(string text)
    {
        if (textState != null)
            textState.text = text;
    }
}
