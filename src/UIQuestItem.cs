/*
 * Drives one quest row. It shows the icon, level, a countdown bar and income, plus buttons to open
 * the quest, level it by 1, 10 or a computed maximum, and restart a stopped timer. SetData binds
 * the row to a QuestStat from QuestManager and stores itself in stat.uiItem, so other screens can
 * refresh it through UpdateStat. UpdateStat rebuilds the visible state from stat.open, stat.stop
 * and the level. Level-up clicks go through QuestManager.QuestLevelUp, and their callbacks refresh
 * the row, reveal the x10 and max buttons, and push showTimeUpMax forward; coroutineUpMaxHide
 * waits out that deadline before hiding the buttons again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CGBJson;
using Spine.Unity;

// 아이템 리스트를 내장
public class UIQuestItem : MonoBehaviour
{
    public GameObject   objBox;
    public Button       buttonIcon;
    public Button buttonReTime;
    public Image        imgIcon;
    public Text         textLevel;
    public Text         textName;
    public Slider       sliderBar;
    public Text         textTime;
    public Text         textGetGold;

    public GameObject   objMax;
    public Button buttonUp;
    public Text         textUpGetGold;
    public Text         textUpUseGold;

    public Button buttonOpen;
    public Text         textOpenGold;

    public Button buttonUpX10;
    public Text         textUpX10;
    public Text         textUpGoldX10;

    public Button buttonUpMax;
    public Text         textUpMax;
    public Text         textUpGoldMax;
    public SkeletonGraphic aniLevelUp;
    public Text textClick;

    private QuestStat        stat;
    private QuestData.Data   questData;

    private int questID = 1;
    public  int getQuestID { get { return this.questID; } }

    /// <summary>
    /// A level at or above LEVEL_UP_MAX counts as maxed, and a maxed row hides every action button.
    /// </summary>
    private bool isMAX { get { return this.stat.level >= LEVEL_UP_MAX; } }

    private const double LEVEL_UP_X10 = 10;     // +10 올리기
    private double levelUpGold = 0;

    /// <summary>
    /// Number of levels the max button buys; UpdateButtonUp recomputes it every time it prices the
    /// buttons.
    /// </summary>
    private       double levelMaxUp = 100;     // MAX로 올리기
    private const double LEVEL_UP_MAX = 2000000000;     // MAX로 올리기
    private double levelMaxGold = 0;

    private CustomDouble cdouble = new CustomDouble();

    /// <summary>
    /// Set when the x10 or max price exceeds the balance, and used to gray those buttons.
    /// </summary>
    private bool disableUpX10 = false;
    private bool disableUpMax = false;

    /// <summary>
    /// Seconds the x10 and max buttons stay visible after the last level-up.
    /// </summary>
    private const float SHOW_TIME = 3.0f;
    /// <summary>
    /// Together these count level-up clicks that land within one second of the previous click.
    /// </summary>
    private int levelUpCount = 0;
    private float levelUpTime = 0;

    private RectTransform    rect;
    private RectTransform    rectContent;
    private RectTransform    rectMask;
    /// <summary>
    /// Both are recomputed from the row and mask heights in every Update.
    /// </summary>
    private float UP_POS_Y = 90.0f;
    private float DOWN_POS_Y = -365.0f;
    private float content_Y;

    /// <summary>
    /// True while the x10 and max buttons are meant to be shown, so UpdateStat can reapply their
    /// gray state.
    /// </summary>
    private bool     openUp = false;

    /// <summary>
    /// Fallback level counts, tried largest first, when the full max level-up is unaffordable.
    /// </summary>
    static double[] max_gold = new double[] { 1000000, 1000, 500, 300, 100 };
    private bool bstart = false;

    /// <summary>
    /// Staggered-reveal coroutine; while it is set, no second reveal starts.
    /// </summary>
    private IEnumerator ienumUp;

    void Awake()
    {
        if (aniLevelUp.gameObject.activeInHierarchy)
        {
            aniLevelUp.gameObject.SetActive(false);
        }

        // The casts assume the row sits directly in the scroll content, and the content directly
        // under the mask.
        this.rect = (RectTransform)this.transform;
        this.rectContent = (RectTransform)this.transform.parent;
        this.rectMask = (RectTransform)this.rectContent.parent;
    }

    void Start()
    {
        this.buttonIcon.onClick.AddListener(() =>
        {
            UIPopup_Quest_Info ui = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Quest_Info>(POPUP_TYPE.POPUP_QUEST_INFO);
            ui.SetData(this.stat);
        });

        this.buttonReTime.onClick.AddListener(() =>
        {
            this.stat.datetime = GDateTimeUTC.Now.GetTimeMilliSecond();
            this.stat.stop = false;

            MonoSingleton<QuestManager>.i.Save();

            this.UpdateStat();
        });

        this.buttonOpen.onClick.AddListener(() =>
        {
            MonoSingleton<QuestManager>.i.QuestOpen(this.stat, () =>
            {
                MissionData.i.Check_CompleTalk(ACHI_ID.TUTO_QUEST_OPEN);

                this.UpdateStat();
            });
        });

        this.buttonUp.onClick.AddListener(() =>
        {
            // A click more than one second after the window closed resets the count; otherwise the
            // count grows. For example, clicks 0.5 s apart give counts 0, 1, 2, and the fourth
            // click reaches 3, so the x10 and max buttons appear.
            if (this.levelUpTime < Time.realtimeSinceStartup)
            {
                this.levelUpTime = Time.realtimeSinceStartup + 1.0f;
                this.levelUpCount = 0;
            }
            else
            {
                this.levelUpTime = Time.realtimeSinceStartup + 1.0f;
                ++this.levelUpCount;
            }
            MonoSingleton<QuestManager>.i.QuestLevelUp(this.stat, 1, (int res) =>
            {
                this.UpdateStat();
                this.showTimeUpMax = Time.unscaledTime + SHOW_TIME;
                if (this.levelUpCount > 2)
                {
                    this.UpdateButtonUp(!this.isMAX);
                }

                // Only result 0 plays the level-up animation.
                if(res == 0)
                    this.OnAnimationLevelUp();
            });
        });

        this.buttonUpX10.onClick.AddListener(() =>
        {
            MonoSingleton<QuestManager>.i.QuestLevelUp(this.stat, LEVEL_UP_X10, (int res) =>
            {
                this.UpdateStat();
                this.showTimeUpMax = Time.unscaledTime + SHOW_TIME;
                // The x10 and max buttons reopen after every use, with fresh prices.
                this.UpdateButtonUp(!this.isMAX);

                if (res == 0)
                    this.OnAnimationLevelUp();
            });
        });

        this.buttonUpMax.onClick.AddListener(() =>
        {
            MonoSingleton<QuestManager>.i.QuestLevelUp(this.stat, this.levelMaxUp, (int res) =>
            {
                this.UpdateStat();
                this.showTimeUpMax = Time.unscaledTime + SHOW_TIME;
                this.UpdateButtonUp(!this.isMAX);

                if (res == 0)
                    this.OnAnimationLevelUp();
            });
        });

        // The x10 and max buttons start hidden until a level-up reveals them.
        this.UpdateButtonUp(false);

        this.content_Y = this.rectContent.localPosition.y;

        bstart = true;
        OnEnable();
    }

    void OnEnable()
    {
        if (bstart == false)
        {
            return;
        }

        UpdateButtonUp(false);
        this.UpdateStat();
    }

    void OnDisable()
    {
        // The bar coroutine was started by name, so it must be stopped by name; clearing
        // isCoroutineBar also ends its loop.
        if (this.ienum != null)
        {
            StopCoroutine(this.ienum);
            this.ienum = null;
        }

        if (isCoroutineBar)
        {
            isCoroutineBar = false;
            StopCoroutine("coroutineBar");
        }
    }

    void Update()
    {
        // y is the row's distance below the top of the viewport. With a row height of 100 and a
        // mask height of 800, objBox stays active while y is between -200 and 1000.
        var y = -this.rectContent.anchoredPosition.y - this.rect.anchoredPosition.y;
        var h = 2.0f * this.rect.rect.height;

       
        this.UP_POS_Y = -h;
        this.DOWN_POS_Y = this.rectMask.rect.height + h;

        // 보이지 않는 박스째로 비활성으로 만들어. 용량을 줄인다.
        if (y < this.UP_POS_Y || y > this.DOWN_POS_Y)
        {
            if (this.objBox.activeInHierarchy)
            {
                this.objBox.SetActive(false);
            }
        }
        else
        {
            if (this.objBox.activeInHierarchy == false)
            {
                this.objBox.SetActive(true);
            }
        }
    }

    // ID에 맞게 데이터를 세팅한다.
    public void SetData(int ID)
    {
        QuestData.Data data = QuestData.i.GetData(ID);
        this.SetData(data);
    }

    public void SetData(QuestData.Data data)
    {
        this.questID = data.ID;
        this.questData = data;
        // The stat is fetched from QuestManager by ID, and the row writes to it directly.
        this.stat = MonoSingleton<QuestManager>.i.GetData(this.questID);

        // 고속 갱신
        this.stat.uiItem = this;

        var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imgIcon.sprite = atlas.GetSprite(data.ICON);
        textName.text = StringManager.GetText(data.TEXT_ID);

        this.cdouble.Set(this.questData.UP_GET_VALUE);
        // The per-level income is shown with a plus sign and does not change with the level.
        this.textUpGetGold.text = "+" + this.cdouble.toString;

        this.UpdateStat();
    }
    public void UpdateStat()
    {
        CustomDouble cdouble = null;

        // There are three states. A maxed row grays objMax and hides all action buttons. An open
        // row shows the level-up button and shows the restart button only while the timer is
        // stopped. A locked row shows only the open button.
        if (this.isMAX)
        {
            if (this.objMax.activeSelf == false)
            {
                this.objMax.SetActive(true);
            }

            PopupManager.SetGray(this.objMax.transform, true);

            if (this.buttonReTime.gameObject.activeSelf)
            {
                this.buttonReTime.gameObject.SetActive(false);
            }

            if (this.buttonUp.gameObject.activeSelf)
            {
                this.buttonUp.gameObject.SetActive(false);
            }

            if (this.buttonUpX10.gameObject.activeSelf)
            {
                this.buttonUpX10.gameObject.SetActive(false);
            }

            if (this.buttonUpMax.gameObject.activeSelf)
            {
                this.buttonUpMax.gameObject.SetActive(false);
            }

            if (this.buttonOpen.gameObject.activeSelf)
            {
                this.buttonOpen.gameObject.SetActive(false);
            }
        }
        else
        {
            if (this.objMax.activeSelf)
            {
                this.objMax.SetActive(false);
            }

            if (this.stat.open)
            {
                if (this.buttonReTime.gameObject.activeSelf != this.stat.stop)
                {
                    this.buttonReTime.gameObject.SetActive(this.stat.stop);
                }

                if (!this.buttonUp.gameObject.activeSelf)
                {
                    this.buttonUp.gameObject.SetActive(true);
                }

                if (this.buttonOpen.gameObject.activeSelf)
                {
                    this.buttonOpen.gameObject.SetActive(false);
                }

                if (!this.textLevel.gameObject.activeSelf)
                {
                    this.textLevel.gameObject.SetActive(true);
                }

                this.SetGray(false);
            }
            else
            {
                if (this.buttonReTime.gameObject.activeSelf)
                {
                    this.buttonReTime.gameObject.SetActive(false);
                }

                if (this.buttonUp.gameObject.activeSelf)
                {
                    this.buttonUp.gameObject.SetActive(false);
                }

                if (!this.buttonOpen.gameObject.activeSelf)
                {
                    this.buttonOpen.gameObject.SetActive(true);
                }

                if (this.textLevel.gameObject.activeSelf)
                {
                    this.textLevel.gameObject.SetActive(false);
                }
            }
        }

        cdouble = new CustomDouble(this.stat.level);
        this.textLevel.text = string.Format(StringManager.GetGUI(1000), cdouble.toString);

        // An auto quest that is found stopped restarts at once by stamping the current time.
        if (this.stat.auto && this.stat.stop)
        {
            this.stat.datetime = GDateTimeUTC.Now.GetTimeMilliSecond();
            this.stat.stop = false;
        }

        if (this.stat.open)
        {
            cdouble.Set(this.stat.get_gold);
            this.textGetGold.text = cdouble.toString;

            // The buff discounts the cost as 100/(100+buff). For example, a buff of 25 gives 0.8,
            // so a base cost of 1000 becomes 800; the result is kept at 1 or more and its fraction
            // is truncated.
            double val = 100.0f / (100.0f + MonoSingleton<BuffManager>.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.QUEST_UP, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE));
            double buff = MonoSingleton<QuestManager>.i.GetGoldMax(this.stat.level, 1, this.questData.UP_USE_VALUE);

            buff = GMath.Max(1, buff * val);
            buff -= buff % 1;

            cdouble.Set(buff);
            this.textUpUseGold.text = cdouble.toString;
            double useValue = MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.GOLD);
            if (buff > useValue)
            {
                PopupManager.SetGray(buttonUp.transform, true);
            }

            // Any running bar coroutine is stopped before a new one starts, so only one loop ticks
            // the bar.
            if (isCoroutineBar)
            {
                StopCoroutine("coroutineBar");
            }
            if (this.stat.open && this.stat.stop == false)
            {
                StartCoroutine("coroutineBar");
            }
            else
            {
                this.UpdateBar(0.0f);
            }

            // Passing update false reapplies the stored gray flags without recomputing prices.
            if (this.openUp)
            {
                this.UpdateButtonUp(true, false);
            }
        }
        else
        {
            if (isCoroutineBar)
            {
                sliderBar.value = 1.0f;
                StopCoroutine("coroutineBar");
            }
            cdouble.Set(this.stat.open_gold);
            this.textOpenGold.text = cdouble.toString;

            cdouble.Set(this.stat.get_gold);
            this.textGetGold.text = cdouble.toString;
            this.SetGray(true);

            double haveGold = MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.GOLD);
            // The open button becomes active once the balance covers the open cost.
            double openGold = MonoSingleton<QuestManager>.i.GetOpenGold(this.stat.ID);
            if (openGold <= haveGold)
            {
                PopupManager.SetGray(this.buttonOpen.transform, false);
            }

            this.UpdateBar(0.0f);
        }
    }

    private void OnAnimationLevelUp()
    {
        // When the animation is already showing, the coroutine is stopped first, so a repeated
        // level-up restarts it.
        if (aniLevelUp.gameObject.activeInHierarchy)
            StopCoroutine("coroutineAnimationLevelUp");

        StartCoroutine("coroutineAnimationLevelUp");
    }

    IEnumerator coroutineAnimationLevelUp()
    {
        if (!aniLevelUp.gameObject.activeInHierarchy)
            aniLevelUp.gameObject.SetActive(true);

        // Plays track 0 once, and hides it after 0.8 s of real time, whatever the timeScale.
        aniLevelUp.AnimationState.SetAnimation(0, "animation", false);

        yield return new WaitForSecondsRealtime(0.8f);

        aniLevelUp.gameObject.SetActive(false);
    }

    void SetGray(bool gray)
    {
        // Applies to every Image, Text and Button under objBox, so it also reaches the buttons
        // inside the row.
        Image[] imgs = this.objBox.GetComponentsInChildren<Image>();
        foreach (Image img in imgs)
        {
            img.material = (gray ? PopupManager.materialGray : PopupManager.materialDefault);
        }

        Text[] texts = this.objBox.GetComponentsInChildren<Text>();
        foreach (Text text in texts)
        {
            text.color = (gray ? Color.gray : Color.white);
        }

        Button[] buttons = this.objBox.GetComponentsInChildren<Button>();
        foreach (Button button in buttons)
        {
            button.interactable = !gray;
        };
        // textClick turns yellow after the loop because the loop had just set every text to white.
        if (gray == false)
        {
            this.textClick.color = Color.yellow;
        }
    }


    void UpdateBar(float time)
    {
        // Shows the remaining time as mm:ss with the slider shrinking toward 0. For example,
        // delaytime 90 and time 15 leave 75, which shows as 01:15 with the slider at about 0.83.
        float finishTime = this.stat.delaytime - time;
        int iFinishTime = (int)finishTime;
        this.textTime.text = string.Format("{0:D2}:{1:D2}", (iFinishTime / 60), (iFinishTime % 60));
        this.sliderBar.value = finishTime / this.stat.delaytime;
    }

    bool isCoroutineBar = false;
    IEnumerator coroutineBar()
    {
        this.isCoroutineBar = true;
        // The loop ends when OnDisable or UpdateStat clears the flag, or when a non-auto quest
        // reaches its wait-for-restart state.
        for (; this.isCoroutineBar;)
        {
            if (this.stat.isWaitReTime)
            {
                MonoSingleton<QuestManager>.i.UpdateCheck(this.stat);
                if (this.stat.auto == false)
                {
                    break;
                }
            }

            yield return new WaitForEndOfFrame();

            // The elapsed time comes from the millisecond timestamp in stat.datetime and is
            // clamped at 0.
            float time = Mathf.Max(0, (GDateTimeUTC.Now.GetTimeMilliSecond() - this.stat.datetime) * 0.001f);

            this.UpdateBar(time);
        }
        this.isCoroutineBar = false;
    }

    IEnumerator coroutineUp(bool open)
    {
        // The x10 button appears first and the max button 0.1 s later; clearing ienumUp afterwards
        // allows the next reveal.
        if (this.buttonUpX10.gameObject.activeSelf != open)
        {
            this.buttonUpX10.gameObject.SetActive(open);
        }
        yield return new WaitForSecondsRealtime(0.1f);
        if (this.buttonUpMax.gameObject.activeSelf != open)
        {
            this.buttonUpMax.gameObject.SetActive(open);
        }

        this.ienumUp = null;
    }

    void UpdateButtonUp(bool open, bool update = true)
    {
        // Closing hides both buttons immediately, while opening goes through the staggered
        // coroutine, and only when the row is not maxed.
        if (open == false)
        {
            if (this.buttonUpX10.gameObject.activeSelf != open)
            {
                this.buttonUpX10.gameObject.SetActive(open);
            }
            if (this.buttonUpMax.gameObject.activeSelf != open)
            {
                this.buttonUpMax.gameObject.SetActive(open);
            }
        }
        else
        {
            if (this.isMAX == false && this.ienumUp == null)
            {
                if (this.buttonUpX10.gameObject.activeSelf != open || this.buttonUpMax.gameObject.activeSelf != open)
                {
                    this.ienumUp = this.coroutineUp(true);
                    StartCoroutine(this.ienumUp);
                }
            }
        }

        this.openUp = open;

        if (open && update)
        {
            this.textUpX10.text = string.Format(StringManager.GetGUI(2010), LEVEL_UP_X10);
            double val = 100.0f / (100.0f + MonoSingleton<BuffManager>.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.QUEST_UP, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE));
            double useValue = MonoSingleton<MoneyManager>.i.GetDouble(questData.up_type);
            // Both prices use the same buff discount and truncation as the single level-up in
            // UpdateStat.
            this.levelUpGold = MonoSingleton<QuestManager>.i.GetGoldMax(stat.level, LEVEL_UP_X10, this.questData.UP_USE_VALUE);
            this.levelUpGold = GMath.Max(1, this.levelUpGold * val);
            this.levelUpGold -= this.levelUpGold % 1;
            CustomDouble cdouble = new CustomDouble(this.levelUpGold);

            this.textUpGoldX10.text = cdouble.toString;
            this.disableUpX10 = this.levelUpGold > useValue;

            // The full max buys every level left to the cap; for example, level 1 gives
            // 2,000,000,000 levels.
            this.levelMaxUp = LEVEL_UP_MAX - (this.stat.level - 1);
            this.levelMaxGold = MonoSingleton<QuestManager>.i.GetGoldMax(this.stat.level, LEVEL_UP_MAX - (this.stat.level - 1), this.questData.UP_USE_VALUE);
            this.levelMaxGold = GMath.Max(1, this.levelMaxGold * val);
            this.levelMaxGold -= this.levelMaxGold % 1;

            this.textUpMax.text = StringManager.GetGUI(2011);
            cdouble = new CustomDouble(this.levelMaxGold);
            this.textUpGoldMax.text = cdouble.toString;
            this.disableUpMax = false;
            // When the full max is unaffordable, the loop tries 1,000,000, 1000, 500, 300, then
            // 100 levels and keeps the first one the balance covers. For example, enough gold for
            // 500 levels but not 1000 labels the button with 500.
            if (this.levelMaxGold > useValue)
            {
                this.disableUpMax = true;
                int i = 0;
                for (; i < max_gold.Length; ++i)
                {
                    this.levelMaxUp = max_gold[i];
                    this.levelMaxGold = MonoSingleton<QuestManager>.i.GetGoldMax(this.stat.level, this.levelMaxUp, this.questData.UP_USE_VALUE);
                    this.levelMaxGold = GMath.Max(1, this.levelMaxGold * val);
                    this.levelMaxGold -= this.levelMaxGold % 1;
                    if (this.levelMaxGold > useValue)
                    {
                        continue;
                    }

                    cdouble.Set(max_gold[i]);
                    this.textUpMax.text = string.Format(StringManager.GetGUI(2010), cdouble.toString);
                    cdouble.Set(this.levelMaxGold);
                    this.textUpGoldMax.text = cdouble.toString;
                    this.disableUpMax = false;
                    break;
                }
                // When no option is affordable, the button shows 100 levels with their price and
                // stays grayed, and levelMaxUp stays 100.
                if (i == max_gold.Length)
                {
                    cdouble.Set(max_gold[max_gold.Length - 1]);
                    this.textUpMax.text = string.Format(StringManager.GetGUI(2010), cdouble.toString);
                    cdouble.Set(this.levelMaxGold);
                    this.textUpGoldMax.text = cdouble.toString;
                }
            }

            // The hide timer enumerator is reused while it exists rather than replaced.
            if (this.ienum == null)
                this.ienum = this.coroutineUpMaxHide();
            StartCoroutine(this.ienum);
        }
        if (open == false)
        {
            if (this.ienum != null)
            {
                StopCoroutine(this.ienum);
                this.ienum = null;
            }
        }

        if (open)
        {
            PopupManager.SetGray(buttonUpX10.transform, this.disableUpX10);
            PopupManager.SetGray(buttonUpMax.transform, this.disableUpMax);
        }
    }

    /// <summary>
    /// Deadline in unscaled seconds; each level-up moves it SHOW_TIME ahead.
    /// </summary>
    private float showTimeUpMax;
    private System.Collections.IEnumerator ienum;

    /// <summary>
    /// Polls once per frame until the deadline passes, then closes the x10 and max buttons.
    /// </summary>
    System.Collections.IEnumerator coroutineUpMaxHide()
    {
        for (; this.showTimeUpMax > Time.unscaledTime;)
        {
            yield return new WaitForEndOfFrame();
        }

        this.UpdateButtonUp(false);
        this.ienum = null;
    }
}
