/*
 * Pages through a dungeon's stages three at a time, filling pooled UIDungeonLevelItem children.
 * next_idx is the 1-based first level of the page shown. OnEnable picks the page from the player's
 * progress, the arrow buttons move it by three, and SetData loads that page, hides unused items
 * and grays the arrows at either end. The dungeon is read from the static
 * DungeonManager.dungeon_ID.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using static DungeonData;

public class UIDungeonLevel : MonoBehaviour
{
    UIDungeonLevelItem[] items = new UIDungeonLevelItem[0];
    public Button buttonBack;
    public Button buttonLeft;
    public Button buttonRight;

    List<DungeonData.StageData> dungeonList = new List<DungeonData.StageData>();
    int next_idx = 1;
    int dungeon_count = 0;
    void Awake()
    {
        // The item pool is taken once from the children here and reused for every page.
        items = GetComponentsInChildren<UIDungeonLevelItem>();
    }
    bool bstart;
    void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.BACK);
        });

        buttonLeft.onClick.AddListener(() =>
        {
            // Moving back is allowed only past the first page, and the clamp keeps next_idx at 1
            // or more.
            if( next_idx > 3 )
            {
                next_idx -= 3;

                if( next_idx < 1 )
                {
                    next_idx = 1;
                }

                SetData();
            }    
        });

        buttonRight.onClick.AddListener(() =>
        {
            // Moves forward only if the next page starts at or before the last stage.
            if( next_idx + 3 <= dungeon_count )
            {
                next_idx += 3;
                SetData();
            }
        });

        bstart = true;
        OnEnable();
    }
    void OnEnable()
    {
        if (!bstart)
        {
            return;
        }
        List<DungeonData.StageData> stageList = DungeonData.i.GetStageList(DungeonManager.dungeon_ID);
        var openID = MonoSingleton<DungeonManager>.i.GetOpenID(DungeonManager.dungeon_ID);
        // Opens on the page holding the last entered level, capped by the open level and by the
        // final page. With 8 stages, open 7 and entered 5: min(7/3, 4/3) = min(2, 1) = 1, so
        // next_idx = 4 and levels 4 to 6 are shown.
        var enterID = Mathf.Min(MonoSingleton<DungeonManager>.i.GetEnterID(DungeonManager.dungeon_ID), openID);
        next_idx = 1 + Mathf.Min((stageList.Count - 1) / 3 , (enterID - 1) / 3) * 3;
        SetData();
    }
    void SetData()
    {
        List<DungeonData.StageData> stageList = DungeonData.i.GetStageList(DungeonManager.dungeon_ID);
        // Asks for levels next_idx through next_idx + 2.
        dungeonList = DungeonData.i.GetStageLevel(DungeonManager.dungeon_ID, next_idx, next_idx + 2);
        // A level is unlocked when it is at most one past the open ID; with open ID 5, levels up
        // to 6 get an enter button.
        int nOpenLevel = MonoSingleton<DungeonManager>.i.GetOpenID(DungeonManager.dungeon_ID) + 1;
        dungeon_count = stageList.Count;
        int n = 0;
        foreach (var item in dungeonList)
        {
            if(n >= items.Length)
            {
                break;
            }

            if(!items[n].gameObject.activeInHierarchy)
            {
                items[n].gameObject.SetActive(true);
            }

            items[n].SetData(item.ID, item.LEVEL, item.LEVEL <= nOpenLevel);

            ++n;
        }

        // With 8 stages, next_idx 7 gives 8 < 10, so this is the last page; next_idx 4 gives 8 <
        // 7, which is false.
        var isLastPage  = (dungeon_count < next_idx + 3);

        // Leftover pooled items are hidden; for example, the last page of 8 stages shows 2 of the
        // 3.
        for(; n < items.Length; ++n)
        {
            if( items[n].gameObject.activeInHierarchy )
            {
                items[n].gameObject.SetActive(false);
            }
        }

        PopupManager.SetGray(buttonLeft.transform, (next_idx <= 3), true);
        PopupManager.SetGray(buttonRight.transform, isLastPage, true);
    }
}
