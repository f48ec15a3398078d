/*
 * Lets the player build the tower team: slots show the chosen heroes in order, and info items show
 * each hero ID with how many of its copies are still free. heroList is the working team, heroMap
 * maps each hero ID to its unique keys, and heroCount is rebuilt from both on every change. Heroes
 * are left out when their tribe toggle is off or the floor forbids them, and keys already in
 * heroList are removed. Info items call AddSlot, slots call RemoveSlot, and both redraw through
 * SetHeroSlot then SetHeroInfo. Nothing is stored until the back button writes heroList to
 * HeroManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Tower_Team : MonoBehaviour
{
    public Button           buttonBack;
    public Button           buttonReset;
    public Text             textTitle;
    public Toggle[]         toggleTribe;
    public UITowerTeamHeroInfo   infoItem;

    TowerData.Data          towerData;
    /// <summary>
    /// Filled in Awake from child UITowerTeamSlot components in hierarchy order; slot i shows
    /// heroList[i].
    /// </summary>
    UITowerTeamSlot[]            slots = new UITowerTeamSlot[0];
    Dictionary<int, List<string>>    heroMap = new Dictionary<int, List<string>>();
    UITowerTeamHeroInfo[]            infoItems = new UITowerTeamHeroInfo[0];
    List<HeroPvp>           heroList = new List<HeroPvp>();
    bool[]                  btoggles = new bool[0];
    /// <summary>
    /// Maps hero ID to the keys still free for selection; recomputed by SetHeroInfo, and AddSlot
    /// takes keys from it.
    /// </summary>
    Dictionary<int, List<string>> heroCount = new Dictionary<int, List<string>>();

    void Awake()
    {
        // The template info item is kept hidden; SetHeroInfo clones it and shows only the clones.
        if (infoItem.gameObject.activeInHierarchy)
            infoItem.gameObject.SetActive(false);

        slots = GetComponentsInChildren<UITowerTeamSlot>();
    }

    // Use this for initialization
    void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            // Writes the working team back to HeroManager, saves it and raises SELECT so the entry
            // popup redraws, then closes this popup.
            MonoSingleton<HeroManager>.i.towerList.Clear();
            MonoSingleton<HeroManager>.i.towerList.AddRange(heroList);
            MonoSingleton<HeroManager>.i.Save();
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.SELECT);
            MonoSingleton<PopupManager>.i.BackPopup();
        });

        buttonReset.onClick.AddListener(() =>
        {
            // Reset empties only the working team; the saved team stays as it was until the back
            // button is pressed.
            heroList.Clear();
            SetHeroSlot();
            SetHeroInfo();
        });


        // Needs at least four tribe toggles, in the order human, demon, undead, furry used by
        // SetHeroInfo; their states are cached so OnToggleValue redraws only on a real change.
        btoggles = new bool[toggleTribe.Length];

        for (int i = 0; i < toggleTribe.Length; ++i)
        {
            btoggles[i] = toggleTribe[i].isOn;
        }

        toggleTribe[0].onValueChanged.AddListener((bool value) =>
        {
            OnToggleValue(0, value);
        });

        toggleTribe[1].onValueChanged.AddListener((bool value) =>
        {
            OnToggleValue(1, value);
        });

        toggleTribe[2].onValueChanged.AddListener((bool value) =>
        {
            OnToggleValue(2, value);
        });

        toggleTribe[3].onValueChanged.AddListener((bool value) =>
        {
            OnToggleValue(3, value);
        });

        SetData();
    }

    void OnToggleValue(int idx, bool value)
    {
        if (btoggles[idx] != value)
        {
            btoggles[idx] = value;
            SetHeroInfo();
        }
    }

    public void SetData()
    {
        heroMap             = MonoSingleton<HeroManager>.i.heroTotalKey;

        // Orders hero IDs by STAR, highest first, and rebuilds heroMap in that order for the info
        // list.
        List<KeyValuePair<int, List<string>>> sortList = new List<KeyValuePair<int, List<string>>>(heroMap);
        sortList.Sort((a, b) =>
        {
            var dataA   = HeroData.i.GetData(a.Key);
            var dataB   = HeroData.i.GetData(b.Key);

            return dataB.STAR.CompareTo(dataA.STAR);
        });

        Dictionary<int, List<string>> sortMap   = new Dictionary<int, List<string>>();
        for (int i = 0; i < sortList.Count; ++i)
        {
            sortMap.Add(sortList[i].Key, sortList[i].Value);
        }
        heroMap         = sortMap;

        heroList.Clear();
        // New HeroPvp copies keep ID, LEVEL, WING and ukey, so edits leave HeroManager.towerList
        // untouched until the back button saves.
        foreach (var item in MonoSingleton<HeroManager>.i.towerList)
        {
            HeroPvp hPvp = new HeroPvp();
            hPvp.WING    = item.WING;
            hPvp.ID      = item.ID;
            hPvp.LEVEL   = item.LEVEL;
            hPvp.ukey    = item.ukey;
            heroList.Add(hPvp);
        }

        towerData           = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);

        //행성타입
        string typeStr     = towerData.GetAdmittedType();

        textTitle.text      = string.Format(StringManager.GetGUI(6600), MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, typeStr);

        SetHeroSlot();
        SetHeroInfo();
    }

    // 선택된 행성에 맞게 슬롯 셋팅
    void SetHeroSlot()
    {
        for (int i = 0; i < slots.Length; ++i)
        {
            if (i < heroList.Count)
            {
                var item    = heroList[i];

                // Slots past admitted_soldier_number are marked closed, and empty slots get ban
                // type NONE.
                slots[i].SetData(i, item.ID, (i < towerData.admitted_soldier_number), towerData.admitted_ban_type);
            }
            else
            {
                slots[i].SetData(i, 0, (i < towerData.admitted_soldier_number), TowerData.ADMITTED_BAN_TYPE.NONE);
            }
        }
    }

    void SetHeroInfo()
    {
        heroCount               = new Dictionary<int, List<string>>();


        TowerData.Data tdata    = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);

        // 미출전 조건에 걸리는 영웅들 제외
        foreach (var item in heroMap)
        {
            var data = HeroData.i.GetData(item.Key);

            // TRIBE is tested as bit flags, so a hero carrying several tribes is hidden if the
            // toggle of any one of them is off.
            if (!btoggles[0] && (data.TRIBE & CHARACTER_TRIBE.HUMAN) == CHARACTER_TRIBE.HUMAN)
                continue;

            if (!btoggles[1] && (data.TRIBE & CHARACTER_TRIBE.DEMON) == CHARACTER_TRIBE.DEMON)
                continue;

            if (!btoggles[2] && (data.TRIBE & CHARACTER_TRIBE.UNDEAD) == CHARACTER_TRIBE.UNDEAD)
                continue;

            if (!btoggles[3] && (data.TRIBE & CHARACTER_TRIBE.FURRY) == CHARACTER_TRIBE.FURRY)
                continue;

            if (!tdata.isUseHero(data))
                continue;

            // Copies the key list so removing used keys below leaves heroMap intact.
            heroCount.Add(item.Key, new List<string>(item.Value));
        }

        // Removes each key already on the team, e.g. a hero with keys a, b, c and b in heroList
        // keeps a and c, a count of 2.
        for (int i = 0; i < heroList.Count; ++i)
        {
            HeroPvp item    = heroList[i];
            if (!heroCount.ContainsKey(item.ID))
                continue;

            List<string> key   = heroCount[item.ID];
            if (key.Contains(item.ukey))
                key.Remove(item.ukey);
        }

        List<UITowerTeamHeroInfo> infos     = new List<UITowerTeamHeroInfo>();
        int idx     = 0;
        // Reuses pooled info items by index and clones the template only when the pool runs out.
        foreach (var item in heroCount)
        {
            UITowerTeamHeroInfo info  = null;
            if (idx < infoItems.Length)
            {
                info        = infoItems[idx];
            }
            else
            {
                var obj         = GameObject.Instantiate(infoItem.gameObject);
                obj.transform.SetParent(infoItem.transform.parent);
                obj.transform.localScale = infoItem.transform.localScale;

                info        = obj.GetComponent<UITowerTeamHeroInfo>();
            }

            if (info == null)
                continue;

            if (!info.gameObject.activeInHierarchy)
                info.gameObject.SetActive(true);

            info.SetData(item.Key, item.Value.Count);
            infos.Add(info);

            // idx follows the number of items placed, so a null info is skipped without using up a
            // pool slot.
            idx         = infos.Count;
        }

        // Leftover pooled items are hidden but kept in infoItems for later reuse, so the pool
        // never shrinks.
        for (; idx < infoItems.Length; ++idx)
        {
            if (infoItems[idx].gameObject.activeInHierarchy)
                infoItems[idx].gameObject.SetActive(false);

            infos.Add(infoItems[idx]);
        }

        infoItems       = infos.ToArray();
    }

    public void AddSlot(int ID)
    {
        // Without tower data the team limit falls back to 12.
        int maxSlot     = (towerData == null) ? 12 : towerData.admitted_soldier_number;
        // ID has to be a key of heroCount, which holds for IDs sent by info items built from it.
        List<string> keys  = heroCount[ID];

        // Adds only while the team has room and a free key remains; the first free key is taken
        // and removed, and the hero gets LEVEL 0 and WING "0".
        if (heroList.Count < maxSlot && keys.Count > 0)
        {
            HeroPvp hPvp     = new HeroPvp();
            hPvp.ukey   = keys[0];
            keys.RemoveAt(0);
            hPvp.ID     = ID;
            hPvp.LEVEL  = 0;
            hPvp.WING   = "0";
            heroList.Add(hPvp);
            SetHeroSlot();
            SetHeroInfo();
        }
    }

    // Slot을 배치해제한다.
    public void RemoveSlot(int idx)
    {
        // idx equals the position in heroList because SetHeroSlot gives slot i the hero
        // heroList[i].
        heroList.RemoveAt(idx);

        SetHeroSlot();
        SetHeroInfo();
    }
}
