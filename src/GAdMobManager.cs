/*
 * Manages Google Mobile Ads interstitial and rewarded video ads as a singleton. Each ad type has
 * an init method that creates or fetches its ad object, wires its events and requests the first
 * load. Showing plays a loaded ad or, when none is ready, requests one instead. Closing either ad
 * requests the next one, so an ad is usually ready again. For rewarded video, the Rewarded event
 * only sets a flag, and the Closed event turns it into a single callback with code 2 to whatever
 * ShowReward last stored. The init methods must run before any show or load call, because both ad
 * fields start null.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

public class GAdMobManager : MonoSingleton<GAdMobManager>
{
    /// <summary>
    /// Created by InterstitialInit and reused for every load and show.
    /// </summary>
    private InterstitialAd interstitial;
    /// <summary>
    /// Holds the SDK's shared instance, so handlers added here stay attached to it until
    /// RewardDestroy removes them.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Starts as a no-op, so the close handler can call it even before any ShowReward.
    /// </summary>
    System.Action<int> actionRewardResunt = delegate (int a) { };

    // Set when the current rewarded video earns its reward; reported once on close.
    bool rewardEarned = false;

    public override void Init()
    {

    }

    void InterstitialInit()
    {
        LogManager.Log("InterstitialInit() ");
        // The interstitial ad unit id is fixed at construction, taken from config.
        interstitial = new InterstitialAd(MonoSingleton<ConfigManager>.i.config.ADMOB_INTERSTITIAL_ID);

        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdOpening  += HandleOnAdOpened;
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdLeavingApplication += HandleOnAdLeftApplication;

        // Starts the first load right away so a later show can find an ad ready.
        RequestInterstitial();
    }

    void RequestInterstitial()
    {
        LogManager.Log("RequestInterstitial() ");
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        LogManager.Log("ShowInterstitial IsLoaded : " + interstitial.IsLoaded());

        // When nothing is loaded, no ad appears on this call; a load is started so a later call
        // can show one.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            RequestInterstitial();
        }
    }

    void InterstitialDestroy()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        LogManager.Log("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        LogManager.LogError("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        LogManager.Log("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        LogManager.LogWarning("HandleAdClosed event received");

        // An interstitial shows once per load, so the next one is requested as soon as this one
        // closes.
        RequestInterstitial();
    }

    public void HandleOnAdLeftApplication(object sender, System.EventArgs args)
    {
        LogManager.Log("HandleAdLeftApplication event received");
    }



    // 보상형 동영상
    void RewardInit()
    {
        LogManager.Log("RewardInit() ");

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        this.rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this.rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this.rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this.rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        RequestRewardedVideo();
    }

    void RequestRewardedVideo()
    {
        LogManager.Log("RequestRewardedVideo() ");

        AdRequest request = new AdRequest.Builder().Build();
        // Unlike the interstitial, the rewarded ad unit id is passed with each load request.
        this.rewardBasedVideo.LoadAd(request, MonoSingleton<ConfigManager>.i.config.ADMOB_REWARD);
    }

    public bool IsRewardLoaded()
    {
        // Needs RewardInit to have set the field first.
        return rewardBasedVideo.IsLoaded();
    }

    public void ShowReward(System.Action<int> action)
    {
        LogManager.Log("ShowReward IsLoaded : " + rewardBasedVideo.IsLoaded());
        // The callback is stored before the load check, so it replaces the previous one even when
        // no ad is shown.
        actionRewardResunt = action;

        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
        else
        {
            // In this branch the callback is not invoked; callers can check IsRewardLoaded before
            // showing.
            RequestRewardedVideo();
        }
    }

    void RewardDestroy()
    {
        // The instance is shared and outlives this component, so its handlers are removed one by
        // one to detach them.
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        LogManager.Log("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        LogManager.LogError("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        LogManager.Log("HandleRewardBasedVideoOpened event received");
         
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        LogManager.Log("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        LogManager.Log("HandleRewardBasedVideoClosed event received");

        // The reward code is passed once, and only when the video earned its reward.
        if (rewardEarned)
        {
            // Cleared before the callback, so a later close without a reward reports nothing.
            rewardEarned = false;
            // Code 2 is the only value this class ever passes to the reward callback.
            actionRewardResunt(2);
        }

        // Requests the next video so a later ShowReward finds one loaded.
        RequestRewardedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        LogManager.LogWarning("HandleRewardBasedVideoRewarded event received for "
                            + amount.ToString() + " " + type);

        // Only marks the reward; the report waits for the close event, so the caller hears of it
        // after the ad is dismissed.
        rewardEarned = true;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        LogManager.Log("HandleRewardBasedVideoLeftApplication event received");
    }


}
