/*
 * Holds the player's relics in three lists: equipped stats (RelicsList), unequipped inventory
 * (RelicsInvenList) and shop offers (RelicsShopList). These lists, the slot count and a timestamp
 * are saved as one JSON string per account. Init loads that save or seeds defaults. SetRelics
 * rebuilds both owned lists from a server item list, and the buy, sell, level-up, move and enchant
 * methods move entries between lists while charging or refunding materials through
 * MaterialManager. invenCount tracks how many inventory entries exist per relic ID. Most paths
 * look up the relic row in RelicsData.i, which must be loaded first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RelicsManager : MonoSingleton<RelicsManager> {
    /// <summary>
    /// A millisecond timestamp; isChange turns true once the current time passes it.
    /// </summary>
    public long changTime = 0;

    /// <summary>
    /// The number of unlocked equip slots; Load overwrites it from the save or with
    /// Local_Info.RELIC_SLOT_MIN.
    /// </summary>
    public int RELIC_SLOT_NUM = 5;
    public List<RelicsStat> RelicsList = new List<RelicsStat>();
    public List<RelicsInven> RelicsInvenList = new List<RelicsInven>();
    /// <summary>
    /// Maps a relic ID to the number of inventory entries with that ID, e.g. two copies of 10101
    /// give {10101: 2}.
    /// </summary>
    public Dictionary<int, int> invenCount = new Dictionary<int, int>();
    public List<RelicsBuy> RelicsShopList = new List<RelicsBuy>();

    public RelicsInven GetRelicsInven(string ukey)
    {
        return RelicsInvenList.Find(I => I.ukey == ukey);
    }

    public RelicsStat GetRelicsStat(string ukey)
    {
        return RelicsList.Find(I => I.ukey == ukey);
    }


    /// <summary>
    /// True when the ID is held either equipped or in inventory; it gives the same result as
    /// is_Get.
    /// </summary>
    public bool IsRelics(int ID)
    {
        RelicsStat stat = RelicsList.Find(I => I.ID == ID);
        if (stat != null)
        {
            return true;
        }
        RelicsInven inven = RelicsInvenList.Find(I=>I.ID==ID);
        return inven != null;
    }

    public int CountSlot
    {
        get
        {
            return RelicsList.Count;
        }
    }

    public bool isChange
    {
        get
        {
            // Because the check is against now, a freshly seeded save, which stamps the current
            // time, reports true as soon as the clock moves on.
            return changTime < GDateTime.Now.GetTimeMilliSecond();
        }
    }

    public bool isSlotMax
    {
        get
        {
            // True once the unlocked slot count reaches Local_Info.RELIC_SLOT_MAX; a count above
            // the max also returns true.
            return Local_Info.RELIC_SLOT_MAX <= RELIC_SLOT_NUM;
        }
    }


    public bool isSlot
    {
        get
        {
            // True while a free slot remains: with 5 slots and 4 equipped, 4 < 5.
            return (RelicsList.Count) < RELIC_SLOT_NUM;
        }
    }


    public bool isSlotBuy
    {
        get
        {
            // A slot purchase is offered only when equipped relics fill the slots and the slot
            // count is still below the maximum.
            if(isSlot)
            {
                return false;
            }
            if (Local_Info.RELIC_SLOT_MAX <= RELIC_SLOT_NUM)
            {
                return false;
            }
            return true;
        }
    }

    public int GetGroupCount(int ID)
    {
        // Only equipped relics are counted; inventory copies with the same group are ignored.
        List<RelicsStat> list = RelicsList.FindAll(I => I.GROUP_ID == ID);
        return list.Count;
    }

    public override void Init()
    {
        Load();
    }
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Clears the owned lists in memory only; the stored save changes only when Save runs.
    /// </summary>
    public void ClearRelics()
    {
        RelicsList.Clear();
        RelicsInvenList.Clear();
    }


    /// <summary>
    /// The key is per account, so UserDataManager's ACC_UKEY must be set before Init runs Load or
    /// Save.
    /// </summary>
    string saveTag { get { return "RelicsData_" + MonoSingleton<UserDataManager>.i.ACC_UKEY; } }
    void Load()
    {
        if (GSaveManager.HasKey(saveTag))
        {
            string json = GSaveManager.GetString(saveTag);
            RelicsSave data = JsonUtility.FromJson<RelicsSave>(json);
            if (data != null)
            {
                if (data.RelicsList != null)
                {
                    RelicsList = data.RelicsList;
                    // The equipped list is kept ordered by STAR and then LEVEL, both descending.
                    RelicsList.Sort(new Comparison<RelicsStat>(ComparerRelic));
                }
                if (data.RelicsInvenList != null)
                {
                    RelicsInvenList = data.RelicsInvenList;
                    // Adds one count per loaded entry onto the existing dictionary.
                    foreach (RelicsInven i_item in RelicsInvenList)
                    {
                        if (invenCount.ContainsKey(i_item.ID))
                        {
                            invenCount[i_item.ID]++;
                        }
                        else
                        {
                            invenCount.Add(i_item.ID, 1);
                        }
                    }
                }

                if (data.RelicsShopList != null)
                {
                    RelicsShopList = data.RelicsShopList;
                }
                // A null list in the save keeps the current list, while changTime and
                // RELIC_SLOT_NUM are always taken from the save.
                changTime = data.changTime;
                RELIC_SLOT_NUM = data.RELIC_SLOT_NUM;
            }
        }
        else
        {

            // On this account's first run, stamps the current time, starts at the minimum slot
            // count and saves at once so HasKey succeeds next time.
            changTime = GDateTimeUTC.Now.GetTimeMilliSecond();
            RELIC_SLOT_NUM = Local_Info.RELIC_SLOT_MIN;
            Save();
        }

    }

    public void Save()
    {
        // Only these five fields are saved; invenCount is rebuilt from the inventory by Load.
        string strJson = JsonUtility.ToJson(new RelicsSave()
        {
            RelicsList = this.RelicsList,
            RelicsInvenList = this.RelicsInvenList,
            changTime = changTime,
            RelicsShopList = RelicsShopList,
            RELIC_SLOT_NUM = RELIC_SLOT_NUM,
        });
        GSaveManager.SetString(saveTag, strJson);
    }

    

    public void SetRelics(List<ACCOUNT_USER_INFO_RESPONSE.USER_ITEM_INFO_DATA> list)
    {
        // A server list replaces all local ownership: counts and both lists are cleared before
        // each item is added again.
        invenCount.Clear();

        RelicsList.Clear();
        RelicsInvenList.Clear();

        foreach (ACCOUNT_USER_INFO_RESPONSE.USER_ITEM_INFO_DATA item in list)
        {
            // EQUIP 1 means equipped; any other value files the item as inventory.
            SetRelics(item.UKEY,
                item.ID,
                item.GRADE,
                item.ENCHANT_NUM,
                item.EQUIP == 1 ? SLOT_TYPE.EQUIP : SLOT_TYPE.INVEN,
                item.ENCHANT_USE_CASH_1,
                item.ENCHANT_USE_CASH_2);
        }
    }

    /// <summary>
    /// Adds or updates one relic by ukey in the list for its slot type, and ignores other slot
    /// types. An existing inventory entry is left as it is. An existing equipped entry is
    /// overwritten and its stats are recomputed.
    /// </summary>
    public void SetRelics(string ukey, int ID, int gride, int level, SLOT_TYPE type, string material1, string material2)
    {
        if (type == SLOT_TYPE.INVEN)
        {
            RelicsInven inven = RelicsInvenList.Find(I => I.ukey == ukey);
            if (inven == null)
            {
                inven = new RelicsInven();
                inven.ukey = ukey;
                inven.ID = ID;
                inven.STAR = gride;
                RelicsInvenList.Add(inven);

                if (invenCount.ContainsKey(inven.ID))
                {
                    invenCount[inven.ID]++;
                }
                else
                {
                    invenCount.Add(inven.ID, 1);
                }
            }
        }
        else if (type == SLOT_TYPE.EQUIP)
        {
            // data is dereferenced below, so ID must exist in RelicsData.
            RelicsData.Data data = RelicsData.i.GetData(ID);
            RelicsStat stat = RelicsList.Find(I => I.ukey == ukey);
            if (stat == null)
            {
                stat = new RelicsStat();
                stat.ukey = ukey;
                stat.ID = ID;
                stat.STAR = gride;
                stat.LEVEL = level;
                stat.GROUP_ID = data.GROUP_ID;
                stat.Parts_ID = data.Parts_ID;
                stat.materail1 = material1;
                stat.materail2 = material2;
                RelicsList.Add(stat);
            }
            else
            {
                stat.ID = ID;
                stat.STAR = gride;
                stat.LEVEL = level;
                stat.GROUP_ID = data.GROUP_ID;
                stat.Parts_ID = data.Parts_ID;
                stat.materail1 = material1;
                stat.materail2 = material2;
            }

            // Recomputes value1 and value2 from the level just set and the relic row.
            stat.UpdateStat();
        }
    }


    /// <summary>
    /// Higher STAR comes first, then higher LEVEL: (5★,L2),(5★,L7),(4★,L9) orders as
    /// (5★,L7),(5★,L2),(4★,L9).
    /// </summary>
    int ComparerRelic(RelicsStat a, RelicsStat b)
    {
        if (a.STAR != b.STAR)
        {
            return b.STAR.CompareTo(a.STAR);
        }
        return b.LEVEL.CompareTo(a.LEVEL);
    }


    /// <summary>
    /// Going from level L to L+1 costs (L+1) × use_value for each material, so at level 2 with
    /// use_value 10 the step costs 30.
    /// </summary>
    public void RelicsLevelUp(RelicsStat stat, Action action)
    {
        RelicsData.Data data = RelicsData.i.GetData(stat.ID);
        double value1 = (stat.LEVEL+1) * (data.use_value[0]);
        double value2 = (stat.LEVEL + 1) * (data.use_value[1]);
        stat.LEVEL++;
        MonoSingleton<MaterialManager>.i.MinusMaterial(data.USE_MAT[0], value1);
        // The second material is charged only for types ordered after NONE.
        if (data.USE_MAT[1] > MATERIAL_TYPE.NONE)
        {
            MonoSingleton<MaterialManager>.i.MinusMaterial(data.USE_MAT[1], value2);
        }
        Save();
        MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
        if (action != null) action();
    }

    /// <summary>
    /// Total cost of levelling from 0 to level, which is wing × (1+2+…+level) = wing × (1+level) ×
    /// level / 2; level 3 with wing 10 gives 10 × 4 × 3 / 2 = 60, and non-positive levels give 0.
    /// It is the sum of RelicsLevelUp's per-step costs.
    /// </summary>
    public double GetMax(double level, double wing)
    {
        if(level <=0)
        {
            return 0;
        }
        double min = 1;
        double max = level;
        double sum = (wing * ((min + max) * level / 2));

        return sum;
    }

    public void RelicsSell(RelicsStat stat, Action action)
    {
        // An equipped relic moves to inventory unless an inventory entry with its ukey already
        // exists; a stat not in RelicsList skips the move but still gets the refund below.
        if (RelicsList.Contains(stat))
        {
            RelicsList.Remove(stat);
            RelicsInven inven = RelicsInvenList.Find(I => I.ukey == stat.ukey);
            if (inven == null)
            {
                inven = new RelicsInven();
                inven.ukey = stat.ukey;
                inven.ID = stat.ID;
                inven.STAR = stat.STAR;
                RelicsInvenList.Add(inven);
                RelicsInvenList.Sort(delegate (RelicsInven a, RelicsInven b)
                {
                    return b.STAR.CompareTo(a.STAR);
                });
                if (invenCount.ContainsKey(inven.ID))
                {
                    invenCount[inven.ID]++;
                }
                else
                {
                    invenCount.Add(inven.ID, 1);
                }
            }
        }
        RelicsData.Data data = RelicsData.i.GetData(stat.ID);
        // The refund is the total levelling cost plus the buy cost for the STAR; STAR is 1-based,
        // so STAR 3 reads RELIC_BUY_MAT_S[2].
        double value = GetMax(stat.LEVEL, data.use_value[0]);
        value += Local_Info.RELIC_BUY_MAT_S[stat.STAR-1];
        MonoSingleton<MaterialManager>.i.PluseMaterial(data.USE_MAT[0], value);
        if (data.USE_MAT[1] > MATERIAL_TYPE.NONE)
        {
            double value2 = GetMax(stat.LEVEL, data.use_value[1]);
            value2 += Local_Info.RELIC_BUY_MAT_S[stat.STAR - 1];

            MonoSingleton<MaterialManager>.i.PluseMaterial(data.USE_MAT[1], value2);
        }
        // Each sale also deducts Local_Info.RELIC_SELL_CASH gems.
        MonoSingleton<MoneyManager>.i.MinusMoney(MONEY_TYPE.GEM, Local_Info.RELIC_SELL_CASH);
        Save();
        MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
        if (action != null) action();
    }

    public void RelicsBuy(RelicsBuy buy, bool inven, Action action)
    {
        // An offer not in the shop list changes nothing, but action still runs.
        if (RelicsShopList.Contains(buy))
        {
           
            RelicsData.Data data = RelicsData.i.GetData(buy.ID);
            RelicsShopList.Remove(buy);
            if (inven)
            {
                // Inventory purchase: if any inventory entry already has this ID nothing is added,
                // and a new entry keeps the default ukey; this path charges no materials.
                RelicsInven in_iten = RelicsInvenList.Find(I => I.ID == buy.ID);
                if (in_iten == null)
                {
                    in_iten = new RelicsInven();
                    in_iten.ID = buy.ID;
                    in_iten.STAR = buy.STAR;
                    RelicsInvenList.Add(in_iten);
                    RelicsInvenList.Sort(delegate (RelicsInven a, RelicsInven b)
                    {
                        return b.STAR.CompareTo(a.STAR);
                    });
                    if (invenCount.ContainsKey(in_iten.ID))
                    {
                        invenCount[in_iten.ID]++;
                    }
                    else
                    {
                        invenCount.Add(in_iten.ID, 1);
                    }
                }
            }
            else
            {
                // Equip purchase: the new stat starts at level 0 with the default ukey and is
                // charged the STAR-indexed buy cost from each material.
                RelicsStat stat = new RelicsStat();
                stat.ID = buy.ID;
                stat.STAR = buy.STAR;
                stat.GROUP_ID = data.GROUP_ID;
                stat.Parts_ID = data.Parts_ID;
                stat.LEVEL = 0;
                RelicsList.Add(stat);
                RelicsList.Sort(new Comparison<RelicsStat>(ComparerRelic));
                MonoSingleton<MaterialManager>.i.MinusMaterial(data.USE_MAT[0], Local_Info.RELIC_BUY_MAT_S[data.STAR - 1]);
                if (data.USE_MAT[1] > MATERIAL_TYPE.NONE)
                {
                    MonoSingleton<MaterialManager>.i.MinusMaterial(data.USE_MAT[1], Local_Info.RELIC_BUY_MAT_S[data.STAR - 1]);
                }
            }
            Save();
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
        }
        if (action != null) action();
    }

    /// <summary>
    /// Moves an inventory entry into equipped slots and charges the buy cost; it removes the entry
    /// from RelicsInvenList but does not call Save.
    /// </summary>
    public void RelicsBuy(RelicsInven inven, Action action)
    {
        if (RelicsInvenList.Contains(inven))
        {
            RelicsData.Data data = RelicsData.i.GetData(inven.ID);
            RelicsStat stat = new RelicsStat();
            stat.ukey = inven.ukey;
            stat.ID = inven.ID;
            stat.STAR = inven.STAR;
            stat.LEVEL = 0;
            stat.GROUP_ID = data.GROUP_ID;
            stat.Parts_ID = data.Parts_ID;
            RelicsInvenList.Remove(inven);
            RelicsList.Add(stat);
            RelicsList.Sort(new Comparison<RelicsStat>(ComparerRelic));
            // The key is removed at zero, so invenCount lists only IDs still held here.
            if (invenCount.ContainsKey(inven.ID))
            {
                invenCount[inven.ID]--;
                if (invenCount[inven.ID] == 0) invenCount.Remove(inven.ID);
            }
            MonoSingleton<MaterialManager>.i.MinusMaterial(data.USE_MAT[0], Local_Info.RELIC_BUY_MAT_S[data.STAR - 1]);
            if (data.USE_MAT[1] > MATERIAL_TYPE.NONE)
            {
                MonoSingleton<MaterialManager>.i.MinusMaterial(data.USE_MAT[1], Local_Info.RELIC_BUY_MAT_S[data.STAR - 1]);
            }
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
        }
        if (action != null) action();
    }

    /// <summary>
    /// Moves a relic by ukey at no charge. The new stat keeps its default LEVEL 0, and the list is
    /// re-sorted by STAR only.
    /// </summary>
    public void RelicsInvenToEquip(string ukey)
    {
        RelicsInven inven = RelicsInvenList.Find(I => I.ukey == ukey);
        if (inven != null)
        {
            RelicsInvenList.Remove(inven);
            RelicsData.Data data = RelicsData.i.GetData(inven.ID);
            RelicsStat stat = new RelicsStat();
            stat.ukey = ukey;
            stat.ID = inven.ID;
            stat.GROUP_ID = data.GROUP_ID;
            stat.Parts_ID = data.Parts_ID;
            stat.STAR = inven.STAR;
            stat.UpdateStat();
            RelicsList.Add(stat);
            RelicsList.Sort(delegate (RelicsStat a, RelicsStat b)
            {
                return b.STAR.CompareTo(a.STAR);
            });
            // The count is decremented, but the key stays even when it reaches zero.
            if (invenCount.ContainsKey(stat.ID))
            {
                invenCount[stat.ID]--;
            }
        }
    }

    /// <summary>
    /// The reverse move, also at no charge; LEVEL and spent materials are dropped because
    /// RelicsInven stores only ukey, ID and STAR.
    /// </summary>
    public void RelicsEquipToInven(string ukey)
    {
        RelicsStat stat = RelicsList.Find(I => I.ukey == ukey);
        if (stat != null)
        {
            RelicsList.Remove(stat);
            RelicsInven inven = new RelicsInven();
            inven.ukey = ukey;
            inven.ID = stat.ID;
            inven.STAR = stat.STAR;
            RelicsInvenList.Add(inven);
            RelicsInvenList.Sort(delegate (RelicsInven a, RelicsInven b)
            {
                return b.STAR.CompareTo(a.STAR);
            });
            if (invenCount.ContainsKey(inven.ID))
            {
                invenCount[inven.ID]++;
            }
            else
            {
                invenCount.Add(inven.ID, 1);
            }
        }
    }

    /// <summary>
    /// Adds addEnchant levels and adds the spent enchant costs to materail1 and materail2, which
    /// are string-encoded totals summed through CustomBigInteger; Save runs even when the ukey is
    /// not found.
    /// </summary>
    public void RelicsEnchant(string ukey, int addEnchant,string enchantUseCash1,string enchantUseCash2)
    {
        RelicsStat stat = RelicsList.Find(I => I.ukey == ukey);
        if (stat != null)
        {
            stat.LEVEL += addEnchant;
            stat.UpdateStat();
            CustomBigInteger custom1 = new CustomBigInteger(stat.materail1);
            CustomBigInteger custom2 = new CustomBigInteger(enchantUseCash1);
            custom1.Pluses(custom2);
            stat.materail1 = custom1.ToString();
            custom1 = new CustomBigInteger(stat.materail2);
            custom2 = new CustomBigInteger(enchantUseCash2);
            custom1.Pluses(custom2);
            stat.materail2 = custom1.ToString();

        }
        Save();
    }

    void RemoveRelicsShop(int ID)
    {
        RelicsBuy buy = RelicsShopList.Find(item => item.ID == ID);
        if (buy != null) RelicsShopList.Remove(buy);
    }

    /// <summary>
    /// Removes the first shop offer with this ID, then files the relic by slot type at level 0 with
    /// zero spent materials.
    /// </summary>
    public void RelicsShopBuy(string UKEY,int ID, int GRADE,SLOT_TYPE slot_type)
    {
        RemoveRelicsShop(ID);
        SetRelics(UKEY, ID, GRADE, 0, slot_type, "0","0");
    }

    public void RelicsShopRefresh(string Infos)
    {
        RelicsShopList.Clear();
        // Any value shorter than two characters, such as "5", clears the shop and adds no offers.
        if (string.IsNullOrEmpty(Infos) || Infos.Length < 2) return;

        string[] datas = Infos.Split(',');
        foreach(string e in datas)
        {
            // IDs of 0 are skipped, unknown IDs are logged and skipped, and int.Parse throws on a
            // non-numeric entry.
            int nData = int.Parse(e);
            if (nData == 0) continue;
            RelicsData.Data data = RelicsData.i.GetData(nData);
            if (data == null)
            {
                Debug.LogError("RelicsData.Data == null ID :" + nData);
            }
            else
            {
                RelicsBuy buy = new RelicsBuy();
                buy.ID = nData;
                buy.STAR = data.STAR;
                RelicsShopList.Add(buy);
            }
        }
    }

    public bool is_Get(int nID)
    {
        return RelicsList.Find(I => I.ID == nID) != null || RelicsInvenList.Find(I => I.ID == nID)!=null;
    }
}
