/*
 * Buys relics from the relic shop and refreshes the shop's offers, copying the server's answer
 * into MaterialManager, MoneyManager and RelicsManager. Both requests carry ACC_UKEY as JSON in
 * TDATA beside TKEY and go through the NetPost coroutine. TIME_OVER and ERROR are passed to action
 * without parsing. On an OK RETURN_V the local values are set from the reply, and
 * RelicsManager.Save runs once after all changes, before action is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class NetManager : MonoSingleton<NetManager>
{
    public void Net_Relics_Shop_Buy(int item_id, bool inven, System.Action<NET_RESULT> action)
    {
        ITEM_SHOP_RELIC_BUY_INFO_POST _POST = new ITEM_SHOP_RELIC_BUY_INFO_POST();
        _POST.ITEM_SHOP_RELIC_BUY_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;
        _POST.ITEM_SHOP_RELIC_BUY_INFO.ITEM_ID = item_id;
        // inven chooses the BUY_TYPE code: Shop.TYPE.INVEN when true, Shop.TYPE.RELICS otherwise.
        _POST.ITEM_SHOP_RELIC_BUY_INFO.BUY_TYPE = (inven) ? (int)Shop.TYPE.INVEN : (int)Shop.TYPE.RELICS;

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Item/Get_Item_Shop_Relic_Buy_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            ITEM_SHOP_RELIC_BUY_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<ITEM_SHOP_RELIC_BUY_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                // The four relic material values come from the first reply entry, so at least one
                // entry must be present on OK.
                ITEM_SHOP_RELIC_BUY_INFO_RESPONSE.ITEM_SHOP_RELIC_BUY_INFO_DATA data = _RESPONSE.ITEM_SHOP_RELIC_BUY_INFO[0];

                //재화 상태 갱신
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.CLOTH, data.RELIC_CLOTH);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.LEATHER, data.RELIC_LEATHER);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.IRON, data.RELIC_IRON);
                MaterialManager.i.SetMaterial(MATERIAL_TYPE.PARTS, data.RELIC_PARTS);

                //아이템 추가
                foreach (var item in _RESPONSE.ITEM_ADD_INFO)
                {
                    // Every item in ITEM_ADD_INFO is registered. An EQUIP of 1 puts it in the
                    // relic slot and any other value puts it in the inventory, so the slot comes
                    // from the reply rather than from the inven argument.
                    RelicsManager.i.RelicsShopBuy(item.UKEY, item.ID, item.GRADE, (item.EQUIP == 1) ? SLOT_TYPE.RELIC : SLOT_TYPE.INVEN);
                }

                // Save is called once after the loop rather than once per item.
                RelicsManager.i.Save();
            }

            action(result);
        }, true));
    }

    public void Net_Relics_Shop_Refresh(System.Action<NET_RESULT> action)
    {
        ITEM_SHOP_RELIC_REFRESH_INFO_POST _POST = new ITEM_SHOP_RELIC_REFRESH_INFO_POST();
        _POST.ITEM_SHOP_RELIC_REFRESH_INFO.ACC_UKEY = UserDataManager.i.ACC_UKEY;

        // IDs are gathered from the equipped list first and then from the inventory, skipping
        // repeats, so each ID appears once in first-seen order. For example, equipped 5,3,5 and
        // inventory 3,8 give 5,3,8.
        List<int> relicList = new List<int>();
        foreach (var item in RelicsManager.i.RelicsList)
        {
            if (relicList.Contains(item.ID)) continue;
            relicList.Add(item.ID);
        }
        foreach (var item in RelicsManager.i.RelicsInvenList)
        {
            if (relicList.Contains(item.ID)) continue;
            relicList.Add(item.ID);
        }

        // Starting from empty, the first ID is written bare and later ones get a leading comma, so
        // the example above becomes "5,3,8". Having no relics sends an empty string.
        _POST.ITEM_SHOP_RELIC_REFRESH_INFO.EXIST_ITEM_INFO = string.Empty;
        foreach (int ID in relicList)
        {
            if(string.IsNullOrEmpty(_POST.ITEM_SHOP_RELIC_REFRESH_INFO.EXIST_ITEM_INFO))
            {
                _POST.ITEM_SHOP_RELIC_REFRESH_INFO.EXIST_ITEM_INFO = ID.ToString();
            }
            else
            {
                _POST.ITEM_SHOP_RELIC_REFRESH_INFO.EXIST_ITEM_INFO += "," + ID.ToString();
            }
        }

        string _TDATA = JsonUtility.ToJson(_POST);

        Dictionary<string, string> _wwwForm = new Dictionary<string, string>()
        {
            {"TKEY", UserDataManager.i.TKEY},
            {"TDATA", _TDATA},
        };

        StartCoroutine(NetPost("Item/Get_Item_Shop_Relic_Refresh_Info.aspx", _wwwForm, (type, _result_Json) =>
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

            ITEM_SHOP_RELIC_REFRESH_INFO_RESPONSE _RESPONSE = JsonUtility.FromJson<ITEM_SHOP_RELIC_REFRESH_INFO_RESPONSE>(_result_Json);

            NET_RESULT result = (NET_RESULT)_RESPONSE.RETURN_V;
            if (result == NET_RESULT.OK)
            {
                ITEM_SHOP_RELIC_REFRESH_INFO_RESPONSE.ITEM_SHOP_RELIC_REFRESH_INFO_DATA data = _RESPONSE.ITEM_SHOP_RELIC_REFRESH_INFO[0];

                //재화 갱신
                MoneyManager.i.SetMoney(MONEY_TYPE.GEM, data.GEM);

                //렐릭 상점 구매여부 갱신
                if (!string.IsNullOrEmpty(data.SHOP_BUY_EQUIP_INFO))
                {
                    // An empty SHOP_BUY_EQUIP_INFO skips this call and leaves the current purchase
                    // state as it was.
                    RelicsManager.i.RelicsShopRefresh(data.SHOP_BUY_EQUIP_INFO);
                }

                //상점 갱신 시간
                if (!string.IsNullOrEmpty(data.SHOP_BUY_REFRESH_TIME))
                {
                    // The refresh time arrives as a yyyyMMddHHmmss string and is converted to
                    // milliseconds for changTime.
                    GDateTime shopChangeTime = new GDateTime(data.SHOP_BUY_REFRESH_TIME, "yyyyMMddHHmmss");
                    RelicsManager.i.changTime = shopChangeTime.GetTimeMilliSecond();

                    #region 오픈이벤트
                    if (OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_TIME))
                    {
                        long time = OpenEventManager.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_TIME);
                        // The event value is scaled by 60 and then by 1000, treating it as minutes
                        // turned into milliseconds. A value of 30 therefore moves changTime
                        // 1,800,000 ms earlier.
                        RelicsManager.i.changTime -= time * 60 * 1000;
                    }
                    #endregion 오픈이벤트
                }
                else
                {
                    // With no refresh time in the reply, changTime is cleared to 0, and the
                    // open-event adjustment is skipped.
                    RelicsManager.i.changTime = 0;
                }

                RelicsManager.i.Save();
            }

            action(result);
        }, true));
    }
}
