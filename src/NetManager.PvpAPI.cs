/*
 * Drives the PvP flow against the server: entering a league match, reporting its outcome, swapping
 * the opponent, resetting the entry count, fetching the rank and history lists, and saving the
 * player's deck. Each call posts ACC_UKEY-based JSON as TDATA with TKEY through NetPost. On an OK
 * RETURN_V it writes the reply into UserDataManager and HeroManager before calling action.
 * Net_PVP_Enter stores the match data in UserDataManager.rank_info, which Net_PVP_Complete and
 * Net_PVP_Change_UserInfo then read or update, so a successful enter must come first. Transport
 * TIME_OVER and ERROR are passed straight to action without parsing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

#region Pvp
public partial class NetManager : MonoSingleton<NetManager>
{
    public void Net_PVP_Enter(int league, System.Action<NET_RESULT> action)
    { 
        PVP_ENTRY_START_INFO_POST _POST = new PVP_ENTRY_START_INFO_POST();
        _POST.STAGE_ENTRY_START_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        // The post object's field is named STAGE_ENTRY_START_INFO. The league is sent here and
        // kept as selectLeague only on success.
        _POST.STAGE_ENTRY_START_INFO.LEAGUE = league;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Pvp_Entry_Start_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            PVP_ENTRY_START_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<PVP_ENTRY_START_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                // The whole first reply entry becomes rank_info, the match state that the complete
                // and opponent-change calls depend on. Its PVP_USER_HERO_DECK is then loaded as
                // the enemy deck.
                UserDataManager.i.selectLeague = league;
                UserDataManager.i.rank_info = _RESPONSE.STAGE_ENTRY_START_INFO[0];
                HeroManager.i.SetEnemyPveDeck(UserDataManager.i.rank_info.PVP_USER_HERO_DECK);
            }

            action(result);
        }, true));
    }

    public void Net_PVP_Complete(int league, bool win, int play_time, System.Action<NET_RESULT> action)
    {
        PVP_ENTRY_END_INFO_POST _POST = new PVP_ENTRY_END_INFO_POST();
        _POST.STAGE_ENTRY_END_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        _POST.STAGE_ENTRY_END_INFO.LEAGUE = league;
        // STAGE_CREATE_UKEY comes from the rank_info stored by Net_PVP_Enter, so a successful
        // enter has to precede this call.
        _POST.STAGE_ENTRY_END_INFO.STAGE_UKEY = UserDataManager.i.rank_info.STAGE_CREATE_UKEY;
        // The bool is sent as an int, 1 for a win and 0 for a loss. play_time is passed through
        // unchanged as COMPLETE_TIME.
        _POST.STAGE_ENTRY_END_INFO.RESULT = (win) ? 1 : 0;
        _POST.STAGE_ENTRY_END_INFO.COMPLETE_TIME = play_time;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        // Unlike the other calls in this file, the last NetPost argument here is false.
        StartCoroutine(NetPost("Stage/Get_Stage_Pvp_Entry_End_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            PVP_ENTRY_END_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<PVP_ENTRY_END_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                PVP_ENTRY_END_INFO_RESPONSE.PVP_ENTRY_END_INFO_DATA info = _RESPONSE.STAGE_ENTRY_END_INFO[0];
                MoneyManager.i.SetMoney(MONEY_TYPE.GEM, info.GEM);
                // Only the player's own rank and point fields of rank_info are updated. The
                // opponent fields stay as the enter call left them.
                UserDataManager.i.rank_info.USER_RANK = info.RANK;
                UserDataManager.i.rank_info.USER_POINT = info.POINT;

                //재획득방지(랭킹보상)
                UserDataManager.i.WIN_POINT = info.WIN_POINT;
                // WIN_POINT and LOSE_POINT are overwritten with the server's values, not added to.
                UserDataManager.i.LOSE_POINT = info.LOSE_POINT;

                // The local play counter changes only after the server accepted the result, using
                // the same win flag that was sent.
                UserDataManager.i.setPvpPlayDataCnt(win);
            }

            action(result);
        }, false));
    }

    public void Net_PVP_Change_UserInfo(int league, System.Action<NET_RESULT> action)
    {
        PVP_ENTRY_CHANGE_USER_INFO_POST _POST = new PVP_ENTRY_CHANGE_USER_INFO_POST();
        _POST.STAGE_ENTRY_CHANGE_USER_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        _POST.STAGE_ENTRY_CHANGE_USER_INFO.LEAGUE = league;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Pvp_Entry_Change_User_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            PVP_ENTRY_CHANGE_USER_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<PVP_ENTRY_CHANGE_USER_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                PVP_ENTRY_CHANGE_USER_INFO_RESPONSE.PVP_ENTRY_CHANGE_USER_INFO_DATA info = _RESPONSE.STAGE_ENTRY_CHANGE_USER_INFO[0];
                MoneyManager.i.SetMoney(MONEY_TYPE.GEM, info.GEM);

                // The opponent fields are replaced one by one instead of swapping the whole
                // object. This keeps the player's STAGE_CREATE_UKEY, rank and points from the
                // enter call.
                UserDataManager.i.rank_info.PVP_USER_NICK = info.PVP_USER_NICK;
                UserDataManager.i.rank_info.PVP_USER_RANK = info.PVP_USER_RANK;
                UserDataManager.i.rank_info.PVP_USER_WIN = info.PVP_USER_WIN;
                UserDataManager.i.rank_info.PVP_USER_LOSE = info.PVP_USER_LOSE;
                UserDataManager.i.rank_info.PVP_USER_ACCRUE_MEDAL = info.PVP_USER_ACCRUE_MEDAL;
                UserDataManager.i.rank_info.PVP_REVIVE_HERO = info.PVP_REVIVE_HERO;
                UserDataManager.i.rank_info.PVP_USER_HERO_DECK = info.PVP_USER_HERO_DECK;
                // The enemy deck is reloaded from the same string just stored, keeping HeroManager
                // in step with rank_info.
                HeroManager.i.SetEnemyPveDeck(info.PVP_USER_HERO_DECK);
            }

            action(result);
        }, true));
    }

    public void Net_PVP_Reset(System.Action<NET_RESULT> action)
    {
        PVP_ENTRY_RESET_INFO_POST _POST = new PVP_ENTRY_RESET_INFO_POST();
        _POST.STAGE_ENTRY_RESET_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Pvp_Entry_Reset_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            PVP_ENTRY_RESET_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<PVP_ENTRY_RESET_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                PVP_ENTRY_RESET_INFO_RESPONSE.PVP_ENTRY_RESET_INFO_DATA info = _RESPONSE.STAGE_ENTRY_RESET_INFO[0];
                MoneyManager.i.SetMoney(MONEY_TYPE.GEM, info.GEM);
                // Both values are set locally rather than read from the reply, whose only field
                // used here is GEM.
                UserDataManager.i.PVP_ENTER_NUM = Local_Info.PVP_ENTER_MAX;
                UserDataManager.i.PVP_ENTER_TIME = 0;
            }

            action(result);
        }, true));
    }

    public void Net_PVP_RankList(int league, System.Action<NET_RESULT> action)
    {
        PVP_RANK_LIST_INFO_POST _POST = new PVP_RANK_LIST_INFO_POST();
        _POST.STAGE_RANK_LIST_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        _POST.STAGE_RANK_LIST_INFO.LEAGUE = league;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Pvp_Rank_list_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            PVP_RANK_LIST_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<PVP_RANK_LIST_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                // The received list replaces rank_list as a whole. A non-OK result leaves the
                // previous list in place.
                UserDataManager.i.rank_list = _RESPONSE.RANK_LIST_INFO;
            }

            action(result);
        }, true));
    }

    public void Net_PVP_History(System.Action<NET_RESULT> action)
    {
        STAGE_HISTORY_LIST_INFO_POST _POST = new STAGE_HISTORY_LIST_INFO_POST();
        _POST.STAGE_HISTORY_LIST_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Pvp_History_list_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            HISTORY_LIST_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<HISTORY_LIST_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                // As with the rank list, a non-OK result keeps the old rank_history.
                UserDataManager.i.rank_history = _RESPONSE.HISTORY_LIST_INFO;
            }

            action(result);
        }, true));
    }

    public void Net_PVP_Deck_Save(int league, List<HeroPvp> heroPvpList, System.Action<NET_RESULT> action)
    {
        STAGE_HERO_DECK_SAVE_INFO_POST _POST = new STAGE_HERO_DECK_SAVE_INFO_POST();
        _POST.STAGE_HERO_DECK_SAVE_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        // The league argument is sent in this request's TYPE field.
        _POST.STAGE_HERO_DECK_SAVE_INFO.TYPE = league;

        string data = string.Empty;
        // Each hero becomes "ukey,ID,LEVEL,WING", and heroes are joined by "|", e.g. two heroes
        // give "11,3,5,0|12,7,2,1". The bar is added only once data is non-empty, so there is no
        // leading separator, and an empty list sends an empty string.
        foreach (var hero in heroPvpList)
        {
            string tmp = string.Format("{0},{1},{2},{3}", hero.ukey, hero.ID, hero.LEVEL, hero.WING);
            if (!string.IsNullOrEmpty(data))
                data += "|";
            data += tmp;
        }
        _POST.STAGE_HERO_DECK_SAVE_INFO.HERO_DECK_INFO = data;


        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Stage/Get_Stage_Hero_Deck_Save_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            // The reply is parsed with the history response type only to read RETURN_V. Nothing
            // else in it is used and no local state changes.
            HISTORY_LIST_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<HISTORY_LIST_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;

            action(result);
        }, true));
    }
}
#endregion Pvp
