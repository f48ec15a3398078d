/*
 * Sends the daily-quest reset, daily-quest reward and achievement reward requests for the current
 * account, and copies the server's answer into the local managers. Each method fills a request
 * object with UserDataManager's ACC_UKEY. It serializes that object with JsonUtility into the
 * TDATA form field next to TKEY and hands the form to the NetPost coroutine with a callback. The
 * callback passes TIME_OVER and ERROR on unchanged. Otherwise it parses the reply, turns RETURN_V
 * into a NET_RESULT, applies balances and completion flags only when that result is OK, and then
 * reports the result to the caller's action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

#region DailyMission
public partial class NetManager : MonoSingleton<NetManager>
{
    public void Net_Daily_Quest_Reset(System.Action<NET_RESULT> action)
    {
        DAILY_QUEST_RESET_INFO_POST _POST = new DAILY_QUEST_RESET_INFO_POST();
        _POST.DAILY_QUEST_RESET_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        // The request runs as a coroutine, so this method returns at once and action runs later
        // from the callback. Each path through the callback calls action once and then stops.
        StartCoroutine(NetPost("Community/Get_Daily_Quest_Reset_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            // This line is reached only when the transport reported neither TIME_OVER nor ERROR,
            // so the body is parsed as this response shape. RETURN_V carries the server's own
            // status, which can still be something other than OK.
            DAILY_QUEST_RESET_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<DAILY_QUEST_RESET_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                // The first entry is read only on OK, so the server is expected to send at least
                // one. The server's GEM figure is handed to SetMoney as given.
                DAILY_QUEST_RESET_INFO_RESPONSE.DAILY_QUEST_RESET_INFO_DATA info = _RESPONSE.DAILY_QUEST_RESET_INFO[0];
                MoneyManager.i.SetMoney(MONEY_TYPE.GEM, info.GEM);
            }

            // Non-OK server codes also reach the caller here, with no local state changed.
            action(result);
        }, true));
    }

    public void Net_Daily_Quest_Reward(int reward_id, System.Action<NET_RESULT> action)
    {
        DAILY_QUEST_REWARD_INFO_POST _POST = new DAILY_QUEST_REWARD_INFO_POST();
        _POST.DAILY_QUEST_REWARD_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        // reward_id goes to the server as REWARD_ID. The completion flag below uses the REWARD_ID
        // echoed back in the reply, not this argument.
        _POST.DAILY_QUEST_REWARD_INFO.REWARD_ID = reward_id;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Community/Get_Daily_Quest_Reward_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            DAILY_QUEST_REWARD_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<DAILY_QUEST_REWARD_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                DAILY_QUEST_REWARD_INFO_RESPONSE.DAILY_QUEST_REWARD_INFO_DATA info = _RESPONSE.DAILY_QUEST_REWARD_INFO[0];
                MoneyManager.i.SetMoney(MONEY_TYPE.GEM, info.GEM);
                MoneyManager.i.SetMoney(MONEY_TYPE.RUBY, info.RUBY);
                MissionManager.i.SetDailyQuestComplete(info.REWARD_ID);

                // The stored mail count is compared before it is overwritten, so the new-message
                // sound plays only when NEW_POST_NUM differs, e.g. 3 stored and 4 returned.
                // Swapping this check and the assignment below would mean it never plays.
                if (UserDataManager.i.CountMail != info.NEW_POST_NUM)
                { 
                    SoundManager.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "new_message", false),
                        1f, "mp3");
                }

                UserDataManager.i.CountMail = info.NEW_POST_NUM;
            }

            action(result);
        }, true));
    }
}
#endregion DailyMission

#region AchieveMission
public partial class NetManager : MonoSingleton<NetManager>
{
    public void Net_Achieve_Reward(int reward_type, int reward_id, System.Action<NET_RESULT> action)
    {
        ACHIEVE_REWARD_INFO_POST _POST = new ACHIEVE_REWARD_INFO_POST();
        _POST.ACHIEVE_REWARD_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        // reward_type is sent as TYPE and is reused locally when the achievement is marked
        // complete, while the id for that comes from the reply.
        _POST.ACHIEVE_REWARD_INFO.TYPE = reward_type;
        _POST.ACHIEVE_REWARD_INFO.REWARD_ID = reward_id;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Community/Get_Achieve_Reward_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            ACHIEVE_REWARD_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<ACHIEVE_REWARD_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                ACHIEVE_REWARD_INFO_RESPONSE.ACHIEVE_REWARD_INFO_DATA info = _RESPONSE.ACHIEVE_REWARD_INFO[0];
                MoneyManager.i.SetMoney(MONEY_TYPE.GEM, info.GEM);
                MoneyManager.i.SetMoney(MONEY_TYPE.RUBY, info.RUBY);
                // GEM and RUBY are set from the first reply entry before the completion flag, and
                // only when RETURN_V was OK.
                MissionManager.i.SetAchieveComplete(reward_type, info.REWARD_ID);
            }

            action(result);
        }, true));
    }
}
#endregion AchieveMission
