/*
 * Runs a tower battle and defines HeroTowerStat, the per-hero damage record it ranks. Start first
 * fills heroList from HeroManager.towerList, capped at the tower's admitted soldier count, with
 * each hero's ben flag. It then registers an orientation handler, records a tower entry mission
 * and calls StageStart to load the tower data, stage, buffs and characters and fade in. Ally
 * damage feeds the static heroList and maxDamage during play. The first of OnWin, OnLose or
 * OnAway, behind one shared latch, reports the result and elapsed seconds, then the scene fades
 * back whether or not the call succeeded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// One hero's tower record: its own HeroStat, its damage total for this battle, and the ben flag
/// set from IsHeroBenCheck.
/// </summary>
public class HeroTowerStat
{
    public HeroStat stat;
    public double damage;
    public bool ben;
    /// <summary>
    /// Sorts in descending order: higher damage first, then higher STAR, then higher WING_LEVEL.
    /// Example: damage 500 beats 300, and at equal damage 0 a STAR 5 hero comes before STAR 4.
    /// Returns 0 only when all three are equal.
    /// </summary>
    static public int Comparer(HeroTowerStat x, HeroTowerStat y)
    {
        if (y.damage != x.damage)
            return y.damage.CompareTo(x.damage);
        else
        {
            if (y.stat.STAR != x.stat.STAR)
                return y.stat.STAR.CompareTo(x.stat.STAR);

            return y.stat.WING_LEVEL.CompareTo(x.stat.WING_LEVEL);
        }
    }
}

public class BattleTowerManager : MonoSingleton<BattleTowerManager>
{
    /// <summary>
    /// Numbered from 1, so LOSE, AWAY and WIN are 1, 2 and 3. The value is passed as is to
    /// Net_Tower_Complete.
    /// </summary>
    public enum TOWER_RESULT
    {
        LOSE = 1,
        AWAY,
        WIN,
    }

    public RectTransform tr_skill;
    public RectTransform tr_window;
    public RectTransform[] tr_main;
    public SpriteRenderer sprite_black;
    public Color colorBlack;

    public float fadeTime = 1.0f;

    /// <summary>
    /// Largest damage total in heroList. OnHeroList resets it to 1 and SetHeroDamage only raises
    /// it, so within this class it stays at 1 or more.
    /// </summary>
    public static double maxDamage = 1;
    static public TOWER_RESULT result = TOWER_RESULT.LOSE;
    /// <summary>
    /// Static, so rankings and totals stay readable after this object is destroyed, until the next
    /// OnHeroList clears them.
    /// </summary>
    public static List<HeroTowerStat> heroList = new List<HeroTowerStat>();
    public long playTime;
    /// <summary>
    /// Sets up strings and tables before InitBattle and stores the skill bar's starting position
    /// for the portrait layout.
    /// </summary>
    public override void Init()
    {
        StringManager.Init();
        TableManager.Init();
        InitBattle();
        pos_skill = tr_skill.localPosition;
    }

    Vector2 screenSize = new Vector2(720, 1280);//세로 해상도 가로 해상도
    Vector2 pos_skill;
    Action<ScreenOrientation> actionOrientation;
    /// <summary>
    /// OnHeroList runs before StageStart, so it loads towerData itself while the field is still
    /// null. StageStart then fetches it again.
    /// </summary>
    void Start()
    {
        OnHeroList();

        // Portrait re-shows the tr_main panels, sets the menu vertical and restores the stored
        // skill bar position. Landscape expands the camera view, hides the panels and sets the
        // menu horizontal.
        actionOrientation = delegate (ScreenOrientation orientation)
        {
            print("------------- actionOrientation orientation = " + Screen.orientation.ToString());
            if (orientation == ScreenOrientation.Portrait ||
                orientation == ScreenOrientation.PortraitUpsideDown)
            {
                MonoSingleton<CameraManager>.i.viewrect.ResetView();

                for(int i=0;i< tr_main.Length;i++)
                {
                    if (tr_main[i].gameObject.activeInHierarchy == false)
                        tr_main[i].gameObject.SetActive(true);
                }
                MonoSingleton<PopupUpMenu>.i.SetVertical();

                tr_skill.anchoredPosition = pos_skill;
            }
            else if (orientation == ScreenOrientation.LandscapeLeft ||
                orientation == ScreenOrientation.LandscapeRight)
            {

                MonoSingleton<CameraManager>.i.viewrect.UpdateFullView();

                for (int i = 0; i < tr_main.Length; i++)
                {
                    if (tr_main[i].gameObject.activeInHierarchy)
                        tr_main[i].gameObject.SetActive(false);
                }
                MonoSingleton<PopupUpMenu>.i.SetHorizontal();


                // No previous orientation is tracked here, so every landscape call stores the
                // current position, including a switch between the two landscape sides.
                pos_skill = tr_skill.anchoredPosition;

                Vector2 rect = tr_skill.anchoredPosition;
                float length = screenSize.x;
                if ((float)Screen.height / Screen.width < screenSize.x / screenSize.y)//y가 더 짧을 경우-양쪽 상하가 잘리지 않도록 설정될 수 있게
                {
                    length = screenSize.y * ((float)Screen.height / Screen.width);
                }
                rect.y = -(length / 2f) + 52;
            }           
        };
        // OnDestroy removes this same delegate instance, so the field must keep it.
        MonoSingleton<CameraManager>.i.actionOrientation += actionOrientation;

        MonoSingleton<MissionManager>.i.AddTowerEnter();
        MonoSingleton<MissionManager>.i.Save();

        StageStart();
    }

    private void OnDestroy()
    {
        // Checks IsInstance before going through .i, because the camera manager may already be
        // gone during teardown.
        if (MonoSingleton<CameraManager>.IsInstance())
            MonoSingleton<CameraManager>.i.actionOrientation -= actionOrientation;
    }

    public void InitBattle()
    {
        // Replaces any earlier CharacterManager death handler. When the camera target dies, the
        // view follows the unit GetSercheFront returns, if any. OnLose runs only for an ally death
        // when both the ally and enemy lists are empty.
        MonoSingleton<CharacterManager>.i.actionDeath = delegate (Character_Machine machine)
        {
            if (machine.transform == MonoSingleton<CameraManager>.i.tr_target)//카메라 타겟이 파괴
            {
                Character_Machine front = MonoSingleton<CharacterManager>.i.GetSercheFront();
                if (front != null)
                {
                    MonoSingleton<MapManager>.i.parallax.m_playerObj = front.gameObject;
                    MonoSingleton<CameraManager>.i.SetTarget(front.transform);
                }
            }
            if (machine.getBaseDataInfo.camp_type == CHARACTER_CAMP.Ally &&
                MonoSingleton<CharacterManager>.i.allys.Count == 0 &&//아군전멸  
                MonoSingleton<CharacterManager>.i.enemys.Count == 0)//적군 전멸
            {
                OnLose();
            }           
        };

        // Assigned with = and never removed, so every later death calls OnWin or OnLose again. The
        // isResuslt latch makes those later calls return without effect.
        MonoSingleton<MapManager>.i.actionDeath = delegate (Character_Machine machine)
        {
            if (machine.getDataInfo.camp_type == CHARACTER_CAMP.Enemy)
                OnWin();
            else if (machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally)
                OnLose();
        };
    }

    /// <summary>
    /// Tower definition for the current TOWER_NOW_ID and tower_idx. StageStart sets it, and
    /// OnHeroList and IsHeroBenCheck fill it if it is still null.
    /// </summary>
    TowerData.Data towerData;

    /// <summary>
    /// Loads the tower entry first, because the BGM and stage both come from it. Then it refreshes
    /// hero stats and tower ally buffs before LoadCharacter, targets the first ally, fades in,
    /// spawns both sides, and sets the deadline and damage hook.
    /// </summary>
    public void StageStart()
    {
        towerData = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);

        MonoSingleton<SoundManager>.i.PlayBGM(new Sound_Info(SOUND_TYPE.BGM, towerData.bgm_sound), 1f);


        MonoSingleton<MapManager>.i.LoadTowerStage(towerData);
        MonoSingleton<HeroManager>.i.UpdateStat();
        MonoSingleton<BuffManager>.i.UpdateTowerAllySkillBuffList();

        MonoSingleton<CharacterManager>.i.LoadCharacter();

        Character_Machine target = MonoSingleton<CharacterManager>.i.PeekAlly();
        if (target != null)
        {
            MonoSingleton<MapManager>.i.parallax.m_playerObj = target.gameObject;
            MonoSingleton<CameraManager>.i.tr_target = target.transform;
        }
        MonoSingleton<CameraManager>.i.StartPosition();
        
        if (sprite_black != null)
            if (!(sprite_black.enabled))
            {
                sprite_black.enabled = true;
                sprite_black.color = colorBlack;
            }

        Color blackColor = colorBlack;
        blackColor.a = 0f;
        if (sprite_black != null)
            sprite_black.DOBlendableColor(blackColor, fadeTime).onComplete = delegate ()
            {
                sprite_black.enabled = false;
            };
        MonoSingleton<CharacterManager>.i.StartSpawnAlly();
        MonoSingleton<CharacterManager>.i.StartSpawnEnemy();

        // Deadline in milliseconds, using DUNGEON_PLAY_TIME_SEC rather than the PvP limit.
        playTime = GDateTimeUTC.Now.GetTimeMilliSecond() + Local_Info.DUNGEON_PLAY_TIME_SEC * 1000;


        // Replaces any earlier damage hook. Only ally units with a heroStat count. Each hit adds
        // to that hero's total, re-sorts heroList and raises the DAMAGE event.
        MonoSingleton<CharacterManager>.i.actionDamage = delegate (Character_Machine owner, double damage)
        {
            if (owner != null && owner.heroStat != null)
            {
                if (owner.getBaseDataInfo.camp_type == CHARACTER_CAMP.Ally)
                {
                    SetHeroDamage(owner.heroStat, damage);
                    OnHeroSort();
                    MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.DAMAGE);
                }
            }
        };
    }


    /// <summary>
    /// Takes heroes from towerList in order until admitted_soldier_number is reached. With a cap of
    /// 3 and five heroes listed, only the first three enter. All start at damage 0 and are sorted
    /// at the end.
    /// </summary>
    public void OnHeroList()
    {
        maxDamage = 1;
        heroList.Clear();
        if(towerData == null)
            towerData = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);

        for (int i = 0; i < MonoSingleton<HeroManager>.i.towerList.Count; i++)
        {
            if (heroList.Count >= towerData.admitted_soldier_number)
                break;

            HeroStat stat = new HeroStat();
            stat.ukey = MonoSingleton<HeroManager>.i.towerList[i].ukey;
            stat.ID = MonoSingleton<HeroManager>.i.towerList[i].ID;
            stat.WING_LEVEL = MonoSingleton<HeroManager>.i.towerList[i].LEVEL;
            stat.UpdateStat();

            HeroTowerStat tmpHero = new HeroTowerStat();
            tmpHero.stat = stat;
            tmpHero.damage = 0;
            heroList.Add(tmpHero);
            // Computed after Add, because IsHeroBenCheck first looks the ID up in heroList and
            // returns true for any ID it cannot find.
            tmpHero.ben = IsHeroBenCheck(stat.ID);
        }

        heroList.Sort(HeroTowerStat.Comparer);
    }

    /// <summary>
    /// Returns true for an ID absent from heroList. Otherwise it returns true exactly when
    /// towerData.isUseHero rejects that hero's HeroData.
    /// </summary>
    public bool IsHeroBenCheck(int ID)
    {
        if (heroList.Find(I => I.stat.ID == ID) == null)
            return true;
        if (towerData == null)
            towerData = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);

        HeroData.Data d = HeroData.i.GetData(ID);
        return !(towerData.isUseHero(d));
    }

    /// <summary>
    /// Matches by ukey and returns early for a hero not in the list. A total that passes maxDamage
    /// becomes the new maxDamage.
    /// </summary>
    public void SetHeroDamage(HeroStat stat, double damage)
    {
        HeroTowerStat tmpHero = heroList.Find(I => I.stat.ukey == stat.ukey);
        if (tmpHero == null)
            return;
        
        tmpHero.damage += damage;
        if (maxDamage < tmpHero.damage)
            maxDamage = tmpHero.damage;
    }
    public void OnHeroSort()
    {
        heroList.Sort(HeroTowerStat.Comparer);
    }

    public void OnWin()
    {
        // Uses the isResuslt latch, so only the first result sends a completion.
        if (isResuslt)
            return;
        isResuslt = true;

        result = TOWER_RESULT.WIN;

        // Elapsed seconds are the limit minus the whole seconds left. With a limit of 120 and 44.9
        // s left, 44900 / 1000 = 44 and sec = 76.
        int sec = Local_Info.DUNGEON_PLAY_TIME_SEC - (int)((playTime - GDateTimeUTC.Now.GetTimeMilliSecond()) / 1000);
        // On success the tower completion mission is counted and saved, then the scene fades back.
        // On failure an OK dialog shows message 1001 and still fades back afterwards.
        MonoSingleton<NetManager>.i.Net_Tower_Complete(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, result, sec, delegate (NET_RESULT res)
        {
            if (res == NET_RESULT.SUCCESS)
            {
                MonoSingleton<MissionManager>.i.AddTowerComplete();
                MonoSingleton<MissionManager>.i.Save();

                MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(delegate ()
                {
                    GSceneManager.BackScene();
                });
                return;
            }
            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(1001),
                delegate (UIPopup_Button.BUTTON_TYPE type)
                {
                    MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(delegate ()
                    {
                        GSceneManager.BackScene();
                    });
                });

        });
    }

    /// <summary>
    /// Shared by OnWin, OnLose and OnAway, so only one of them reports.
    /// </summary>
    bool isResuslt;
    /// <summary>
    /// Uses the same latch and elapsed-time formula as OnWin and sends LOSE. On success it only
    /// fades back, and no mission is counted.
    /// </summary>
    public void OnLose()
    {
        if (isResuslt)
            return;
        isResuslt = true;

        result = TOWER_RESULT.LOSE;
        int sec = Local_Info.DUNGEON_PLAY_TIME_SEC - (int)((playTime - GDateTimeUTC.Now.GetTimeMilliSecond()) / 1000);
        MonoSingleton<NetManager>.i.Net_Tower_Complete(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, result, sec, delegate (NET_RESULT res)
        {
            if (res == NET_RESULT.SUCCESS)
            {
                MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(delegate ()
                {
                    GSceneManager.BackScene();
                });
                return;
            }
            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(1001),
                delegate (UIPopup_Button.BUTTON_TYPE type)
                {
                    MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(delegate ()
                    {
                        GSceneManager.BackScene();
                    });
                });

        });
    }

    /// <summary>
    /// Same latch and reporting as OnLose, but it sends AWAY, the value 2.
    /// </summary>
    public void OnAway()
    {
        if (isResuslt)
            return;
        isResuslt = true;

        result = TOWER_RESULT.AWAY;
        int sec = Local_Info.DUNGEON_PLAY_TIME_SEC - (int)((playTime - GDateTimeUTC.Now.GetTimeMilliSecond()) / 1000);
        MonoSingleton<NetManager>.i.Net_Tower_Complete(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, result, sec, delegate (NET_RESULT res)
        {
            if (res == NET_RESULT.SUCCESS)
            {
                MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(delegate ()
                {
                    GSceneManager.BackScene();
                });
                return;
            }
            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(1001),
                delegate (UIPopup_Button.BUTTON_TYPE type)
                {
                    MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(delegate ()
                    {
                        GSceneManager.BackScene();
                    });
                });

        });
    }
}
