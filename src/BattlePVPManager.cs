/*
 * Runs a PvP battle scene. Init loads strings and tables and hooks character deaths. Start
 * registers an orientation handler with CameraManager, records a PvP entry mission and calls
 * StageStart, which loads the map, spawns both sides and fades in from black. During play, ally
 * damage builds up per hero in the static heroList and maxDamage, which outlive this object. A
 * MapManager death or the ally-and-enemy-gone check calls OnWin or OnLose, and the isResult latch
 * lets only the first one report elapsed seconds to the server and fade back to the previous
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using DG.Tweening;

public class BattlePVPManager : MonoSingleton<BattlePVPManager>
{
    public enum PVP_RESULT
    {
        WIN,
        LOSE,
        Max
    }

    public RectTransform tr_skill;
    public RectTransform tr_window;
    public RectTransform[] tr_main;
    public SpriteRenderer sprite_black;
    public Color colorBlack;

    public float fadeTime = 1.0f;

    /// <summary>
    /// Largest damage total of any hero in heroList. Within this class it is reset to 1, not 0, by
    /// OnHeroList and is only raised by SetHeroDamage, so it never drops below 1.
    /// </summary>
    public static double maxDamage = 1;
    /// <summary>
    /// Starts as LOSE and is set by OnWin or OnLose before the server call. Because it is static,
    /// it keeps the last battle's outcome after this object is gone.
    /// </summary>
    static public PVP_RESULT result = PVP_RESULT.LOSE;
    /// <summary>
    /// Absolute deadline in milliseconds from GDateTimeUTC, set by StageStart to the start time
    /// plus PVP_PLAY_TIME_SEC. OnWin and OnLose work out elapsed seconds from it.
    /// </summary>
    public long playTime;
    public static List<HeroPVPStat> heroList = new List<HeroPVPStat>();
    /// <summary>
    /// Latch set by the first of OnWin or OnLose. Later calls return at once, so the server gets a
    /// single completion per battle.
    /// </summary>
    bool isResult;
    /// <summary>
    /// Sets up strings and tables before InitBattle. It also captures the skill bar's starting
    /// position and the current orientation, which the orientation handler later compares against
    /// and restores.
    /// </summary>
    public override void Init()
    {
        StringManager.Init();
        TableManager.Init();
        InitBattle();
        nowOrientation = Screen.orientation;
        pos_skill = tr_skill.localPosition;
    }
    Vector2 screenSize = new Vector2(720, 1280);//세로 해상도 가로 해상도
    /// <summary>
    /// Portrait position of the skill bar, restored whenever the screen goes back to portrait.
    /// </summary>
    Vector2 pos_skill;
    ScreenOrientation nowOrientation;
    Action<ScreenOrientation> actionOrientation;
    void Start()
    {
        // Rebuilds the layout for the new orientation. Portrait shows the tr_main panels and
        // restores the skill bar. Landscape hides the panels and moves the bar down. Both portrait
        // sides are recorded as Portrait and both landscape sides as LandscapeLeft.
        actionOrientation = delegate (ScreenOrientation orientation)
        {
            print("------------- actionOrientation orientation = " + Screen.orientation.ToString());
            if (orientation == ScreenOrientation.Portrait ||
                orientation == ScreenOrientation.PortraitUpsideDown)
            {
                MonoSingleton<CameraManager>.i.viewrect.ResetView();

                for (int i = 0; i < tr_main.Length; i++)
                {
                    if (tr_main[i].gameObject.activeInHierarchy == false)
                        tr_main[i].gameObject.SetActive(true);
                }
                MonoSingleton<PopupUpMenu>.i.SetVertical();
                MonoSingleton<PopupUpMenu>.i.SetPortrait(true);


                tr_skill.anchoredPosition = pos_skill;
                nowOrientation = ScreenOrientation.Portrait;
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
                MonoSingleton<PopupUpMenu>.i.SetPortrait(false);

                // Saves the bar position only when coming from portrait. Otherwise a switch
                // between the two landscape sides would overwrite it with an already moved
                // landscape position.
                if (nowOrientation == ScreenOrientation.Portrait)
                    pos_skill = tr_skill.anchoredPosition;
                
                Vector2 rect = tr_skill.anchoredPosition;
                float length = screenSize.x;
                // Landscape 2400x1080 gives 0.45, below 720/1280 = 0.5625, so length = 1280 * 0.45
                // = 576 and y = -288 + 52 = -236. At 1920x1080 the ratios are equal, so length
                // stays 720 and y = -360 + 52 = -308.
                if ((float)Screen.height / Screen.width < screenSize.x / screenSize.y)//y가 더 짧을 경우-양쪽 상하가 잘리지 않도록 설정될 수 있게
                {
                    length = screenSize.y * ((float)Screen.height / Screen.width);
                }
                rect.y = -(length / 2f) + 52;
                tr_skill.anchoredPosition = rect;
                nowOrientation = ScreenOrientation.LandscapeLeft;
            }
        };
        // OnDestroy removes this same delegate instance, so the field must keep the reference that
        // was added here.
        MonoSingleton<CameraManager>.i.actionOrientation += actionOrientation;

        MonoSingleton<MissionManager>.i.AddPvPEnter();
        MonoSingleton<MissionManager>.i.Save();

        StageStart();
    }

    private void OnDestroy()
    {
        // Checks IsInstance before going through .i, because the camera manager may already be
        // gone when this object is destroyed.
        if (MonoSingleton<CameraManager>.IsInstance())
            MonoSingleton<CameraManager>.i.actionOrientation -= actionOrientation;
    }

    public void InitBattle()
    {
        // Assigned with =, which replaces any earlier CharacterManager death handler. When the
        // camera target dies, the camera and parallax follow the unit from GetSercheFront, or stay
        // as they are if it returns null. OnLose runs only when the dead unit is an ally and both
        // the ally and enemy lists are empty.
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

        // Added with +=, and OnDeath removes itself on its first call.
        MonoSingleton<MapManager>.i.actionDeath += OnDeath;
    }

    /// <summary>
    /// Handles only the first death MapManager reports, because it unsubscribes before anything
    /// else. An enemy means a win and an ally a loss. Any other camp just ends the subscription
    /// with no result.
    /// </summary>
    void OnDeath(Character_Machine machine)
    {
        MonoSingleton<MapManager>.i.actionDeath -= OnDeath;
        if (machine.getDataInfo.camp_type == CHARACTER_CAMP.Enemy)
            OnWin();
        else if (machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally)
            OnLose();
    }

    /// <summary>
    /// Rebuilds the static heroList from the selected league's heroes, giving each a new HeroStat
    /// and zero damage. It resets maxDamage to 1, then sorts with HeroPVPStat.Comparer. Clearing
    /// first drops totals left over from an earlier battle.
    /// </summary>
    public void OnHeroList()
    {
        maxDamage = 1;
        heroList.Clear();
        List<HeroPvp> l = MonoSingleton<HeroManager>.i.GetHeroPVPList(MonoSingleton<UserDataManager>.i.selectLeague);

        for (int i = 0; i < l.Count; i++)
        {
            HeroStat stat = new HeroStat();

            stat.ukey = l[i].ukey;
            stat.ID = l[i].ID;
            stat.WING_LEVEL = l[i].LEVEL;
            stat.UpdateStat();

            HeroPVPStat herop = new HeroPVPStat();
            herop.stat = stat;
            herop.damage = 0;
            heroList.Add(herop);
        }

        heroList.Sort(HeroPVPStat.Comparer);
    }
    /// <summary>
    /// Matches by ukey, since the list holds its own HeroStat objects built in OnHeroList. A hero
    /// missing from the list is ignored. Example: with maxDamage 1, a hit of 250 on a hero at 0
    /// makes its total 250, which becomes maxDamage.
    /// </summary>
    public void SetHeroDamage(HeroStat stat, double damage)
    {
        var tmpHero = heroList.Find(I => I.stat.ukey == stat.ukey);
        if (tmpHero != null)
        {
            tmpHero.damage += damage;
            if (maxDamage < tmpHero.damage)
                maxDamage = tmpHero.damage;
        }
    }
    public void OnHeroSort()
    {
        heroList.Sort(HeroPVPStat.Comparer);
    }

    /// <summary>
    /// Plays the BGM, loads the "pvp_1" stage and both sides' PvP skill buffs, then the characters.
    /// The first ally becomes the camera and parallax target before StartPosition. The fade and
    /// both spawns start next, and the deadline and damage hook are set last.
    /// </summary>
    public void StageStart()
    {
        MonoSingleton<SoundManager>.i.PlayBGM(new Sound_Info(SOUND_TYPE.BGM, StringManager.GetImg(10101)), 1f);


        MonoSingleton<MapManager>.i.LoadStage("pvp_1");

        MonoSingleton<BuffManager>.i.UpdatePvpAllySkillBuffList();
        MonoSingleton<BuffManager>.i.UpdatePvpEnemySkillBuffList();

        MonoSingleton<CharacterManager>.i.LoadCharacter();

        Character_Machine target = MonoSingleton<CharacterManager>.i.PeekAlly();
        if (target != null)
        {
            MonoSingleton<MapManager>.i.parallax.m_playerObj = target.gameObject;
            MonoSingleton<CameraManager>.i.tr_target = target.transform;
        }
        MonoSingleton<CameraManager>.i.StartPosition();


        // A hidden black cover is shown at colorBlack so the fade starts fully covered. An already
        // visible cover fades from its current color.
        if (sprite_black != null)
            if (!(sprite_black.enabled))
            {
                sprite_black.enabled = true;
                sprite_black.color = colorBlack;
            }

        // Tweens to the same color at alpha 0 over fadeTime, then hides the sprite so it no longer
        // draws.
        Color blackColor = colorBlack;
        blackColor.a = 0f;
        if (sprite_black != null)
            sprite_black.DOBlendableColor(blackColor, fadeTime).onComplete = delegate ()
            {
                sprite_black.enabled = false;
            };
        MonoSingleton<CharacterManager>.i.StartSpawnAlly();
        MonoSingleton<CharacterManager>.i.StartSpawnEnemy();

        // Example: with a limit of 90 seconds and a start time of T ms, playTime = T + 90000.
        playTime = GDateTimeUTC.Now.GetTimeMilliSecond() + Local_Info.PVP_PLAY_TIME_SEC * 1000;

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
    /// Elapsed seconds are the limit minus the whole seconds left, with the seconds left clamped at
    /// 0. With a limit of 90 and 35.7 s left, t1 = 35 and sec = 55. Past the deadline, sec = 90.
    /// </summary>
    public void OnWin()
    {
        if (isResult)
            return;
        isResult = true;
        result = PVP_RESULT.WIN;

        long t = GDateTimeUTC.Now.GetTimeMilliSecond();
        long t1 = (playTime - t) / 1000;
        if (t1 < 0) t1 = 0;
        int sec = Local_Info.PVP_PLAY_TIME_SEC - (int)t1;
        // On success the PvP win mission is counted and saved, user PvP data is updated and the
        // scene fades back, and Google logins also post WIN_POINT and run CheckPVP. On failure an
        // OK dialog shows message 1001 and its button still fades back, so the scene is left
        // either way but the mission is not counted.
        MonoSingleton<NetManager>.i.Net_PVP_Complete(MonoSingleton<UserDataManager>.i.selectLeague, true, sec, delegate (NET_RESULT res)
        {
            if (res == NET_RESULT.SUCCESS)
            {
                MonoSingleton<MissionManager>.i.AddPvPWin();
                MonoSingleton<MissionManager>.i.Save();
                MonoSingleton<UserDataManager>.i.OnPVPComplete();

                MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(delegate ()
                {
                    GSceneManager.BackScene();
                });

                if (PlayerPrefs.GetInt("LOGINTYPE") == (int)USERTYPE.GOOGLE)
                {
                    GooglePlayServiceManager.i.SetScore(AchieveData.i.getCode(ACHIEVE_CODE.LEADER_BOARD_PVP_WIN), MonoSingleton<UserDataManager>.i.WIN_POINT);
                    GooglePlayServiceManager.i.CheckPVP();
                }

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
    /// Uses the same latch as OnWin and sends false with the elapsed seconds. On success it only
    /// updates user PvP data before fading back, and no mission is counted.
    /// </summary>
    public void OnLose()
    {
        if (isResult)
            return;
        isResult = true;
        result = PVP_RESULT.LOSE;

        long t = GDateTimeUTC.Now.GetTimeMilliSecond();
        long t1 = (playTime - t) / 1000;
        int sec = Local_Info.PVP_PLAY_TIME_SEC - (int)t1;
        MonoSingleton<NetManager>.i.Net_PVP_Complete(MonoSingleton<UserDataManager>.i.selectLeague, false, sec, delegate (NET_RESULT res)
        {
            if (res == NET_RESULT.SUCCESS)
            {
                MonoSingleton<UserDataManager>.i.OnPVPComplete();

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
