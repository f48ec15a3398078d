/// <summary>
/// A store purchase as both store back-ends (UnityIAPManager, OneStoreIAPManager) report it.
/// </summary>
public class PurchaseData
{
    public string SKU;
    public string OrderId;
    public string DeveloperPayload;
    public string OriginalJson;
    public string Signature;
    public string Token;
    public long Time;       // purchase time, Unix milliseconds (Unity IAP)
    public string Date;    // purchase date yyyyMMdd (OneStore)
}
