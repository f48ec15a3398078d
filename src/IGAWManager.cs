using System;

/// <summary>
/// The game's wrapper over the IGAWorks SDK (user id, coupon dialog). The SDK is not present here: the calls log,
/// and the coupon dialog answers that no coupon was redeemed (0 would be success).
/// </summary>
public class IGAWManager : MonoSingleton<IGAWManager>
{
    const int COUPON_FAILED = 1;

    public void setUserId(string id)
    {
        LogManager.Log("IGAWManager.setUserId " + id);
    }

    public void showCouponDialog(Action<int> cb)
    {
        LogManager.Log("IGAWManager.showCouponDialog: IGAWorks is not available");
        cb(COUPON_FAILED);
    }
}
