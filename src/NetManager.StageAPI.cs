/*
 * Fetches the account's open-event and match state through the NetPost coroutine, posting ACC_UKEY
 * as TDATA with TKEY. On an OK RETURN_V the first USER_STAGE_OPEN_EVENT_INFO entry becomes
 * UserDataManager.match_info and its PvP rank info is passed to SetPvpRank. The game-wide and
 * per-user event lists then go to OpenEventManager. TIME_OVER and ERROR skip parsing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

#region StageOpenEvent
public partial class NetManager : MonoSingleton<NetManager>
{
    public void Net_Open_Event(System.Action<NET_RESULT> action)
    {
        STAGE_OPEN_EVENT_INFO_POST _POST = new STAGE_OPEN_EVENT_INFO_POST();
        _POST.STAGE_OPEN_EVENT_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Open_Event_Info.aspx", _wwwForm, (type, _result_Json) =>
        {
            //네트워크 에러
            if (type == NET_RESULT.TIME_OVER)
            {
                action(NET_RESULT.TIME_OVER);
                return;
            }

            //네트워크 에러
            if (type == NET_RESULT.ERROR)
            {
                action(NET_RESULT.ERROR);
                return;
            }

            STAGE_OPEN_EVENT_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<STAGE_OPEN_EVENT_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                UserDataManager.i.match_info = _RESPONSE.USER_STAGE_OPEN_EVENT_INFO[0];
                // SetPvpRank reads from match_info, which is assigned on the line above, so these
                // two steps must stay in this order.
                UserDataManager.i.SetPvpRank(UserDataManager.i.match_info.STAGE_PVP_RANK_INFO);
                OpenEventManager.i.SetOpenEvent(_RESPONSE.GAME_PLAY_OPEN_EVENT_INFO);
                OpenEventManager.i.SetOpenEventCount(_RESPONSE.USER_PLAY_OPEN_EVENT_INFO);
            }

            action(result);
        }, true));
    }
}
#endregion StageOpenEvent
