/*
 * Hosts a single UniWebView component on this GameObject and reports through a callback whether
 * the page opened. ShowWebView and ShowWebViewTop start the same coroutine. It destroys any
 * previous view, waits a frame, adds a new view with load and close handlers, loads the URL and
 * waits up to 20 real-time seconds. isOpen is the shared flag: the first successful load sets it
 * and calls the callback with 0, later loads fire OnLoadCompleteDelegate, and closing clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void WebViewDelegate();

public class WebViewManager : MonoSingleton<WebViewManager>
{
	private UniWebView _webView;

	public WebViewDelegate OnCloseDelegate;
	public WebViewDelegate OnLoadCompleteDelegate;

	public bool fade { get; set; }
	public UniWebViewTransitionEdge transitionEdge { get; set; }
	public bool isOpen { get; set; }
	/// <summary>
	/// False while no view exists; otherwise whether the view has history to go back to.
	/// </summary>
	public bool isBack { get { return _webView == null ? false : _webView.CanGoBack(); } }

	public override void Init()
	{
		isOpen = false;
	}

	void Start()
	{
	}

	public void ShowWebViewTop(string Url, System.Action<int> finishAction, bool fade = false, int aTop = 0)
	{
		StartCoroutine(IEnumeratorShowWebViewTop(Url, finishAction, fade, aTop));
	}

	public void ShowWebView(string Url, System.Action<int> finishAction, bool fade=false, UniWebViewTransitionEdge edge=UniWebViewTransitionEdge.Top, int aTop=0, int aLeft=0, int aBottom=0, int aRight=0)
	{
		StartCoroutine(IEnumeratorShowWebView(Url, finishAction, fade, edge, aTop, aLeft, aBottom, aRight));
    }

	IEnumerator IEnumeratorShowWebViewTop(string Url, System.Action<int> finishAction, bool fade = false, int aTop = 0)
	{
		return IEnumeratorShowWebView(Url, finishAction, fade, UniWebViewTransitionEdge.Top, aTop, 0, 0, 0);
	}

	IEnumerator IEnumeratorShowWebView(string Url, System.Action<int> finishAction, bool fade, UniWebViewTransitionEdge edge, int aTop, int aLeft, int aBottom, int aRight)
	{
		LogManager.Log("ShowWebView url = " + Url);

		if(_webView != null)
			DestroyImmediate(_webView);

		yield return new WaitForEndOfFrame();

		_webView = gameObject.AddComponent<UniWebView>();
		// Set by the load handler so the wait loop ends early and the final check does not send a
		// second -1.
		bool loadFailed = false;

		// 로드 시작과 완료 콜백 등록.
		_webView.OnLoadBegin += (view, loadingUrl) => {
			LogManager.Log("OnLoadBegin url = " + loadingUrl);
    	};
    	
		_webView.OnLoadComplete += (view, success, errorMessage) => {
			LogManager.Log("OnLoadComplete success = " + success);
			if (success)
			{
				// 로드 완료 시 웹 뷰를 표시합니다.
				_webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);

				// Only the first successful load counts as opening; navigation inside the open
				// view reaches OnLoadCompleteDelegate instead.
				if (isOpen == false)
				{
					if (_webView != null)
						LogManager.Log(string.Format("currentUrl={0} ", _webView.currentUrl));

					isOpen = true;
					if (finishAction != null)
						finishAction(0);
				}
				else
				{
					if (OnLoadCompleteDelegate != null)
					{
						OnLoadCompleteDelegate();
					}
				}
			}
			else
			{
				loadFailed = true;
				if (finishAction != null)
					finishAction(-1);
			}
		};

		// 뷰어에서 닫기 버튼을 눌렀을 경우에 대한 핸들러 콜백 등록.
		_webView.OnWebViewShouldClose += view =>
		{
			LogManager.Log("OnWebViewShouldClose.");
			// The view is hidden, not destroyed; isOpen is cleared and OnCloseDelegate fires only
			// after the hide finishes.
			_webView.Hide(fade, UniWebViewTransitionEdge.Top, 0.4f, delegate ()
            {
				isOpen = false;

                if (OnCloseDelegate != null)
				{
					OnCloseDelegate();
				}
			});

			// 닫기 버튼을 처리했으며, UniWebView가 스스로를 해제하지 않아야 함을 나타냅니다.
			return false;
		};

		// Reset before loading so the load handler treats the coming load as the first one.
		isOpen = false;
		this.fade = fade;
		transitionEdge = edge;

		// 웹 뷰의 마진(여백)을 설정합니다.
		_webView.insets = new UniWebViewEdgeInsets(aTop, aLeft, aBottom, aRight);
		_webView.backButtonEnable = true;
		_webView.toolBarShow = true;

		LogManager.Log("_webView.Load Url : " + Url);
		_webView.Load(Url);

		// Uses real time, so the 20-second limit still runs when Time.timeScale is 0.
		float timeout = Time.realtimeSinceStartup + 20.0f;

		while (isOpen == false && !loadFailed && Time.realtimeSinceStartup < timeout)
		{
			yield return new WaitForEndOfFrame();
		}

		// A timeout destroys the view and reports -1; after a failed load the handler has already
		// sent -1, so it is not sent again.
		if (isOpen == false)
		{
			if (_webView != null)
			{
				_webView.Stop();
				DestroyImmediate(_webView);
				_webView = null;
			}

			if (finishAction != null && !loadFailed)
				finishAction(-1);
		}
	}
	
	public void BackWebView()
	{
		if (_webView != null)
			_webView.GoBack();
	}

	// 웹 뷰를 숨기고 해제합니다.
	public void CloseWebView()
	{
		// Clears isOpen at once, without waiting for the hide, and does not call OnCloseDelegate.
		isOpen = false;

		if (_webView != null)
			_webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);

		if (_webView != null)
			DestroyImmediate(_webView);

		_webView = null;
	}
}
