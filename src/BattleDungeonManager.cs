/*
 * Runs one timed dungeon battle scene. Init loads string and table data, takes the dungeon id and
 * level either from this component's fields (when no DataManager instance exists) or from
 * DungeonManager, and wires the death callbacks. Start hooks orientation changes and calls
 * StageStart, which loads the stage, spawns both camps, fades out a black overlay and starts the
 * play timer. Ally damage is summed per hero in the static heroList, which OnDungeonHero fills.
 * The first death reported by MapManager ends the run through OnWin or OnLose, both of which fade
 * out and return to the previous scene.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleDungeonManager : MonoSingleton<BattleDungeonManager>
{
    public RectTransform tr_skill;
    public RectTransform tr_window;
    public RectTransform[] tr_main;
    public SpriteRenderer sprite_black;
    public Color colorBlack;

    //스쿨림을 위한 사이즈
    Vector2 screenSize = new Vector2(720f, 1280f);

    public long playTime;
    public float fadeTime = 1.0f;
    /// <summary>
    /// Set by whichever of OnWin or OnLose runs first, so any later call to either one returns at
    /// once.
    /// </summary>
    bool isResuslt;

    public int dungeon_id = 1;
    public int dungeon_level = 1;

    /// <summary>
    /// Largest damage total of any hero in heroList. OnDungeonHero resets it to 1 and SetHeroDamage
    /// only ever raises it.
    /// </summary>
    public static double maxDamage = 1;
    public static DUNGEON_RESULT result = DUNGEON_RESULT.LOSE;
    /// <summary>
    /// Base reward from the stage table. pluse_material is the buff bonus and event_material is the
    /// event bonus. OnLose zeroes all three, and because they are static they can still be read
    /// after the scene is left.
    /// </summary>
    public static double material = 0;
    public static double pluse_material = 0;
    public static double event_material = 0;
    public static List<HeroDungeonStat> heroList = new List<HeroDungeonStat>();

    /// <summary>
    /// Panel position restored when the screen returns to portrait.
    /// </summary>
    Vector2 pos_skill;

    public override void Init()
    {
        StringManager.Init();
        TableManager.Init();

        // With no DataManager, the data is initialised here and the serialized dungeon_id and
        // dungeon_level are pushed into DungeonManager. Otherwise the fields are overwritten from
        // DungeonManager.
        if (!MonoSingleton<DataManager>.IsInstance())
        {
            DataManager.InitData();

            DungeonManager.dungeon_ID = dungeon_id;
            MonoSingleton<DungeonManager>.i.SetEnterID(dungeon_id, dungeon_level);
        }
        else
        {
            dungeon_id = DungeonManager.dungeon_ID;
            dungeon_level = MonoSingleton<DungeonManager>.i.GetEnterID(DungeonManager.dungeon_ID);
        }

        InitBattle();

        // Taken after InitBattle as the portrait position of the skill panel.
        pos_skill = tr_skill.localPosition;
    }

    /// <summary>
    /// Kept in a field so that OnDestroy can remove the same delegate instance it added.
    /// </summary>
    Action<ScreenOrientation> actionOrientation;
    private void Start()
    {
        actionOrientation = (ScreenOrientation orientation) => {
            print("------------- actionOrientation orientation = " + Screen.orientation);
            // Portrait restores the normal view, shows every tr_main element again and puts the
            // skill panel back at pos_skill.
            if (orientation == ScreenOrientation.PortraitUpsideDown || orientation == ScreenOrientation.Portrait)
            {
                MonoSingleton<CameraManager>.i.viewrect.ResetView();
                foreach (var one in tr_main)
                {
                    if (one.gameObject.activeInHierarchy == false)
                        one.gameObject.SetActive(true);
                }
                MonoSingleton<PopupUpMenu>.i.SetVertical();
                tr_skill.anchoredPosition = pos_skill;
            }
            else if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
            {
                MonoSingleton<CameraManager>.i.viewrect.UpdateFullView();
                foreach (var one in tr_main)
                {
                    if (one.gameObject.activeInHierarchy)
                        one.gameObject.SetActive(false);
                }
                MonoSingleton<PopupUpMenu>.i.SetHorizontal();
                // Remembers the portrait position before moving the panel, so the portrait
                // branch can restore it.
                pos_skill = tr_skill.anchoredPosition;
                var pos = tr_skill.anchoredPosition;

                var x = screenSize.x;
                // In landscape Screen.height/Screen.width is below 1 and is compared with 720/1280
                // = 0.5625. At 1920x1080 the ratio is 0.5625, which is not lower, so x stays 720
                // and pos.y = -360 + 52 = -308. At 2400x1080 the ratio is 0.45, so x = 1280 * 0.45
                // = 576 and pos.y = -288 + 52 = -236.
                if ((float)Screen.height / (float)Screen.width < screenSize.x / screenSize.y)
                {
                    x = screenSize.y * ((float)Screen.height / (float)Screen.width);
                }
                pos.y = -(x / 2.0f) + 52.0f;
                tr_skill.anchoredPosition = pos;
            }
        };

        MonoSingleton<CameraManager>.i.actionOrientation += actionOrientation;
        StageStart();
    }
    private void OnDestroy()
    {
        if (MonoSingleton<CameraManager>.IsInstance())
        {
            MonoSingleton<CameraManager>.i.actionOrientation -= actionOrientation;
        }
    }

    public void InitBattle()
    {
        // When the hero the camera follows dies, the front character from GetSercheFront becomes
        // both the parallax player and the camera target. If none is found, the camera is left as
        // it is.
        MonoSingleton<CharacterManager>.i.actionDeath = (machine) =>
        {
            if (machine.transform == MonoSingleton<CameraManager>.i.tr_target)
            {
                machine = MonoSingleton<CharacterManager>.i.GetSercheFront();

                if (machine != null)
                {
                    MonoSingleton<MapManager>.i.parallax.m_playerObj = machine.gameObject;
                    MonoSingleton<CameraManager>.i.SetTarget(machine.transform);
                }
            }
        };

        // The handler clears itself before acting, so only the first death MapManager reports
        // decides the outcome. An Enemy death is a win and an Ally death is a loss.
        MonoSingleton<MapManager>.i.actionDeath = (machine) =>
        {
            MonoSingleton<MapManager>.i.actionDeath = null;
            if (machine.getDataInfo.camp_type == CHARACTER_CAMP.Enemy)
            {
                OnWin();
            }
            else if (machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally)
            {
                OnLose();
            }
        };
    }

    public void StageStart()
    {
        MonoSingleton<SoundManager>.i.PlayBGM(new Sound_Info(SOUND_TYPE.BGM, StringManager.GetImg(10102), false), 1f);

        // The level comes from GetEnterID, which Init either set or read for the same dungeon id.
        DungeonData.StageData data = DungeonData.i.GetStageLevel(DungeonManager.dungeon_ID, MonoSingleton<DungeonManager>.i.GetEnterID(DungeonManager.dungeon_ID));
        MonoSingleton<MapManager>.i.LoadDungeonStage(data);

        MonoSingleton<HeroManager>.i.UpdateStat();

        MonoSingleton<CharacterManager>.i.LoadCharacter();

        // 최초 캐릭터 셋팅
        var machine = MonoSingleton<CharacterManager>.i.PeekAlly();
        // If there is no ally, neither the parallax player nor the camera target is assigned
        // before StartPosition.
        if (machine != null)
        {
            MonoSingleton<MapManager>.i.parallax.m_playerObj = machine.gameObject;
            MonoSingleton<CameraManager>.i.tr_target = machine.transform;
        }
        MonoSingleton<CameraManager>.i.StartPosition();

        // 블랙스크린 처리
        if (sprite_black != null)
        {
            if (sprite_black.enabled == false)
            {
                sprite_black.enabled = true;
                sprite_black.color = colorBlack;
            }
        }

        Color color = colorBlack;
        color.a = 0;
        // Fades the overlay from colorBlack to the same colour at zero alpha over fadeTime
        // seconds. The renderer is disabled once the fade ends.
        if (sprite_black != null)
            sprite_black.DOBlendableColor(color, fadeTime).onComplete = delegate ()
            {
                sprite_black.enabled = false;
            };
        MonoSingleton<CharacterManager>.i.StartSpawnAlly();
        MonoSingleton<CharacterManager>.i.StartSpawnEnemy();

        // playTime is an absolute deadline in milliseconds: now plus DUNGEON_PLAY_TIME_SEC * 1000.
        playTime = GDateTimeUTC.Now.GetTimeMilliSecond() + (Local_Info.DUNGEON_PLAY_TIME_SEC * 1000);
        // Only damage from Ally owners that have a heroStat is counted, and the list is re-sorted
        // after each such hit. The DAMAGE event fires for every call, even when owner is null.
        MonoSingleton<CharacterManager>.i.actionDamage = (owner, damage) =>
        {
            if (owner != null)
            {
                if (owner.heroStat != null)
                {
                    if (owner.getBaseDataInfo.camp_type == CHARACTER_CAMP.Ally)
                    {
                        SetHeroDamage(owner.heroStat, damage);
                        OnHeroSort();
                    }
                }
            }

            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.DAMAGE);
        };
    }

    public void OnDungeonHero()
    {
        DungeonData.Data data = DungeonData.i.GetData(DungeonManager.dungeon_ID);
        maxDamage = 1;
        heroList.Clear();
        foreach (var one in MonoSingleton<HeroManager>.i.heroList)
        {
            var userData = new HeroDungeonStat();
            userData.stat = one;
            userData.damage = 0;
            // ben is true when the dungeon's tribe flags and the hero's tribe flags share any bit.
            userData.ben = ((int)data.tribe & (int)one.tribe) > 0;
            heroList.Add(userData);
        }
        heroList.Sort(HeroDungeonStat.Comparer);
    }

    public void SetHeroDamage(HeroStat stat, double damage)
    {
        if (stat == null)
            return;

        // Heroes are matched by ukey. Damage for a hero that is not in heroList is dropped.
        var data = heroList.Find(I =>
        {
            return I.stat.ukey == stat.ukey;
        });

        if (data == null)
            return;

        data.damage += damage;

        if (maxDamage < data.damage)
        {
            maxDamage = data.damage;
        }
    }

    public void OnHeroSort()
    {
        heroList.Sort(HeroDungeonStat.Comparer);
    }

    public void OnWin()
    {
        if (isResuslt)
            return;

        isResuslt = true;

        MonoSingleton<DungeonManager>.i.OnDungeonComplete();

        result = DUNGEON_RESULT.WIN;
        int level = MonoSingleton<DungeonManager>.i.GetEnterID(DungeonManager.dungeon_ID);
        // Elapsed seconds are the full duration minus the whole seconds left, using integer
        // division on the long. For example, with 60 seconds allowed and 15000 ms left, the result
        // is 60 - 15 = 45.
        var playtimeS = (int)(Local_Info.DUNGEON_PLAY_TIME_SEC - ((playTime - GDateTimeUTC.Now.GetTimeMilliSecond()) / 1000));
        DungeonData.StageData stage = DungeonData.i.GetStageLevel(DungeonManager.dungeon_ID, level);
        material = stage.MATERIALS[0];
        var per = (long)MonoSingleton<BuffManager>.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.DUNGEON_MATERIAL, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE);
        pluse_material = 0;
        if (per > 0)
        {
            // Adding 0.5 and then removing the fraction rounds half up. For example, material 120
            // with a 15% buff gives 18 + 0.5 = 18.5, which becomes 18.
            pluse_material = (material * ((double)per * 0.01)) + 0.5;
            pluse_material = pluse_material - pluse_material % 1;
        }

        event_material = 0;
        if (MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.DUNGEON_MATERIAL_ADD))
        {
            var addValue = MonoSingleton<OpenEventManager>.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.DUNGEON_MATERIAL_ADD);
            // The event bonus is computed on base plus buff bonus and rounded the same way. For
            // example, a 10% event on 120 + 18 = 138 gives 13.8 + 0.5 = 14.3, which becomes 14,
            // for a total of 152.
            event_material = ((material + pluse_material) * ((double)addValue * 0.01)) + 0.5;
            event_material = event_material - event_material % 1;
        }

        var matCnt = new CustomBigInteger((Int64)(material + pluse_material + event_material));
        MonoSingleton<NetManager>.i.Net_Dungeon_Complete(playtimeS, DungeonManager.dungeon_ID, matCnt.ToString(), level, (res) =>
        {
            if (res == NET_RESULT.SUCCESS)
            {
                MonoSingleton<MissionManager>.i.AddDungeonComplete();
                MonoSingleton<MissionManager>.i.Save();

                // The highest open level only moves up. Clearing a lower level never lowers it.
                if (MonoSingleton<DungeonManager>.i.GetOpenID(DungeonManager.dungeon_ID) < level)
                {
                    MonoSingleton<DungeonManager>.i.SetOpenID(DungeonManager.dungeon_ID, level);
                    MonoSingleton<DungeonManager>.i.Save();
                }

                MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(() =>
                {
                    GSceneManager.BackScene();
                });
            }
            else
            {
                // A failed request still shows a message, then fades and leaves the scene, but
                // mission progress and the open level are not updated.
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(1001), (type) =>
                {
                    MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(() =>
                    {
                        GSceneManager.BackScene();
                    });
                });
            }
        });
    }

    public void OnLose()
    {
        if (isResuslt)
            return;

        isResuslt = true;

        result = DUNGEON_RESULT.LOSE;
        material = 0;
        pluse_material = 0;
        event_material = 0;

        // Clears ViewAds on DungeonManager before fading back, with no server call and no reward.
        MonoSingleton<DungeonManager>.i.ViewAds = false;
        MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Fade>(POPUP_TYPE.POPUP_FADE_IN).ActionComplete(() =>
        {
            GSceneManager.BackScene();
        });
    }
}
