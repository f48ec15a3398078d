/*
 * Wraps the Facebook SDK for startup, login and link sharing, on top of a singleton base. Start
 * initializes the SDK if it is not ready yet and activates the app. Login reuses an existing
 * access token or asks for read permissions, and then LoginComplate stores the user id and
 * branches on the current scene. On the logo scene it records Facebook as the login type and signs
 * in to the game server through IngameConnect; elsewhere it links the Facebook id to the current
 * account. UserId is written by LoginComplate and read by both server calls, so it must be set
 * before either runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FacebookManager : MonoSingleton<FacebookManager>
{
    /// <summary>
    /// Read straight from SDK state on every access, with nothing cached here.
    /// </summary>
    public bool isInit
    {
        get { return FB.IsInitialized; }
    }

    public bool isLogin
    {
        get { return FB.IsLoggedIn; }
    }

    /// <summary>
    /// Facebook user id taken from the current access token; unset until LoginComplate has run.
    /// </summary>
    public string UserId;

    /// <summary>
    /// Left empty; SDK setup happens in Start instead.
    /// </summary>
    public override void Init()
    {
    }

    void Start()
    {
        // FB.Init runs only when the SDK is not initialized yet; on both paths ActivateApp is
        // called once the SDK is ready.
        if (!FB.IsInitialized)
        {
            FB.Init(delegate ()
            {
                // Initialization is checked again here, because the completion callback also runs
                // when initialization did not succeed.
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                }
                else
                {
                    LogManager.Log("Failed to Initialize the Facebook SDK");
                }
            },
            delegate (bool isGameShown)
            {
            });
        }
        else
        {
            FB.ActivateApp();
        }
    }

    public void Login()
    {
        // A current access token skips the login dialog and goes straight to completion.
        AccessToken token = AccessToken.CurrentAccessToken;
        if (token != null)
        {
            LoginComplate();
        }
        else
        {
            var perms = new List<string>() { "public_profile", "email" };

            FB.LogInWithReadPermissions(perms, (result) =>
            {
                // Success is judged by FB.IsLoggedIn rather than by the result, so every outcome
                // that leaves the user logged out is handled as a cancel.
                if (FB.IsLoggedIn)
                {
                    LoginComplate();
                }
                else
                {
                    LogManager.Log("User cancelled login");

                    // No popup on the logo scene; elsewhere message 46202 is formatted with the
                    // result, and the OK button closes the popup through BackPopup.
                    if (!GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Logo))
                        UIPopup_Button.ShowButtonOk(string.Format(StringManager.GetMsg(46202), result), (btn) =>
                        {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                }
            });
        }
    }

    void LoginComplate()
    {
        // Both callers reach this only with a token present or after FB.IsLoggedIn is true.
        AccessToken token = AccessToken.CurrentAccessToken;
        LogManager.Log(token.UserId);
        UserId = token.UserId;

        foreach (string perm in token.Permissions)
        {
            LogManager.Log(perm);
        }

        if (GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Logo))
        {
            PlayerPrefs.SetInt("LOGINTYPE", (int)LOGIN_TYPE.FACEBOOK);
            PlayerPrefs.Save();

            IngameConnect();
        }
        else
        {
            // Off the logo scene, the Facebook id is linked to the account ACC_ID; LOGINTYPE is
            // saved only on OK, and other results leave the stored type unchanged.
            MonoSingleton<NetManager>.i.NetAccountLinked(MonoSingleton<UserDataManager>.i.ACC_ID, UserId, string.Empty, (res) =>
            {
                if (res == NET_RESULT.OK)
                {
                    PlayerPrefs.SetInt("LOGINTYPE", (int)LOGIN_TYPE.FACEBOOK);
                    PlayerPrefs.Save();

                    // Reads the value back with GUEST as the default, only for the log.
                    LogManager.Log("Acc Change : " + PlayerPrefs.GetInt("LOGINTYPE", (int)LOGIN_TYPE.GUEST));
                }
            });
        }

    }

    void IngameConnect()
    {
        // Signs in to the server with the Facebook id and an empty second argument.
        MonoSingleton<NetManager>.i.NetLogin(UserId, string.Empty, (result) =>
        {
            if (result == NET_RESULT.OK)
            {
                GameObject.Find("POPUP_LOGO").GetComponent<UIPopupLogo>().OnUserInfo();
            }

            if (result == NET_RESULT.SERVICE_CHECK)
            {
                // The notice text has backslashes turned into line breaks, and its button opens
                // the configured notice URL.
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

    /// <summary>
    /// Passes 0 to the callback on success, with or without a returned post id. A cancel or an error passes -1.
    /// </summary>
    public void ShareLink(System.Action<int> action)
    {
        // Shares the configured SHARE_LINK with an empty title and description and no photo; a
        // malformed link makes the Uri constructor throw before anything is shared.
        FB.ShareLink(
            new Uri(MonoSingleton<ConfigManager>.i.config.SHARE_LINK),
            string.Empty,
            string.Empty,
            null,
            delegate (IShareResult result)
            {
                // Cancel is tested first, so a cancelled share logs the error text even when it is
                // empty.
                if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
                {
                    LogManager.Log("ShareLink Error: " + result.Error);
                    action(-1);
                }
                else if (!String.IsNullOrEmpty(result.PostId))
                {
                    LogManager.Log(result.PostId);
                    action(0);
                }
                else
                {
                    LogManager.Log("ShareLink success!");
                    action(0);
                }
            });      
    }

}
