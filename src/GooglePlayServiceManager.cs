using System;

/// <summary>
/// The game's wrapper over Google Play Games (achievements, leaderboards, account link). No Play Games service is
/// present here, so nobody is signed in: Connect answers with a failure code and the rest only log.
/// </summary>
public class GooglePlayServiceManager : MonoSingleton<GooglePlayServiceManager>
{
    // Connect's answer when the service cannot sign in (0 would be success).
    const int CONNECT_FAILED = 1;

    public bool isConnect = false;
    public string id = string.Empty;
    public string email = string.Empty;

    public void Connect(Action<int> cb)
    {
        LogManager.Log("GooglePlayServiceManager.Connect: Google Play Games is not available");
        isConnect = false;
        cb(CONNECT_FAILED);
    }

    public void ShowAchievementsUI()
    {
        LogManager.Log("GooglePlayServiceManager.ShowAchievementsUI: not signed in");
    }

    public void ShowLeaderboardUI()
    {
        LogManager.Log("GooglePlayServiceManager.ShowLeaderboardUI: not signed in");
    }

    public void SetScore(string code, long score)
    {
        LogManager.Log("GooglePlayServiceManager.SetScore " + code + " " + score + ": not signed in");
    }

    public void CheckStage()
    {
        LogManager.Log("GooglePlayServiceManager.CheckStage: not signed in");
    }

    public void CheckPVP()
    {
        LogManager.Log("GooglePlayServiceManager.CheckPVP: not signed in");
    }

    public void HeroBuy()
    {
        LogManager.Log("GooglePlayServiceManager.HeroBuy: not signed in");
    }

    public void HeroEvolution()
    {
        LogManager.Log("GooglePlayServiceManager.HeroEvolution: not signed in");
    }

    public void RelicsBuy()
    {
        LogManager.Log("GooglePlayServiceManager.RelicsBuy: not signed in");
    }

    public void UseFiver()
    {
        LogManager.Log("GooglePlayServiceManager.UseFiver: not signed in");
    }
}
