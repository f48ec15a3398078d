/*
 * Bridges the game to an Android in-app billing plugin through a Java RequestAdapter object that
 * is created in Start and called by method name, while the plugin reports back through this
 * GameObject's public methods. Product setup runs as a chain on the actionResult delegate:
 * BillingInit attaches OnProductResult and requests product info, and a successful reply swaps in
 * OnPurchaseResult and asks for purchase history. Purchasing is a separate chain: Purchase stores
 * the caller's callback and RequestPaymenet starts payment. PaymentResponse then fills
 * PaymentPurchase and asks for receipt verification, and the verification reply or any error ends
 * in actionPurchase. PaymentPurchase is shared state that Consume hands back later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class OneStoreIAPManager : MonoSingleton<OneStoreIAPManager>
{
    /// <summary>
    /// Java handles built in Start in this order: the player class yields the current activity, and
    /// the activity is passed to the plugin adapter; every request method returns silently while
    /// iapRequestAdapter is null.
    /// </summary>
    private AndroidJavaClass unityPlayerClass = null;
    private AndroidJavaObject currentActivity = null;
    private AndroidJavaObject iapRequestAdapter = null;

    [HideInInspector]
    public string AppId;

    [HideInInspector]
    public bool bdebug;

    /// <summary>
    /// Product list from the last successful product info reply; it keeps the previous list when a
    /// reply carries no products.
    /// </summary>
    private List<IapResponse.Product> Products = new List<IapResponse.Product>();
    /// <summary>
    /// Purchase under way: Purchase resets it to null, PaymentResponse creates it on success,
    /// ReceiptVerificationResponse completes it, and Consume hands it out.
    /// </summary>
    private PurchaseData PaymentPurchase;

    //! @brief 원스토어 이벤트 액션
    private System.Action<OS_RESULT> actionResult = (OS_RESULT a) => { };
    /// <summary>
    /// Caller's purchase callback, replaced on every Purchase call so only the latest caller is
    /// notified; it starts as a no-op so a reply before any purchase does nothing.
    /// </summary>
    private System.Action<int, PurchaseData> actionPurchaseDelegate = (int a, PurchaseData b) => { };

    public override void Init()
    {
    }

    /// <summary>
    /// Each null check keeps a handle that is already set; a missing player class or activity
    /// leaves the adapter null, which turns every later request into a no-op.
    /// </summary>
    private void Start()
    {
        if (unityPlayerClass == null)
        {
            //! @brief 유니티 플레이어 인스턴스 생성
            unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }

        if (currentActivity == null && unityPlayerClass != null)
        {
            LogManager.Log("unityPlayerClass != null");
            
            //! @brief 현재 어플리케이션의 Activity 가져오기.
            currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        if (iapRequestAdapter == null && currentActivity != null)
        {
            LogManager.Log("currentActivity != null");

            //- Params
            //  param[0] : Component Name
            //  param[1] : Activity
            //  param[2] : Debug Log
            iapRequestAdapter = new AndroidJavaObject("com.onestore.iap.unity.RequestAdapter", new object[]
            {
                gameObject.name,
                currentActivity,
                bdebug
            });
        }
    }

    /// <summary>
    /// Disposes each Java handle that was created.
    /// </summary>
    private void Destroy()
    {
        if (unityPlayerClass != null)
        {
            unityPlayerClass.Dispose();
        }

        if (currentActivity != null)
        {
            currentActivity.Dispose();
        }

        if (iapRequestAdapter != null)
        {
            iapRequestAdapter.Dispose();
        }
    }

    //! @brief 원스토어 결제 초기화 (인앱상품 목록 요청)
    public void BillingInit(System.Action<int> action)
    {
        LogManager.Log("BillingInit");

        //! @brief 원스토어 이벤트 액션 등록.
        actionResult += OnProductResult;

        // OnProductResult must be attached before the request, because the reply arrives through
        // CommandResponse, which invokes actionResult.
        RequestProductInfo();
    }

    //! @brief 결제 요청
    public void Purchase(string SKU, string DeveloperPayload, string itemName, System.Action<int, PurchaseData> action)
    {
        //! @brief 원스토어 이벤트 액션 등록.
        actionPurchaseDelegate = action;
        // Cleared so a record left over from an earlier flow is not handed to Consume or the
        // verification step.
        PaymentPurchase = null;

        //! @brief 결제 API 호출
        RequestPaymenet(SKU, DeveloperPayload, itemName);
    }


    private void actionPurchase(int result, PurchaseData purchas)
    {
        // Plugin result 9100 is reported to the caller as 100; every other code passes through
        // unchanged.
        if (result == 9100)
        {
            result = 100;
        }

        actionPurchaseDelegate.Invoke(result, purchas);
    }


    //! @brief 소모(결제 완료)
    public void Consume(string SKU, System.Action<int, PurchaseData> action)
    {
        // Makes no store call: it reports code 0 with whatever PaymentPurchase holds, which is
        // null if no payment has succeeded since the last Purchase call.
        action.Invoke(0, PaymentPurchase);
    }


    /// <summary>
    /// First step of the setup chain: it detaches itself so later replies don't run it again, and
    /// only on result 0 does it attach OnPurchaseResult to catch the history reply.
    /// </summary>
    private void OnProductResult(OS_RESULT res)
    {
        //! @brief 원스토어 이벤트 액션 해제.
        actionResult -= OnProductResult;

        if (res.result == 0)
        {
            //! @brief 원스토어 이벤트 액션 등록.
            actionResult += OnPurchaseResult;

            if (res.response.result.product != null)
            {
                Products = res.response.result.product;
            }

            List<string> IDList = new List<string>();

            foreach (var Product in Products)
            {
                IDList.Add(Product.id);
            }

            // History is requested only when at least one product id is known; otherwise
            // OnPurchaseResult stays attached until the next command reply.
            if (IDList.Count > 0)
            {
                RequestPurchaseHistory(IDList.ToArray());
            }
        }
    }

    /// <summary>
    /// Second step of the setup chain; it detaches itself and takes no other action on the history
    /// reply.
    /// </summary>
    private void OnPurchaseResult(OS_RESULT res)
    {
        //! @brief 원스토어 이벤트 액션 해제.
        actionResult -= OnPurchaseResult;
    }

    //! @ brief 원스토어 결제 내역 요청
    public void RequestPurchaseHistory(string[] productIds)
    {
        LogManager.Log("RequestPurchaseHistory");

        // Nothing is sent when the adapter was not created in Start.
        if (iapRequestAdapter == null)
        {
            return;
        }

        //- Params
        //  param[0] : bool urlScheme
        //  param[1] : string appId
        //  param[2] : string[] productId
        iapRequestAdapter.Call("requestPurchaseHistory", new object[]
        {
            false,
            AppId,
            productIds
        });
    }

    //! @ brief 원스토어 인앱상품 목록 요청
    public void RequestProductInfo()
    {
        LogManager.Log("RequestProductInfo");

        if (iapRequestAdapter == null)
        {
            return;
        }

        //- Params
        //  param[0] : bool urlScheme
        //  param[1] : string appId
        iapRequestAdapter.Call("requestProductInfo", new object[]
        {
            false,
            AppId
        });
    }

    //! @brief 원스토어 응답 커맨드 수신
    public void CommandResponse(string response)
    {
        Debug.Log("--------------------------------------------------------");
        LogManager.Log("[UNITY] CommandResponse >>> " + response);
        Debug.Log("--------------------------------------------------------");
        
        // The reply code string is converted with int.Parse, which throws on a non-numeric code,
        // and the result goes to whatever handlers are on actionResult at that moment.
        IapResponse.Response IAPResponse = JsonUtility.FromJson<IapResponse.Response>(response);
        Debug.Log(">>> " + IAPResponse.ToString());
        Debug.Log("--------------------------------------------------------");

        OS_RESULT item = new OS_RESULT();
        item.result     = int.Parse(IAPResponse.result.code);
        item.message    = IAPResponse.result.message;
        item.response   = IAPResponse;

        actionResult.Invoke(item);
    }

    //! @brief 원스토어 에러 커맨드 수신
    public void CommandError(string message)
    {
        Debug.Log("--------------------------------------------------------");        
        LogManager.Log("[UNITY] CommandError >>> " + message);
        Debug.Log("--------------------------------------------------------");

        IapError.Error IAPError = JsonUtility.FromJson<IapError.Error>(message);

        Debug.Log(">>> " + IAPError.ToString());
        Debug.Log("--------------------------------------------------------");

        // Errors go through the same actionResult chain with a null response; a setup handler
        // reached with a non-zero code detaches itself without sending further requests.
        OS_RESULT item = new OS_RESULT();
        item.result     = int.Parse(IAPError.errorCode);
        item.message    = IAPError.errorMessage;
        item.response   = null;

        actionResult.Invoke(item);
    }

    /// <summary>
    /// bpInfo is always sent as the fixed string below; the itemName default applies only when a
    /// caller omits it.
    /// </summary>
    public void RequestPaymenet(string SKU, string DeveloperPayload, string itemName = "UNITY결제")
    {
        LogManager.Log("----- RequestPaymenet SKU : " + SKU);

        if (iapRequestAdapter == null)
        {
            return;
        }

        //- Params
        //  param[0] : string appId
        //  param[1] : string productId
        //  param[2] : string itemName
        //  param[3] : string developerPayload
        //  param[4] : string bpInfo
        iapRequestAdapter.Call("requestPayment", new object[]
        {
            AppId,
            SKU,
            itemName,
            DeveloperPayload,
            "BPINFO_0123"
        });
    }

    //! @ brief 원스토어 승인 요청
    public void VerifyReceipt(string txId, string receipt)
    {
        LogManager.Log("----- VerifyReceipt txId : " + txId);

        // Called from PaymentResponse with the transaction id and receipt of a successful payment;
        // the answer comes back through ReceiptVerificationResponse or ReceiptVerificationError.
        if (iapRequestAdapter == null)
        {
            return;
        }

        //- Params
        //  param[0] : String appId
        //  param[1] : String txId
        //  param[2] : String receipt
        iapRequestAdapter.Call("verifyReceipt", new object[]
        {
            AppId,
            txId,
            receipt
        });
    }

    public void PaymentResponse(string response)
    {
        Debug.Log("--------------------------------------------------------");
        LogManager.Log("[UNITY] PaymentResponse >>> " + response);
        Debug.Log("--------------------------------------------------------");

        IapResponse.Response IAPResponse = JsonUtility.FromJson<IapResponse.Response>(response);

        LogManager.Log(">>> " + IAPResponse.ToString());
        Debug.Log("--------------------------------------------------------");   

        int result = int.Parse(IAPResponse.result.code);

        // On code 0 the record is built from the first product in the reply, so the reply must
        // list at least one product; the order id and signature are the transaction id and
        // receipt.
        if (result == 0)
        {
            PaymentPurchase = new PurchaseData();
            IapResponse.Product product = IAPResponse.result.product[0];
            PaymentPurchase.OrderId = IAPResponse.result.txid;          

            PaymentPurchase.SKU = product.id;
            PaymentPurchase.Signature = IAPResponse.result.receipt;

            //! @brief 결제 승인 요청
            VerifyReceipt(IAPResponse.result.txid, IAPResponse.result.receipt);
        }
        else
        {
            // Failure codes skip verification and reach the caller with no purchase data, after
            // the 9100 remap in actionPurchase.
            actionPurchase(result, null);
        }
    }

    public void PaymentError(string message)
    {
        Debug.Log("--------------------------------------------------------");
        LogManager.Log("[UNITY] PaymentError >>> " + message);
        Debug.Log("--------------------------------------------------------");

        IapError.Error IAPError = JsonUtility.FromJson<IapError.Error>(message);

        LogManager.Log(">>> " + IAPError.ToString());
        Debug.Log("--------------------------------------------------------");

        // Payment errors go straight to the caller with null data.
        int result = int.Parse(IAPError.errorCode);

        actionPurchase(result, null);
    }

    public void ReceiptVerificationResponse(string result)
    {
        Debug.Log("--------------------------------------------------------");
        LogManager.Log("[UNITY] ReceiptVerificationResponse >>> " + result);
        Debug.Log("--------------------------------------------------------");

        IapVerifyReceipt.VerifyReceipt Data = JsonUtility.FromJson<IapVerifyReceipt.VerifyReceipt>(result);

        LogManager.Log(">>> " + Data.ToString());
        Debug.Log("--------------------------------------------------------");

        int Status = Data.status;

        // Status 0 with at least one product completes the record; log_time must match
        // yyyyMMddHHmmss exactly or ParseExact throws, and only year, month and day are kept in
        // Date.
        if (Status == 0 &&
            Data.product.Count > 0)
        {
            IapVerifyReceipt.Product Product = Data.product[0];
            PaymentPurchase.DeveloperPayload = Product.tid;
            PaymentPurchase.OriginalJson = "0";
            DateTime logtime = DateTime.ParseExact(Product.log_time, "yyyyMMddHHmmss",
                System.Globalization.CultureInfo.InvariantCulture);
            
            PaymentPurchase.Date = logtime.ToString("yyyyMMdd");
            
            actionPurchase(Status, PaymentPurchase);
        }
        else
        {
            // Other statuses still forward PaymentPurchase, without the verification fields
            // filled, using the status as the result code.
            actionPurchase(Status, PaymentPurchase);               
        }
    }

    public void ReceiptVerificationError(string message)
    {
        Debug.Log("--------------------------------------------------------");
        LogManager.Log("[UNITY] ReceiptVerificationError >>> " + message);
        Debug.Log("--------------------------------------------------------");

        IapError.Error IAPError = JsonUtility.FromJson<IapError.Error>(message);

        LogManager.Log(">>> " + IAPError.ToString());
        Debug.Log("--------------------------------------------------------");

        int result = int.Parse(IAPError.errorCode);

        // Verification errors reach the caller with null data, although PaymentPurchase was
        // already filled in PaymentResponse and Consume would still return it.
        actionPurchase(result, null);
    }
}
