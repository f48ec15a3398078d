using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Buys a shop item with real money: the server opens a trade (Net_InApp_Init), the store takes the payment with
/// the trade key as developer payload, the server checks the receipt (Net_InApp_Verify) and the store consumes the
/// item. The publisher sells through Google Play (UnityIAPManager); OneStore is used when the config names a
/// OneStore app. The callback gets 0 on success (a limited product then counts one more purchase), otherwise the
/// store's code (1..100: cancelled, no message) or the server's NET_RESULT; a store that never answers (none on this
/// device) or answers without a receipt gives STORE_NOT_ANSWERED: UnityIAPManager reports a purchase that failed as
/// PurchasingUnavailable with code 0 and the receipt-less purchase it started.
/// </summary>
public class InAppManager : MonoSingleton<InAppManager>
{
    const int STORE_NOT_ANSWERED = -1;
    const float STORE_WAIT = 10f;   // seconds of real time

    bool bBillingInit = false;
    int purchaseSerial = 0;
    int waitSerial = 0;             // the purchase still waiting for the store, 0 for none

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

        MonoSingleton<NetManager>.i.Net_InApp_Init(data.order_id, (result, TRADE_UKEY) =>
        {
            if (result != NET_RESULT.SUCCESS)
            {
                cb((int)result);
                return;
            }
            Purchase(db.PRODUCT_ID, TRADE_UKEY, (code) =>
            {
                if (code == 0 && db.BUY_NUM_LIMIT > 0)
                    MonoSingleton<ShopManager>.i.AddInappLimit(db.ORDER_ID);
                cb(code);
            });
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
        int serial = ++purchaseSerial;
        waitSerial = serial;

        Action<int, PurchaseData> onStore = (code, purchase) =>
        {
            if (waitSerial != serial)
                return;
            waitSerial = 0;

            if (code != 0)
                cb(code);
            else if (purchase == null || string.IsNullOrEmpty(purchase.OriginalJson))
                cb(STORE_NOT_ANSWERED);
            else
                Verify(sku, TRADE_UKEY, purchase, cb);
        };

        if (isOneStore)
            MonoSingleton<OneStoreIAPManager>.i.Purchase(sku, TRADE_UKEY, sku, onStore);
        else
            MonoSingleton<UnityIAPManager>.i.Purchase(sku, TRADE_UKEY, sku, onStore);

        if (waitSerial == serial)
            StartCoroutine(coroutineWaitStore(serial, cb));
    }

    IEnumerator coroutineWaitStore(int serial, Action<int> cb)
    {
        yield return new WaitForSecondsRealtime(STORE_WAIT);

        if (waitSerial != serial)
            yield break;
        waitSerial = 0;

        LogManager.LogWarning("InAppManager: the store did not answer");
        cb(STORE_NOT_ANSWERED);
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
