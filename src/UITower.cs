/*
 * Tower panel that builds one UITower_Item per tower stage and shows the time left until the tower
 * ends plus the ticket count. While tickets are below the maximum, it runs a once-a-second
 * countdown to the next ticket. Rows are cloned from child templates hidden in Awake and are
 * pooled in towers across refreshes. The back button returns the parent UIMatch to the match
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using System;

public class UITower : MonoBehaviour
{
    public Button buttonBack;
    public Text textDate;
    public Text textTiket;

    UIMatch match = null;
    UITower_Item[] items = null;
    bool bstart = false;
    bool bcoroutine = false;

    UITower_Item[] towers = new UITower_Item[0];

    void Awake()
    {
        // The child items act only as templates; they are collected and hidden here.
        items = GetComponentsInChildren<UITower_Item>();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].gameObject.activeInHierarchy)
                items[i].gameObject.SetActive(false);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        match = GetComponentInParent<UIMatch>();
        buttonBack.onClick.AddListener(() => { match.OnMatch(); });

        bstart = true;
        OnEnable();
    }
    void OnEnable()
    {
        if (!bstart) return;

        // Unity stops a behaviour's coroutines when its GameObject is deactivated, which leaves
        // bcoroutine true with no loop running. Clearing it lets SetData start a new countdown.
        if (bcoroutine)
        {
            bcoroutine = false;
            StopCoroutine("coroutineTime");
        }

        SetData();
    }
    void SetData()
    {
        int j = 0;
        List<UITower_Item> list = new List<UITower_Item>();
        foreach (ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA data in MonoSingleton<UserDataManager>.i.tower_list)
        {
            // Rows stop at the shorter of tower_list and tower_key_list, since each row needs the
            // key at the same index.
            if(j >= MonoSingleton<UserDataManager>.i.tower_key_list.Count)
            {
                break;
            }
            UITower_Item obj = null;
            if (j < towers.Length)
            {
                obj = towers[j];
            }
            else
            {
                // Templates are used in turn: with 3 templates, row 3 clones template 0 again.
                GameObject gameObject = UnityEngine.Object.Instantiate(items[j % items.Length].gameObject);
                gameObject.transform.SetParent(items[0].transform.parent);
                gameObject.transform.localScale = Vector3.one;
                obj = gameObject.GetComponent<UITower_Item>();
            }
            if (obj == null) continue;
            if (!obj.gameObject.activeInHierarchy)
                obj.gameObject.SetActive(true);
            int idx = MonoSingleton<UserDataManager>.i.tower_key_list[j];
            obj.SetData(data, idx);
            // Each row is moved to the front, so the last entry ends up first in the layout.
            obj.transform.SetAsFirstSibling();
            list.Add(obj);
            j = list.Count;
        }
        for (; j < towers.Length; j++)
        {
            if (towers[j] == null) continue;
            if (towers[j].gameObject.activeInHierarchy)
                towers[j].gameObject.SetActive(false);
            list.Add(towers[j]);
        }

        towers = list.ToArray();

        GDateTime sdate = new GDateTime(MonoSingleton<UserDataManager>.i.match_info.STAGE_TOWER_END_TIME, "yyyyMMddHHmmss");
        // Seconds until the tower ends, shown as hours and minutes: 3725 gives 1 and 2. Zero or
        // less shows the ended text.
        long value = sdate.GetTimeSecond() - GDateTime.Now.GetTimeSecond();
        if (value <= 0)
        {
            textDate.text = StringManager.GetGUI(6505);
        }
        else
        {
            textDate.text = string.Format(StringManager.GetGUI(6501), value / 3600, (value / 60) % 60);
        }
        textTiket.text = string.Format(StringManager.GetGUI(6502), MonoSingleton<UserDataManager>.i.TOWER_ENTER_NUM, Local_Info.TOWER_ENTER_MAX);
        // bcoroutine keeps a second countdown from starting when SetData runs again.
        if (!MonoSingleton<UserDataManager>.i.isTowerEnterMax && !bcoroutine)
        {
            StartCoroutine("coroutineTime");
        }
    }

    IEnumerator coroutineTime()
    {
        bcoroutine = true;
        while (!MonoSingleton<UserDataManager>.i.isTowerEnterMax)
        {
            // Remaining milliseconds to the next ticket, as whole seconds; 3725000 ms shows as
            // 01:02:05.
            int sec = (int)((MonoSingleton<UserDataManager>.i.TOWER_ENTER_TIME - GDateTimeUTC.Now.GetTimeMilliSecond()) / 1000L);
            textTiket.text = string.Format(StringManager.GetGUI(6502), MonoSingleton<UserDataManager>.i.TOWER_ENTER_NUM, Local_Info.TOWER_ENTER_MAX) + string.Format(" [{0:D2}:{1:D2}:{2:D2}]", sec / 3600, (sec / 60) % 60, (sec % 60));
            yield return new WaitForSecondsRealtime(1f);
            // Checked after each wait, so the loop ends within about a second of tickets reaching
            // the maximum. The plain text is then restored and user data saved.
            MonoSingleton<UserDataManager>.i.CheckTowerTiket();
        }
        textTiket.text = string.Format(StringManager.GetGUI(6502), MonoSingleton<UserDataManager>.i.TOWER_ENTER_NUM, Local_Info.TOWER_ENTER_MAX);
        MonoSingleton<UserDataManager>.i.Save();
        bcoroutine = false;
    }
}
