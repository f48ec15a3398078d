/*
 * Keeps a stack of open popups, each with its type, instance, optional data and back-lock flag.
 * ShowPopup creates a popup from resources, or lifts an already-open one of the same type to the
 * top. It then parents the popup under a canvas and pushes it, and BackPopup pops and destroys it.
 * Escape sends the top popup to BackBtnClick, which presses OK, Cancel or a web view's back, or
 * closes the popup; for popups that back must not close, it asks whether to quit. Static SetGray
 * helpers swap materials, colors and button state to show disabled UI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PopupManager : MonoSingleton<PopupManager>
{
    /// <summary>
    /// One stack entry; backlock is checked only for POPUP_REBORN, where true makes back presses
    /// leave it open.
    /// </summary>
    public class PopupItem
    {
        public POPUP_TYPE type;
        public GameObject objPopup;
        public object data;
        public bool backlock;
    }

    public Canvas canvas;
    public RectTransform canvasRect;
    public RectTransform UpUIcanvasRect;
    public Action actionBack;

    /// <summary>
    /// Static, so they are shared by all instances; Start creates each one only while it is still
    /// null.
    /// </summary>
    public static Material materialGray;
    public static Material materialDefault;

    public static bool _mouseOn = false;
    public static bool mouseOn
    {
        get
        {
            // More than one touch gives true; exactly one touch gives true only if it began this
            // frame over a UI object; no touch gives false.
            var uiEvt = EventSystem.current;
            if (UnityEngine.Input.touchCount > 1) return true;
            for (var idx = UnityEngine.Input.touchCount - 1; idx > -1; --idx)
            {
                Touch c = UnityEngine.Input.GetTouch(idx);
                return (c.phase == TouchPhase.Began && uiEvt.IsPointerOverGameObject(c.fingerId));
            }

            return false;
        }
        set
        {
            _mouseOn = value;
        }
    }

    /// <summary>
    /// The top is the popup shown or re-shown most recently, and lookups search from top to bottom.
    /// </summary>
    private Stack<PopupItem> stackPopup = new Stack<PopupItem>();

    public override void Init() {}
    private void Start()
    {
        if (materialGray == null) materialGray = new Material(Shader.Find("Custom/UI/Default-Gray"));
        if (materialDefault == null) materialDefault = new Material(Shader.Find("UI/Default"));
    }

    /// <summary>
    /// Clears the singleton reference in m_Instance and re-runs EventManager's Init when that
    /// singleton exists.
    /// </summary>
    private void OnDisable()
    {
        m_Instance = null;
        if (MonoSingleton<EventManager>.IsInstance()) MonoSingleton<EventManager>.i.Init();
    }

    #region
    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            // With no popup open, Escape runs actionBack if it is set, or else EventManager's
            // Back_Pressed; otherwise BackBtnClick handles it and its result is ignored.
            PopupItem cur_popup = (stackPopup.Count == 0) ? null : stackPopup.Peek();
            if (cur_popup == null)
            {
                if (actionBack != null)  actionBack.Invoke();
                else MonoSingleton<EventManager>.i.Back_Pressed();
            }
            else BackBtnClick();
        }
    }

    public bool AllClose()
    {
        // Calls BackBtnClick with ExitPopup false until it returns false, so no quit prompt opens
        // on the way; true means the stack ended empty.
        while (BackBtnClick(false)) {}
        return (stackPopup.Count == 0);
    }
    public bool BackBtnClick(bool ExitPopup = true)
    {
        PopupItem cur_popup = (stackPopup.Count == 0) ? null : stackPopup.Peek();
        if (cur_popup == null) return false;

        // An open web view anywhere in the stack takes the back press ahead of the top popup.
        PopupItem web = GetPopupItem(POPUP_TYPE.POPUP_WEB_VIEW);
        if (web != null) cur_popup = web;

        switch (cur_popup.type)
        {
            // The web-view and button cases pass the press to the popup's own handler and return
            // true without popping anything here.
            case POPUP_TYPE.POPUP_WEB_VIEW:
                var pWeb = cur_popup.objPopup.GetComponent<UIPopup_Web_View>();
                pWeb.BackView();
                break;

            case POPUP_TYPE.POPUP_BUTTON_OK:
                cur_popup.objPopup.GetComponent<UIPopup_Button>().Action_ClickOK();
                break;

            case POPUP_TYPE.POPUP_BUTTON_OKCANCEL:
            case POPUP_TYPE.POPUP_BUTTON_CASH:
            case POPUP_TYPE.POPUP_BUTTON_HERO_BUY:
            case POPUP_TYPE.POPUP_BUTTON_HERO_BUY_INVEN:
            case POPUP_TYPE.POPUP_BUTTON_HERO_SELL:
            case POPUP_TYPE.POPUP_DAILY_QUESET_RESET:
            case POPUP_TYPE.POPUP_BUTTON_ADS:
                cur_popup.objPopup.GetComponent<UIPopup_Button>().Action_ClickCancel();
                break;

            case POPUP_TYPE.POPUP_HERO_GET:
                // A hero-get popup closes only when is_Back reports true, and a reborn popup only
                // while it is not back-locked; otherwise false is returned.
                if (!cur_popup.objPopup.GetComponent<UIPopupHeroGet>().is_Back()) return false;
                BackPopup();
                break;
            case POPUP_TYPE.POPUP_REBORN:
                if (cur_popup.backlock) return false;
                BackPopup();
                break;

            default:
                // Types listed in is_None_ClosePopup are never closed by back; with ExitPopup true
                // the quit confirmation opens instead.
                if (is_None_ClosePopup(cur_popup.type))
                {
                    if (ExitPopup) Exit();
                    return false;
                }
                BackPopup();
                break;
        }

        return true;
    }

    private bool is_None_ClosePopup(POPUP_TYPE type)
    {
        switch (type)
        {
            case POPUP_TYPE.POPUP_INPUT_NICKNAME:
            case POPUP_TYPE.POPUP_TUTORIAL:
            case POPUP_TYPE.POPUP_USER_AGREE:
            case POPUP_TYPE.POPUP_LOGIN:
            case POPUP_TYPE.POPUP_WAIT:
            case POPUP_TYPE.POPUP_INPUT_ID:
            case POPUP_TYPE.POPUP_FADE_IN:
            case POPUP_TYPE.POPUP_FADE_OUT:
            case POPUP_TYPE.POPUP_TALK:
                return true;
        }

        return false;
    }

    public void Exit()
    {
        // The callback pops the top stack entry first and quits the application only on OK.
        UIPopup_Button.ShowButtonOkCancel(StringManager.GetString(StringManager.STRING_TYPE.LOCAL, 30001), (UIPopup_Button.BUTTON_TYPE type) => {
            BackPopup();
            if (type == UIPopup_Button.BUTTON_TYPE.OK) Application.Quit();
        });
    }
    #endregion

    #region 
    public bool IsPopup(POPUP_TYPE type)
    {
        PopupItem item = GetPopupItem(type);
        return (item != null);
    }

    public PopupItem GetPopupItem(POPUP_TYPE type)
    {
        PopupItem tmpItem = null;
        // Stack enumeration runs from top to bottom, so the most recently pushed entry of the type
        // wins; null when none matches.
        foreach (PopupItem item in stackPopup)
        {
            if (item.type != type) continue;
            tmpItem = item;
            break;
        }

        return tmpItem;
    }

    public GameObject GetPopupObject(POPUP_TYPE type)
    {
        PopupItem item = GetPopupItem(type);
        return (item == null) ? null : item.objPopup;
    }

    public T GetPopupData<T>(POPUP_TYPE type) where T : class
    {
        PopupItem item = GetPopupItem(type);
        // Null when no popup of the type is open or its data is not a T.
        return (item == null) ? null : item.data as T;
    }

    private void RemovePopup(POPUP_TYPE type)
    {
        // Pops entries into tmpStack until the first one of the given type, which is dropped
        // without destroying its object. The rest are then pushed back in their old order; if
        // nothing matches, the stack is rebuilt unchanged.
        Stack<PopupItem> tmpStack = new Stack<PopupItem>();

        while(stackPopup.Count > 0)
        {
            PopupItem item = stackPopup.Pop();
            if (item.type == type) break;
            tmpStack.Push(item);
        }

        while(tmpStack.Count > 0)
        {
            var tmpItem = tmpStack.Pop();
            if (tmpItem == null) continue;
            stackPopup.Push(tmpItem);
        }
    }

    /// <summary>
    /// 팝업창
    /// </summary>
    /// <param name="type"></param>
    public T ShowPopup<T>(POPUP_TYPE type, bool backlock = false, object data = null)
    {
        GameObject obj = ShowPopup(type, backlock, data);
        return obj.GetComponent<T>();
    }

    public GameObject ShowPopup(POPUP_TYPE type, object data = null)
    {
        return ShowPopup(type, false, data);        
    }

    public GameObject ShowPopup(POPUP_TYPE type, bool backlock, object data)
    {
        // Returns null when no canvas is set or the popup resource can't be created.
        if (canvas == null)
        {
            return null;
        }

        GameObject objPopup = null;
        PopupItem item = GetPopupItem(type);

        // An open popup of the same type is reused. Its old entry is removed and a new entry with
        // the new data and lock goes on top, so the object moves up without being recreated.
        if (item != null)
        {
            objPopup = item.objPopup;
            RemovePopup(type);
        }
        else objPopup = GResourceLoad.Create_Object(GResourcePath.Resource_Popup_Path, type.ToString());

        if (objPopup == null) return null;
        item = new PopupItem();
        item.type = type;
        item.objPopup = objPopup;
        item.data = data;
        item.backlock = backlock;

        RectTransform pRect = objPopup.GetComponent<RectTransform>();
        // Offsets are saved before SetParent and restored after it, because reparenting while
        // keeping the world position can change them.
        Vector2 offs_min = pRect.offsetMin;
        Vector2 offs_max = pRect.offsetMax;
        // Web views go under UpUIcanvasRect when it is set; every other type goes under
        // canvasRect.
        pRect.SetParent(UpUIcanvasRect != null && item.type == POPUP_TYPE.POPUP_WEB_VIEW ? UpUIcanvasRect : canvasRect);
        pRect.anchoredPosition = canvasRect.anchoredPosition;
        pRect.localScale = Vector3.one;
        pRect.offsetMin = offs_min;
        pRect.offsetMax = offs_max;
        
        stackPopup.Push(item);

        MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "Pop (3)"));

        return objPopup;
    }

    /// <summary>
    /// 팝업창 잠금 처리
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isLock"></param>
    public void PopupLock(POPUP_TYPE type, bool isLock)
    {
        if (stackPopup.Count == 0) return;
        var item = GetPopupItem(type);
        if (item != null) item.backlock = isLock;
    }

    /// <summary>
    /// Back 버튼
    /// </summary>
    public void BackPopup()
    {
        if (stackPopup.Count == 0) return;

        // DestroyImmediate removes the popup object at once rather than at the end of the frame.
        PopupItem item = stackPopup.Pop();
        if (item != null && item.objPopup) DestroyImmediate(item.objPopup);
    }

    public void BackPopup(POPUP_TYPE type)
    {
        if (stackPopup.Count == 0) return;
        // Removes the matching entry wherever it sits in the stack, not only at the top.
        var item = GetPopupItem(type);
        RemovePopup(type);

        if (item != null && item.objPopup) DestroyImmediate(item.objPopup);
    }
    #endregion

    #region Grayscale Shader
    public static void SetGray(Transform tr, bool gray, bool interactable = true, int basecolorcode = 0xFFFFFF)
    {
        // Splits 0xRRGGBB into bytes. For 0xFF8000, red is 0xFF, green is 0xFF80 XOR 0xFF00 =
        // 0x80, and blue is 0xFF8000 XOR 0xFF8000 = 0. Each byte is then divided by 256, so 0xFF
        // becomes 255/256 rather than 1.
        int red = (basecolorcode >> 16);
        int green = (basecolorcode >> 8) ^ (red << 8);
        int blue = (basecolorcode) ^ (basecolorcode >> 8 << 8);

        Color textColor = new Color(red / 256f, green / 256f, blue / 256f);
        var images = tr.GetComponentsInChildren<Image>();
        for (var idx = images.Length - 1; idx > -1; --idx)
        {
            SetGray(images[idx], gray);
        }

        var texts = tr.GetComponentsInChildren<Text>();
        for (var idx = texts.Length - 1; idx > -1; --idx)
        {
            texts[idx].color = gray ? Color.gray : textColor;

            var outcont = texts[idx].GetComponent<OutlineControll>();
            // Set 1 when gray, set 0 otherwise; an index past the serialized sets gives the black
            // fallback.
            if (outcont != null) outcont.setColor(gray ? 1 : 0);
        }
        if (interactable)
        {
            // Buttons are disabled when gray and enabled otherwise, but only when interactable is
            // true.
            var btns = tr.GetComponentsInChildren<Button>();
            foreach(var item in btns)
            {
                item.interactable = !gray;
            }
        }
        
    }

    public static void SetGray(Image image, bool gray)
    {
        image.material = gray ? materialGray : materialDefault;
    }

    public static void SetGray(Text txt, bool gray)
    {
        // Unlike the Transform overload, this one restores plain white rather than a chosen base
        // color.
        txt.color = gray ? Color.gray : Color.white;
    }
    #endregion
}
