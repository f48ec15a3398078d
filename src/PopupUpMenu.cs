/*
 * Runs the top menu. Start wires the button listeners once, then calls OnEnable. From then on,
 * each enable refreshes the user icon, level, stage, mail badge and rebirth event, and subscribes
 * to the REVIVE, SELECT and OPEN_EVENT events so those views update later; OnDisable removes the
 * same handlers. While the side panel's slide tween runs, the isMove flag makes the option, mail,
 * rotation, rebirth and slide handlers return early. Update polls the quest reward state every
 * frame to drive two badge images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopupUpMenu : MonoSingleton<PopupUpMenu>
{
    public GameObject objStage;
    public GameObject objGlove;
    public Text textStage;

    public Image imageUserIcon;
    public Text textLevel;

    public Button buttonOption;
    public Button buttonMail;
    public Button buttonRotation;
    public Image[] imageNew;

    public Button buttonRebirth;

    public Button buttonLeft;
    public Button buttonRight;

    public Button buttonRank;


    public GameObject objPortrait;
    public GameObject objLand;
    public Button buttonLandRotation;

    public Button buttonOpenEvent;
    public GameObject objRebirthEvent;
    public Text textRebirthCount;

    public Button btnEventList;

    public GameObject objGuild;


    /// <summary>
    /// These two arrays are shown and hidden as opposite sets by SetVertical and SetHorizontal, and
    /// null entries are skipped.
    /// </summary>
    public RectTransform[] tr_vertical;
    public RectTransform[] tr_horizontal;

    /// <summary>
    /// Once CloseGlove clears this, SetStage keeps objGlove hidden for the rest of this component's
    /// life.
    /// </summary>
    private bool isGlove = true;
    /// <summary>
    /// True from a slide click until its tween completes, so a second click cannot start another
    /// slide mid-move.
    /// </summary>
    private bool isMove = false;
    /// <summary>
    /// Unity calls OnEnable before Start, so this flag makes that first OnEnable a no-op until
    /// Start has wired everything and calls OnEnable itself.
    /// </summary>
    private bool bstart;

    public override void Init()
    {
        MonoSingleton<PopupUpMenu>.m_Instance = this;
    }

    private void Start()
    {
        if (buttonOption != null)
        {
            buttonOption.onClick.AddListener(() =>
            {
                if (isMove) return;

                MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_OPTION_LOCALIZE);
            });
        }

        if (buttonMail != null)
        {
            buttonMail.onClick.AddListener(() =>
            {
                if (isMove) return;

                MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_MAIL);
            });
        }

        if (buttonRank != null)
        {
            buttonRank.onClick.AddListener(() =>
            {
                // With revive_num at zero the rank popup is not opened; a message popup appears
                // instead, and its callback closes it via BackPopup.
                if (MonoSingleton<UserDataManager>.i.revive_num == 0)
                {
                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(41003), (type) =>
                    {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });
                }
                else
                {
                    MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_ALL_RANK);
                }
            });
        }

        // One handler is shared by both rotation buttons and flips Portrait and LandscapeLeft; any
        // other orientation is left unchanged.
        var action = new UnityEngine.Events.UnityAction(() =>
        {
            if (isMove) return;
            switch (Screen.orientation)
            {
                case ScreenOrientation.Portrait:
                    Screen.orientation = ScreenOrientation.LandscapeLeft;
                    break;
                case ScreenOrientation.LandscapeLeft:
                    Screen.orientation = ScreenOrientation.Portrait;
                    break;
            }
        });

        if (buttonRotation != null)
            buttonRotation.onClick.AddListener(action);

        if (buttonLandRotation != null)
            buttonLandRotation.onClick.AddListener(action);




        // buttonRebirth, buttonLeft, buttonRight, btnEventList and objGuild are used without null
        // checks, so they must be assigned.
        buttonRebirth.onClick.AddListener(() =>
        {
            if (isMove) return;

            MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_REBORN);
        });


        buttonLeft.onClick.AddListener(() =>
        {
            if (isMove) return;
            isMove = true;

            // Slides the shared parent to local x 78 over 0.3 seconds; only on completion does the
            // visible arrow swap and isMove clear.
            buttonLeft.transform.parent.DOLocalMoveX(78, 0.3f).onComplete += () =>
            {
                isMove = false;
                buttonLeft.gameObject.SetActive(false);
                buttonRight.gameObject.SetActive(true);
            };
        });

        buttonRight.onClick.AddListener(() =>
        {
            if (isMove) return;
            isMove = true;

            // Slides the parent back to local x 159, the resting position Start sets, and restores
            // the left arrow.
            buttonRight.transform.parent.DOLocalMoveX(159, 0.3f).onComplete += () =>
            {
                isMove = false;
                buttonLeft.gameObject.SetActive(true);
                buttonRight.gameObject.SetActive(false);
            };

        });

        // Left visible with right hidden matches the parent being at x 159, which is forced below.
        buttonLeft.gameObject.SetActive(true);
        buttonRight.gameObject.SetActive(false);

        //event
        if(string.IsNullOrEmpty(MonoSingleton<ConfigManager>.i.config.EVENT_WEB_VIEW) || MonoSingleton<ConfigManager>.i.config.EVENT_WEB_VIEW.Length < 1)
        {
            btnEventList.gameObject.SetActive(false);
        }
        else
        {
            btnEventList.gameObject.SetActive(true);
            btnEventList.onClick.AddListener(() =>
            {
                UIPopup_Web_View popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Web_View>(POPUP_TYPE.POPUP_WEB_VIEW, false);
                popup.Set(string.Format(MonoSingleton<ConfigManager>.i.config.EVENT_WEB_VIEW, MonoSingleton<UserDataManager>.i.TKEY, MonoSingleton<UserDataManager>.i.ACC_UKEY), StringManager.GetGUI(60064), ()=>
                {
                    // When the web view closes with no known mail, the mail list is fetched,
                    // CountMail is set from it, and SELECT is raised so SetMail refreshes the
                    // badge.
                    if (MonoSingleton<UserDataManager>.i.CountMail < 1)
                    {
                        MonoSingleton<NetManager>.i.Net_Mail_List_Info((result) =>
                        {
                            MonoSingleton<UserDataManager>.i.CountMail = MonoSingleton<UserDataManager>.i.mailList.Count;
                            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.SELECT);
                        });
                    }
                });
            });
        }


        objGuild.SetActive(true);
       
        var pos = buttonRight.transform.parent.localPosition;
        pos.x = 159;
        buttonRight.transform.parent.localPosition = pos;

        bstart = true;
        // First real enable pass; later enables run OnEnable directly because bstart is now true.
        OnEnable();

    }

    private void OnEnable()
    {
        if (bstart == false) return;

        SetData();

        OnOpenEvent();

        // Handlers are re-added on every enable; the matching removals in OnDisable pair with
        // them.
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.REVIVE, SetData);
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.SELECT, SetMail);
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
    }
    private void OnDisable()
    {
        MonoSingleton<PopupUpMenu>.m_Instance = null;
        // Removal only happens while an EventManager instance exists.
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.REVIVE, SetData);
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.SELECT, SetMail);
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
        }
    }

    private void Update()
    {
        var isQuest = MonoSingleton<MissionManager>.i.IS_Reward_Quest();
        // Badge 3 follows the quest reward state and is toggled only when it differs, avoiding a
        // SetActive call every frame.
        if (imageNew[3].gameObject.activeSelf != isQuest)
        {
            imageNew[3].gameObject.SetActive(isQuest);
        }

        var isNew = isQuest;

        // This reduces to "left arrow active and quest reward pending"; for example, isQuest true
        // with the left arrow hidden gives false.
        isNew = buttonLeft.gameObject.activeSelf && buttonLeft.gameObject.activeSelf == isNew;

        if (imageNew[2].gameObject.activeSelf != isNew)
        {
            imageNew[2].gameObject.SetActive(isNew);
        }
    }

    private void OnOpenEvent()
    {
        var isOpen = MonoSingleton<OpenEventManager>.i.IsOpenEvent();
        // buttonOpenEvent is always hidden here, and the first isOpen value is overwritten before
        // it is used.
        buttonOpenEvent.gameObject.SetActive(false);

        if (objRebirthEvent != null)
        {
            // While REBORN_ADD_WING is open, objRebirthEvent shows progress as
            // COUNT/CONDITION_NUM, for example "3/10".
            isOpen = MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.REBORN_ADD_WING);

            if (objRebirthEvent.activeInHierarchy != isOpen)
                objRebirthEvent.SetActive(isOpen);

            if (isOpen && textRebirthCount != null)
            {
                var stat = MonoSingleton<OpenEventManager>.i.GetOpentEventStat(OpenEventManager.OPEN_EVENT_TYPE.REBORN_ADD_WING);
                textRebirthCount.text = string.Format("{0}/{1}", stat.COUNT, stat.CONDITION_NUM);
            }
        }
    }

    public void SetVertical()
    {
        foreach (var tr in tr_horizontal)
        {
            if (tr == null) continue;
            tr.gameObject.SetActive(false);
        }

        foreach (var tr in tr_vertical)
        {
            if (tr == null) continue;
            tr.gameObject.SetActive(true);
        }
    }

    public void SetHorizontal()
    {
        foreach (var tr in tr_vertical)
        {
            if (tr == null) continue;
            tr.gameObject.SetActive(false);
        }

        foreach (var tr in tr_horizontal)
        {
            if (tr == null) continue;
            tr.gameObject.SetActive(true);
        }
    }

    public void SetData()
    {
        // With tribe NONE the icon is hidden and textLevel keeps whatever it last showed.
        if (MonoSingleton<UserDataManager>.i.tribe == CHARACTER_TRIBE.NONE)
        {
            imageUserIcon.gameObject.SetActive(false);
        }
        else
        {
            imageUserIcon.gameObject.SetActive(true);

            var atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
            // The sprite name comes from image string id 5000 plus the tribe enum value; a tribe
            // value of 2 reads GetImg(5002).
            imageUserIcon.sprite = atlas.GetSprite(StringManager.GetImg(5000 + (int)MonoSingleton<UserDataManager>.i.tribe));
            textLevel.text = MonoSingleton<UserDataManager>.i.level.ToString();
        }

        // The stage view refreshes only when the Main scene is current.
        if (MonoSingleton<GSceneManager>.IsInstance() && GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Main))
        {
            SetStage((int)MonoSingleton<UserDataManager>.i.stage);
        }
        SetMail();
    }

    public void SetStage(int stage)
    {
        if (textStage == null) return;

        textStage.text = stage.ToString();

        // objStage needs stage at least REVIVE_ABLE_NUM and a non-landscape camera. objGlove also
        // needs isGlove and revive_num between 0 and 3.
        var b = stage >= Local_Info.REVIVE_ABLE_NUM;
        if(b && MonoSingleton<CameraManager>.i.isLandscape)
        {
            b = false;
        }

        if (objStage.activeInHierarchy != b)
        {
            objStage.SetActive(b);
        }

        b = b && isGlove && (MonoSingleton<UserDataManager>.i.revive_num < 4);
        if (objGlove.activeInHierarchy != b)
        {
            objGlove.SetActive(b);
        }
    }

    public void CloseGlove()
    {
        isGlove = false;
        if (objGlove.activeInHierarchy)
        {
            objGlove.SetActive(false);
        }
    }

    public void SetMail()
    {
        var count = MonoSingleton<UserDataManager>.i.CountMail;
        // Badge 0 is the mail marker, on whenever CountMail is above zero.
        imageNew[0].gameObject.SetActive(count > 0);
    }

    public void SetPortrait(bool value)
    {
        // true shows the portrait object and hides the land object, and false does the reverse;
        // either may be null.
        if (objPortrait != null)
        {
            objPortrait.SetActive(value);
        }

        if (objLand != null)
        {
            objLand.SetActive(!value);
        }
    }
}
