/*
 * Drives one cash-shop row. SetData takes a ShopData.Data entry, looks up its ShopDB record and
 * fills the icon, texts, event badge and price label, while Start wires the buy button. Two kinds
 * of record get extra state: NORMAL records with a purchase limit set isbuy from the user's buy
 * count, and MONTH records fill sMonthItemInfo from the user's comma-separated subscription lists.
 * The click handler reads that state in a fixed order: an active subscription shows its remaining
 * time, a used-up limit shows a refusal, and anything else asks for confirmation before calling
 * InAppManager.i.Buy.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UIShopCashItem : MonoBehaviour
{
    public Image imageIcon;
    public Text textName;
    public Text textString;
    public Text textMoney;

    public Button buttonBuy;

    public GameObject objEvent;

    /// <summary>
    /// data and shopdb are set together by SetData(ShopData.Data). shopdb can be null when no
    /// record matches order_id, and the SetData branches check for that.
    /// </summary>
    ShopData.Data data;
    ShopData.ShopDB shopdb;
    /// <summary>
    /// Holds the subscription found for this row. SetData clears both fields before searching, so a
    /// row with no match reads as not subscribed.
    /// </summary>
    SINAPP_MONTH sMonthItemInfo;

    /// <summary>
    /// Starts true and is only turned false by the purchase-limit check in SetData.
    /// </summary>
    bool isbuy = true;

    public struct SINAPP_MONTH
    {
        public string ORDER_ID; // 주문
        public string ENDTIME; // 만료날짜

        /// <summary>
        /// Returns false for an empty ENDTIME without parsing it. Otherwise it compares the parsed
        /// end time with the current time by ticks.
        /// </summary>
        public bool is_month()
        {
            return (ENDTIME.Length > 0 && GDateTime.GetDateTimeString(ENDTIME).Ticks > GDateTime.Now.GetDateTime().Ticks);
        }
        /// <summary>
        /// Truncates toward zero and picks the unit: 1.8 days left gives "1" plus GUI string 2200,
        /// and 20.7 hours gives "20" plus GUI string 2201.
        /// </summary>
        public string get_runouttime()
        {
            DateTime nowTime = GDateTime.Now.GetDateTime();
            DateTime endTime = GDateTime.GetDateTimeString(ENDTIME);

            TimeSpan time = new TimeSpan(endTime.Ticks - nowTime.Ticks);

            if (time.TotalDays >= 1)
            {
                return (int)time.TotalDays + StringManager.GetGUI(2200);
            }

            return (int)time.TotalHours + StringManager.GetGUI(2201);
        }
    }

    void Start()
    {
        buttonBuy.onClick.AddListener(() =>
        {
            // Checked first, so a running subscription blocks a repeat purchase even while isbuy
            // is still true.
            if (sMonthItemInfo.is_month())
            {
                
                UIPopup_Button.ShowButtonOk(string.Format(StringManager.GetMsg(46002), sMonthItemInfo.get_runouttime()),
                    (type) =>
                    {
                        PopupManager.i.BackPopup();
                    });
            }
            else if (!isbuy)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(46001),
                    (type) =>
                    {
                        PopupManager.i.BackPopup();
                    });
            }
            else
            {
                String str = StringManager.GetShop(40044) + "\n" + StringManager.GetShop(40045);
                UIPopup_Button.ShowButtonOkCancel(str,
                    (type) =>
                    {
                        PopupManager.i.BackPopup();
                        if (type == UIPopup_Button.BUTTON_TYPE.OK)
                        {
                            // Result 0 raises SELECT and UPDATE so listeners refresh. Values below
                            // 0 or above 100 show the raw code, and results from 1 to 100 do
                            // nothing here.
                            InAppManager.i.Buy(data, (result) =>
                            {
                                if (result == 0)
                                {
                                    EventManager.i.OnEvent(EventManager.EVENT_ACTION.SELECT);
                                    EventManager.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                                }
                                else if (result < 0 || 100 < result)
                                {
                                    UIPopup_Button.ShowButtonOk("error code : " + result, (type2) =>
                                    {
                                        PopupManager.i.BackPopup();
                                    });
                                }
                            });
                        }
                    });
            }
        });
    }

    /// <summary>
    /// True only for a MONTH record whose stored order-id string is longer than one character and
    /// whose stored end time is later than now.
    /// </summary>
    bool IsMonth()
    {
        bool bChk = shopdb.TYPE_PURCHASE == ShopData.PURCHASE_TYPE.MONTH &&
            string.IsNullOrEmpty(UserDataManager.i.INAPP_MONTH_ORDER_ID) == false && 
            UserDataManager.i.INAPP_MONTH_ORDER_ID.Length > 1;

        DateTime nowTime = GDateTime.Now.GetDateTime();
        if (GDateTime.GetDateTimeString(UserDataManager.i.INAPP_MONTH_END_TIME).Ticks <= nowTime.Ticks)
        {
            bChk = false;
        }
        return bChk;
    }

    public void SetData(ShopData.Data data)
    {
        this.data = data;
        shopdb = ShopData.i.GetShopDB(data.order_id);

        SetData();
    }

    void SetData()
    {
        isbuy = true;
        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        imageIcon.sprite = atlas.GetSprite(data.icon);
        textName.text = StringManager.GetShop(data.string_table_1);
        textString.text = StringManager.GetShop(data.string_table_2);

        bool bEvent = data.event_ing == 1;
        if (objEvent.activeInHierarchy != bEvent)
        {
            objEvent.SetActive(bEvent);
        }

        // Example: with 3 of 5 bought, "3/5" is appended in rich-text colour and isbuy stays true;
        // with 5 of 5, isbuy becomes false.
        if (shopdb != null && shopdb.BUY_NUM_LIMIT > 0 && shopdb.TYPE_PURCHASE == ShopData.PURCHASE_TYPE.NORMAL)
        {
            int buynum = ShopManager.i.GetInappLimit(shopdb.ORDER_ID);
            textName.text += string.Format("  <color=#a0f0ffff>{0}/{1}</color>", buynum, shopdb.BUY_NUM_LIMIT);

            isbuy = ShopManager.i.GetInappLimit(shopdb.ORDER_ID) < shopdb.BUY_NUM_LIMIT;
        }

        sMonthItemInfo.ORDER_ID = string.Empty;
        sMonthItemInfo.ENDTIME = string.Empty;

        if (shopdb != null && shopdb.TYPE_PURCHASE == ShopData.PURCHASE_TYPE.MONTH &&
            string.IsNullOrEmpty(UserDataManager.i.INAPP_MONTH_ORDER_ID) == false &&
            UserDataManager.i.INAPP_MONTH_ORDER_ID.Length > 1)
        {
            // The two lists are index-aligned, so the end time is taken from the same position as
            // the matching order id. Walking backwards makes the last duplicate win: ids "A,B,A"
            // with times "t1,t2,t3" and ORDER_ID "A" give ENDTIME t3.
            string[] monthorderid = UserDataManager.i.INAPP_MONTH_ORDER_ID.Split(',');
            string[] monthendtime = UserDataManager.i.INAPP_MONTH_END_TIME.Split(',');
            for (int cnt = monthorderid.Length - 1; cnt > -1; cnt--)
            {
                if (monthorderid[cnt].Equals(shopdb.ORDER_ID))
                {
                    // 유저가 가지고있는 한달구독상품
                    sMonthItemInfo.ORDER_ID = monthorderid[cnt];
                    sMonthItemInfo.ENDTIME = monthendtime[cnt];
                    break;
                }
            }
        }

        // Remaining subscription time takes priority over the price or refusal label.
        if (sMonthItemInfo.is_month())
        {
            textMoney.text = string.Format(StringManager.GetShop(20003), sMonthItemInfo.get_runouttime());
        }
        else
        {
            textMoney.text = isbuy == true // 현재 구매가능 한지 확인 
                        ? data.getPriceString() // 구매 가능들을 가능한 가격 표시
                        : StringManager.GetGUI(40011);  // 구매 불가능한 상태면 구매 불가능 하다고 떠라 
        }
    }
}
