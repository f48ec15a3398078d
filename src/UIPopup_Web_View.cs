/*
 * Shows a web page in a native web view laid over this popup's view rectangle. Set subscribes to
 * the close and load events, converts the view rectangle into screen padding and opens the URL.
 * The back button goes back in page history while there is any, and closes the popup otherwise.
 * CloseView unsubscribes, closes the web view, pops this popup and then calls the optional close
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Web_View : MonoBehaviour
{
    const int BAR_SIZE = 80;

    /// <summary>
    /// The reference resolution that the UI layout uses for sizing the web view.
    /// </summary>
    const int BASE_SCREEN_WIDTH = 720;
    const int BASE_SCREEN_HEIGHT = 1280;
    public Text textTitle;
    public Button buttonBack;
    public RectTransform rectView;
    public WebViewManager webview;
    public GameObject objWait;
    public Action actionBack;

    private void Start()
    {
        buttonBack.onClick.AddListener(delegate
        {
            BackView();
        });
    }

    /// <summary>
    /// The web view is closed whenever the popup is disabled, however that happens.
    /// </summary>
    private void OnDisable()
    {
        MonoSingleton<WebViewManager>.i.CloseWebView();
    }

    public void Set(string url, string title, Action closecb = null)
    {
        textTitle.text = title;
        actionBack = closecb;
        // The wait indicator stays visible until the callback passed to ShowWebView runs.
        objWait.SetActive(true);
        LogManager.Log("WebView URL : " + url);

        webview.OnCloseDelegate += CallBack_WebViewClose;
        webview.OnLoadCompleteDelegate += CallBack_LoadComplete;

        // The smaller of the two screen-to-reference ratios converts UI units to pixels. Example:
        // 1080 by 1920 against 720 by 1280 gives 1.5.
        var size = Mathf.Min((float)Screen.width / (float)BASE_SCREEN_WIDTH, (float)Screen.height / (float)BASE_SCREEN_HEIGHT);

        var rect = new Rect(rectView.rect.x * size, (rectView.rect.y -rectView.localPosition.y) * size, rectView.rect.width * size, rectView.rect.height * size);

        var half_y = Screen.height * 0.5f;
        var half_x = Screen.width * 0.5f;
        // Paddings are measured from the screen centre to the scaled rectangle, and the remaining
        // sides come from subtracting from the screen size. Example: on a 1920-pixel-high screen,
        // rect.y of −840 and a height of 1680 give 120 at the top and 120 at the bottom.
        int padding_top = (int)(half_y + rect.y);
        int padding_bottom = (int)(Screen.height - (padding_top + rect.height));

        int padding_left = (int)(half_x + rect.x);
        int padding_right = (int)(Screen.width - (padding_left + rect.width));

        webview.ShowWebView(url, (int result) => 
        {
            objWait.SetActive(false);
        }, false, UniWebViewTransitionEdge.Top, padding_top, padding_left, padding_bottom, padding_right);
    }

    void CallBack_WebViewClose()
    {
        LogManager.Log("CallBack_WebViewClose()");
        CloseView();
    }
    void CallBack_LoadComplete()
    {
        LogManager.Log("CallBack_LoadComplete()");
    }
    public void BackView()
    {
        // isBack decides whether the back button navigates within the page or closes the whole
        // popup.
        if(MonoSingleton<WebViewManager>.i.isBack)
        {
            MonoSingleton<WebViewManager>.i.BackWebView();
        }
        else
        {
            CloseView();
        }
    }
    void CloseView()
    {       
        // Handlers are removed before closing, so a close event raised by CloseWebView does not
        // call CloseView a second time.
        MonoSingleton<WebViewManager>.i.OnCloseDelegate -= CallBack_WebViewClose;
        MonoSingleton<WebViewManager>.i.OnLoadCompleteDelegate -= CallBack_LoadComplete;
        MonoSingleton<WebViewManager>.i.CloseWebView();
        MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_WEB_VIEW);

        if (actionBack != null)
        {
            actionBack();
        }
    }
}
