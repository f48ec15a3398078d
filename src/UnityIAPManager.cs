/*
 * Wraps Unity IAP for consumable products and turns its callbacks into the game's PurchaseData
 * plus an int result for one caller at a time. BillingInit builds the product id list from shop
 * rows paid with money, dropping rows whose order id has no shop DB entry. InitializePurchasing
 * then registers each id as consumable, and OnInitialized stores the controller and extension
 * provider in static fields. Purchase saves the callback and BuyProductID creates PaymentPurchase
 * before starting the store purchase. ProcessPurchase unpacks the receipt JSON into that record
 * and reports 0, while OnPurchaseFailed reports the failure reason.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Security.Cryptography;
using System;

public class UnityIAPManager : MonoSingleton<UnityIAPManager>, IStoreListener
{
	/// <summary>
	/// Static, so the store connection outlives this instance; both fields must be set for
	/// IsInitialized to be true.
	/// </summary>
	private static IStoreController m_StoreController = null;
	private static IExtensionProvider m_StoreExtensionProvider;

	/// <summary>
	/// Unique product ids collected by BillingInit and registered in InitializePurchasing.
	/// </summary>
	private List<string> productIdList = new List<string>();

	[Serializable]
	private class ProductID
	{
		public List<string> productIdList;
	}

	/// <summary>
	/// JsonUtility shapes for ProcessPurchase: the receipt JSON has a Payload string, which is
	/// itself JSON holding json and signature, and json holds the purchase details read into Data.
	/// </summary>
	[Serializable]
	private class Data
	{
		public string orderId = string.Empty;
		public string packagename = string.Empty;
		public string productId = string.Empty;
		public long purchaseTime;
		public int purchaseState;
		public string developerPayload = string.Empty;
		public string purchase = string.Empty;
		public string Token = string.Empty;
	}

	[Serializable]
	private class _Receipt
	{
		public string Payload;
	}

	[Serializable]
	private class _Payload
	{
		public string json;
		public string signature;
	}

	/// <summary>
	/// Created by BuyProductID, filled by ProcessPurchase, and returned by Consume.
	/// </summary>
	private PurchaseData PaymentPurchase;
	private System.Action<int, PurchaseData> actionPurchase = (int a, PurchaseData b) => { };

	public override void Init()
    {
	}

    void Start()
    {
	}

	/// <summary>
	/// Maps an order id to a product id through the shop DB and returns that product's store price
	/// text, or empty when the order id has no DB entry.
	/// </summary>
	public string getPriceOID(string OrderID)
	{
		ShopData.ShopDB DB = ShopData.i.GetShopDB(OrderID);

		if (DB != null)
			return getPricePID(DB.PRODUCT_ID);

		return string.Empty;
	}

	public string getPricePID(string PID)
	{
		// Needs m_StoreController, which is set only in OnInitialized.
		var product = m_StoreController.products.WithID(PID);
		string DataStr = product.metadata.localizedPriceString;

		return string.IsNullOrEmpty(DataStr) || DataStr.Length < 1  ? string.Empty : product.metadata.localizedPriceString;
	}

	public void BillingInit(System.Action<int> action)
	{
		if (ShopData.i == null)
			return;

		// Runs only while the controller is missing, so once OnInitialized has run, later calls do
		// nothing.
		if (m_StoreController == null)
		{
			productIdList.Clear();

            for (int i = 0, cnt = ShopData.i.dataList.Count; i < cnt; ++i)
            {
                var data = ShopData.i.dataList[i];

                if (data.cash_type != SHOP_CASH_TYPE.MONEY)
                    continue;

                if (string.IsNullOrEmpty(data.order_id) || data.order_id.Length < 1)
                    continue;

                ShopData.ShopDB DB = ShopData.i.GetShopDB(data.order_id);

                if (DB == null)
                {
                    // Rows whose order id has no DB entry are removed from the shop data and
                    // skipped.
                    ShopData.i.RemoveItemToOrderID(data.order_id);
                    continue;
                }

                // Several order ids may share a product id; each id is added only once.
                if(productIdList.Find(I => I.Equals(DB.PRODUCT_ID)) == null)
					productIdList.Add(DB.PRODUCT_ID);
			}

			InitializePurchasing();
		}
	}

	//! @brief 결제 요청
	public void Purchase(string SKU, string DeveloperPayload, string itemName, System.Action<int, PurchaseData> action)
	{
		//! @brief 결제 이벤트 액션 등록.
		actionPurchase = action;

		//! @brief 결제 API 호출
		BuyProductID(SKU, DeveloperPayload);
	}
    

	//! @brief 소모 (결제 완료)
	public void Consume(string SKU, System.Action<int, PurchaseData> action)
	{
		action.Invoke(0, PaymentPurchase);
	}


    public void InitializePurchasing()
	{
		LogManager.Log("InitializePurchasing");

		// No-op once OnInitialized has run; before that, each call starts a new initialization.
		if (IsInitialized())
		{
			LogManager.Log("IsInitialized true");
			return;
		}
			
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

		foreach (var id in productIdList)
		{
			builder.AddProduct(id, ProductType.Consumable);
		}

		UnityPurchasing.Initialize(this, builder);
	}
		
	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
		
	public void BuyConsumable()
	{
	}
		
	private void BuyProductID(string productId, string payload = "")
	{
		// The record is created before the initialization check, so a purchase that never starts
		// still leaves a fresh PaymentPurchase holding only SKU and payload, and no result is sent
		// to the caller.
		PaymentPurchase = new PurchaseData();
		PaymentPurchase.SKU = productId;
		PaymentPurchase.DeveloperPayload = payload;

		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				LogManager.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product, payload);
			}
			else
			{
				LogManager.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			LogManager.Log("BuyProductID FAIL. Not initialized.");
		}
	}
		
	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restore runs only on iPhone and macOS players, through the Apple extension; other
		// platforms just log.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");

			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			
			apple.RestoreTransactions((bool result) =>
			{
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		LogManager.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		LogManager.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Purchases that arrive with no pending record or callback are completed without notifying
		// anyone.
		if (args == null ||
			PaymentPurchase == null ||
			actionPurchase == null  )
		{
			return PurchaseProcessingResult.Complete;
		}

		// The receipt is unpacked in three JSON layers; Payload.json is also kept whole as
		// OriginalJson.
		_Receipt m_Receipt = JsonUtility.FromJson<_Receipt>(args.purchasedProduct.receipt);

		PaymentPurchase.SKU = args.purchasedProduct.definition.id;

		_Payload Payload = JsonUtility.FromJson<_Payload>(m_Receipt.Payload);
		Data data = JsonUtility.FromJson<Data>(Payload.json);

		PaymentPurchase.Signature		= Payload.signature;
		PaymentPurchase.OriginalJson	= Payload.json;

		PaymentPurchase.OrderId				= data.orderId;
		PaymentPurchase.DeveloperPayload	= data.developerPayload;
		PaymentPurchase.Token				= data.Token;
		PaymentPurchase.Time				= data.purchaseTime;

		LogManager.Log(string.Format("args.purchasedProduct.definition : '{0}'", args.purchasedProduct.definition.ToString()));
		LogManager.Log(string.Format("args.purchasedProduct.receipt : '{0}'", args.purchasedProduct.receipt));
		LogManager.Log(string.Format("args.purchasedProduct.transactionID : '{0}'", args.purchasedProduct.transactionID));

		actionPurchase.Invoke(0, PaymentPurchase);
		// The callback is used once and cleared; the next Purchase sets a new one.
		actionPurchase = null;

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		LogManager.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		
		// Failure reasons are sent as their enum integer value, except Unknown, which becomes -1.
		int reason = ((int)failureReason);

		switch(failureReason) 
		{
		case PurchaseFailureReason.PurchasingUnavailable:		//! @brief 구매 불가능
			case PurchaseFailureReason.ExistingPurchasePending:		//! @brief 기존 구매 보류중
			case PurchaseFailureReason.ProductUnavailable:	        //! @brief SKU를 사용할 수 없습니다.
			case PurchaseFailureReason.SignatureInvalid:	        //! @brief 서명이 유효하지 않습니다.
			case PurchaseFailureReason.UserCancelled:				//! @brief 사용자가 취소
			case PurchaseFailureReason.PaymentDeclined:				//! @brief 결제 거부
			case PurchaseFailureReason.DuplicateTransaction:		//! @brief 중복 거래
			break;
		case PurchaseFailureReason.Unknown:
				reason = -1;
				break;
		}

		actionPurchase.Invoke(reason, PaymentPurchase);
		actionPurchase = null;
	}
}
