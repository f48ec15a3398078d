/*
 * Manages a row of up to seven skill slots drawn from a pool of child UISkillItem objects. A
 * coroutine spawns a random skill every createTime unscaled seconds at a point beside the first
 * slot, and tweens slide every slot to its place, with the oldest item at the last position. Once
 * the tweens settle, ConnectCheck groups adjacent slots of the same skill into chains of at most
 * three and sets their connect visuals. A click uses the tapped slot's chain for effects, shake,
 * fever points, missions and a projectile, then pools those slots. Slot contents survive disable
 * and enable in a static list.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 5개 스킬 UI 관리
/// </summary>
public class UISkillManager : MonoSingleton<UISkillManager>
{
    /// <summary>
    /// Read only in Start; when false, the row stays empty until the component is next enabled.
    /// </summary>
    public bool isStartPlay = true;             // 시작시 플레이를 할 것인지

    /// <summary>
    /// Index 0 is the line effect on the head of a two-slot chain and index 1 on the head of a
    /// three-slot chain; ConnectCheck compares an existing effect's name with these to decide
    /// whether to replace it.
    /// </summary>
    private static string[] BLOCK_LINE_EFFECT = { "skill_icon_double", "skill_icon_triple"};

    /// <summary>
    /// Static, so it outlives the instance: holds each on-screen slot's SLOT value in row order,
    /// saved by OnDisable and replayed by OnEnable.
    /// </summary>
    private static List<int> listSkillIndex = new List<int>();

    /// <summary>
    /// Pool used first in, first out: Push appends and Popup takes from the front.
    /// </summary>
    private List<UISkillItem> items = new List<UISkillItem>();    // 생성할수 있는 개체
    /// <summary>
    /// On-screen slots, oldest first; an item's list position picks its target in poss, counting
    /// down from the last entry.
    /// </summary>
    private List<UISkillItem> useItems = new List<UISkillItem>(); // 사용중인 개체

    private const int ITEM_MAX = 7;             // 최대 ITEM 갯수
    /// <summary>
    /// Local slot positions captured from the children in Awake, so there must be no more than
    /// ITEM_MAX children.
    /// </summary>
    private Vector3[] poss = new Vector3[ITEM_MAX];
    private Vector3 startPos;
    /// <summary>
    /// Reset uses the initial 103 to place startPos; later assignments from an item's rect do not
    /// move startPos.
    /// </summary>
    private float itemWidth = 103.0f;
    /// <summary>
    /// Seconds of unscaled time between spawns. It is reset to fiverData.createTime after each
    /// spawn and shortened after a two- or three-slot chain is used.
    /// </summary>
    private float createTime = 1.0F;
    private float moveTime = 1.0F;

    private SystemValueData.FiverData fiverData;
    private SpriteAtlas atlas;
    private Vector2 sizeItem;
    private UISkillItem newItem;
    // 카메라 흔들기 시간
    [HideInInspector]
    public float[] camera_shake_time = { 1.0f, 1.0f, 1.0f };
    // 카메라 흔들기 크기
    [HideInInspector]
    public float[] camera_shake_scale = { 0.1f, 0.2f, 0.3f };
    // 블럭 연계 갯수
    private const int BLOCK_MAX = 3;
    // 스킬 자동 로드 갯수
    private const int SKILL_LOAD_MAX = 3;

    private const int REMOTE_MIN = 1;           // 랜덤 최소값
    private const int REMOTE_MAX = 5;           // 랜덤 최대값

    /// <summary>
    /// Size of the previous chain used. It starts at 1, so the first click gets no combo bonus, and
    /// it drives both the combo lookup and the spawn interval.
    /// </summary>
    private int frontBlock = 1;                 // 이전 블럭 갯수
    private float skill_value;                  // 스킬 값
    /// <summary>
    /// Stays false until Start has loaded the data and atlas, and OnEnable does nothing until then.
    /// </summary>
    private bool bstart;                        // 초기화 완료 여부

    /// <summary>
    /// 슬롯 위치 저장
    /// </summary>
    void Awake()
    {
        UISkillItem[] childs = GetComponentsInChildren<UISkillItem>();
        for (int i = 0; i < childs.Length; ++i)
        {
            poss[i] = childs[i].transform.localPosition;
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init()
    {
        MonoSingleton<UISkillManager>.m_Instance = this;
    }

    /// <summary>
    /// 데이터 초기화
    /// </summary>
    public void Init_Data()
    {
        // Clearing the static list as well means the next OnEnable restores no slots.
        UISkillManager.listSkillIndex.Clear();
        items.Clear();
        useItems.Clear();
    }

    // Use this for initialization
    void Start ()
    {
        fiverData = SystemValueData.i.getFiverData;
        atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        Reset();

        bstart = true;

        // 시작시 플레이 설정이 있으면
        if (isStartPlay)
        {
            // The OnEnable call Unity made before Start returned early because bstart was false,
            // so it is run here once setup is done.
            OnEnable();
        }
    }

    /// <summary>
    /// 스킬 정레이전에 멈춘 상황부터 다시 플레이시키기
    /// </summary>
    void OnEnable()
    {
        // Every on-screen slot is pooled first; Push removes each from useItems, which ends the
        // while loop. The saved SLOT values are then replayed into fresh slots, which
        // PositionCheck snaps into place without tweens.
        if (!bstart)
            return;

        // 사용충 인것들 훈반
        while (useItems.Count > 0)
            Push(useItems[0]);

        // The values saved by OnDisable are copied before the clear, so the foreach below restores
        // them.
        List<int> savedSkillIndex = new List<int>(UISkillManager.listSkillIndex);
        listSkillIndex.Clear();

        // 개캣수 만큼
        foreach (int i in savedSkillIndex)
        {
            // 1개 꺼내기
            UISkillItem item = Popup();
            // 활성화
            item.gameObject.SetActive(true);

            // 크기 적용
            itemWidth = ((RectTransform)item.transform).rect.width;
            // 초기위치
            item.transform.localPosition = startPos;
            // 가장 최복 뒤로 보냄
            item.transform.SetAsFirstSibling();
            // 사용처에 넣기
            useItems.Add(item);
            // 슬롯 생성시간 
            item.SetData(i);
        }

        // 슬롯 위치값 조정
        this.PositionCheck();

        // Started by name; its first MoveCheck re-targets the restored slots before any spawn
        // wait.
        StartCoroutine("coroutineShowItem");
    }

    /// <summary>
    /// 비활성
    /// </summary>
    void OnDisable()
    {
        // Clears the singleton and snapshots the on-screen slots' SLOT values, in row order, for
        // OnEnable to restore.
        MonoSingleton<UISkillManager>.m_Instance = null;
        listSkillIndex.Clear();
        // 사용중인 슬롯이 잇으면
        foreach (UISkillItem useItem in useItems)
        {
            // 그 상태를 멤버에 넣어둔다.
            listSkillIndex.Add(useItem.SLOT);
        }
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Reset()
    {
        // 회수
        UISkillItem[] childs = GetComponentsInChildren<UISkillItem>();
        for (int i = 0; i < childs.Length; ++i)
        {
            childs[i].gameObject.SetActive(false);
            Push(childs[i]);
        }

        // Spawn point is the first slot shifted by itemWidth along x, so new items slide in from
        // beyond the first slot.
        startPos = poss[0];
        startPos.x -= this.itemWidth;

        sizeItem.x = ((RectTransform)childs[0].transform).rect.width;
        sizeItem.y = ((RectTransform)childs[0].transform).rect.height;
        // Reads fiverData, so Start must load it before calling Reset.
        createTime = fiverData.createTime;
        moveTime = fiverData.moveTime;
    }

    /// <summary>
    /// 차기
    /// </summary>
    /// <returns></returns>
    IEnumerator coroutineShowItem()
    {
        MoveCheck();

        while (true)
        {
            yield return new WaitForEndOfFrame();

            // Counts unscaled seconds frame by frame, so spawning goes on while Time.timeScale is
            // 0. The wait does not end while BattleManager.isNextStage is true. createTime is read
            // on every pass, so a chain click during the wait shortens the current wait.
            float delay = Time.unscaledDeltaTime;
            while (delay < createTime || BattleManager.isNextStage)
            {
                yield return new WaitForEndOfFrame();
                delay += Time.unscaledDeltaTime;
            }

            UISkillItem item = Popup();
            // When every slot is on screen the pool is empty, and the loop starts a full new wait
            // before trying again.
            if (item == null)
                continue;


            ShowItem(item);

            // Undoes any shortening from the last chain click, so the shorter interval lasts only
            // until one spawn happens.
            createTime = fiverData.createTime;

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 나타내기
    /// </summary>
    /// <param name="item"></param>
    void ShowItem(UISkillItem item)
    {
        item.gameObject.SetActive(true);

        itemWidth = ((RectTransform)item.transform).rect.width;
        item.transform.localPosition = startPos;
        // Moving it first among siblings makes it draw behind the slots already in the row.
        item.transform.SetAsFirstSibling();
        useItems.Add(item);

        // Random.Range with int arguments excludes the maximum, hence REMOTE_MAX + 1, giving a
        // value from 1 to 5.
        item.SetData(UnityEngine.Random.Range(REMOTE_MIN, REMOTE_MAX + 1));

        newItem = item;

        MoveCheck();
    }

    /// <summary>
    /// 연결된 갯수
    /// </summary>
    /// <param name="useItem"></param>
    /// <returns></returns>
    public int get_LinkCount(UISkillItem useItem)
    {
        return get_LinkList(useItem).Count;
    }

    /// <summary>
    ///  연결된 리스트
    /// </summary>
    /// <param name="useItem"></param>
    /// <returns></returns>
    public List<UISkillItem> get_LinkList(UISkillItem useItem)
    {
        // Walks the row oldest first, building a run of items with the tapped item's ID. A run
        // starts with any such item and grows only through items with isConnect set, which
        // ConnectCheck gives to the second and third of each chain. A run reaching BLOCK_MAX ends
        // the search if it holds the tapped item; otherwise it is dropped. A different ID does the
        // same. For IDs A, A, B with the second A connected, tapping the second A returns [A, A]
        // when B is reached, so the result never exceeds three items.
        bool isTouch = false;
        SkillData.SKILL_TYPE type = SkillData.SKILL_TYPE.NONE;
        List<UISkillItem> linkItems = new List<UISkillItem>();
        foreach (UISkillItem useSkillItem in useItems)
        {
            // 타입이 같은지 
            if (useItem.ID == useSkillItem.ID)
            {
                // 터치 블럭 확인
                if (useSkillItem == useItem)
                    isTouch = true;
                if (useSkillItem.isConnect || linkItems.Count == 0)
                {
                    type = useSkillItem.ID;
                    linkItems.Add(useSkillItem);
                    // 체크갯수가 되면 끝
                    if (linkItems.Count == BLOCK_MAX)
                    {
                        if (isTouch)
                            break;

                        linkItems.Clear();
                    }
                }
                else
                {
                    // A same-ID item that is not connected ends the search once the tapped item is
                    // collected; otherwise it is passed over without being added.
                    if (isTouch)
                        break;
                }
            }
            else
            {
                if (isTouch)
                    break;

                linkItems.Clear();
            }
        }

        return linkItems;
    }

    /// <summary>
    /// 슬롯 클릭
    /// </summary>
    /// <param name="useItem"></param>
    public void UseItemClick(UISkillItem useItem)
    {
        StartCoroutine(coroutineUseItem(useItem));
    }

    /// <summary>
    /// 슬롯 사용했을때
    /// </summary>
    /// <param name="useItem"></param>
    /// <returns></returns>
    IEnumerator coroutineUseItem(UISkillItem useItem)
    {
        // 연결된 리스트
        List< UISkillItem> list = get_LinkList(useItem);

        // 타입
        SkillData.SKILL_TYPE type = list[0].ID;

        // 블럭 연계 수가 3개까지만 이펙트 표시
        if (list.Count <= BLOCK_MAX)
        {
            // 슬롯 이펙트 표시
            GameObject effect_object = null;
            Spine.Unity.SkeletonGraphic skeletonGraphic = null;
            // Each chain member gets its own click effect under the same parent, offset by (51,
            // 51) from the slot, playing the skill's TRIGGER animation once.
            foreach (UISkillItem item in list)
            {
                effect_object = MonoSingleton<ObjectManager>.i.Instantiate(item.skillData.CLICK_EFFECT, item.transform.position, Quaternion.identity);
                skeletonGraphic = effect_object.GetComponent<Spine.Unity.SkeletonGraphic>();
                skeletonGraphic.AnimationState.SetAnimation(0, item.skillData.TRIGGER, false);
                effect_object.transform.SetParent(item.transform.parent);
                effect_object.transform.localScale = Vector3.one;
                effect_object.transform.localPosition = item.transform.localPosition + new Vector3(51, 51);
            }
        }

        // 블럭 선연출
        if (list.Count > 1)
        {
            // The chain effect sits at the x midpoint between the first and last members, at the
            // last member's height. start.x 600 and end.x 400 give 400 + (600 - 400) / 2 = 500.
            var point = list[0];
            GameObject effect_object = MonoSingleton<ObjectManager>.i.Instantiate((list.Count < BLOCK_MAX + 1) ? "skill_click_effect_two" : "skill_click_effect_four", Vector3.zero, Quaternion.identity);
            Spine.Unity.SkeletonGraphic skeletonGraphic = effect_object.GetComponent<Spine.Unity.SkeletonGraphic>();
            skeletonGraphic.AnimationState.SetAnimation(0, skeletonGraphic.startingAnimation, false);
            Vector3 start = point.transform.localPosition;
            Vector3 end = list[list.Count - 1].transform.localPosition;
            end.x += (start.x - end.x) / 2.0f;
            effect_object.transform.SetParent(point.transform.parent);
            effect_object.transform.localScale = Vector3.one;
            effect_object.transform.localPosition = end + new Vector3(51, 51);
        }

        // 블럭 연계 수가 3개까지만 카메라 이펙트
        if (useItem.skillData.ID == 1 || useItem.skillData.ID == 5 || useItem.skillData.ID == 4)
        {
            // Invoke waits in scaled game time, so with Time.timeScale at 0 the shake is held
            // until time resumes; larger chains pick the stronger shake entries.
            if (list.Count == 1)
                Invoke("ViewShake1", 0.3f);
            else if (list.Count == 2)
                Invoke("ViewShake2", 0.3f);
            else if (list.Count == 3)
                Invoke("ViewShake3", 0.3f);
        }

        // 발사체 생성
        if (list.Count > 0)
        {
            // 블럭 연계 수에 따라 철력 추가
            float addPoint = 0.0f;
            // The projectile prefab name is the skill's EFFECT plus the chain size, so an EFFECT
            // of X used as a three-chain loads X_3.
            string sEffect = string.Format("{0}_{1}", useItem.skillData.EFFECT, list.Count);

            // BlockPoint is indexed by chain size minus one, so it needs entries for sizes 1 to 3.
            addPoint = fiverData.BlockPoint[list.Count - 1];
            skill_value = 0.0f;

            // 미션 데이터 갱신
            MonoSingleton<MissionManager>.i.AddSkillClick();
            if (list.Count == 2)
            {
                MonoSingleton<MissionManager>.i.AddSkillClickRink2();
                MonoSingleton<MissionManager>.i.AddSkillClickRink2(type);
            }

            if (list.Count == 3)
            {
                MonoSingleton<MissionManager>.i.AddSkillClickRink3();
                MonoSingleton<MissionManager>.i.AddSkillClickRink3(type);
            }
            if (MonoSingleton<MissionManager>.i.isChange)
            {
                MonoSingleton<MissionManager>.i.Save();
            }

            // 연계수 이벤트 적용
            if (frontBlock == 2 && list.Count == 2)
            {
                // The combo bonus depends on the previous chain size and this one. After a
                // 3-chain, a 2-chain adds Combo3To2Point and passes Combo3To2Value to the
                // projectile. A single slot on either side gives no bonus and leaves skill_value
                // at 0.
                addPoint += fiverData.Combo2To2Point;
                skill_value = fiverData.Combo2To2Value;
            }
            else if (frontBlock == 2 && list.Count == 3)
            {
                addPoint += fiverData.Combo2To3Point;
                skill_value = fiverData.Combo2To3Value;
            }
            else if (frontBlock == 3 && list.Count == 2)
            {
                addPoint += fiverData.Combo3To2Point;
                skill_value = fiverData.Combo3To2Value;
            }
            else if (frontBlock == 3 && list.Count == 3)
            {
                addPoint += fiverData.Combo3To3Point;
                skill_value = fiverData.Combo3To3Value;
            }

            // 특별시련 아이템 효과 적용
            bool view = MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.FIVER_GAGE_ADD);
            if (view)
            {
                int value = MonoSingleton<OpenEventManager>.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.FIVER_GAGE_ADD);
                // The event raises the gain by value percent: addPoint 10 with value 20 becomes 10
                // + 10 × 0.2 = 12.
                addPoint += addPoint * (value * 0.01f);
            }

            // 적용
            if (GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Main))
            {
                // Fever is added only in the Main scene, while the mission counts above are
                // recorded in any scene.
                MonoSingleton<FiverManager>.i.Addfiver(addPoint);
            }

            // 발사체 생성
            if (MonoSingleton<ObjectManager>.i.IsLoadObject(sEffect))
            {
                Vector3 pos = MonoSingleton<CameraManager>.i.transform.position;
                pos.y = MonoSingleton<MapManager>.i.getGroundCenter.y;

                GameObject effect_object = MonoSingleton<ObjectManager>.i.Instantiate(sEffect, pos, Quaternion.identity);
                Skill_Active skill_active = effect_object.GetComponent<Skill_Active>();
                if (skill_active != null)
                {
                    skill_active.skill_ID = (int)useItem.ID;
                    skill_active.skill_value = skill_value;

                    // 발사체 설정 정보
                    Skill_Setting_Info skill_setting_info_target = skill_active.GetComponent<Skill_Setting_Info>();

                    // 원본정보 얻기
                    GameObject org_skill = MonoSingleton<ObjectManager>.i.GetOrgData(sEffect);
                    Skill_Setting_Info skill_setting_info_org = org_skill.GetComponent<Skill_Setting_Info>();

                    // 셋팅
                    if (skill_setting_info_org != null)
                    {
                        skill_active.SetSetting(skill_setting_info_org, skill_setting_info_target, list.Count);
                    }
                }
            }
        }
        // BLOCK_MAX - 2 is 1 and a chain always has at least one item, so frontBlock becomes this
        // chain's size for the next click.
        frontBlock = Mathf.Max(BLOCK_MAX - 2, list.Count);

        foreach (UISkillItem item in list)
        {
            MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.EFFECT, item.skillData.UI_SOUND, false));
            // Push hides and pools the slot and removes it from useItems; the gaps this leaves are
            // closed by MoveCheck below.
            Push(item);
        }

        // 슬롯 생성 시간 갱신
        if (frontBlock == 2)
        {
            // Shortens the next spawn wait: createTime 1.0 with block2CreateValue 25 gives 1.0 ×
            // 100 / 125 = 0.8 s until coroutineShowItem resets it after that spawn.
            createTime = fiverData.createTime * (100.0f / (100.0f + fiverData.block2CreateValue));
        }
        else if (frontBlock == 3)
        {
            createTime = fiverData.createTime * (100.0f / (100.0f + fiverData.block3CreateValue));
        }

        MoveCheck();

        yield return new GWaitForUnscaleSeconds(0.1f);

        yield break;
    }

    void ViewShake1()
    {
        // The three shake methods are reached through Invoke by name and read entries 0, 1 and 2
        // of the shake arrays, for chains of one, two and three.
        MonoSingleton<ViewCameraShake>.i.ShakeStart(camera_shake_time[0], camera_shake_scale[0]);
    }

    void ViewShake2()
    {
        MonoSingleton<ViewCameraShake>.i.ShakeStart(camera_shake_time[1], camera_shake_scale[1]);
    }

    void ViewShake3()
    {
        MonoSingleton<ViewCameraShake>.i.ShakeStart(camera_shake_time[2], camera_shake_scale[2]);
    }

    /// <summary>
    /// 위치 체크
    /// </summary>
    void PositionCheck()
    {
        // Snaps items to their slots without tweening: the oldest takes the last entry of poss and
        // each later item the one before, so three items land on poss[6], poss[5] and poss[4].
        // Tweens are paused and isMove is cleared so ConnectCheck does not wait on them.
        int pointIndex = poss.Length - 1;
        foreach (UISkillItem useItem in useItems)
        {
            Vector3 pos = useItem.transform.localPosition;
            pos.x = poss[pointIndex].x;

            // 이동전 동작 수치 초기화
            useItem.isMove = false;

            useItem.transform.DOPause();
            useItem.transform.localPosition = pos;

            pointIndex--;
        }

        ConnectCheck();
    }

    /// <summary>
    /// 위치 이동
    /// </summary>
    void MoveCheck()
    {
        // Same slot assignment as PositionCheck but tweened. Every item is retargeted, so after a
        // removal the remaining items slide along to close the gap.
        int pointIndex = poss.Length - 1;
        foreach (UISkillItem item in useItems)
        {
            float time = 0.1F;
            if (item == newItem)
                time = this.moveTime * Mathf.Max(1, poss[pointIndex].x - item.transform.localPosition.x) / 720.0F * 0.5f;

            item.transform.DOPause();
            item.isMove = true;
            item.transform.DOLocalMoveX(poss[pointIndex].x, time, false).onComplete = () =>
            {
                // During a scene load the callback leaves the move flag and links untouched.
                if (GSceneManager.isSceneLoad)
                    return;

                item.isMove = false;
                this.ConnectCheck();
            };
            pointIndex--;
        }
    }

    /// <summary>
    /// 연결 체크
    /// </summary>
    void ConnectCheck()
    {
        // 이동중인 아이템이 있으면 종료 시키기
        foreach (UISkillItem item in useItems)
        {
            // Grouping waits until every item except the newest has arrived. Each finished tween
            // calls this again, so the last one to land does the work.
            if (item.isMove && item != newItem)
            {
                return;
            }
        }

        SkillData.SKILL_TYPE beforeType = SkillData.SKILL_TYPE.NONE;

        int index = 0;

        Dictionary<int, List<UISkillItem>> itemDic = new Dictionary<int, List<UISkillItem>>();
        // Grouping stops at the first item still moving, so that item and all later ones are left
        // out of this pass.
        foreach (UISkillItem item in useItems)
        {
            // 이동 중이면 연결 금지
            if (item.isMove)
                break;

            if (beforeType == SkillData.SKILL_TYPE.NONE)
                beforeType = item.ID;

            // Groups are keyed by a running index: a same-ID run is split every BLOCK_MAX items
            // and a new ID starts a new group. IDs A, A, A, A, B give [A, A, A], [A] and [B].
            if (!itemDic.ContainsKey(index))
            {
                itemDic.Add(index, new List<UISkillItem>());
            }

            if (item.ID == beforeType)
            {
                itemDic[index].Add(item);

                if (itemDic[index].Count == BLOCK_MAX)
                {
                    index++;
                }
            }
            else
            {
                beforeType = item.ID;
                index++;

                if (!itemDic.ContainsKey(index))
                {
                    itemDic.Add(index, new List<UISkillItem>());
                }

                itemDic[index].Add(item);
            }
        }

        foreach (KeyValuePair<int, List<UISkillItem>> saveItem in itemDic)
        {
            // A two-item group's head is unconnected and carries the two-slot line effect at (51,
            // 51). Any line effect with a different name is destroyed and replaced.
            if (saveItem.Value.Count == 2)
            {
                if (saveItem.Value[0].isConnect)
                {
                    saveItem.Value[0].isConnect = false;
                    saveItem.Value[0].connectSprite = null;
                }
                // 이펙트가 2 블럭이면
                if (saveItem.Value[0].objLine != null && saveItem.Value[0].objLine.name != BLOCK_LINE_EFFECT[0])
                {
                    // 3블럭 이펙트를 폐기
                    MonoSingleton<ObjectManager>.i.Destroy(saveItem.Value[0].objLine);
                    saveItem.Value[0].objLine = null;
                }
                // 이펙트가 비어 있다.
                if (saveItem.Value[0].objLine == null)
                {
                    // 이펙트 생성
                    GameObject effect_object = MonoSingleton<ObjectManager>.i.Instantiate(BLOCK_LINE_EFFECT[0], saveItem.Value[0].transform.position, Quaternion.identity);
                    effect_object.transform.SetParent(saveItem.Value[0].transform);
                    effect_object.transform.localScale = Vector3.one;
                    effect_object.transform.localPosition = new Vector3(51.0f, 51.0f, 0.0f);
                    saveItem.Value[0].objLine = effect_object;
                }
            }
            else if(saveItem.Value.Count == 3)
            {
                // A three-item group's head is handled the same way with the three-slot effect,
                // placed at (-52, 51).
                if (saveItem.Value[0].isConnect)
                {
                    saveItem.Value[0].isConnect = false;
                    saveItem.Value[0].connectSprite = null;
                }
                // 이펙트가 3 블럭이면
                if (saveItem.Value[0].objLine != null && saveItem.Value[0].objLine.name != BLOCK_LINE_EFFECT[1])
                {
                    // 3블럭 이펙트를 폐기
                    MonoSingleton<ObjectManager>.i.Destroy(saveItem.Value[0].objLine);
                    saveItem.Value[0].objLine = null;
                }
                // 이펙트가 비어 있다면
                if (saveItem.Value[0].objLine == null)
                {
                    // 3볼럭 이펙트를 생성
                    GameObject effect_object = MonoSingleton<ObjectManager>.i.Instantiate(BLOCK_LINE_EFFECT[1], saveItem.Value[0].transform.position, Quaternion.identity);
                    effect_object.transform.SetParent(saveItem.Value[0].transform);
                    effect_object.transform.localScale = Vector3.one;
                    effect_object.transform.localPosition = new Vector3(-52.0f, 51.0f, 0.0f);
                    saveItem.Value[0].objLine = effect_object;
                }
            }

            // The second and third members are marked connected, get their CONNECT_IMG sprite from
            // the atlas and lose any line effect. A one-item group is left unchanged.
            if (saveItem.Value.Count > 1)
            {
                if (saveItem.Value[1].isConnect == false)
                {
                    saveItem.Value[1].isConnect = true;
                    saveItem.Value[1].connectSprite = atlas.GetSprite(saveItem.Value[1].skillData.CONNECT_IMG);
                }
                // 블럭이 2개 이상이면 이펙트 비우기
                if (saveItem.Value[1].objLine != null)
                {
                    MonoSingleton<ObjectManager>.i.Destroy(saveItem.Value[1].objLine);
                    saveItem.Value[1].objLine = null;
                }
            }
            if (saveItem.Value.Count > 2)
            {
                if (saveItem.Value[2].isConnect == false)
                {
                    saveItem.Value[2].isConnect = true;
                    saveItem.Value[2].connectSprite = atlas.GetSprite(saveItem.Value[2].skillData.CONNECT_IMG);
                }
                // 블럭이 2개 이상이면 이펙트 비우기
                if (saveItem.Value[2].objLine != null)
                {
                    MonoSingleton<ObjectManager>.i.Destroy(saveItem.Value[2].objLine);
                    saveItem.Value[2].objLine = null;
                }
            }
        }
    }

    /// <summary>
    /// 오브젝트 가져오기
    /// </summary>
    /// <returns></returns>
    UISkillItem Peek()
    {
        return items.Count > 0 ? items[0] : null;
    }


    /// <summary>
    /// 빼기
    /// </summary>
    /// <returns></returns>
    UISkillItem Popup()
    {
        // Takes the oldest pooled item, or returns null when the pool is empty; the spawn
        // coroutine skips a null.
        UISkillItem ret = null;
        if (items.Count > 0)
        {
            ret = items[0];
            items.RemoveAt(0);
        }
        return ret;
    }

    /// <summary>
    /// 회수
    /// </summary>
    /// <param name="item"></param>
    void Push(UISkillItem item)
    {
        // Destroys any line effect through ObjectManager, hides the item and appends it to the
        // pool. Removing it from useItems has no effect when it was not on screen, as during
        // Reset.
        if (item.objLine != null)
        {
            MonoSingleton<ObjectManager>.i.Destroy(item.objLine);
            item.objLine = null;
        }
        item.gameObject.SetActive(false);
        items.Add(item);
        useItems.Remove(item);
    }
}
