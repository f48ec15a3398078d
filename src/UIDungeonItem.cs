/*
 * Shows one dungeon entry in a list: its icon, name, opening weekdays, reward materials and tribe,
 * and whether it can be entered today. SetData fills every widget from DungeonData and must run
 * before any click, because the shared click handler reads data.ID. Start wires both buttons and
 * then makes the OPEN_EVENT subscription, which OnDisable removes again. OnOpenEvent shows or
 * hides the event badge whenever OpenEventManager state changes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using static DungeonData;

public class UIDungeonItem : MonoBehaviour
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

    /// <summary>
    /// Set by SetData and read later by the click handler.
    /// </summary>
    Data data;

    public Text EnterXText;

    public Text ClassText;
    public Image ClassImg;
    void Awake()
    {
        // The badge starts hidden. OnOpenEvent turns it back on once the open events have been
        // checked.
        if (objEvent.activeSelf)
        {
            objEvent.SetActive(false);
        }
    }
    bool bstart;
    void Start()
    {
        // Both buttons share this handler. It stores the chosen dungeon in the static
        // DungeonManager.dungeon_ID for the next screen to read, then raises the ENTER event.
        UnityAction action = () => {
            DungeonManager.dungeon_ID = data.ID;
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.ENTER);
        };
        buttonInfo.onClick.AddListener(action);
        buttonEnter.onClick.AddListener(action);
        
        bstart = true;
        // Unity runs the first OnEnable before Start, while bstart is still false. It is repeated
        // here so the first refresh and subscription happen after the buttons are wired.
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
        // The badge shows when either the material-bonus event or the all-days-entry event is
        // open.
        bEvent |= MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.DUNGEON_ALL_ENTER);

        // Comparing first skips SetActive calls that would change nothing.
        if(objEvent.activeInHierarchy != bEvent)
        {
            objEvent.SetActive(bEvent);
        }
    }
    public void SetData(int ID)
    {
        EnterXText.text = "X" + StringManager.GetGUI(3201);//입장횟수

        data = DungeonData.i.GetData(ID);

        UnityEngine.U2D.SpriteAtlas m_Atlas_Img = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageIcon.sprite = m_Atlas_Img.GetSprite(data.ICON);
        textName.text = StringManager.GetText(data.TEXT_ID);
        string dayStr = string.Empty;

        // While the all-days event is open, the day label reads as every day. Further down, the
        // enter button is then shown whatever today's weekday is.
        bool all_day = MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.DUNGEON_ALL_ENTER);
        if(all_day)
        {
            dayStr = StringManager.GetGUI(3007);//매일
        }
        else
        {
            foreach (var day in data.days)
            {
                if (!string.IsNullOrEmpty(dayStr))
                {
                    dayStr += ",";
                }
                // Each day's label is found by adding its DAY_TYPE value to a fixed base GUI ID.
                // Labels are joined with commas, so two days give "A,B".
                dayStr += StringManager.GetGUI(3000 + (int)day);
            }
        }

        textDay.text = string.Format("[{0}:{1}]", StringManager.GetGUI(3010), dayStr);

        UnityEngine.U2D.SpriteAtlas material_Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        imageMats[0].sprite = material_Atlas.GetSprite(StringManager.GetImg((int)MISSION_DETAIL_TYPE.MATERIAL_HERO + (int)data.materials[0]));
        // The second material icon is shown only when its type sorts above REVIVE_SCROLL in
        // MATERIAL_TYPE. Otherwise it is hidden and its sprite is left as it was.
        var active = data.materials[1] > MATERIAL_TYPE.REVIVE_SCROLL;
        if(imageMats[1].gameObject.activeInHierarchy != active)
        {
            imageMats[1].gameObject.SetActive(active);
        }
        if (data.materials[1] > MATERIAL_TYPE.REVIVE_SCROLL)
        {
            imageMats[1].sprite = material_Atlas.GetSprite(StringManager.GetImg((int)MISSION_DETAIL_TYPE.MATERIAL_HERO + (int)data.materials[1]));
        }
        int _count = 0;
        // Walks single bits from 0x01 up to the HUMAN flag. Each bit set in data.tribe overwrites
        // the label, color and icon, so the last one found wins, and the loop stops after two
        // matches. For a tribe with two set bits, the higher bit is shown; a third set bit is
        // never reached.
        for (int nbit = 0x01; nbit <= (int)CHARACTER_TRIBE.HUMAN; nbit <<= 1)
        {
            CHARACTER_TRIBE now_type = (CHARACTER_TRIBE)( (int)data.tribe & nbit);
            if( now_type > 0 )
            {
                ClassText.text = StringManager.GetGUI((int)TEXT_TYPE.GUI_TRIBE_ALL + (int)now_type);

                if( now_type == CHARACTER_TRIBE.HUMAN )
                {
                    ClassText.color = new Color(0.15234375f, 0.75f, 0.9765625f);
                }
                else if( now_type == CHARACTER_TRIBE.DEMON )
                {
                    ClassText.color = new Color(0.9765625f, 0.296875f, 0.359375f);
                }
                else if( now_type == CHARACTER_TRIBE.UNDEAD )
                {
                    ClassText.color = new Color(0.859375f, 0.28125f, 0.96484375f);
                }
                else if( now_type == CHARACTER_TRIBE.FURRY )
                {
                    ClassText.color = new Color(0.09765625f, 0.7109375f, 0.1640625f);
                }

                imageTirbe[0].sprite = material_Atlas.GetSprite(StringManager.GetImg( 300 + (int)now_type));

                imageTirbe[0].SetNativeSize();

                _count++;
            }

            if( _count >= 2 )
            {
                break;
            }
        }

        if (all_day)//모든요일
        {
            active = true;   
        }
        else
        {
            active = false;
            // DayOfWeek numbers Sunday as 0 through Saturday as 6, and the cast keeps that number
            // as the DAY_TYPE value compared below.
            DAY_TYPE now = (DAY_TYPE)DateTime.Now.DayOfWeek;
            // Without the all-days event, entry opens only if today appears in data.days or the
            // list holds DAY_TYPE.ALL. For example, days with values {1,3} on a Wednesday (value
            // 3) unlock entry.
            for (int i = 0 ; i < data.days.Length; ++i)
            {
                if (now == data.days[i])
                {
                    active = true;
                    break;
                }
                else if(data.days[i] == DAY_TYPE.ALL)
                {
                    active = true;
                    break;
                }
            }
       }
        // Exactly one of the enter and lock buttons is visible.
        buttonEnter.gameObject.SetActive(active);
        buttonLock.gameObject.SetActive(!active);
    }
}
