// Stand-in for Unity Ads (UnityEngine.Advertisements, legacy API): ads are supported and always ready, and Show
// "plays" the ad at once: it prints a line and reports ShowResult.Finished, so the game's reward path runs.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            Console.WriteLine("[ads] Unity Ads initialised (game id " + gameId + ", test mode " + testMode + ")");
        }

        public static bool IsReady() { return true; }

        public static void Show(ShowOptions showOptions) { Show(null, showOptions); }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("[ads] Unity Ads video shown" + (placementId != null ? " (placement " + placementId + ")" : "") + " and watched to the end");
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
