/*
 * Builds and refreshes a quest list screen. It clones a hidden template row into one UIQuestItem
 * per quest data entry, and it keeps a header that shows the current auto-quest with its cash and
 * gold costs. Start wires the two auto buttons and fills the list, then sets bstart and calls
 * OnEnable itself, so event subscriptions happen only after the first build and again on every
 * later enable. While enabled, the screen listens for money, revive, back and reborn events and
 * calls QuestManager.EndRealTime; disabling unsubscribes and calls StartRealTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class UIQuest : MonoBehaviour
{
    public Image imgAutoQuest;
    public Text textAutoQuest;

    public Button buttonAutoCash;
    public Text textAutoCash;
    public Button buttonAutoGold;
    public Text textAutoGold;
    /// <summary>
    /// Template row: it is kept inactive, and every clone is created under the same parent, so
    /// clones land in the scroll content.
    /// </summary>
    public RectTransform rectItem;
    [SerializeField] private ScrollRect pScroll;

    /// <summary>
    /// Stays false until Start finishes, so the OnEnable call Unity makes before Start does
    /// nothing.
    /// </summary>
    private bool bstart = false;

    /// <summary>
    /// Pool of rows kept across SetData calls; it only grows, and surplus rows are hidden rather
    /// than destroyed.
    /// </summary>
    private UIQuestItem[] items = new UIQuestItem[0];

    /// <summary>
    /// One formatter shared by every cost text in the header.
    /// </summary>
    private CustomDouble customDouble = new CustomDouble();

    void Awake()
    {
        if (rectItem != null && rectItem.gameObject.activeInHierarchy)
        {
            //Awake への移動理由
            //非アクティブのオブジェクトを元にゲームツールでコピーするから
            rectItem.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        buttonAutoCash.onClick.AddListener(() =>
        {
            // The auto quest is read at click time; when there is none, the click does nothing.
            QuestStat stat = MonoSingleton<QuestManager>.i.stateLastAuto;
            if (stat == null)
            {
                return;
            }
            // The cash path is a network request keyed by quest ID. Success refreshes the header
            // and the affected row; any other result shows the error popup.
            MonoSingleton<NetManager>.i.Net_Quest_Auto_Open(stat.ID,
                (result) =>
                {
                    if (result == NET_RESULT.SUCCESS)
                    {
                        UpdateAuto();
                        // stat was captured at click time, so the row refreshed is the one that
                        // was bought, even if stateLastAuto has moved on.
                        if (stat != null && stat.uiItem != null)
                        {
                            stat.uiItem.UpdateStat();
                        }
                    }
                    else
                    {
                        MonoSingleton<NetManager>.i.ErrorPopup(result);
                    }
                });
        });

        buttonAutoGold.onClick.AddListener(() =>
        {
            QuestStat stat = MonoSingleton<QuestManager>.i.stateLastAuto;
            if (stat == null)
            {
                return;
            }
            // The gold path is handled by QuestManager.QuestAuto, and its callback refreshes the
            // header and the row the same way as the cash path.
            MonoSingleton<QuestManager>.i.QuestAuto(MONEY_TYPE.GOLD, stat, () =>
            {
                UpdateAuto();
                if (stat != null && stat.uiItem != null)
                {
                    stat.uiItem.UpdateStat();
                }
            });
        });

        // Rows are built before the header is filled, and bstart is set before the manual OnEnable
        // call so that the call passes its guard.
        SetData();
        UpdateAuto();

        bstart = true;

        OnEnable();
    }

    private void OnEnable()
    {
        if (bstart == false)
        {
            return;
        }

        UpdateAuto();
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.MONEY, UpdateStat);
            MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.REVIVE, SetData);
            MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.BACK, OnBack);
            MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.REBORN, Rebone);
        }
        // Paired with StartRealTime in OnDisable.
        MonoSingleton<QuestManager>.i.EndRealTime();
    }

    private void OnDisable()
    {
        if (MonoSingleton<EventManager>.IsInstance())
        {
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.MONEY, UpdateStat);
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.REVIVE, SetData);
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.BACK, OnBack);
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.REBORN, Rebone);
        }
        // StartRealTime is called only when IsInstance reports a QuestManager.
        if (MonoSingleton<QuestManager>.IsInstance())
        {
            MonoSingleton<QuestManager>.i.StartRealTime();
        }
    }

    private void Rebone()
    {
        // 1 is the top of a vertical ScrollRect, so a reborn returns the view to the first quest
        // before the rows are rebuilt.
        pScroll.verticalNormalizedPosition = 1.0f;
        SetData();
    }

    private void OnBack()
    {
        MonoSingleton<PopupManager>.i.Exit();
    }

    //초기화 
    private void SetData()
    {
        if (rectItem == null)
        {
            return;
        }

        // Reuses pooled rows in data order and clones the template only when the pool runs out.
        // For example, 3 pooled rows and 5 entries reuse 3 rows and create 2, leaving 5 rows in
        // items.
        List<UIQuestItem> questItems = new List<UIQuestItem>();
        int i = 0;
        foreach (QuestData.Data data in QuestData.i.dataList)
        {
            UIQuestItem questItem = null;
            if (i < items.Length)
            {
                questItem = items[i];
            }
            else
            {
                GameObject objItem = (GameObject)Instantiate(rectItem.gameObject, rectItem.parent);
                questItem = objItem.GetComponent<UIQuestItem>();
            }

            // A row without a UIQuestItem is skipped, and i does not advance, so the next entry
            // tries the next pool slot.
            if (questItem == null)
            {
                continue;
            }

            if (questItem.gameObject.activeInHierarchy == false)
            {
                questItem.gameObject.SetActive(true);
            }

            // Moving each row to the last sibling makes the on-screen order follow dataList order.
            questItem.transform.SetAsLastSibling();
            questItem.SetData(data);

            questItems.Add(questItem);
            i = questItems.Count;
        }

        // Leftover pooled rows are hidden but kept. For example, 5 pooled rows and 3 entries hide
        // rows 3 and 4, and items keeps length 5.
        for (; i < items.Length; ++i)
        {
            if (items[i].gameObject.activeInHierarchy)
            {
                items[i].gameObject.SetActive(false);
            }
            questItems.Add(items[i]);
        }

        items = questItems.ToArray();
    }

    /// <summary>
    /// Handler for the MONEY event. It refreshes the header and every pooled row, hidden ones
    /// included.
    /// </summary>
    private void UpdateStat()
    {
        UpdateAuto();
        foreach (UIQuestItem item in items)
        {
            item.UpdateStat();
        }
    }

    /// <summary>
    /// With no auto quest, the header shows the quest at questEndID with everything grayed.
    /// Otherwise each button grays when the quest is not open or its cost exceeds the balance in
    /// that currency; for example, AUTO_VALUE 500 against a balance of 300 grays the cash button.
    /// </summary>
    private void UpdateAuto()
    {
        QuestStat stat = MonoSingleton<QuestManager>.i.stateLastAuto;
        if (stat == null)
        {
            // 자동으로 열리는 퀘스트가 없을 경우 가장 아래 있느것으로 확보한다.
            QuestData.Data data = QuestData.i.GetData(MonoSingleton<QuestManager>.i.questEndID);

            var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
            imgAutoQuest.sprite = atlas.GetSprite(data.ICON);
            imgAutoQuest.SetNativeSize();
            // The header text is GUI string 2002 and the quest name, joined by a newline.
            textAutoQuest.text = string.Format("{0}\n{1}", StringManager.GetGUI(2002), StringManager.GetGUI(data.TEXT_ID));
            customDouble.Set(data.AUTO_VALUE);
            textAutoCash.text = customDouble.toString;
            customDouble.Set(data.AUTO_VALUE2);
            textAutoGold.text = customDouble.toString;
            PopupManager.SetGray(imgAutoQuest.transform, true);
            PopupManager.SetGray(buttonAutoCash.transform, true);
            PopupManager.SetGray(buttonAutoGold.transform, true);
        }
        else
        {
            QuestData.Data data = QuestData.i.GetData(stat.ID);

            var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
            imgAutoQuest.sprite = atlas.GetSprite(data.ICON);
            textAutoQuest.text = string.Format("{0}\n{1}", StringManager.GetGUI(2002), StringManager.GetGUI(data.TEXT_ID));
            // auto_type and auto_type2 choose which currency each cost is compared against.
            double value = MonoSingleton<MoneyManager>.i.GetDouble(data.auto_type);
            customDouble.Set(data.AUTO_VALUE);
            textAutoCash.text = customDouble.toString;
            PopupManager.SetGray(buttonAutoCash.transform, (stat.open == false || data.AUTO_VALUE > value));
            value = MonoSingleton<MoneyManager>.i.GetDouble(data.auto_type2);
            customDouble.Set(data.AUTO_VALUE2);
            textAutoGold.text = customDouble.toString;
            PopupManager.SetGray(buttonAutoGold.transform, (stat.open == false || data.AUTO_VALUE2 > value));
        }
    }
}
