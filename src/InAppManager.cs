using System;
using UnityEngine;

/// <summary>
/// Buys a shop item with real money. The player confirms first: POPUP_SHOP_BUY_MYCARD for an item with a MyCard price
/// (ShopData's PAY_LETTER column), POPUP_SHOP_BUY otherwise; Cancel ends there. The store path: the server opens a
/// trade (Net_InApp_Init), the store takes the payment with the trade key as developer payload, the server checks the
/// receipt (Net_InApp_Verify) and the store consumes the item. The publisher sells through Google Play
/// (UnityIAPManager); OneStore is used when the config names a OneStore app. The MyCard path: the server opens the
/// trade (Net_InApp_Init_MyCard), the MyCard SDK takes the payment with the auth code, and the server certifies a paid
/// trade (Net_InApp_PayCompleted_MyCard). The callback gets 0 on success (a limited product then counts one more
/// purchase), otherwise the store's code (1..100: cancelled, no message) or the server's NET_RESULT; a payment the
/// store or MyCard refuses without a code (UnityIAPManager reports a failed purchase as PurchasingUnavailable with
/// code 0 and no receipt) gives STORE_REFUSED.
/// </summary>
public class InAppManager : MonoSingleton<InAppManager>
{
    const int STORE_REFUSED = -1;
    const string MYCARD_SDK = "tw.com.mycard.paymentsdk.unity.MyCardSDK";

    bool bBillingInit = false;

    bool isOneStore
    {
        get { return !string.IsNullOrEmpty(MonoSingleton<ConfigManager>.i.config.ONESTORE_ID); }
    }

    public void Buy(ShopData.Data data, Action<int> cb)
    {
        ShopData.ShopDB db = ShopData.i.GetShopDB(data.order_id);
        if (db == null)
        {
            cb((int)NET_RESULT.DATA_ERROR);
            return;
        }

        BillingInit();

        Action<int> done = (code) =>
        {
            if (code == 0 && db.BUY_NUM_LIMIT > 0)
                MonoSingleton<ShopManager>.i.AddInappLimit(db.ORDER_ID);
            cb(code);
        };
        // Cancel closes the popup itself; the other choices leave it to the caller.
        Action<SHOP_BUY_RESULT> choice = (result) =>
        {
            if (result == SHOP_BUY_RESULT.CANCEL)
            {
                cb((int)UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled);
                return;
            }
            MonoSingleton<PopupManager>.i.BackPopup();
            if (result == SHOP_BUY_RESULT.MYCARD)
                BuyMyCard(data, db, done);
            else
                BuyMarket(data, db, done);
        };

        if (data.order_price[(int)PUBLICHER_CODE.PAY_LETTER] > 0)
            MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Shop_Buy_MyCard>(POPUP_TYPE.POPUP_SHOP_BUY_MYCARD).SetData(data, choice);
        else
            MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Shop_Buy>(POPUP_TYPE.POPUP_SHOP_BUY).SetData(data, choice);
    }

    void BuyMarket(ShopData.Data data, ShopData.ShopDB db, Action<int> cb)
    {
        MonoSingleton<NetManager>.i.Net_InApp_Init(data.order_id, (result, TRADE_UKEY) =>
        {
            if (result != NET_RESULT.SUCCESS)
            {
                cb((int)result);
                return;
            }
            Purchase(db.PRODUCT_ID, TRADE_UKEY, cb);
        });
    }

    void BuyMyCard(ShopData.Data data, ShopData.ShopDB db, Action<int> cb)
    {
        MonoSingleton<NetManager>.i.Net_InApp_Init_MyCard(data.order_id, db.PRODUCT_ID, StringManager.GetShop(data.string_table_1), (result, AUTH_CODE, TRADE_UKEY) =>
        {
            if (result != NET_RESULT.SUCCESS)
            {
                cb((int)result);
                return;
            }
            // The MyCard SDK (as UIPopup_Shop_Buy_MyCard opens it) takes the payment and tells whether it was paid.
            if (!new AndroidJavaClass(MYCARD_SDK).CallStatic<bool>("StartPay", AUTH_CODE))
            {
                cb(STORE_REFUSED);
                return;
            }
            MonoSingleton<NetManager>.i.Net_InApp_PayCompleted_MyCard(AUTH_CODE, TRADE_UKEY, (paid) => cb((int)paid));
        });
    }

    public void BillingInit()
    {
        if (bBillingInit)
            return;
        bBillingInit = true;

        if (isOneStore)
        {
            MonoSingleton<OneStoreIAPManager>.i.AppId = MonoSingleton<ConfigManager>.i.config.ONESTORE_ID;
            MonoSingleton<OneStoreIAPManager>.i.bdebug = MonoSingleton<ConfigManager>.i.config.ONESTORE_DEBUG;
            MonoSingleton<OneStoreIAPManager>.i.BillingInit(null);
        }
        else
        {
            MonoSingleton<UnityIAPManager>.i.BillingInit(null);
        }
    }

    void Purchase(string sku, string TRADE_UKEY, Action<int> cb)
    {
        Action<int, PurchaseData> onStore = (code, purchase) =>
        {
            if (code != 0)
                cb(code);
            else if (purchase == null || string.IsNullOrEmpty(purchase.OriginalJson))
                cb(STORE_REFUSED);
            else
                Verify(sku, TRADE_UKEY, purchase, cb);
        };

        if (isOneStore)
            MonoSingleton<OneStoreIAPManager>.i.Purchase(sku, TRADE_UKEY, sku, onStore);
        else
            MonoSingleton<UnityIAPManager>.i.Purchase(sku, TRADE_UKEY, sku, onStore);
    }

    void Verify(string sku, string TRADE_UKEY, PurchaseData purchase, Action<int> cb)
    {
        string date = string.IsNullOrEmpty(purchase.Date) ? GDateTime.GetDateMilliTime(purchase.Time).ToString("yyyyMMdd") : purchase.Date;

        MonoSingleton<NetManager>.i.Net_InApp_Verify(TRADE_UKEY, purchase.OriginalJson ?? string.Empty, purchase.Signature ?? string.Empty,
            purchase.Token ?? string.Empty, purchase.OrderId ?? string.Empty, date, (result) =>
        {
            if (result != NET_RESULT.SUCCESS)
            {
                cb((int)result);
                return;
            }

            Action<int, PurchaseData> onConsume = (code, consumed) => cb(code);
            if (isOneStore)
                MonoSingleton<OneStoreIAPManager>.i.Consume(sku, onConsume);
            else
                MonoSingleton<UnityIAPManager>.i.Consume(sku, onConsume);
        });
    }
}
