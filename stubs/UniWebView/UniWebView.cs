// Stand-in for UniWebView 2 (a web view component). Nothing is shown: Load records the URL and prints it, then raises
// OnLoadBegin and OnLoadComplete (success); Show and Hide print and call finishAction; GoBack returns to the previous
// URL.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None = 0, Top, Left, Bottom, Right }

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
#pragma warning disable CS0067 // raised by the close button, which nothing here presses
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
#pragma warning restore CS0067

    public UniWebViewEdgeInsets insets { get; set; }
    public bool backButtonEnable { get; set; }
    public bool toolBarShow { get; set; }

    readonly List<string> history = new List<string>();

    public string currentUrl { get { return history.Count > 0 ? history[history.Count - 1] : string.Empty; } }

    /// <summary>
    /// Both events fire inside this call, and the load always reports success; the real UniWebView
    /// loads the page asynchronously and raises OnLoadComplete later, with success false when the
    /// load fails.
    /// </summary>
    public void Load(string aUrl)
    {
        history.Add(aUrl);
        Console.WriteLine("[web view] load " + aUrl);
        OnLoadBegin?.Invoke(this, aUrl);
        OnLoadComplete?.Invoke(this, true, null);
    }

    public void Stop() { }

    public bool CanGoBack() { return history.Count > 1; }

    public void GoBack()
    {
        if (!CanGoBack()) return;
        history.RemoveAt(history.Count - 1);
        Console.WriteLine("[web view] back to " + currentUrl);
    }

    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        Console.WriteLine("[web view] show " + currentUrl);
        finishAction?.Invoke();
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        Console.WriteLine("[web view] hide");
        finishAction?.Invoke();
    }
}
