/*
 * Runs the main battle scene: it starts up shared managers and saved user data, registers death
 * callbacks, and then starts the saved stage. When a portal or boss character dies, a black
 * overlay fades in. The stage then moves forward or back, and OnStage rebuilds characters, map,
 * camera and spawning. The static isNextStage flag is shared across these steps so that only one
 * transition runs at a time. Screen rotation switches the layout between portrait and landscape.
 * Two coroutines roll periodically to spawn extra bird and goblin enemies, which are tracked in
 * spawnList and removed whenever the stage changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using CodeStage.AntiCheat.ObscuredTypes;

public class BattleManager : MonoBehaviour {
    /// <summary>
    /// 1. 스킬 시간
    /// 2. 패널
    /// 3. 젬 버튼 및 스프라이트들
    /// </summary>
    public RectTransform tr_skill = null;
    public RectTransform tr_window = null;
    /// <summary>
    /// Main panels that the orientation handler shows in portrait and hides in landscape.
    /// </summary>
    public RectTransform[] tr_main;
    /// <summary>
    /// Set true when a stage-ending death starts the fade, so further deaths in
    /// MapManager.actionDeath are ignored; cleared on enable/disable, in OnStage and when the fade
    /// completes in the main scene.
    /// </summary>
    public static bool isNextStage = false;
    /// <summary>
    /// Overlay faded up to colorBlack over fadeTime before a stage change, and faded back to
    /// transparent in StartSpawn.
    /// </summary>
    public SpriteRenderer sprite_black = null;
    public Color colorBlack;
    public float fadeTime = 1f;

    /// <summary>
    /// Reference resolution used only to compute the landscape position of the skill UI.
    /// </summary>
    private Vector2 screenSize = new Vector2(720, 1280);
    /// <summary>
    /// Portrait anchored position of tr_skill, saved when leaving portrait and restored on return;
    /// Awake sets it to (0, 65).
    /// </summary>
    private Vector2 pos_skill;
    /// <summary>
    /// Both landscape orientations are stored as LandscapeLeft, and both portrait orientations as
    /// Portrait.
    /// </summary>
    private ScreenOrientation nowOrientation;
    /// <summary>
    /// Kept in a field so OnDestroy can unsubscribe the same delegate instance.
    /// </summary>
    private Action<ScreenOrientation> actionOrientation;

    /// <summary>
    /// String and table setup runs before InitBattle; DataManager and UserDataManager are only set
    /// up when no instance exists yet, so re-entering the scene does not reload them.
    /// </summary>
    private void Awake() {
        ObjectManager.InitData();
        _this = this;
        StringManager.Init();
        TableManager.Init();
        if (!MonoSingleton<DataManager>.IsInstance()) {
            DataManager.InitData();
        }

        //UserData불러오기 !!!
        if (!MonoSingleton<UserDataManager>.IsInstance()) {
            MonoSingleton<UserDataManager>.i.Load();
        }

        // Death callbacks are registered here, before Start begins the first stage.
        InitBattle();

        nowOrientation = Screen.orientation;
        pos_skill = new Vector2(0, 65);
    }

    /// <summary>
    /// 화면 회전하는 경우
    /// 1. 기존의 화면이 꽉차게 나타낼수 있어야 하고
    /// 2. 특수 연출이 나오는 경우에도 확률적?으로 굉장히  중요한 사항임
    /// 
    /// 10. 따라서 CameraView 형식으로 카메라의 위치와 크기 반영 위치 교체
    /// </summary>
    protected virtual void Start() {
        actionOrientation = (orientation) => {
            print("------------- actionOrientation orientation = " + Screen.orientation);
            // Portrait: reset the camera view, show the main panels and the PvP-enter popup, and
            // put the skill UI back at its saved portrait position.
            if(orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown) {
                MonoSingleton<CameraManager>.i.viewrect.ResetView();
                for(int i = 0; i < tr_main.Length; i++) {
                    if(!tr_main[i].gameObject.activeInHierarchy) {
                        tr_main[i].gameObject.SetActive(true);
                    }
                }

                MonoSingleton<PopupUpMenu>.i.SetVertical();
                MonoSingleton<PopupUpMenu>.i.SetPortrait(true);

                var obj = MonoSingleton<PopupManager>.i.GetPopupItem(POPUP_TYPE.POPUP_PVP_ENTER);
                if (obj != null && obj.objPopup != null && !obj.objPopup.activeInHierarchy) {
                    obj.objPopup.SetActive(true);
                }

                /// 1. 영웅 스킬 UI 위치 변경
                tr_skill.anchoredPosition = pos_skill;

                nowOrientation = ScreenOrientation.Portrait;
            } else if(orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight) {
                MonoSingleton<CameraManager>.i.viewrect.UpdateFullView();
                for (int i = 0; i < tr_main.Length; i++) {
                    if(tr_main[i].gameObject.activeInHierarchy) {
                        tr_main[i].gameObject.SetActive(false);
                    }
                }

                MonoSingleton<PopupUpMenu>.i.SetHorizontal();
                MonoSingleton<PopupUpMenu>.i.SetPortrait(false);

                var obj = MonoSingleton<PopupManager>.i.GetPopupItem(POPUP_TYPE.POPUP_PVP_ENTER);
                if (obj != null && obj.objPopup != null && obj.objPopup.activeInHierarchy) {
                    obj.objPopup.SetActive(false);
                }

                /// 1. 영웅 스킬 UI 위치 변경
                if (nowOrientation == ScreenOrientation.Portrait) {
                    pos_skill = tr_skill.anchoredPosition;
                }

                /// 1. 스킬 위치 안전지대 설정으로
                Vector2 posskill = tr_skill.anchoredPosition;
                // Places the skill bar near the bottom edge. At 1920x1080 the ratio 0.5625 is not
                // below 720/1280, so tmp stays 720 and y = -360 + 52 = -308; at 2400x1080 the
                // ratio is 0.45, so tmp = 1280 * 0.45 = 576 and y = -236.
                var tmp = screenSize.x;
                if ((float)Screen.height / (float)Screen.width < screenSize.x / screenSize.y) {
                    tmp = screenSize.y * ((float)Screen.height / (float)Screen.width);
                }
                posskill.y = -(tmp / 2) + 52f;
                tr_skill.anchoredPosition = posskill;

                nowOrientation = ScreenOrientation.LandscapeLeft;
            }
        };
        // Subscribed for the scene's lifetime; OnDestroy removes it.
        MonoSingleton<CameraManager>.i.actionOrientation += actionOrientation;


        // Upper bound for every stage increment and for the world-data lookup in StageStart.
        stage_max = StageData.i.GetLoastStage();

        /// 1. 챕터 시작 오프라인 진행 데이터 (애드벌룬)

        if (GSceneManager.back_scene != GSceneManager.SCENE_TYPE.Tutorial) {
            MonoSingleton<SystemManager>.i.CheckOffline(stage_max);
            if (MonoSingleton<SystemManager>.i.start_stage < MonoSingleton<SystemManager>.i.move_stage) {
                MonoSingleton<UserDataManager>.i.stage = MonoSingleton<SystemManager>.i.move_stage;
            }
        }

        isNextStage = false;

        StageStart();
    }

    /// <summary>
    /// Unsubscribes only while a CameraManager instance still exists.
    /// </summary>
    private void OnDestroy() {
        if (MonoSingleton<CameraManager>.IsInstance()) {
            MonoSingleton<CameraManager>.i.actionOrientation -= actionOrientation;
        }
    }

    private void OnEnable() {
        isNextStage = false;
        // A REVIVE event reloads the current stage through OnReset; OnDisable removes the
        // listener.
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.REVIVE, OnReset);
    }

    private void OnDisable() {
        isNextStage = false;
        if(MonoSingleton<EventManager>.IsInstance()) {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.REVIVE, OnReset);
        }
    }

    /// <summary>
    /// Rebuilds the current stage without changing it; OnBGM is invoked by name 0.1 s later, so
    /// renaming that method breaks the music restart.
    /// </summary>
    public void OnReset() {
		OnStage((int)MonoSingleton<UserDataManager>.i.stage);
        Invoke("OnBGM", 0.1f);
        MonoSingleton<PopupUpMenu>.i.SetStage((int)MonoSingleton<UserDataManager>.i.stage);
    }

    private void OnBGM() {
        MonoSingleton<SoundManager>.i.PlayBGM(new Sound_Info(SOUND_TYPE.BGM, MonoSingleton<MapManager>.i.worldData.bgm_sound, false));
    }

    public void InitBattle() {
        // Any character death: an enemy counts toward missions (sky or ground) and drops gold. If
        // the dead character was the camera target, the camera and parallax move to the front
        // character, or stay as they are when none is found.
        MonoSingleton<CharacterManager>.i.actionDeath = (machine) => {
            /// 1. 케릭터 사망의 경우 (적도 포함)
            if (machine.getDataInfo.camp_type == CHARACTER_CAMP.Enemy) {
                //미션 갱신
                MonoSingleton<MissionManager>.i.AddEnemyDeath();
                if(machine.getDataInfo.class_type == CHARACTER_CLASS.SKY) {
                    MonoSingleton<MissionManager>.i.AddEnemySkyDeath();
                } else {
                    MonoSingleton<MissionManager>.i.AddEnemyGroundDeath();
                }
                /// 1. 골드 보상
                OnGold(machine);
            }
            /// 2. 대상이 없어지면
            var tr = machine.transform;
            if (tr == MonoSingleton<CameraManager>.i.tr_target) {
                machine = MonoSingleton<CharacterManager>.i.GetSercheFront();
                if(machine != null) {
                    MonoSingleton<MapManager>.i.parallax.m_playerObj = machine.gameObject;
                    MonoSingleton<CameraManager>.i.SetTarget(machine.transform);
                }
            }
        };
        // Stage-ending deaths of portal, boss and sleep-boss characters. An ally one locks
        // spawning and returns one stage after the fade; an enemy one counts missions and
        // advances. If the scene is loading or is no longer Main when the fade ends, the callback
        // returns early and leaves isNextStage true.
        MonoSingleton<MapManager>.i.actionDeath = (machine) => {
            if(isNextStage) return;

            /// 1. 다음 스테이지로 넘어가기
            if(machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL || machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS || machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS) {
                if(machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally) {
                    isNextStage = true;
                    MonoSingleton<CharacterManager>.i.isSpawnLock = true;
                    if(sprite_black != null && !sprite_black.enabled) {
                        sprite_black.enabled = true;
                    }
                    var color = colorBlack;
                    color.a = 0;
                    sprite_black.color = color;
                    sprite_black.DOBlendableColor(colorBlack, fadeTime).onComplete = () => {
                        /// 1. 스테이지 중지
                        if(GSceneManager.isSceneLoad || !MonoSingleton<GSceneManager>.IsInstance() || !GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Main)) return;
                        isNextStage = false;
                        // OnStage also clears isSpawnLock, so this line matters only for the order
                        // of steps before StageBack rebuilds the stage.
                        MonoSingleton<CharacterManager>.i.isSpawnLock = false;
                        StageBack();
                    };

                } else {
                    //미션 갱신
                    MonoSingleton<MissionManager>.i.AddEnemyDeath();
                    if (machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS
                        || machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS) {
                        MonoSingleton<MissionManager>.i.AddEnemyBossDeath();
                    }
                    isNextStage = true;
                    if(sprite_black != null && !sprite_black.enabled) {
                        sprite_black.enabled = true;
                    }
                    var color = colorBlack;
                    color.a = 0;
                    sprite_black.color = color;
                    sprite_black.DOBlendableColor(colorBlack, fadeTime).onComplete = () => {
                        /// 1. 스테이지 중지
                        if (GSceneManager.isSceneLoad || !MonoSingleton<GSceneManager>.IsInstance() || !GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Main)) return;
                        isNextStage = false;
                        StageNext();
                    };
                }
            }
        };
    }

    #region - 보상 골드 관련  -
    /// <summary>
    /// Gold is totalGold times a random factor in [0.01, 0.1], at least 1, with the fraction
    /// dropped: totalGold 500 and factor 0.05 give 25.
    /// </summary>
    private void OnGold(Character_Machine machine) {
        var gold = MonoSingleton<QuestManager>.i.totalGold * UnityEngine.Random.Range(0.01f, 0.1f);
        if (gold < 1) gold = 1;
        // Drops the fractional part, e.g. 12.7 becomes 12.
        gold -= gold % 1;

        /// 1. 피버 모드
        if (MonoSingleton<FiverManager>.i.isFiver) {
            var sum = SystemValueData.i.getFiverData.cashRandom + SystemValueData.i.getFiverData.goldRandom;
            var ran = UnityEngine.Random.Range(0f, sum);
            /// 1. 캐쉬
            if (ran < SystemValueData.i.getFiverData.cashRandom) {
                MonoSingleton<FiverManager>.i.fiverCash += SystemValueData.i.getFiverData.cashGetValue;
            }
            /// 2. 골드
            else {
                gold *= 1f + SystemValueData.i.getFiverData.goldValue;
                MonoSingleton<FiverManager>.i.fiverGold += gold;
                MonoSingleton<EffectManager>.i.OnGroundGold(gold, machine);
            }
        }
        else {
            MonoSingleton<EffectManager>.i.OnGroundGold(gold, machine);

            MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, gold);
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
        }
    }
    #endregion

    #region - 서바이벌 관련 -
    /// <summary>
    /// If sprite_black is null, the whole method returns early, including starting ally and enemy
    /// spawns. A hidden overlay is first set fully to colorBlack and then faded to transparent and
    /// disabled.
    /// </summary>
    public void StartSpawn() {
        if(sprite_black == null) return;
        if(!sprite_black.enabled) {
            sprite_black.enabled = true;
            sprite_black.color = colorBlack;
        }
        var color = colorBlack;
        color.a = 0;
        sprite_black.DOColor(color, fadeTime).onComplete = () => {
            sprite_black.enabled = false;
        };
        MonoSingleton<CharacterManager>.i.StartSpawnAlly();
        MonoSingleton<CharacterManager>.i.StartSpawnEnemy();

        /// 스테이지 변결발생시 미션리셋 및 갱신
        if (MonoSingleton<MissionManager>.i.isChange) {
            MonoSingleton<MissionManager>.i.Save();
        }
    }


    #endregion - //////////////////// -

    #region - 스테이지 관련 -
    /// <summary>
    /// 1. 스테이지 시작
    /// </summary>
    public void StageStart() {
        // Only the world-data lookup uses the stage clamped to stage_max.
        int stage = Mathf.Min(stage_max, (int)MonoSingleton<UserDataManager>.i.stage);
        var worldData = StageData.i.GetWorldDataStage(stage);
        MonoSingleton<SoundManager>.i.PlayBGM(new Sound_Info(SOUND_TYPE.BGM, worldData.bgm_sound, false));

        MonoSingleton<BulletManager>.i.PopAllDestroy();

        MonoSingleton<PopupUpMenu>.i.SetStage((int)MonoSingleton<UserDataManager>.i.stage);

        /// 1. 캐릭터 하드 리셋 및 재생성
        MonoSingleton<HeroManager>.i.UpdateStat();
        MonoSingleton<CharacterManager>.i.LoadCharacter();

        if(MonoSingleton<ShopManager>.i.isDamageX10) {
            MonoSingleton<CharacterManager>.i.UpdateDamageUpX10();
        }

        /// 1. 스테이지 갱신
        MonoSingleton<MapManager>.i.LoadStage((int)MonoSingleton<UserDataManager>.i.stage);

        /// 1. 카메라 타겟설정
        var ally = MonoSingleton<CharacterManager>.i.PeekAlly();
        if (ally != null) {
            MonoSingleton<MapManager>.i.parallax.m_playerObj = ally.gameObject;
            MonoSingleton<CameraManager>.i.tr_target = ally.transform;
        }

        /// 1. 시작 위치 설정
        MonoSingleton<CameraManager>.i.StartPosition();

        /// 2. 스폰 시작
        StartSpawn();
        // Extra-spawn coroutines start only here, once per scene start; OnStage does not restart
        // them.
        OnBomul();
    }

    /// <summary>
    /// Sets the stage and rebuilds it without saving user data.
    /// </summary>
    public void MoveStage(int stage) {
        MonoSingleton<UserDataManager>.i.stage = stage;
        OnStage((int)MonoSingleton<UserDataManager>.i.stage);
	}

    /// <summary>
    /// Fully rebuilds the given stage. Object pools are cleared only after reaching 150 objects in
    /// total, or 50 in the enemy parent.
    /// </summary>
    public void OnStage(int stage) {
        /// 1. 오브젝트 매니저 클렌징
        MonoSingleton<ObjectManager>.i.EnableClear();
        /// 2. 캐릭터 정리
        MonoSingleton<CharacterManager>.i.ClearCharacter();
        if (MonoSingleton<ObjectManager>.i.totalCount >= 150)
            MonoSingleton<ObjectManager>.i.ClearObject();

        if (MonoSingleton<CharacterManager>.i.parent_enemy.totalCount >= 50) {
            MonoSingleton<CharacterManager>.i.parent_enemy.Clear();
        }


        /// 1. 팝업 메뉴 스테이지 교체
        MonoSingleton<PopupUpMenu>.i.SetStage(stage);
        // Removes birds and goblins left over from the previous stage.
        ClearSpawn();

        /// 1. 캐릭터 하드 리셋 및 재생성
        MonoSingleton<HeroManager>.i.UpdateStat();
        MonoSingleton<CharacterManager>.i.LoadCharacter();

        if (MonoSingleton<ShopManager>.i.isDamageX10) {
            MonoSingleton<CharacterManager>.i.UpdateDamageUpX10();
        }

        /// 1. 스테이지 갱신
        isNextStage = false;
        MonoSingleton<CharacterManager>.i.isSpawnLock = false;
        MonoSingleton<MapManager>.i.LoadStage(stage);

        /// 1. 카메라 타겟설정
        var ally = MonoSingleton<CharacterManager>.i.PeekAlly();
        if (ally != null) {
            MonoSingleton<MapManager>.i.parallax.m_playerObj = ally.gameObject;
            MonoSingleton<CameraManager>.i.tr_target = ally.transform;
        }

        /// 1. 시작 위치 설정
        MonoSingleton<CameraManager>.i.StartPosition();

        /// 2. 스폰 시작
        StartSpawn();

        /// 4. UI 갱신 이벤트 발생
        MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UP_MENU);


    }

    /// <summary>
    /// Placeholder cap that Start replaces with the value from StageData.
    /// </summary>
    private int stage_max = 100000000;

    private void StageNext() {
        int before = (int)MonoSingleton<UserDataManager>.i.stage;
        // Random.Range(0, 100) with ints returns 0 to 99, so a STAGE_CLEAR_PER of 30 skips two
        // stages 30% of the time. A value of 0 never skips, and 100 or more always does.
        if(MonoSingleton<BuffManager>.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.STAGE_CLEAR_PER) > UnityEngine.Random.Range(0, 100)) {
            MonoSingleton<UserDataManager>.i.stage = Mathf.Min(stage_max, (int)MonoSingleton<UserDataManager>.i.stage + 2);

            var notic = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Active_Notic>(POPUP_TYPE.POPUP_ACTIVE_NOTIC);
            notic.SetData("05_stage_jump", StringManager.GetGUI(40050));

        } else {
            MonoSingleton<UserDataManager>.i.stage = Mathf.Min(stage_max, (int)MonoSingleton<UserDataManager>.i.stage + 1);
        }

		// The new stage is saved before any dragon-scene jump, so the progress is kept even if the
		// scene changes.
		MonoSingleton<UserDataManager>.i.Save();

        if (PlayerPrefs.GetInt("LOGINTYPE") == (int)USERTYPE.GOOGLE) {
            GooglePlayServiceManager.i.CheckStage();
		}

        /// 1. 클리어시 드레곤 진입
        if (before >= SystemValueData.i.dragonData.stageCount && before % SystemValueData.i.dragonData.stageCount == 0) {
            if(MonoSingleton<DragonStageManager>.i.stat.type == DragonStageManager.STAT_TYPE.PLAY) {
                if (before >= MonoSingleton<DragonStageManager>.i.stat.stage) {
                    GSceneManager.LoadScene(GSceneManager.SCENE_TYPE.Dragon, true);
                    return;
                }
            } else if(MonoSingleton<DragonStageManager>.i.stat.type == DragonStageManager.STAT_TYPE.COMPLETE) {
                if (before > MonoSingleton<DragonStageManager>.i.stat.stage) {
                    MonoSingleton<DragonStageManager>.i.stat.stage = before;
                    GSceneManager.LoadScene(GSceneManager.SCENE_TYPE.Dragon, true);
                    return;
                }
            } else {
                MonoSingleton<DragonStageManager>.i.stat.stage = before;
                GSceneManager.LoadScene(GSceneManager.SCENE_TYPE.Dragon, true);
                return;
            }
        }

        OnStage((int)MonoSingleton<UserDataManager>.i.stage);
    }

    /// <summary>
    /// Moves back one stage, never below 1, then saves and rebuilds.
    /// </summary>
    public void StageBack() {
        MonoSingleton<UserDataManager>.i.stage = Mathf.Max(1, (int)MonoSingleton<UserDataManager>.i.stage - 1);
		MonoSingleton<UserDataManager>.i.Save();
        
        OnStage((int)MonoSingleton<UserDataManager>.i.stage);
    }

    /// <summary>
    /// 1. 새로운 스폰 관련
    /// 2. 보물상자가 소환되면 연결되어야 함
    /// 3. 이것 관련해서도 추가 진행하자.
    /// </summary>
    public void OnBomul() {
        // Started by name, so the strings must match the coroutine method names.
        StartCoroutine("coroutineBridSpawn");
        StartCoroutine("coroutineGoblinSpawn");
    }

    /// <summary>
    /// While true, the bird coroutine idles each frame; the goblin coroutine ignores it.
    /// </summary>
    public static bool isBridAds = false;/// 애드벌룬 진행

    /// <summary>
    /// After a 1 s delay it loops forever, idling while paused (timeScale 0) or while isBridAds is
    /// set. Each cycle uses spawns[1] in fever and spawns[0] otherwise; with spawn 30 and time 5,
    /// it has a 30% chance to spawn every 5 real seconds.
    /// </summary>
    IEnumerator coroutineBridSpawn() {
        /// 1. 처리 부하를 줄이기 위해..
        yield return new WaitForSeconds(1f);
        while (true) {
            if(isBridAds) {
                yield return new WaitForEndOfFrame();
                continue;
            }

            if (Time.timeScale == 0) {
                yield return new WaitForEndOfFrame();
                continue;
            }

            /// 1. 스폰
            var data = SystemValueData.i.getFiverData.spawns[MonoSingleton<FiverManager>.i.isFiver ? 1 : 0];
            float ran = UnityEngine.Random.Range(0f, 100f);
            if (ran < data.spawn) {
                SpawnBird();
            }
            // Realtime wait, so the interval is not scaled by timeScale.
            yield return new WaitForSecondsRealtime(data.time);
        }

    }

    private void ClearSpawn() {
        if (spawnList.Count > 0) {
            foreach (var sp in spawnList) {
                MonoSingleton<ObjectManager>.i.Destroy(sp.gameObject);
            }
            spawnList.Clear();
        }
    }

    /// <summary>
    /// Extra spawned enemies, removed on their death or by ClearSpawn.
    /// </summary>
    private List<Character_Machine> spawnList = new List<Character_Machine>();
    private void SpawnBird() {
        var bird = CharacterManager.CreateCharacterEnemy("bird");
        bird.transform.parent = transform;
        var pos = MonoSingleton<MapManager>.i.getPivotSpawnSkyEnemy;
        // Birds appear one unit above the x component of the sky range; goblins use the ground
        // range's x without an offset.
        pos.y = MonoSingleton<MapManager>.i.getSkyTopDown.x + 1;
        bird.transform.position = pos;
        // Routes the death of these enemies to DeathCharacter instead of the normal death
        // handling.
        bird.SetActionDeath(DeathCharacter);
        bird.OnEnter();
        spawnList.Add(bird);
    }

    IEnumerator coroutineGoblinSpawn() {
        /// 1. 처리 부하를 줄이기 위해..
        yield return new WaitForSeconds(1f);
        while (true) {
            if (Time.timeScale == 0) {
                yield return new WaitForEndOfFrame();
                continue;
            }

            /// 1. 스폰
            var data = SystemValueData.i.getFiverData.spawns[MonoSingleton<FiverManager>.i.isFiver ? 1 : 0];
            float ran = UnityEngine.Random.Range(0f, 100f);
            if (ran < data.spawn) {
                SpawnGoblin();
            }
            yield return new WaitForSecondsRealtime(data.time);
        }

    }

    private void SpawnGoblin() {
        var gob = CharacterManager.CreateCharacterEnemy("goblin");
        gob.transform.parent = transform;
        var pos = MonoSingleton<MapManager>.i.getPivotSpawnGroundEnemy;
        pos.y = MonoSingleton<MapManager>.i.getGroundTopDown.x;
        gob.transform.position = pos;
        gob.SetActionDeath(DeathCharacter);
        gob.OnEnter();
        spawnList.Add(gob);
    }

    /// <summary>
    /// Drops the enemy from tracking if present, then destroys it whether or not it was tracked.
    /// </summary>
    private void DeathCharacter(Character_Machine machine) {
        if (spawnList.Contains(machine)) {
            spawnList.Remove(machine);
        }
        MonoSingleton<ObjectManager>.i.Destroy(machine.gameObject);
    }

    #endregion - //////////////////// -

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static BattleManager _this = null;
}
