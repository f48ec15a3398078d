/*
 * Runs the dragon battle scene. Init loads tables and data and hooks the death callbacks. Start
 * wires the orientation layout and calls StageStart, which prepares the saved dragon stage, loads
 * the map and characters, fades in and starts spawning. Death callbacks end the battle through
 * OnWin or OnLose; the isResuslt flag lets only the first of these act before the scene fades
 * back. Damage from allied heroes builds up in the static heroList and maxDamage, so OnDungeonHero
 * must reset and fill them before any damage arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class BattleDragonManager : MonoSingleton<BattleDragonManager>
{
    /// <summary>
    /// Highest single-hero damage total seen so far; OnDungeonHero resets it to 1 and only
    /// SetHeroDamage raises it.
    /// </summary>
    public static double maxDamage = 1;
    /// <summary>
    /// Reference layout size that Start uses to place the skill bar in landscape.
    /// </summary>
    Vector2 screenSize = new Vector2(720, 1280);
    System.Action<ScreenOrientation> actionOrientation;

    public RectTransform tr_skill;
    public RectTransform tr_window;
    public RectTransform[] tr_main;
    public SpriteRenderer sprite_black;

    public Color colorBlack;
    public float fadeTime = 1f;

    /// <summary>
    /// Portrait anchored position of the skill bar, put back when the screen returns to portrait.
    /// </summary>
    Vector2 pos_skill;

    /// <summary>
    /// Absolute end time in milliseconds, set by StageStart to now plus the dungeon play time.
    /// </summary>
    public long playTime;

    /// <summary>
    /// Static, so the outcome outlives the scene change made by GSceneManager.BackScene.
    /// </summary>
    public static DRAGON_RESULT result = DRAGON_RESULT.LOSE;
    /// <summary>
    /// Latches on the first OnWin or OnLose, so later deaths cannot report a second result.
    /// </summary>
    bool isResuslt = false;
    public static List<HeroDragonStat> heroList = new List<HeroDragonStat>();
    int deadAllyCount;

    public override void Init()
    {
        StringManager.Init();
        TableManager.Init();

        if (DataManager.IsInstance() == false)
            DataManager.InitData();

        InitBattle();
        // Read after InitBattle so the portrait skill position is known before any orientation
        // change.
        pos_skill = tr_skill.localPosition;
    }

    public void InitBattle()
    {
        deadAllyCount = 0;
        // Runs on every character death. If the dead unit was the camera target, the camera and
        // parallax move to the unit GetSercheFront returns, if there is one.
        CharacterManager.i.actionDeath = (Character_Machine machine) =>
        {
            if (machine.transform == CameraManager.i.tr_target)
            {
                //새로운 Hero  찾기
                Character_Machine userMachine = CharacterManager.i.GetSercheFront();
                if (userMachine != null)
                {
                    MapManager.i.parallax.m_playerObj = userMachine.gameObject;
                    CameraManager.i.SetTarget(userMachine.transform);
                }
            }
            // Ally deaths are counted against the ally spawn count; with spawn_count 3, the third
            // ally death calls OnLose.
            if (machine.getBaseDataInfo.camp_type == CHARACTER_CAMP.Ally)
            {
                ++deadAllyCount;
                int ally_count = CharacterManager.i.loadAlly.spawn_count;
                if (ally_count <= deadAllyCount)
                    OnLose();
            }
        };

        MapManager.i.actionDeath = (Character_Machine machine) =>
        {
            // Clears itself first, so only the first death that MapManager reports decides the
            // result.
            MapManager.i.actionDeath = null;
            if (machine.getBaseDataInfo.camp_type == CHARACTER_CAMP.Enemy)
                OnWin();
            else if (machine.getBaseDataInfo.camp_type == CHARACTER_CAMP.Ally)
                OnLose();
        };
    }

    void Start()
    {
        // Handles orientation changes from CameraManager. Portrait shows the tr_main panels and
        // restores the skill bar; landscape hides the panels and pins the bar near the bottom.
        actionOrientation = new System.Action<ScreenOrientation>((orientation) =>
        {


            print("------------- actionOrientation orientation = " + Screen.orientation);

            if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown)
            {
                CameraManager.i.viewrect.ResetView();

                for (int i = 0; i < tr_main.Length; ++i)
                {
                    if (!tr_main[i].gameObject.activeInHierarchy)
                        tr_main[i].gameObject.SetActive(true);
                }

                PopupUpMenu.i.SetVertical();

                tr_skill.anchoredPosition = pos_skill;
            }
            else if (orientation == ScreenOrientation.LandscapeRight || orientation == ScreenOrientation.LandscapeLeft)
            {
                CameraManager.i.viewrect.UpdateFullView();

                for (int i = 0; i < tr_main.Length; ++i)
                {
                    if (tr_main[i].gameObject.activeInHierarchy)
                        tr_main[i].gameObject.SetActive(false);
                }
                PopupUpMenu.i.SetHorizontal();

                // Saves the current position so the portrait branch can put the bar back.
                pos_skill = tr_skill.anchoredPosition;

                Vector2 v = tr_skill.anchoredPosition;
                // min is the visible layout height: 720 unless the screen is wider than 1280x720.
                // At 1920x1080 the ratio is 0.5625, min stays 720 and y becomes -308; at 2400x1080
                // the ratio is 0.45, min is 576 and y becomes -236.
                float min = screenSize.x;
                if ((float)Screen.height / (float)Screen.width < (screenSize.x / screenSize.y))
                    min = (screenSize.y * ((float)Screen.height / (float)Screen.width));

                v.y = (-(min / 2f)) + 52f;

                tr_skill.anchoredPosition = v;
            }
        });


        // OnDestroy removes this same delegate instance.
        CameraManager.i.actionOrientation += actionOrientation;

        StageStart();
    }
    void OnDestroy()
    {
        // Touches CameraManager.i only when an instance still exists at teardown.
        if (CameraManager.IsInstance() == true)
        {
            CameraManager.i.actionOrientation -= actionOrientation;
        }
    }

    public void StageStart()
    {
        // A fresh run starts only from NULL or COMPLETE; a PLAY state keeps its saved level and
        // damage and resumes.
        if (DragonStageManager.i.stat.type == DragonStageManager.STAT_TYPE.NULL || DragonStageManager.i.stat.type == DragonStageManager.STAT_TYPE.COMPLETE)
        {
            StageData.WorldData data = StageData.i.GetWorldDataStage(DragonStageManager.i.stat.stage);
            // A stage below worldMinKey is raised to that world at its base boss level; otherwise
            // the level is the world's boss level plus dragonData.level.
            if (data.ID < SystemValueData.i.dragonData.worldMinKey)
            {
                data = StageData.i.GetWorldData(SystemValueData.i.dragonData.worldMinKey);
                DragonStageManager.i.stat.level = data.boss_level;
            }
            else
            {
                DragonStageManager.i.stat.level = data.boss_level + SystemValueData.i.dragonData.level;
            }
            DragonStageManager.i.stat.type = DragonStageManager.STAT_TYPE.PLAY;
            DragonStageManager.i.stat.damage = 0;
            // Saved before the battle so the PLAY state and the zeroed damage persist.
            DragonStageManager.i.Save();
        }

        // The music comes from the fixed dragon world, not from the stored stage.
        StageData.WorldData worldData = StageData.i.GetWorldData(SystemValueData.i.dragonData.stageWorldKey);

        SoundManager.i.PlayBGM(new Sound_Info(SOUND_TYPE.BGM, worldData.bgm_sound));

        //기간제 표시
        UIPopup_Active_Notic popup_Active_Notice = PopupManager.i.ShowPopup<UIPopup_Active_Notic>(POPUP_TYPE.POPUP_ACTIVE_NOTIC);
        popup_Active_Notice.SetData("10_dragon", StringManager.GetGUI(40051));

        MapManager.i.LoadDragon();


        //영웅 스텟 갱신 및 
        HeroManager.i.UpdateStat();
        CharacterManager.i.LoadCharacter();

        // The first ally becomes the camera and parallax target; if there is none, the previous
        // target is kept.
        Character_Machine userMachine = CharacterManager.i.PeekAlly();
        if (userMachine != null)
        {
            MapManager.i.parallax.m_playerObj = userMachine.gameObject;
            CameraManager.i.tr_target = userMachine.transform;
        }

        CameraManager.i.StartPosition();

        if (sprite_black != null)
        {
            // A hidden overlay is first shown at colorBlack so the fade starts from that color,
            // while an overlay that is already visible fades from its current color. In both cases
            // it is disabled once fully transparent.
            if (sprite_black.enabled == false)
            {
                sprite_black.enabled = true;
                sprite_black.color = colorBlack;
            }
            Color target = colorBlack;
            target.a = 0f;
            sprite_black.DOBlendableColor(target, fadeTime).onComplete = () =>
             {
                 sprite_black.enabled = false;
             };
        }

        CharacterManager.i.StartSpawnAlly();
        CharacterManager.i.StartSpawnEnemy();

        // With a 60 second play time this is now plus 60000 ms.
        playTime = GDateTimeUTC.Now.GetTimeMilliSecond() + (Local_Info.DUNGEON_PLAY_TIME_SEC * 1000);

        // Damage from an ally with a hero stat is added to that hero's total and the list is
        // re-sorted. Every damage event, from either side, raises EVENT_ACTION.DAMAGE.
        CharacterManager.i.actionDamage = (Character_Machine owner, double damage) =>
        {
            if (owner != null && owner.heroStat != null && owner.getBaseDataInfo.camp_type == CHARACTER_CAMP.Ally)
            {
                SetHeroDamage(owner.heroStat, damage);
                OnHeroSort();
            }
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.DAMAGE);
        };
    }

    public void OnDungeonHero()
    {
        // Starts at 1 rather than 0. The list is rebuilt from HeroManager with zero damage, and
        // SetHeroDamage ignores any hero missing from it.
        maxDamage = 1;
        BattleDragonManager.heroList.Clear();

        for (int i = 0; i < HeroManager.i.heroList.Count; ++i)
        {
            HeroDragonStat data = new HeroDragonStat();
            data.stat = HeroManager.i.heroList[i];
            data.damage = 0;
            BattleDragonManager.heroList.Add(data);
        }

        BattleDragonManager.heroList.Sort(HeroDragonStat.Comparer);
    }

    public void SetHeroDamage(HeroStat stat, double damage)
    {
        if (stat == null)
            return;

        // Heroes are matched by ukey, and damage for an unknown hero is dropped. Example: with
        // maxDamage at 1, a hero at 40 who deals 25 more reaches 65, and maxDamage becomes 65.
        HeroDragonStat data = BattleDragonManager.heroList.Find((HeroDragonStat I) => I.stat.ukey == stat.ukey);
        if (data == null)
            return;

        data.damage += damage;
        if (BattleDragonManager.maxDamage < data.damage)
            BattleDragonManager.maxDamage = data.damage;
    }

    public void OnHeroSort()
    {
        BattleDragonManager.heroList.Sort(HeroDragonStat.Comparer);
    }

    public void OnWin()
    {
        if (isResuslt == true)
            return;

        isResuslt = true;
        // Only the win path reports completion to DragonStageManager.
        DragonStageManager.i.OnComplete();
        result = DRAGON_RESULT.WIN;
        // The scene goes back only after the fade-in popup completes.
        PopupManager.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete
        (
            () =>
            {
                GSceneManager.BackScene();
            }
        );
    }

    public void OnLose()
    {
        if (isResuslt == true)
            return;


        isResuslt = true;
        result = DRAGON_RESULT.LOSE;

        // Stores the damage held by the enemy portal's char_info as the run's damage and saves it,
        // leaving the PLAY state as it is for the next StageStart.
        if (CharacterManager.i.portal_enemy != null)
            DragonStageManager.i.stat.damage = CharacterManager.i.portal_enemy.char_info.damage;

        DragonStageManager.i.Save();
        PopupManager.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete
        (
            () =>
            {
                GSceneManager.BackScene();
            }
        );
    }
}
