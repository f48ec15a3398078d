/*
 * Shows one stage of a dungeon: icon, name, reward materials, tribe, and either an enter button or
 * a lock button. UIDungeonLevel passes the dungeon ID, level and open flag into SetData, which
 * must run before any click because the handlers read data and stageData. Entering goes straight
 * to OnEnterDungeon while entries remain; otherwise the player may watch an ad unless ads are
 * turned off in config. Both paths end by recording the level and loading the dungeon scene. The
 * event badge follows only the material-bonus event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static DungeonData;
using UnityEngine.SceneManagement;

public class UIDungeonLevelItem : MonoBehaviour
{
    public Button buttonInfo;
    public Image imageIcon;
    public Text textName;
    public Text textDay;
    public Image[] imageMats;
    public Image[] imageTirbe;
    public Button buttonEnter;
    public Button buttonLock;
    public GameObject objEvent;

    public Text textEnterX;
    public Text ClassText;

    Data data;
    DungeonData.StageData stageData;
    bool bstart;
    void Start()
    {
        buttonInfo.onClick.AddListener(() => {
            // The info popup receives this item's stage record.
            UIPopupDungeonInfo ui = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupDungeonInfo>(POPUP_TYPE.POPUP_DUNGEON_INFO, false);
            ui.SetData(stageData);
        });
        buttonEnter.onClick.AddListener(() => {
            if(MonoSingleton<DungeonManager>.i.enterCount > 0)
            {
                // OnEnterDungeon gets a callback that does three things: ViewAds records whether
                // the entry came from an ad, SetEnterID stores the level the result popup later
                // uses to find the stage rewards, and the dungeon scene is loaded.
                MonoSingleton<DungeonManager>.i.OnEnterDungeon(data.ID, () =>
                {
                    MonoSingleton<DungeonManager>.i.ViewAds = false;
                    MonoSingleton<DungeonManager>.i.SetEnterID(data.ID, stageData.LEVEL);
                    GSceneManager.LoadScene(GSceneManager.SCENE_TYPE.Dungeon, true);
                });
            }
            else if (MonoSingleton<ConfigManager>.i.NO_ADS)
            {
                // With no entries left and ads turned off, only an OK message is shown, and any
                // button closes it.
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg((int)Config.RELIC_MSG_TYPE.DUNGEON_ENTER_NO_ADS), (UIPopup_Button.BUTTON_TYPE type) => {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
            }
            else
            {

                UIPopup_Button_Ads.ShowButtonAds(StringManager.GetMsg((int)Config.RELIC_MSG_TYPE.DUNGEON_ENTER_ADS), (UIPopup_Button.BUTTON_TYPE type) => {
                    // The confirm popup closes on any answer, and only YES goes on to show the ad.
                    MonoSingleton<PopupManager>.i.BackPopup();
                    if (type == UIPopup_Button.BUTTON_TYPE.YES)
                    {
                        MonoSingleton<UnityAdsManager>.i.ShowAd(
                            (UnityEngine.Advertisements.ShowResult result) => {
                                // Entry goes ahead only when the ad was watched to the end; any
                                // other result stops here.
                                if (result != UnityEngine.Advertisements.ShowResult.Finished) return;
                                MonoSingleton<DungeonManager>.i.OnEnterDungeon(data.ID, () =>
                                {
                                    MonoSingleton<DungeonManager>.i.ViewAds = true;
                                    MonoSingleton<DungeonManager>.i.SetEnterID(data.ID, stageData.LEVEL);
                                    GSceneManager.LoadScene(GSceneManager.SCENE_TYPE.Dungeon, true);
                                });
                            });
                    }
                });
            }
        });
        
        bstart = true;
        // The first OnEnable ran before Start with bstart false, so it is repeated here to refresh
        // the badge and subscribe.
        OnEnable();
    }
    void OnEnable()
    {
        if (!bstart)
        {
            return;
        }

        OnOpenEvent();

        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
    }
    void OnDisable()
    {
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
        }
    }
    void OnOpenEvent()
    {
        bool bEvent = MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.DUNGEON_MATERIAL_ADD);

        if (objEvent.activeInHierarchy != bEvent)
        {
            objEvent.SetActive(bEvent);
        }
    }
    public void SetData(int ID, int LEVEL, bool open)
    {
        data = DungeonData.i.GetData(ID);
        stageData = DungeonData.i.GetStageLevel(ID, LEVEL);
        // Unlike the dungeon list item, no "X" prefix is added to this label.
        textEnterX.text = StringManager.GetGUI(3201);//입장횟수

        UnityEngine.U2D.SpriteAtlas m_Atlas_Img = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageIcon.sprite = m_Atlas_Img.GetSprite(stageData.ICON);
        textName.text = StringManager.GetText(stageData.TEXT_ID);
        // Stages have no weekday limit, so the day text is cleared.
        textDay.text = string.Empty;

        UnityEngine.U2D.SpriteAtlas material_Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        imageMats[0].sprite = material_Atlas.GetSprite(StringManager.GetImg((int)MISSION_DETAIL_TYPE.MATERIAL_HERO + (int)data.materials[0]));
        // Same rule as the dungeon list: the second material shows only for types above
        // REVIVE_SCROLL.
        var active = data.materials[1] > MATERIAL_TYPE.REVIVE_SCROLL;
        if (imageMats[1].gameObject.activeInHierarchy != active)
        {
            imageMats[1].gameObject.SetActive(active);
        }
        if (data.materials[1] > MATERIAL_TYPE.REVIVE_SCROLL)
        {
            imageMats[1].sprite = material_Atlas.GetSprite(StringManager.GetImg((int)MISSION_DETAIL_TYPE.MATERIAL_HERO + (int)data.materials[1]));
        }

        int _count = 0;
        // The last of at most two set tribe bits decides the label, color and icon.
        for (int nbit = 0x01; nbit <= (int)CHARACTER_TRIBE.HUMAN; nbit <<= 1)
        {
            CHARACTER_TRIBE now_type = (CHARACTER_TRIBE)((int)data.tribe & nbit);
            if ((int)now_type > 0)
            {
                ClassText.text = StringManager.GetGUI((int)TEXT_TYPE.GUI_TRIBE_ALL + (int)now_type);

                if (now_type == CHARACTER_TRIBE.HUMAN)
                {
                    ClassText.color = new Color(0.15234375f, 0.75f, 0.9765625f);
                }
                else if (now_type == CHARACTER_TRIBE.DEMON)
                {
                    ClassText.color = new Color(0.9765625f, 0.296875f, 0.359375f);
                }
                else if (now_type == CHARACTER_TRIBE.UNDEAD)
                {
                    ClassText.color = new Color(0.859375f, 0.28125f, 0.96484375f);
                }
                else if (now_type == CHARACTER_TRIBE.FURRY)
                {
                    ClassText.color = new Color(0.09765625f, 0.7109375f, 0.1640625f);
                }

                imageTirbe[0].sprite = material_Atlas.GetSprite(StringManager.GetImg(300 + (int)now_type));

                imageTirbe[0].SetNativeSize();

                _count++;
            }

            if (_count >= 2)
            {
                break;
            }
        }

        // open is computed by UIDungeonLevel as the level being at most one past the open ID.
        buttonEnter.gameObject.SetActive(open);
        buttonLock.gameObject.SetActive(!open);

        // Refreshes the badge here as well, so an item filled before its Start has run still
        // matches the current event state.
        OnOpenEvent();
    }
}
