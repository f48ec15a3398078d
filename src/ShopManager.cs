/*
 * Tracks per-product in-app purchase counts and timed premium buffs (double and triple game speed,
 * tenfold damage), and saves the buffs as JSON under an account-specific key. A buff purchase goes
 * through AddStat, which saves at once, and then through SetTimeScale and the countdown coroutine.
 * Each tick, the coroutine takes one second off active buffs. When a buff runs out it saves and
 * re-applies the time scale, and it stops itself once no buff is left. isCoroutineTime is shared
 * between the coroutine and everything that starts it, so only one countdown runs, and
 * SetSpeedOnOff pauses or resumes that countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopManager : MonoSingleton<ShopManager>
{
    /// <summary>
    /// Purchase counts per order id; lookups are linear and return the first entry whose id
    /// matches.
    /// </summary>
    public List<ShopInappLimit> limitList = new List<ShopInappLimit>();
    /// <summary>
    /// One stat per buff type; time holds the remaining seconds, which the countdown coroutine
    /// decrements.
    /// </summary>
    Dictionary<SKILL_GAME_BUFF_TYPE, ShopPremiumStat> shopMap = new Dictionary<SKILL_GAME_BUFF_TYPE, ShopPremiumStat>();

    public long ads_speedx2_date;

    public ShopInappLimit GetShopInapp(string order_id)
    {
        return limitList.Find(delegate (ShopInappLimit I) {
            return I.order_id == order_id;
        });
    }

    public int GetInappLimit(string order_id)
    {
        ShopInappLimit shopInappLimit = GetShopInapp(order_id);
        // Products never bought report zero rather than null.
        return (shopInappLimit == null) ? 0 : shopInappLimit.limit;
    }

    public void SetInappLimit(string s)
    {
        if (string.IsNullOrEmpty(s)) return;
        if (s.Length < 2) return;
        // Expects pairs such as "a,2|b,5", which set a to 2 and b to 5. Pieces without a comma are
        // skipped. A non-numeric count makes int.Parse throw partway through, leaving the earlier
        // pairs applied.
        string[] temp = s.Split('|');
        foreach (string ss in temp)
        {
            string[] temp2 = ss.Split(',');
            if (temp2.Length < 2) continue;
            SetInappLimit(temp2[0], int.Parse(temp2[1])); //구매 횟수 
        }
    }

    public void AddInappLimit(string order_id)
    {
        ShopInappLimit item = limitList.Find(delegate (ShopInappLimit I) {
            return I.order_id == order_id;
        });
        // A first purchase creates the entry at zero, so the increment below brings it to one.
        if (item == null)
        {
            item = new ShopInappLimit();
            item.order_id = order_id;
            item.limit = 0;
            limitList.Add(item);
        }
        item.limit += 1;
    }

    /// <summary>
    /// Overwrites rather than adds, so a parsed list replaces local counts; it is private and
    /// reached only through the string overload.
    /// </summary>
    void SetInappLimit(string order_id , int limit)
    {
        ShopInappLimit item = limitList.Find(delegate (ShopInappLimit I) {
            return I.order_id == order_id;
        });
        if (item == null)
        {
            item = new ShopInappLimit();
            item.order_id = order_id;
            limitList.Add(item);
        }
        item.limit = limit;
    }

    public ShopPremiumStat GetStat(SKILL_GAME_BUFF_TYPE type)
    {
        return (shopMap.ContainsKey(type)) ? shopMap[type] : null;
    }

    float GetTime(SKILL_GAME_BUFF_TYPE type)
    {
        ShopPremiumStat item = GetStat(type);
        // A missing buff counts as zero seconds, which the is* properties read as inactive.
        return (item == null) ? 0L : item.time;
    }

    /// <summary>
    /// Replaces both strength and remaining time, then saves immediately.
    /// </summary>
    public ShopPremiumStat SetStat(SKILL_GAME_BUFF_TYPE type , int value, long time)
    {
        ShopPremiumStat item = GetStat(type);
        if (item == null)
        {
            item = new ShopPremiumStat();
            item.type = type;
            item.value = value;
            item.time = time;
            shopMap.Add(item.type, item);
        }
        else
        {
            item.value = value;
            item.time = time;
        }
        Save();
        return item;
    }

    /// <summary>
    /// Unlike SetStat, remaining time stacks: 300 seconds left plus a 600-second purchase gives
    /// 900. The value is overwritten with the new strength.
    /// </summary>
    public ShopPremiumStat AddStat(SKILL_GAME_BUFF_TYPE type, int value, long time)
    {
        ShopPremiumStat item = GetStat(type);
        if (item == null)
        {
            item = new ShopPremiumStat();
            item.type = type;
            item.value = value;
            item.time = time;
            shopMap.Add(item.type, item);
        }
        else
        {
            item.value = value;
            item.time += time;
        }
        Save();
        return item;
    }

    #region speedX2 properties
    /// <summary>
    /// Each flag is true while its buff still has positive time left.
    /// </summary>
    public bool isSpeedX2
    {
        get
        {
            return GetTime(SKILL_GAME_BUFF_TYPE.SPEED_X2) > 0;
        }
    }
    public bool isSpeedX3
    {
        get
        {
            return GetTime(SKILL_GAME_BUFF_TYPE.SPEED_X3) > 0;
        }
    }
    public bool isDamageX10
    {
        get
        {
            return GetTime(SKILL_GAME_BUFF_TYPE.DAMAGE_X10) > 0;
        }
    }

    public float speedX2
    {
        get
        {
            return GetTime(SKILL_GAME_BUFF_TYPE.SPEED_X2);
        }
    }

    public float speedX3
    {
        get
        {
            return GetTime(SKILL_GAME_BUFF_TYPE.SPEED_X3);
        }
    }

    public float damageX10
    {
        get
        {
            return GetTime(SKILL_GAME_BUFF_TYPE.DAMAGE_X10);
        }
    }

    /// <summary>
    /// Whether the player has speed mode switched on; it is saved and loaded with the buffs and
    /// read by SetTimeScale.
    /// </summary>
    public bool isSpeedOn
    {
        get;set;
    }

    public override void Init()
    {
        Load();
    }

    void Start()
    {

    }

    /// <summary>
    /// Writes out remaining buff time on quit and whenever the app is paused, so the latest
    /// countdown state reaches storage.
    /// </summary>
    void OnApplicationQuit()
    {
        Save();
        GSaveManager.Sync();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Save();
            GSaveManager.Sync();
        }
    }
    #endregion
    /// <summary>
    /// Built from the current account key, so each account keeps separate buff data; Load and Save
    /// must run after ACC_UKEY is set.
    /// </summary>
    string saveTag
    {
        get
        {
            return "GameBuffData_" + UserDataManager.i.ACC_UKEY;
        }
    }
    #region data
    void Load()
    {
        if (GSaveManager.HasKey(saveTag))
        {
            string value = GSaveManager.GetString(saveTag);
            ShopSave save = JsonUtility.FromJson<ShopSave>(value);
            isSpeedOn = save.isSpeedOn;
            ads_speedx2_date = save.ads_speedx2_date;

            // Saved entries replace in-memory ones of the same type; types missing from the save
            // keep their current values.
            foreach(ShopPremiumStat item in save.shops)
            {
                if(shopMap.ContainsKey(item.type))
                {
                    shopMap[item.type] = item;
                }
                else
                {
                    shopMap.Add(item.type, item);
                }
            }         
        }
        // After loading, the time scale reflects the restored buffs and the countdown resumes if
        // it isn't already running.
        SetTimeScale();
        if (!isCoroutineTime)
        {
            StartCoroutine("coroutineTime");
        }
    }
    /// <summary>
    /// Writes every buff in the map plus the speed toggle and ad date as one JSON string;
    /// GSaveManager.Sync is called separately on quit and pause.
    /// </summary>
    public void Save()
    {
        ShopSave save = new ShopSave();
        save.isSpeedOn = isSpeedOn;
        save.ads_speedx2_date = ads_speedx2_date;

        foreach(KeyValuePair<SKILL_GAME_BUFF_TYPE, ShopPremiumStat> item in shopMap)
        {
            save.shops.Add(item.Value);
        }
        string value = JsonUtility.ToJson(save);
        GSaveManager.SetString(saveTag, value);
    }
    #endregion

    /// <summary>
    /// The countdown is started by name so that SetSpeedOnOff can stop it with StopCoroutine using
    /// the same name.
    /// </summary>
    public ShopPremiumStat SetSpeedX2(long time)
    {
        ShopPremiumStat stat = AddStat(SKILL_GAME_BUFF_TYPE.SPEED_X2, 2, time);
        SetTimeScale();
        if (!isCoroutineTime)
        {
            StartCoroutine("coroutineTime");
        }
        return stat;
    }
    public ShopPremiumStat SetSpeedX3(long time)
    {
        ShopPremiumStat stat = AddStat(SKILL_GAME_BUFF_TYPE.SPEED_X3, 3, time);
        SetTimeScale();
        if (!isCoroutineTime)
        {
            StartCoroutine("coroutineTime");
        }
        return stat;
    }
    /// <summary>
    /// No SetTimeScale call here, because SetTimeScale never reads the damage buff.
    /// </summary>
    public ShopPremiumStat SetDamageX10(long time)
    {
        ShopPremiumStat stat = AddStat(SKILL_GAME_BUFF_TYPE.DAMAGE_X10, 10, time);

        if (!isCoroutineTime)
        {
            StartCoroutine("coroutineTime");
        }
        return stat;
    }

    /// <summary>
    /// Turning speed off stops the countdown, so timed buffs pause while speed is off, and turning
    /// it on restarts it. Stopping the countdown this way skips the coroutine's trailing code, so
    /// isSpeedOn stays false.
    /// </summary>
    public void SetSpeedOnOff(bool value)
    {
        isSpeedOn = value;
        if (value != isCoroutineTime)
        {
            if (isCoroutineTime)
            {
                isCoroutineTime = false;
                StopCoroutine("coroutineTime");
            }
            else
            {
                StartCoroutine("coroutineTime");
            }
        }
        SetTimeScale();
    }

    /// <summary>
    /// Checked in priority order. Talk or tutorial popups block changes unless the tutorial itself
    /// calls. A missing scene instance or an open reborn popup also leaves the scale alone. Fever
    /// forces 5. Otherwise triple speed beats double speed, which beats the SPEED buff percentage.
    /// </summary>
    public void SetTimeScale(bool bTutorealCall = false)
    {
        if (!bTutorealCall)
        {
            if (PopupManager.i.IsPopup(POPUP_TYPE.POPUP_TALK) || PopupManager.i.IsPopup(POPUP_TYPE.POPUP_TUTORIAL))
            {
                return;
            }
        }

        if (!GSceneManager.IsInstance())
        {
            return;
        }           
        
        if (PopupManager.i.IsPopup(POPUP_TYPE.POPUP_REBORN))
        {
            return;
        }
        if(FiverManager.i.isFiver)
        {
            Time.timeScale = 5;
            return;
        }
        if (isSpeedOn)
        {
            if (isSpeedX3)
            {
                Time.timeScale = 3;
            }
            else if (isSpeedX2)
            {
                Time.timeScale = 2;
            }
            else
            {
                double value = BuffManager.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.SPEED , CHARACTER_TRIBE.NONE , ATTACK_RANGE_TYPE.NONE);
                if(value > 0)
                {
                    // The buff is a percentage: a value of 25 gives a scale of 1.25.
                    Time.timeScale = 1 + (float)value * 0.01f;
                }
                else
                {
                    Time.timeScale = 1;   
                }
            }
        }
        else
        {
            // With speed mode off, purchased speed buffs are ignored but the SPEED skill buff
            // still applies.
            double value = BuffManager.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.SPEED, CHARACTER_TRIBE.NONE, ATTACK_RANGE_TYPE.NONE);
            if (value > 0)
            {
                Time.timeScale = 1 + (float)value * 0.01f;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    bool isCoroutineTime;
    /// <summary>
    /// Only one speed buff drains at a time: while triple speed is active, double-speed time is
    /// held. The damage buff drains independently of both.
    /// </summary>
    IEnumerator coroutineTime()
    {
        // Set as soon as the coroutine starts, so callers checking isCoroutineTime right after
        // StartCoroutine already see it running.
        isCoroutineTime = true;

        bool value = false;
        bool save = false;
        while (isCoroutineTime)
        {
            value = false;
            save = false;

            ShopPremiumStat stat;
            if (isSpeedX3)
            {
                value = true;
                stat = GetStat(SKILL_GAME_BUFF_TYPE.SPEED_X3);
                stat.time -= 1;
                if(stat.time < 1)
                {
                    save = true;
                }
            }
            else if (isSpeedX2)
            {
                value = true;
                stat = GetStat(SKILL_GAME_BUFF_TYPE.SPEED_X2);
                stat.time -= 1;
                if(stat.time < 1)
                {
                    save = true;
                }
            }

            if (isDamageX10)
            {
                value = true;
                stat = GetStat(SKILL_GAME_BUFF_TYPE.DAMAGE_X10);
                stat.time -= 1;
                if(stat.time < 1)
                {
                    save = true;
                    // When the damage buff expires, the character damage boost is cleared along
                    // with the save.
                    CharacterManager.i.ClearDamageUpX10();
                }
            }

            // Raises UP_MENU every tick, whether or not anything expired.
            EventManager.i.OnEvent(EventManager.EVENT_ACTION.UP_MENU);

            if(save)
            {
                Save();
                SetTimeScale();
            }

            // With no buff left, the loop ends instead of waiting another second.
            if (!value)
                break;

            yield return new GWaitForUnscaleSeconds(1);
        }
        
        EventManager.i.OnEvent(EventManager.EVENT_ACTION.UP_MENU);
        // When the countdown ends by itself, speed mode is switched back on and the flag is
        // cleared so a later purchase can start a new countdown.
        isSpeedOn = true;
        isCoroutineTime = false;
    }
}
