/*
 * Drives two dungeon screens. UIBattleDungeon fills pooled UIBattleDungeonItem rows with each
 * hero's damage during a run and refreshes them on every DAMAGE event. It also shows material and
 * gem counts and counts down BattleDungeonManager.playTime, calling OnLose when time runs out or
 * when the player confirms leaving. UIDungeon builds one UIDungeonItem per DungeonData entry from
 * a hidden template, switches between the dungeon list and the level panel on ENTER and BACK
 * events, and shows entry tickets with a countdown to the next one. Both set bstart in Start and
 * then call OnEnable, so the enable-time setup also runs once Start's work is done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeroDungeonStat 
{
    public HeroStat stat;
    public double damage;
    public bool ben;

    /// <summary>
    /// Comparison for sorting: highest damage first, then higher STAR, then higher WING_LEVEL. Each
    /// CompareTo is called on y with x, which makes the order descending. Example: x damage 500 and
    /// y damage 300 gives 300.CompareTo(500) = -1, so x sorts first.
    /// </summary>
    public static int Comparer(HeroDungeonStat x, HeroDungeonStat y)
    {
        if (y.damage != x.damage) return y.damage.CompareTo(x.damage);
        if (y.stat.STAR != x.stat.STAR) return y.stat.STAR.CompareTo(x.stat.STAR);
        return y.stat.WING_LEVEL.CompareTo(x.stat.WING_LEVEL);
    }
}

[DisallowMultipleComponent]
public class UIBattleDungeon : MonoBehaviour
{
    public Button buttonBack;
    public Text[] textMaterials;
    public Text textCase;
    public Text textTime;

    UIBattleDungeonItem[] items;
    bool bstart = false;
    CustomDouble ct = new CustomDouble();

    void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            // The popup closes on any answer, and only OK1 counts the run as lost.
            UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg(20031), (_type) =>
            {
                PopupManager.i.BackPopup();
                if (_type == UIPopup_Button.BUTTON_TYPE.OK1)
                    BattleDungeonManager.i.OnLose();
            });
        });

        //캐릭터들
        items = GetComponentsInChildren<UIBattleDungeonItem>();
        // OnDungeonHero is called before SetData, which reads BattleDungeonManager.heroList.
        BattleDungeonManager.i.OnDungeonHero();
        SetData();
        // OnEnable below stops and restarts coroutineTime, so one timer coroutine runs from the
        // first frame.
        StartCoroutine("coroutineTime");
        // This listener is removed in OnDestroy, not OnDisable, so rows keep being rebuilt on
        // DAMAGE even while the object is inactive.
        EventManager.i.AddEvent(EventManager.EVENT_ACTION.DAMAGE, SetData);

        bstart = true;

        OnEnable();
    }

    void OnEnable()
    {
        if (bstart == false) return;

        // The back action gets the same confirm-to-lose prompt as buttonBack, and it is reassigned
        // on every enable so it applies whenever this screen becomes active again.
        PopupManager.i.actionBack = () =>
        {
            UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg(20031), (_type) =>
            {
                PopupManager.i.BackPopup();
                if (_type == UIPopup_Button.BUTTON_TYPE.OK1)
                    BattleDungeonManager.i.OnLose();
            });
        };

        UpdateStat();

        StopCoroutine("coroutineTime");
        StartCoroutine("coroutineTime");
    }

    void OnDestroy()
    {
        if (EventManager.IsInstance() == true)
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.DAMAGE, SetData);
    }

    void SetData()
    {
        // Fills rows in heroList order, one per hero, until the rows run out, so extra heroes are
        // not shown and unused rows are hidden. Example: 6 rows and 4 heroes fill rows 0–3 and
        // hide rows 4–5.
        int index = 0;

        foreach (var hero in BattleDungeonManager.heroList)
        {
            if (index >= items.Length) break;
            if (items[index].gameObject.activeInHierarchy == false) items[index].gameObject.SetActive(true);
            items[index].SetData(hero);

            index = index + 1;
        }

        for( ; index < items.Length; index++)
        {
            if (items[index].gameObject.activeInHierarchy == true) items[index].gameObject.SetActive(false);
        }
    }

    public void UpdateStat()
    {
        for (int i = 0; i < textMaterials.Length; i++)
        {
            // Material types start at CLOTH, so textMaterials[0] shows CLOTH.
            ct.Set(MaterialManager.i.GetMaterial(MATERIAL_TYPE.CLOTH + i));
            // Values under 10000 are shown with grouping, e.g. 9876 as "9,876"; larger values use
            // CustomDouble's own toString.
            textMaterials[i].text = ct.value < 10000f ? string.Format("{0:#,##0}", ct.value) : ct.toString;
        }

        double gem = MoneyManager.i.GetDouble(MONEY_TYPE.GEM);
        CustomDouble cgem = new CustomDouble(gem);
        textCase.text = cgem.toString;
    }

    System.Collections.IEnumerator coroutineTime()
    {
        long now = GDateTimeUTC.Now.GetTimeMilliSecond();

        // Before the first frame this shows the full play time, e.g. DUNGEON_PLAY_TIME_SEC 180
        // gives "[03:00]".
        textTime.text = string.Format("[{0:D2}:{1:D2}]", Local_Info.DUNGEON_PLAY_TIME_SEC / 60, Local_Info.DUNGEON_PLAY_TIME_SEC % 60);

        yield return new WaitForEndOfFrame();

        // Counts down once per real-time second, so changing timeScale does not slow it. Example:
        // playTime − now = 95500 ms gives 95 s, shown as "[01:35]".
        while (now < BattleDungeonManager.i.playTime)
        {
            long time = (BattleDungeonManager.i.playTime - now) / 1000;
            textTime.text = string.Format("[{0:D2}:{1:D2}]", time / 60, time % 60);
            yield return new WaitForSecondsRealtime(1f);
            now = GDateTimeUTC.Now.GetTimeMilliSecond();
        }

        //시간 초과이므로 패배
        BattleDungeonManager.i.OnLose();
    }
}

[DisallowMultipleComponent]
public class UIBattleDungeonItem : MonoBehaviour
{
    public Image imageIcon;
    public Image imageGrade;
    public Text textWingLevel;
    public Slider sliderBar;
    public Text textName;
    public Text textDamage;
    public ObjectArrayActive array;

    HeroDungeonStat heroStat;
    HeroData.Data heroData;
    CustomDouble ct = new CustomDouble();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetData( HeroDungeonStat stat )
    {
        // Icon, name, grade and stars are reloaded only when a different HeroDungeonStat object
        // arrives. The gray state and damage below are refreshed on every call.
        if( heroStat == null || heroStat != stat)
        {
            heroStat = stat;
            heroData = HeroData.i.GetData(stat.stat.ID);
            // Wing level 0 shows nothing, and level 3 shows "+3".
            textWingLevel.text = stat.stat.WING_LEVEL == 0 ? string.Empty : "+" + stat.stat.WING_LEVEL.ToString();
            textName.text = StringManager.GetText(heroData.TEXT_ID);

            var sprite_atlas = GResourceManager.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
            imageIcon.sprite = sprite_atlas.GetSprite(heroData.ICON);

            var sprite_atlas2 = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
            imageGrade.sprite = sprite_atlas2.GetSprite(StringManager.GetImg(10400 + heroData.STAR));

            array.SetArrayActive(heroData.STAR);
        }

        // Gray is applied in both directions on each call, so a reused row does not keep an
        // earlier hero's state.
        if (stat.ben == true)
            PopupManager.SetGray(imageIcon.transform, true);
        else
            PopupManager.SetGray(imageIcon.transform, false);

        UpdateStat();
    }

    /// <summary>
    /// Reads heroStat, so SetData must have run first.
    /// </summary>
    public void UpdateStat()
    {
        // The bar fill is this hero's share of BattleDungeonManager.maxDamage, e.g. 250 of 1000
        // gives 0.25. Zero damage gives 0 without dividing.
        sliderBar.value = heroStat.damage == 0 ? 0f : (float)(heroStat.damage / BattleDungeonManager.maxDamage);
        ct.Set(heroStat.damage);
        textDamage.text = ct.toString;
    }
}

[DisallowMultipleComponent]
public class UIDungeon : MonoBehaviour
{
    public Text[] textMaterials;
    public Text textCase;
    public Text textCount;
    public Text textTime;
    public RectTransform rectItem;

    public GameObject objDungeon;
    public GameObject objLevel;

    bool bstart = false;

    System.Collections.IEnumerator ienum;
    List<UIDungeonItem> itemList = new List<UIDungeonItem>();
    CustomDouble ct = new CustomDouble();

    private void Awake()
    {
        // rectItem is only a template, so it is hidden and only the clones made in SetData show.
        if (rectItem != null && rectItem.gameObject.activeInHierarchy == true) rectItem.gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        SetData();

        bstart = true;

        OnEnable();
    }

    void OnEnable()
    {
        if (bstart == false) return;

        // ienum is cleared here so that UpdateStat below can start a new timer.
        if (ienum != null)
        {
            StopCoroutine(ienum);
            ienum = null;
        }

        UpdateStat();

        // Listeners are added on each enable and removed in OnDisable, so they are live only while
        // this screen is active.
        EventManager.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, UpdateStat);
        EventManager.i.AddEvent(EventManager.EVENT_ACTION.BACK, OnBack);
        EventManager.i.AddEvent(EventManager.EVENT_ACTION.ENTER, OnEnter);
    }

    void OnDisable()
    {
        if (EventManager.IsInstance() == true)
        {
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, UpdateStat);
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.BACK, OnBack);
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.ENTER, OnEnter);
        }
    }

    void OnEnter( )
    {
        objDungeon.SetActive(false);
        objLevel.SetActive(true);
    }

    void OnBack()
    {
        // BACK with the level panel already hidden means the dungeon list is showing, so the popup
        // is exited. Otherwise it returns from the level panel to the list.
        if( objLevel.activeSelf == false)
        {
            PopupManager.i.Exit();
        }

        objDungeon.SetActive(true);
        objLevel.SetActive(false);
    }

    void SetData()
    {
        if (rectItem == null) return;

        // Runs once from Start. Each DungeonData entry gets a new clone placed after the previous
        // ones. Clones without a UIDungeonItem stay visible but are left out of itemList.
        foreach (var stageData in DungeonData.i.dataList)
        {
            GameObject obj = Instantiate(rectItem.gameObject, rectItem.parent);
            obj.transform.SetAsLastSibling();

            if (obj.activeInHierarchy == false) obj.SetActive(true);

            UIDungeonItem item = obj.GetComponent<UIDungeonItem>();

            if (item == null) continue;

            item.SetData(stageData.ID);
            itemList.Add(item);
        }
    }

    public void UpdateStat()
    {
        for (int i = 0; i < textMaterials.Length; i++)
        {
            ct.Set(MaterialManager.i.GetMaterial(MATERIAL_TYPE.CLOTH + i));
            textMaterials[i].text = ct.value < 10000f ? string.Format("{0:#,##0}", ct.value) : ct.toString;
        }

        ct.Set(MoneyManager.i.GetDouble(MONEY_TYPE.GEM));
        textCase.text = ct.toString;

        // OnTicket is called before enterCount and enterMax are read, so the count shown is
        // current.
        DungeonManager.i.OnTicket();
        textCount.text = string.Format("{0}/{1}", DungeonManager.i.enterCount, DungeonManager.i.enterMax);

        // With tickets at max no countdown is needed. Otherwise a timer starts only when ienum
        // shows none is running.
        if ( DungeonManager.i.isMax == true)
        {
            textTime.text = "(00:00:00)";
        }
        else if( ienum == null)
        {
            ienum = coroutineTime();
            StartCoroutine("coroutineTime");
        }
    }

    System.Collections.IEnumerator coroutineTime()
    {
        long now = GDateTimeUTC.Now.GetTimeMilliSecond();

        // The outer loop runs while tickets are below max. The inner loop counts down to
        // DungeonManager.enterTime in hours, minutes and seconds, e.g. 3725 s shows "(01:02:05)".
        while (DungeonManager.i.isMax == false)
        {
            while( now <= DungeonManager.i.enterTime)
            {
                int time = (int)((DungeonManager.i.enterTime - now) / 1000);
                textTime.text = string.Format("({0:D2}:{1:D2}:{2:D2})", time / 3600, (time / 60) % 60, time % 60);
                yield return new WaitForSecondsRealtime(1f);
                now = GDateTimeUTC.Now.GetTimeMilliSecond();
            }

            // When enterTime is reached, OnTicket updates the ticket state and the count is
            // redrawn before the outer check runs again.
            DungeonManager.i.OnTicket();
            textCount.text = string.Format("{0}/{1}", DungeonManager.i.enterCount, DungeonManager.i.enterMax);
        }

        textCount.text = string.Format("{0}/{1}", DungeonManager.i.enterCount, DungeonManager.i.enterMax);
        textTime.text = "(00:00:00)";

        // Clearing ienum lets the next UpdateStat start a new timer once tickets drop below max.
        ienum = null;
    }
}
