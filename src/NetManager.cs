/*
 * Wraps each server call in a method that builds a request record, serializes it with JsonUtility,
 * and posts it as the form fields TKEY and TDATA through the NetPost coroutine. The reply is
 * turned into a NET_RESULT for the caller's callback. NetPost uses the shared isNet flag so only
 * one request runs at a time. It also shows and hides a wait popup, applies DES encryption and
 * checksum checks when the config enables them, and gives up after WAIT_TIME seconds. On success
 * the callbacks copy reply data into UserDataManager, OpenEventManager, MoneyManager or a
 * caller-supplied GuildData before calling action. Init must run first so the base URL is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Stores;
using DG.Tweening;
using QUASAREN_DES_CIPHER;

public partial class NetManager : MonoSingleton<NetManager> {
	/// <summary>
	/// Seconds NetPost waits for a reply, measured on Time.unscaledTime so a slowed or paused
	/// timeScale does not stretch it.
	/// </summary>
	private const float WAIT_TIME = 15f;

    /// <summary>
    /// True while a NetPost coroutine owns the connection; any other NetPost waits a frame at a
    /// time until it is cleared, so requests never overlap.
    /// </summary>
    private bool isNet = false;
    /// <summary>
    /// Base address set by Init; NetPost appends the packet path to it by plain concatenation, so
    /// any separator must already end the configured URL.
    /// </summary>
    private string url = string.Empty;
    private bool bRun = false;

    /// <summary>
    /// 계정연동
    /// </summary>
    /// <param name="ACC"></param>
    /// <param name="NEW"></param>
    /// <param name="action"></param>
    public void NetAccountLinked(string ACC, string NEW, string EMAIL, Action<NET_RESULT> action) {
        // The request carries the current ACC_UKEY together with the old ID, the new ID and the
        // email.
        ACCOUNT_LINKED_POST info = new ACCOUNT_LINKED_POST();
        info.GET_ACCOUNT_CHANGE.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        info.GET_ACCOUNT_CHANGE.ACC_ID = ACC;
        info.GET_ACCOUNT_CHANGE.ACC_NEW = NEW;
        info.GET_ACCOUNT_CHANGE.ACC_EMAIL = EMAIL;

        // NetPost uses the server key whenever the client key is null or empty, so clearing it
        // here makes this request's TDATA go out under the server key; the key also stays cleared
        // for every later request.
        QUASAREN_DES_CIPHER.DES_ENCRYPT.CIPHER_ENCRYPT_CLIENT_KEY = string.Empty;

        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        // TKEY is sent as a separate form field beside TDATA, so it never goes into the JSON and
        // is never encrypted.
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        // Timeout and transport failure are checked before parsing because on those paths
        // _result_Json holds error text or nothing, not a reply body.
        StartCoroutine(NetPost("Member/Account_Change.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR);
                return;
            }

            // RETURN_V is cast straight to NET_RESULT, so any server code reaches action even when
            // the enum has no name for it, including the -1000 that NetPost substitutes for a bad
            // encrypted reply.
            ACCOUNT_LINKED_RESPONSE response = JsonUtility.FromJson<ACCOUNT_LINKED_RESPONSE>(_result_Json);
            NET_RESULT result = (NET_RESULT)response.RETURN_V;

            if(result == NET_RESULT.SUCCESS) {
                // The stored account ID switches to NEW and everything is saved before the popup,
                // so the new ID is already stored when the OK button reloads the Logo scene.
                MonoSingleton<UserDataManager>.i.ACC_ID = NEW;
                GSaveManager.AllSave();
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(46204), delegate (UIPopup_Button.BUTTON_TYPE btn) {
                    MonoSingleton<PopupManager>.i.BackPopup();
                    MonoSingleton<GSceneManager>.i.OnLoadScene(GSceneManager.SCENE_TYPE.Logo, true);
                });
            } else
            UIPopup_Button.ShowButtonOk(string.Format(StringManager.GetMsg(46202), result), delegate (UIPopup_Button.BUTTON_TYPE btn) {
                MonoSingleton<PopupManager>.i.BackPopup();
            });

            // action runs right after the popup is shown, not when it is closed, and it runs for
            // failures as well as success.
            action(result);
        }));
    }

    /// <summary>
    /// 랭킹정보(누적 리스트)
    /// </summary>
    /// <param name="action"></param>
    public void Net_rank_list(int rank_type, int serach_type, Action<NET_RESULT> action) {
        // RANK_TYPE is always sent as 0 here; the rank_type argument goes into SCORE_TYPE and
        // serach_type into ORDER_TYPE.
        ACCRUE_RANK_LIST_INFO_POST info = new ACCRUE_RANK_LIST_INFO_POST();
        info.ACCRUE_RANK_LIST_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        info.ACCRUE_RANK_LIST_INFO.RANK_TYPE = 0;
        info.ACCRUE_RANK_LIST_INFO.ORDER_TYPE = (int)serach_type;
        info.ACCRUE_RANK_LIST_INFO.SCORE_TYPE = (int)rank_type;
        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Community/Get_Accrue_Rank_list_Info.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR);
                return;
            }

            RANK_LIST_ALL_INFO_RESPONSE response = JsonUtility.FromJson<RANK_LIST_ALL_INFO_RESPONSE>(_result_Json);
            NET_RESULT result = (NET_RESULT)response.RETURN_V;
            if (result == NET_RESULT.SUCCESS) {
                // This reply fills no reward list or timer, so any values a weekly request left
                // behind are cleared to null and 0.
                MonoSingleton<UserDataManager>.i.rank_all_list = response.RANK_LIST_ALL_INFO;
                MonoSingleton<UserDataManager>.i.rank_reward_list = null;
                MonoSingleton<UserDataManager>.i.rank_myinfo.RANK = 0;
                MonoSingleton<UserDataManager>.i.rankInitTime = 0;
                // rank_myinfo.RANK was zeroed just above and stays 0 when the reply has no entry
                // for the player.
                if (response.RANK_LIST_MY_INFO.Count > 0) {
                    MonoSingleton<UserDataManager>.i.rank_myinfo = response.RANK_LIST_MY_INFO[0];
                }
            }
            action(result);
        }));
    }

    /// <summary>
    /// 랭킹정보(덱)
    /// </summary>
    /// <param name="action"></param>
    public void Net_User_Deck(string Nick, Action<NET_RESULT> action) {
        // Looks up a player by nickname; on success the first entry of the reply becomes
        // use_deck_info, and the reply is expected to hold at least one.
        ACCRUE_RANK_USER_INFO_POST info = new ACCRUE_RANK_USER_INFO_POST();
        info.ACCRUE_RANK_USER_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        info.ACCRUE_RANK_USER_INFO.USER_NICK = Nick;

        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Community/Get_Accrue_Rank_User_Info.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR);
                return;
            }

            ACCRUE_RANK_USER_INFO_RESPONSE response = JsonUtility.FromJson<ACCRUE_RANK_USER_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)response.RETURN_V;
            if (result == NET_RESULT.SUCCESS) {
                MonoSingleton<UserDataManager>.i.use_deck_info = response.ACCRUE_RANK_USER_INFO[0];
            }
            action(result);
        }));
    }

    /// <summary>
    /// 유져데이터 저장
    /// </summary>
    public void Net_Save(string data, Action<NET_RESULT, string> action) {
        USER_DATA_SAVE_INFO_POST info = new USER_DATA_SAVE_INFO_POST();
        info.USER_DATA_SAVE_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        info.USER_DATA_SAVE_INFO.DATA = data;
        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Community/Get_User_Data_Save_Info.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            // save_key stays empty unless the server reports SUCCESS, so callers get an empty key
            // on timeout, transport error or any failure code.
            string save_key = string.Empty;

            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER, save_key);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR, save_key);
                return;
            }

            USER_DATA_SAVE_INFO_RESPONSE reponse = JsonUtility.FromJson<USER_DATA_SAVE_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)reponse.RETURN_V;
            if (result == NET_RESULT.SUCCESS) {
                save_key = reponse.USER_DATA_SAVE_INFO[0].SAVE_KEY;
            }

            action(result, save_key);
        }));
    }

    /// <summary>
    /// 유져데이터 로드
    /// </summary>
    public void Net_Load(string save_key, Action<NET_RESULT, string> action) {
        USER_DATA_LOAD_INFO_POST info = new USER_DATA_LOAD_INFO_POST();
        info.USER_DATA_LOAD_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        info.USER_DATA_LOAD_INFO.SAVE_KEY = save_key;
        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Community/Get_User_Data_Load_Info.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            // data is returned empty on every path but SUCCESS; on success it is the DATA of the
            // first load entry.
            string data = string.Empty;
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER, data);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR, data);
                return;
            }

            USER_DATA_LOAD_INFO_RESPONSE reponse = JsonUtility.FromJson<USER_DATA_LOAD_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)reponse.RETURN_V;
            if (result == NET_RESULT.SUCCESS) {
                data = reponse.USER_DATA_LOAD_INFO[0].DATA;
            }

            action(result, data);
        }));
    }

    /// <summary>
    /// 열린이벤트
    /// </summary>
    public void Net_OpenEvent_Reward(string event_key, Action<NET_RESULT> action) {
        PLAY_OPEN_EVENT_REWARD_INFOO_POST info = new PLAY_OPEN_EVENT_REWARD_INFOO_POST();
        info.PLAY_OPEN_EVENT_REWARD_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        info.PLAY_OPEN_EVENT_REWARD_INFO.EVENT_UKEY = event_key;
        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        // popup is false, so this request runs without the wait popup.
        StartCoroutine(NetPost("Community/Get_Play_Open_Event_Reward_Info.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR);
                return;
            }

            PLAY_OPEN_EVENT_REWARD_INFO_RESPONSE response = JsonUtility.FromJson<PLAY_OPEN_EVENT_REWARD_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)response.RETURN_V;
            if (result == NET_RESULT.SUCCESS) {
                PLAY_OPEN_EVENT_REWARD_INFO_RESPONSE.PLAY_OPEN_EVENT_REWARD_INFO_DATA info = response.PLAY_OPEN_EVENT_REWARD_INFO[0];
                // The event counter is set from the reply's own EVENT_UKEY and CONDITION_NUM, and
                // the mail count is replaced with NEW_POST_NUM.
                MonoSingleton<OpenEventManager>.i.SetOpenEventCount(info.EVENT_UKEY, info.CONDITION_NUM);
                MonoSingleton<UserDataManager>.i.CountMail = info.NEW_POST_NUM;
            }

            action(result);
        }, false));
    }

    /// <summary>
    /// 주간랭킹정보
    /// </summary>
    /// <param name="action"></param>
    public void Net_Week_rank_list(int rank_type, int serach_type, Action<NET_RESULT> action) {
        WEEK_RANK_LIST_INFO_POST info = new WEEK_RANK_LIST_INFO_POST();
        info.GET_RANK.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        info.GET_RANK.ORDER_TYPE = (int)serach_type;
        info.GET_RANK.RANK_TYPE = (int)rank_type;
        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Community/Get_Weekly_Rank_List.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR);
                return;
            }

            RANK_LIST_ALL_INFO_RESPONSE response = JsonUtility.FromJson<RANK_LIST_ALL_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)response.RETURN_V;
            if (result == NET_RESULT.SUCCESS) {
                // Unlike the cumulative list, the weekly reply also fills the reward list and the
                // timer.
                MonoSingleton<UserDataManager>.i.rank_all_list = response.WEEKLY_RANK_LIST;
                MonoSingleton<UserDataManager>.i.rank_reward_list = response.REWARD_LIST;
                // REMAIN_MIN is multiplied by a long literal, so the product is computed as a
                // long; a reply of 90 stores 90000.
                MonoSingleton<UserDataManager>.i.rankInitTime = response.REMAIN_MIN * 1000L;
                MonoSingleton<UserDataManager>.i.rank_myinfo.RANK = 0;
                if (response.WEEKLY_RANK_MY.Count > 0) {
                    MonoSingleton<UserDataManager>.i.rank_myinfo = response.WEEKLY_RANK_MY[0];
                }
            }
            action(result);
        }));
    }


    /// <summary>
    /// Must run before any request, since NetPost builds each address as url + pktname.
    /// </summary>
    public override void Init() {
        url = MonoSingleton<ConfigManager>.i.config.URL;
    }


    private void Start() {

    }

    #region _QUASAREN_WEB_PROTOCOL
    /// <summary>
    /// Copies every dictionary entry into a WWWForm; giving WWW a form makes it send a POST that
    /// starts at once, and NetPost polls the returned object.
    /// </summary>
    private WWW POST(string url, Dictionary<string, string> post) {
       
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> post_arg in post) {
            form.AddField(post_arg.Key, post_arg.Value);
        }
        Debug.Log("---------- POST : new WWW(url, form) ");

        WWW www = new WWW(url, form);
        return www;
    }

    /// <summary>
    /// post must contain TDATA, which is read for the log line and rewritten in place when
    /// encrypting, so the caller's dictionary ends up holding the encrypted text. _resultCB runs
    /// exactly once, after the wait popup closes and isNet is cleared, and popup false skips the
    /// wait popup.
    /// </summary>
    private IEnumerator NetPost(string pktname, Dictionary<string, string> post, Action<NET_RESULT, string> _resultCB, bool popup = true) {

        // Coroutines resume on the main thread and nothing yields between this loop ending and the
        // flag being set, so no other NetPost can slip in between.
        while (isNet) {
            yield return new WaitForEndOfFrame();
        }
        isNet = true;

        if (popup) {
            MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_WAIT, true);
        }

        // Only TDATA is encrypted. The client key is used when it is set; otherwise the server key
        // is used.
        if (MonoSingleton<ConfigManager>.i.config.ENCRYPT && post.ContainsKey("TDATA")) {
            string ciperClientKey = DES_ENCRYPT.CIPHER_ENCRYPT_CLIENT_KEY;

            if (string.IsNullOrEmpty(ciperClientKey))
                post["TDATA"] = DES_ENCRYPT.EncryptString(post["TDATA"], DES_ENCRYPT.CIPHER_ENCRYPT_SERVER_KEY);
            else
                post["TDATA"] = DES_ENCRYPT.EncryptString(post["TDATA"], DES_ENCRYPT.CIPHER_ENCRYPT_CLIENT_KEY);
        }

        // The log masks the token as *** but shows TDATA as it will be sent, already encrypted
        // when encryption is on.
        LogManager.Log(string.Format("{0}{1}?tKey={2}&TDATA={3}", url, pktname, "***", post["TDATA"]));
        
        WWW www = POST(url + pktname, post);

        NET_RESULT type = NET_RESULT.SUCCESS;
        // The deadline is now plus 15 seconds of unscaled time; if the reply is not done by then,
        // the loop stops with TIME_OVER while the request may still be running.
        float time = Time.unscaledTime + WAIT_TIME;
        while (!www.isDone) {
            if (time < Time.unscaledTime) {
                type = NET_RESULT.TIME_OVER;
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        bool berror = !string.IsNullOrEmpty(www.error);
        string json = string.Empty;
        if (berror) {
            type = NET_RESULT.ERROR;
            json = www.error;
        } else {
            if (MonoSingleton<ConfigManager>.i.config.ENCRYPT) {
                LogManager.Log("ENCRYPT : " + www.text);
                
                // An encrypted reply is expected to have at least two comma-separated parts. All
                // parts go to IsCheckSum together, but only the first is decrypted, always with
                // the server key. Fewer than two parts, a failed checksum or a decryption
                // exception each yield the same small JSON with RETURN_V of -1000, while type
                // stays SUCCESS, so callers parse it and pass that code on.
                string[] text = www.text.Split(',');
                bool bValid = false;
                if (text.Length < 2) {
                    json = "{\"RETURN_V\":-1000 }";
                } else {
                    // Spaces in the first part are turned into '+' before it reaches both the
                    // checksum and the decryption.
                    text[0] = text[0].Replace(' ', '+');
                    bValid = DES_ENCRYPT.IsCheckSum(text);
                    if (bValid) {
                        try {
                            json = DES_DECRYPT.DecryptString(text[0], DES_ENCRYPT.CIPHER_ENCRYPT_SERVER_KEY);
                        } catch (Exception e) {
                            LogManager.LogError(e.Message);
                            json = "{\"RETURN_V\":-1000}";
                        }
                    } else {
                        json = "{\"RETURN_V\":-1000 }";
                    }
                }
            } else {
                // Plain replies are used as they arrive; after a timeout, while the request is
                // still running, json is left empty.
                json = www.isDone ? www.text : string.Empty;
            }            
        }

        if (popup) {
            MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WAIT);
        }

        // isNet is cleared before the callback, so a request started from inside the callback
        // passes the wait loop at once instead of waiting a frame.
        isNet = false;
        _resultCB(type, json);
    }
    #endregion

    /// <summary>
    /// 에러 팝업
    /// </summary>
    /// <param name="result"></param>
    public void ErrorPopup(NET_RESULT result) {

        // SUCCESS shows nothing. Negative codes get one of two fixed messages: TIME_OVER has its
        // own, and every other negative code shares one. Other codes show the text
        // StringManager.Net holds for that number, or message 1002 formatted with the number when
        // there is none; for example, a code of 37 with no entry shows message 1002 with 37 filled
        // in.
        if (result == NET_RESULT.SUCCESS) {

            return;
        }

        if ((int)result < 0) {
            if (result == NET_RESULT.TIME_OVER) {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(1003), delegate (UIPopup_Button.BUTTON_TYPE type) {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
            } else
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(1001), delegate (UIPopup_Button.BUTTON_TYPE type) {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });

            return;
        }

        if(StringManager.Net.IsData((int)result))
            UIPopup_Button.ShowButtonOk(StringManager.GetNet((int)result), delegate (UIPopup_Button.BUTTON_TYPE type) {
                MonoSingleton<PopupManager>.i.BackPopup();
            });
        else
            UIPopup_Button.ShowButtonOk(string.Format(StringManager.GetMsg(1002), (int)result), delegate (UIPopup_Button.BUTTON_TYPE type) {
                MonoSingleton<PopupManager>.i.BackPopup();
            });
    }

    public void Net_Day_Enter(Action<NET_RESULT> action) {
        // The request carries only ACC_UKEY.
        DAY_STAGE_ENTRY_START_INFO_POST info = new DAY_STAGE_ENTRY_START_INFO_POST();
        info.STAGE_ENTRY_START_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Stage/Get_Stage_Daily_Entry_Start_Info.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR);
                return;
            }

            DAY_STAGE_ENTRY_START_INFO_RESPONSE response = JsonUtility.FromJson<DAY_STAGE_ENTRY_START_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)response.RETURN_V;
            if (result == NET_RESULT.SUCCESS) {
                // On success the daily entry flag STAGE_DAILY_ENTRY_NOW is set to 1 locally; only
                // RETURN_V is read from the reply.
                MonoSingleton<UserDataManager>.i.match_info.STAGE_DAILY_ENTRY_NOW = 1;
            }

            action(result);
        }));
    }


    public void Net_Day_Update(int stage, Action<NET_RESULT> action) {
        DAY_STAGE_ENTRY_UPDATE_INFO_POST info = new DAY_STAGE_ENTRY_UPDATE_INFO_POST();
        info.STAGE_ENTRY_UPDATE_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        info.STAGE_ENTRY_UPDATE_INFO.STAGE_NOW = stage;
        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Stage/Get_Stage_Daily_Entry_Update_Info.aspx", post, delegate (NET_RESULT type, string _result_Json) {

            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR);
                return;
            }

            DAY_STAGE_ENTRY_UPDATE_INFO_RESPONSE response = JsonUtility.FromJson<DAY_STAGE_ENTRY_UPDATE_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)response.RETURN_V;
            if (result == NET_RESULT.SUCCESS) {
                // day_stage takes the stage that was sent, not a value from the reply.
                MonoSingleton<UserDataManager>.i.day_stage = stage;
            }

            action(result);
        }));
    }

    public void Net_Day_RankList(Action<NET_RESULT> action) {
        DAY_STAGE_RANK_LIST_INFO_POST info = new DAY_STAGE_RANK_LIST_INFO_POST();
        info.STAGE_RANK_LIST_INFO.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        string json = JsonUtility.ToJson(info);

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Stage/Get_Stage_Daily_Rank_list_Info.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR);
                return;
            }

            DAY_RANK_LIST_INFO_RESPONSE response = JsonUtility.FromJson<DAY_RANK_LIST_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)response.RETURN_V;
            if (result == NET_RESULT.SUCCESS) {
                // The daily rank list is replaced as a whole on success and left unchanged
                // otherwise.
                MonoSingleton<UserDataManager>.i.day_rank_list = response.RANK_LIST_INFO;
            }

            action(result);
        }));
    }

    #region _GUILD

    /// <summary>
    /// Maps the server's GUILD_CLASS number to a tribe: 1 HUMAN, 2 FURRY, 3 DEMON, 4 UNDEAD; any
    /// other number, such as 0 or 7, falls back to HUMAN.
    /// </summary>
    public CHARACTER_TRIBE getTribe(int nClass) {
        switch (nClass) {
            case 1: return CHARACTER_TRIBE.HUMAN;
            case 2: return CHARACTER_TRIBE.FURRY;
            case 3: return CHARACTER_TRIBE.DEMON;
            case 4: return CHARACTER_TRIBE.UNDEAD;
        }
        return CHARACTER_TRIBE.HUMAN;
    }

    /// <summary>
    /// Inverse of the mapping above, used when sending; an unlisted tribe is sent as 1 and so reads
    /// back as HUMAN.
    /// </summary>
    public int getTribe(CHARACTER_TRIBE eTribe) {
        switch (eTribe) {
            case CHARACTER_TRIBE.HUMAN: return 1;
            case CHARACTER_TRIBE.FURRY: return 2;
            case CHARACTER_TRIBE.DEMON: return 3;
            case CHARACTER_TRIBE.UNDEAD: return 4;
        }
        return 1;
    }

    /// <summary>
    /// GUILD_TYPE 1 is AUTO and 2 is APPROVAL; anything else is treated as AUTO.
    /// </summary>
    public GUILD_JOIN getJoin(int nType) {
        switch (nType) {
            case 1: return GUILD_JOIN.AUTO;
            case 2: return GUILD_JOIN.APPROVAL;
        }
        return GUILD_JOIN.AUTO;
    }

    /// <summary>
    /// Inverse of getJoin(int); any join value other than APPROVAL is sent as 1.
    /// </summary>
    public int getJoin(GUILD_JOIN eJoin) {
        switch (eJoin) {
            case GUILD_JOIN.AUTO: return 1;
            case GUILD_JOIN.APPROVAL: return 2;
        }
        return 1;
    }

    /// <summary>
    /// Only 2 and 3 map to MANAGER and MASTER; every other number, including 1, 0 or a negative,
    /// gives NORMAL.
    /// </summary>
    public GUILD_GRADE getGrade(int nType) {
        switch (nType) {
            default: return GUILD_GRADE.NORMAL;
            case 2: return GUILD_GRADE.MANAGER;
            case 3: return GUILD_GRADE.MASTER;
        }
    }

    /// <summary>
    /// Inverse of getGrade(int); NORMAL and any unlisted grade are sent as 1.
    /// </summary>
    public int getGrade(GUILD_GRADE eGrade) {
        switch (eGrade) {
            default: return 1;
            case GUILD_GRADE.MANAGER: return 2;
            case GUILD_GRADE.MASTER: return 3;
        }
    }

    /// <summary>
    /// ACC_UKEY comes from the caller rather than UserDataManager, and searchName is sent as
    /// GUILD_NAME along with the page number.
    /// </summary>
    public void NetGuildList(int nPage, string searchName, string ACC_UKEY, Action <NET_RESULT, int, List<GuildData>> action) {
        GUILD_LIST_POST info = new GUILD_LIST_POST();
        info.GUILD_LIST.PAGE = nPage;
        info.GUILD_LIST.GUILD_NAME = searchName;
        info.GUILD_LIST.ACC_UKEY = ACC_UKEY;
        string json = JsonUtility.ToJson(info);
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Guild/Guild_List.aspx", post, delegate (NET_RESULT type, string _result_Json) {
            // The empty list and zero total are what action receives on timeout, on error, or when
            // the server returns a failure code.
            List<GuildData>  list = new List<GuildData>();
            int nTotal = 0;
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER, nTotal, list);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR, nTotal, list);
                return;
            }

            GUILD_LIST_RESPONSE response = JsonUtility.FromJson<GUILD_LIST_RESPONSE>(_result_Json);
            NET_RESULT result = (NET_RESULT)response.RETURN_V;
            int nGuildTotalandMax = 0;
            if (result == NET_RESULT.SUCCESS) {

                // GUILD_ATTR[0] holds values shared by the whole page: GUILD_NUMS is the count
                // action receives, and USER_MAXS sets every guild's member cap.
                nTotal = response.GUILD_ATTR[0].GUILD_NUMS;

                for (int i = 0, cnt = response.GUILD_LIST.Count; i < cnt; i++) {
                    GUILD_LIST_RESPONSE.GUILD_LIST_DATA info = response.GUILD_LIST[i];
                    // A USER_MAXS below 1 is replaced by 30, so a reply of 0 gives each guild a
                    // cap of 30, while 50 stays 50.
                    list.Add(new GuildData() {
                        ID = info.GUILD_UKEY,
                        m_eTribe = getTribe(info.GUILD_CLASS),
                        m_strName = info.GUILD_NAME,
                        m_lTotalPoint = info.GUILD_POINT,
                        m_strNotice = info.GUILD_INTRO,
                        m_nMemberCnt = info.MEMBER_NUMS,
                        m_eJoin = getJoin(info.GUILD_TYPE),
                        m_nMaxMember = response.GUILD_ATTR[0].USER_MAXS < 1 ? 30 : response.GUILD_ATTR[0].USER_MAXS
                    });
                }
                nGuildTotalandMax = response.GUILD_ATTR[0].GUILD_NUMS;
            }
            action(result, nGuildTotalandMax, list);

        }));
    }

    /// <summary>
    /// Join type and tribe are converted with getJoin and getTribe before sending. pGuild is the
    /// caller's object and is filled in place on success before action runs.
    /// </summary>
    public void NetGuildCreate(string guildname, string notice, GUILD_JOIN join, CHARACTER_TRIBE tribe, GuildData pGuild, Action<NET_RESULT> action)
    {
        GUILD_CREATE_POST info = new GUILD_CREATE_POST();
        info.GUILD_CREATE.ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY;
        info.GUILD_CREATE.GUILD_NAME = guildname;
        info.GUILD_CREATE.GUILD_INTRO = notice;
        info.GUILD_CREATE.GUILD_TYPE = getJoin(join);
        info.GUILD_CREATE.GUILD_CLASS = getTribe(tribe);
        string json = JsonUtility.ToJson(info);
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("TKEY", MonoSingleton<UserDataManager>.i.TKEY);
        post.Add("TDATA", json);

        StartCoroutine(NetPost("Guild/Guild_Create.aspx", post, delegate (NET_RESULT type, string _result_Json) {
           
            if (type == NET_RESULT.TIME_OVER) {
                action(NET_RESULT.TIME_OVER);
                return;
            }
            if (type == NET_RESULT.ERROR) {
                action(NET_RESULT.ERROR);
                return;
            }

            GUILD_CREATE_RESPONSE response = JsonUtility.FromJson<GUILD_CREATE_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)response.RETURN_V;
            
            if(result == NET_RESULT.SUCCESS) {
                // The gem balance is overwritten with USER_GEM from the reply rather than reduced
                // locally.
                MonoSingleton<MoneyManager>.i.SetMoney(MONEY_TYPE.GEM, response.USER_GEM);
                pGuild.m_nRank = 0;
                pGuild.m_eTribe = tribe;
                pGuild.m_eJoin = join;
                pGuild.m_strName = guildname;
                pGuild.m_strNotice = notice;
                pGuild.m_nMemberCnt = 1;
                // The creator is appended to m_MemberList as MASTER with 0 points and the current
                // level. The list is not cleared here, while m_nMemberCnt is set to 1.
                pGuild.m_MemberList.Add(new Guild_User_Info() {
                    ACC_UKEY = MonoSingleton<UserDataManager>.i.ACC_UKEY,
                    m_strName = MonoSingleton<UserDataManager>.i.ACC_NICK,
                    m_nLV = MonoSingleton<UserDataManager>.i.level,
                    m_eGrade = GUILD_GRADE.MASTER,
                    m_lPoint = 0
                });
            }

            action(result);
        }));

    }

    #endregion

}
