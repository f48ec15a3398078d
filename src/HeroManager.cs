/*
 * Keeps the player's heroes in two lists, equipped heroes in heroList and stored ones in
 * heroInvenList, with invenCount caching how many stored copies exist per hero ID. It also holds
 * per-league PvP decks, an enemy deck, a tower list, shop offers and evolution material picks.
 * Init clears state and then Load restores it from one JSON blob under an account-specific key,
 * and Save writes the same blob back. Server data enters through SetHero, the shop refresh parsers
 * and the deck parsers, which build entries from comma- and pipe-separated strings. Upgrades take
 * their costs from HeroLevelData, charge MoneyManager and refresh stats through BuffManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroManager : MonoSingleton<HeroManager>
{
    /// <summary>
    /// Number of equipped slots owned; Load overwrites it from the save, and it is compared against
    /// Local_Info.HERO_SLOT_MAX to decide whether more slots can be bought.
    /// </summary>
    public int HERO_SLOT_NUM = 5;
    public List<HeroStat> heroList = new List<HeroStat>();
    /// <summary>
    /// Hero IDs recorded by Add_BookList, each at most once; ClearHero empties it and Save does not
    /// write it.
    /// </summary>
    List<int> herobooklist = new List<int>();


    public List<HeroInven> heroInvenList = new List<HeroInven>();
    /// <summary>
    /// Decks for every league share this one list, and each entry carries its league so the
    /// accessors below filter or remove by that tag.
    /// </summary>
    List<HeroPvp> heroPvpList = new List<HeroPvp>();
    public List<HeroPvp> enemyPvpList = new List<HeroPvp>();
    public List<HeroPvp> towerList = new List<HeroPvp>();

    /// <summary>
    /// Maps hero ID to its number of inventory copies and must be changed in step with
    /// heroInvenList; removals only decrement, so an ID can stay in the map with a count of 0.
    /// </summary>
    public Dictionary<int, int> invenCount = new Dictionary<int, int>();
    public List<HeroBuy> heroShopList = new List<HeroBuy>();
    public double BastDamage;

    /// <summary>
    /// Highest LEVEL among equipped heroes; CheckMaxLevel() recomputes it, and the one-argument
    /// overload only raises it.
    /// </summary>
    public int heroMaxLevel { get; set; }
    public int heroMaxWingLevel { get; set; }

    public int CountPvpList(int league)
    {
        return GetHeroPVPList(league).Count;
    }

    public void AddHeroPvpList(HeroPvp hero)
    {
        heroPvpList.Add(hero);
    }

    public List<HeroPvp> GetHeroPVPList(int league)
    {
        // FindAll builds a new list, so changing the returned list does not change heroPvpList.
        return heroPvpList.FindAll(I => I.league == league);
    }

    public void RemovePVPList(int league)
    {
        heroPvpList.RemoveAll(I => I.league == league);
    }


    /// <summary>
    /// Counts inventory copies of ID while leaving out the entry with the given ukey; with three
    /// copies of ID 7, one of them being ukey X, the result is 2.
    /// </summary>
    public int GetHeroInvenCount(int ID, string ukey)
    {
        var find = heroInvenList.FindAll(I => I.ID == ID && I.ukey != ukey);

        return find.Count;
    }

    public HeroInven GetHeroInven(string ukey)
    {
        return heroInvenList.Find(I => I.ukey == ukey);
    }

    public HeroStat GetHeroStat(string ukey)
    {
        return heroList.Find(I => I.ukey == ukey);
    }

    /// <summary>
    /// Builds a new map on every read, from hero ID to the ukeys of all equipped and then all
    /// inventory heroes with that ID; ID 5 equipped as "a" and stored as "b" gives {5: ["a", "b"]}.
    /// </summary>
    public Dictionary<int, List<string>> heroTotalKey
    {
        get
        {
            var result = new Dictionary<int, List<string>>();

            foreach (var hero in heroList)
            {
                if (!result.ContainsKey(hero.ID))
                    result.Add(hero.ID, new List<string>());
                result[hero.ID].Add(hero.ukey);
            }
            foreach (var hero in heroInvenList)
            {
                if (!result.ContainsKey(hero.ID))
                    result.Add(hero.ID, new List<string>());
                result[hero.ID].Add(hero.ukey);
            }

            return result;
        }
    }

    public int invenHeroCount
    {
        get { return heroInvenList.Count; }
    }

    /// <summary>
    /// True once the owned slot count has reached the configured ceiling.
    /// </summary>
    public bool isSlotMax
    {
        get { return Local_Info.HERO_SLOT_MAX <= HERO_SLOT_NUM; }
    }

    /// <summary>
    /// 슬롯이 비어있는지 확인.
    /// </summary>
    public bool isSlot
    {
        // Compares the equipped count with owned slots, so 4 heroes in 5 slots gives true and 5 in
        // 5 gives false.
        get { return heroList.Count < HERO_SLOT_NUM; }
    }

    /// <summary>
    /// 슬롯이 꽉차있고 맥스 슬롯이기 않기에 슬롯 구매가 가능한지 확인.
    /// </summary>
    public bool isSlotBuy
    {
        // With all 5 owned slots filled and a ceiling of 8 this gives true; it gives false if any
        // slot is free or if 5 is already the ceiling.
        get
        {
            if (isSlot)
                return false;

            if (Local_Info.HERO_SLOT_MAX <= HERO_SLOT_NUM)
                return false;

            return true;
        }
    }

    /// <summary>
    /// ClearHero must run before Load, because Load adds to invenCount with increments rather than
    /// replacing it, so stale counts would otherwise be doubled.
    /// </summary>
    public override void Init()
    {
        ClearHero();
        Load();
        Load_BookList(); // 도감리스트
    }

    void Start()
    {
    }

    public void ClearHero()
    {
        heroList.Clear();
        herobooklist.Clear();
        heroInvenList.Clear();
        invenCount.Clear();
    }


    /// <summary>
    /// Adding the account key keeps each account's hero data under its own save entry.
    /// </summary>
    string saveTag
    {
        get { return "HeroData_" + UserDataManager.i.ACC_UKEY; }
    }

    void Load()
    {
        // Both maxima start at 0 so that they hold no values from an earlier account when no save
        // exists.
        heroMaxLevel = 0;
        heroMaxWingLevel = 0;
        if (GSaveManager.HasKey(saveTag))
        {
            string read = GSaveManager.GetString(saveTag);
            HeroSave load = JsonUtility.FromJson<HeroSave>(read);
            if (load != null)
            {
                if (load.heroList != null)
                {
                    // The loaded list replaces the current one as a whole and is sorted by star
                    // and then wing level.
                    heroList = load.heroList;
                    heroList.Sort(ComparerHero);
                }
                if (load.heroInvenList != null)
                {
                    // invenCount is not saved, so it is rebuilt here by counting the loaded
                    // inventory entries per ID.
                    heroInvenList = load.heroInvenList;
                    // 캐싱
                    foreach (var hero in heroInvenList)
                    {
                        if (invenCount.ContainsKey(hero.ID))
                        {
                            invenCount[hero.ID]++;
                        }
                        else
                        {
                            invenCount.Add(hero.ID, 1);
                        }
                    }
                }

                if (load.heroShopList != null)
                {
                    heroShopList = load.heroShopList;
                }
                if (load.heroPvpList != null)
                {
                    heroPvpList = load.heroPvpList;
                }
                if (load.towerList != null)
                {
                    towerList = load.towerList;
                }
                if (load.heroEvolution != null)
                {
                    evolutionList = load.heroEvolution;
                }
                // When a save object exists, changTime and HERO_SLOT_NUM are taken from it without
                // a null check because they are value fields.
                changTime = load.changTime;
                HERO_SLOT_NUM = load.HERO_SLOT_NUM;
            }
        }

        // Recomputes both maxima from the equipped list; an empty list leaves both at 0.
        CheckMaxLevel();
    }

    public void Save()
    {
        // All persisted lists go into one HeroSave object; invenCount, herobooklist and
        // enemyPvpList are not part of it.
        string save = JsonUtility.ToJson(new HeroSave() {
            heroList = heroList,
            heroInvenList = heroInvenList,
            changTime = changTime,
            heroShopList = heroShopList,
            heroPvpList = heroPvpList,
            towerList = towerList,
            heroEvolution = evolutionList,
            HERO_SLOT_NUM = HERO_SLOT_NUM
        });
        GSaveManager.SetString(saveTag, save);
    }

    /// <summary>
    /// Full recomputation, needed after a removal, because the removed hero may have held the
    /// highest level.
    /// </summary>
    public void CheckMaxLevel()
    {
        heroMaxLevel = 0;
        heroMaxWingLevel = 0;
        foreach (var hero in heroList)
        {
            if (heroMaxLevel < hero.LEVEL)
                heroMaxLevel = hero.LEVEL;
            if (heroMaxWingLevel < hero.WING_LEVEL)
                heroMaxWingLevel = hero.WING_LEVEL;
        }
    }

    /// <summary>
    /// Only raises the stored maximum and never lowers it, which suits level gains but not
    /// removals.
    /// </summary>
    public void CheckMaxLevel(int level)
    {
        if (heroMaxLevel < level)
            heroMaxLevel = level;
    }

    public void CheckMaxWingLevel(int level)
    {
        if (heroMaxWingLevel < level)
            heroMaxWingLevel = level;
    }

    /// <summary>
    /// The skill buff list is rebuilt once, before each equipped hero's stats are recalculated.
    /// </summary>
    public void UpdateStat()
    {
        BuffManager.i.UpdateSkillBuffList();
        foreach (HeroStat hero in heroList)
        {
            BuffManager.i.UpdateHeroStat(hero);
        }
    }

    /// <summary>
    /// 스텟 세팅 활성화 디자인에 따른 영웅 관련 버프를 수정해줌
    /// </summary>
    public void SettingStat()
    {
        BuffManager.i.UpdateSkillBuffList();
        foreach (HeroStat hero in heroList)
        {
            //활성화 된 디자인에 따른 처리를 위해서 재설정이 필요함
            Character_Machine machine = CharacterManager.i.parent_ally.getMatchine(hero.ukey);
            if (machine != null)
                BuffManager.i.UpdateHeroStat(machine.getDataInfo, hero);
            else
                BuffManager.i.UpdateHeroStat(hero);
        }
    }

    /// <summary>
    /// Resets every equipped hero to LEVEL 1, rebuilds the hero buff list and recalculates each
    /// hero's stats before saving.
    /// </summary>
    public void Revive()
    {
        foreach (HeroStat hero in heroList)
        {
            hero.LEVEL = 1;
        }
        BuffManager.i.UpdateHeroBuffList();
        foreach (HeroStat hero in heroList)
        {
            BuffManager.i.UpdateHeroStat(hero);
        }

        // When revive_num is 1 the stored PvP decks of all leagues are cleared.
        if (UserDataManager.i.revive_num == 1)
        {
            heroPvpList.Clear();
            foreach (HeroStat hero in heroList)
            {
                HeroPvp hp = new HeroPvp();
                hp.ukey = hero.ukey;
                hp.ID = hero.ID;
                hp.LEVEL = hero.WING_LEVEL;

                hp.WING = hero.WING_COUNT;
            }
        }


        Save();
    }

    /// <summary>
    /// The callback receives 0 when the level-up was paid and applied, and 1 when gold was short;
    /// in that case nothing changes.
    /// </summary>
    public void HeroLevelUp(HeroStat stat, int addLevel, Action<int> action)
    {
        HeroData.Data data = HeroData.i.GetData(stat.ID);
        double goldMax = GetGoldMax(stat.LEVEL, addLevel, data.STAR);
        double goldSaleValue = BuffManager.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.HERO_UP, stat.tribe, data.attack_range_type);
        if (goldSaleValue > 0)
        {
            // The cost is scaled by 100/(100+buff) and the fraction dropped; a cost of 1001 with a
            // buff of 20 becomes 1001*100/120 = 834.17, which is truncated to 834.
            goldMax *= 100d / (100d + goldSaleValue);
            goldMax -= goldMax % 1;
        }
        double gold = MoneyManager.i.GetDouble(MONEY_TYPE.GOLD);

        // On success the level is raised and stats are rebuilt before gold is deducted and the
        // state saved; CheckMaxLevel then raises the tracked maximum if needed.
        if (goldMax <= gold)
        {
            stat.LEVEL += addLevel;
            BuffManager.i.UpdateHeroStat(stat);
            MoneyManager.i.MinusMoney(MONEY_TYPE.GOLD, goldMax);

            Save();
            EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
            CheckMaxLevel(stat.LEVEL);
            SoundManager.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "Soldier_up", false));
            if (action != null) action(0);
        }
        else
        {
            if (action != null) action(1);
        }
    }

    /// <summary>
    /// Sums the per-level costs for levels level through level+levelUp-1 at the given star; level
    /// 10 with levelUp 3 adds the costs for 10, 11 and 12, and a levelUp of 0 costs 0.
    /// </summary>
    public double GetGoldMax(int level, int levelUp, int star)
    {
        double costTotal = 0;

        for (int i = 0; i < levelUp; i++)
        {
            costTotal += HeroLevelData.i.GetDataValue(level + i, star);
        }

        return costTotal;
    }

    public void HeroWingUp(HeroStat stat, int addLevel, Action action)
    {
        HeroData.Data data = HeroData.i.GetData(stat.ID);
        // The cost has to be computed from the wing level before the increment below, because it
        // depends on the starting level.
        double medaleMax = GetWingdMax(stat.WING_LEVEL, addLevel);

        stat.WING_LEVEL += addLevel;
        CheckMaxWingLevel(stat.WING_LEVEL);
        BuffManager.i.UpdateHeroStat(stat);

        // WING_COUNT is kept as a numeric string; CustomBigInteger parses it, adds the medals
        // spent and writes the total back.
        CustomBigInteger now = new CustomBigInteger(stat.WING_COUNT);
        now.Pluses(medaleMax);
        stat.WING_COUNT = now.ToString();

        MoneyManager.i.MinusMoney(MONEY_TYPE.MEDAL, medaleMax);
        Save();
        EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
        if (action != null) action();
    }

    /// <summary>
    /// 현재 레벨에서 LevelUp만큼 올렸을 때 비용을 가져온다. 구간별로 반복을 계속한다.
    /// </summary>
    /// <param name="level"></param>
    /// <param name="levelUp"></param>
    /// <returns></returns>
    public double GetWingdMax(int level, int levelUp)
    {
        // Brackets covering the requested range; each bracket gives its own Wing multiplier and
        // the Max level it covers.
        var getDatas = HeroLevelData.i.GetWingDatas(level, level + levelUp);

        double start = level;
        double end = level + levelUp;
        double costTotal = 0;
        foreach (var data in getDatas)
        {
            // Clamps the span to the end of the current bracket; for level 8 and levelUp 5 with
            // brackets ending at 9 and 20, the first span is 8 to 10 and the second is 10 to 13.
            if (end > data.Max)
                end = data.Max + 1;
            costTotal += GetWingdMax((double)start, (double)(end - start), data.Wing);
            start = end;
            // end is reset to the overall target so that the next bracket clamps from the full
            // range again.
            end = level + levelUp;
        }

        return costTotal;
    }

    /// <summary>
    /// Cost is levelUp + wing*(a+d)*levelUp/2, with a = level and d = level+levelUp+1; level 10,
    /// levelUp 2 and wing 3 give d = 13, then 2 + 3*(23*2/2) = 71.
    /// </summary>
    public double GetWingdMax(double level, double levelUp, double wing)
    {
        double a = level;
        double d = level + levelUp + 1;
        double S = (levelUp + (wing * ((a + d) * levelUp / 2)));
        return S;
    }

    /// <summary>
    /// 영웅 소트
    /// </summary>
    public void OnHeroSort()
    {
        heroList.Sort(ComparerHero);
    }

    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="list"></param>
    public void SetHero(List<ACCOUNT_USER_INFO_RESPONSE.USER_ITEM_INFO_DATA> list)
    {
        // Snapshot of the old equipped list; the server entries carry no LEVEL, so levels are
        // copied from here after the rebuild.
        List<HeroStat> beforList = new List<HeroStat>(heroList);

        invenCount.Clear();
        heroList.Clear();
        heroInvenList.Clear();
        foreach (var user_info in list)
        {
            // The per-hero overload adds inventory entries or creates equipped entries at LEVEL 1,
            // and records the ID in the book list.
            SetHero(user_info.UKEY, user_info.ID, user_info.GRADE, user_info.ENCHANT_NUM, (SLOT_TYPE)user_info.EQUIP, user_info.ENCHANT_USE_CASH_1);
            if (user_info.EQUIP == (int)SLOT_TYPE.INVEN)
            {
                var data = heroInvenList.Find(I => I.ukey == user_info.UKEY);
                if (data == null)
                {
                    var hero_data = HeroData.i.GetData(user_info.ID);
                    data = new HeroInven()
                    {
                        ukey = user_info.UKEY,
                        ID = user_info.ID,
                        BASE_ID = hero_data.hero_base,
                        STAR = user_info.GRADE,
                    };
                    heroInvenList.Add(data);
                    // 캐싱
                    if (invenCount.ContainsKey(data.ID))
                    {
                        invenCount[data.ID]++;
                    }
                    else
                    {
                        invenCount.Add(data.ID, 1);
                    }
                }
            }
            else if (user_info.EQUIP == (int)SLOT_TYPE.EQUIP)
            {
                HeroStat beforeHero = beforList.Find(I => I.ukey == user_info.UKEY);
                HeroStat afterHero = heroList.Find(I => I.ukey == user_info.UKEY);
                if (beforeHero != null && afterHero != null)
                {
                    // Restores the level the same ukey had before the rebuild, replacing the LEVEL
                    // 1 given by the overload.
                    afterHero.LEVEL = beforeHero.LEVEL;
                }
                // Stats are recalculated after the restored level and the maximum is raised to
                // match.
                BuffManager.i.UpdateHeroStat(afterHero);
                CheckMaxLevel(afterHero.LEVEL);
            }
        }

    }

    /// <summary>
    /// An inventory hero whose ukey already exists is left unchanged; an equipped hero is created
    /// at LEVEL 1 or updated in place with its LEVEL kept, with gride stored as STAR and wing_level
    /// as WING_LEVEL.
    /// </summary>
    public void SetHero(string ukey, int ID, int gride, int wing_level, SLOT_TYPE type, string wing_count)
    {
        if (type == SLOT_TYPE.INVEN)
        {
            var data = heroInvenList.Find(I => I.ukey == ukey);
            if (data == null)
            {
                var hero_data = HeroData.i.GetData(ID);
                data = new HeroInven()
                {
                    ukey = ukey,
                    ID = ID,
                    BASE_ID = hero_data.hero_base,
                    STAR = gride,
                };
                heroInvenList.Add(data);
                // 캐싱
                if (invenCount.ContainsKey(data.ID))
                {
                    invenCount[data.ID]++;
                }
                else
                {
                    invenCount.Add(data.ID, 1);
                }
            }
        }
        else if (type == SLOT_TYPE.EQUIP)
        {
            var hero_data = HeroData.i.GetData(ID);
            var data = heroList.Find(I => I.ukey == ukey);
            if (data == null)
            {
                data = new HeroStat()
                {
                    ukey = ukey,
                    ID = ID,
                    BASE_ID = hero_data.hero_base,
                    STAR = gride,
                    WING_LEVEL = wing_level,
                    LEVEL = 1,
                    WING_COUNT = wing_count
                };
                heroList.Add(data);
            }
            else
            {
                data.ID = ID;
                data.BASE_ID = hero_data.hero_base;
                data.STAR = gride;
                data.WING_LEVEL = wing_level;
                data.WING_COUNT = wing_count;
            }

            BuffManager.i.UpdateHeroStat(data);
            CheckMaxLevel(data.LEVEL);
        }

        // Runs for every slot type, so the ID enters the book list even when neither branch above
        // applied.
        Add_BookList(ID); // 영웅 도감 리스트에 추가
    }

    public void HeroRemove(SLOT_TYPE slot_type, string ukey)
    {
        if (slot_type == SLOT_TYPE.EQUIP)
        {
            var find = heroList.Find(I => I.ukey == ukey);
            if (find != null)
            {
                heroList.Remove(find);
            }
            // Full recomputation, because the removed hero may have had the highest level.
            CheckMaxLevel();
        }
        else if (slot_type == SLOT_TYPE.INVEN)
        {
            var find = heroInvenList.Find(I => I.ukey == ukey);
            if (find != null)
            {
                heroInvenList.Remove(find);
                if (invenCount.ContainsKey(find.ID))
                {
                    // Decremented only, never removed, so a hero ID can remain with a count of 0.
                    invenCount[find.ID]--;
                }
            }
        }
    }

    /// <summary>
    /// Orders by descending STAR, then descending WING_LEVEL; (5 stars, wing 2) comes before (5
    /// stars, wing 1), which comes before (4 stars, wing 9).
    /// </summary>
    int ComparerHero(HeroStat a, HeroStat b)
    {
        if (a.STAR != b.STAR)
            return b.STAR.CompareTo(a.STAR);

        return b.WING_LEVEL.CompareTo(a.WING_LEVEL);
    }

    int ComparerInven(HeroInven a, HeroInven b)
    {
        return b.STAR.CompareTo(a.STAR);
    }

    /// <summary>
    /// Moves a stored hero into heroList as a new HeroStat that copies only ukey, ID, BASE_ID and
    /// STAR, then re-sorts the list and lowers the inventory count.
    /// </summary>
    public void HeroInvenToEquip(string ukey)
    {
        HeroInven find = heroInvenList.Find(I => I.ukey == ukey);
        if (find != null)
        {
            heroInvenList.Remove(find);

            HeroStat equip = new HeroStat();
            equip.ukey = ukey;
            equip.ID = find.ID;
            equip.BASE_ID = find.BASE_ID;
            equip.STAR = find.STAR;
            BuffManager.i.UpdateHeroStat(equip);

            heroList.Add(equip);
            heroList.Sort(ComparerHero);

            if (invenCount.ContainsKey(find.ID))
            {
                invenCount[find.ID]--;
            }
        }
    }

    /// <summary>
    /// Moves an equipped hero into the inventory; HeroInven receives only ukey, ID, BASE_ID and
    /// STAR, so LEVEL and the wing fields are dropped.
    /// </summary>
    public void HeroEquipToInven(string ukey)
    {
        HeroStat find = heroList.Find(I => I.ukey == ukey);

        if (find != null)
        {
            heroList.Remove(find);
            heroList.Sort(ComparerHero);

            HeroInven inven = new HeroInven();
            inven.ukey = ukey;
            inven.ID = find.ID;
            inven.BASE_ID = find.BASE_ID;
            inven.STAR = find.STAR;

            heroInvenList.Add(inven);
            heroInvenList.Sort(ComparerInven);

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
    /// Adds addEnchant to the wing level and wing_count to the WING_COUNT total; Save runs even
    /// when no equipped hero has the ukey.
    /// </summary>
    public void HeroEnchant(string ukey, int addEnchant, string wing_count)
    {
        HeroStat find = heroList.Find(I => I.ukey == ukey);
        if (find != null)
        {
            find.WING_LEVEL += addEnchant;

            BuffManager.i.UpdateHeroStat(find);

            CustomBigInteger now = new CustomBigInteger(find.WING_COUNT);
            CustomBigInteger add = new CustomBigInteger(wing_count);
            now.Pluses((BigInteger2)add);
            find.WING_COUNT = now.ToString();
        }

        Save();
    }

    void RemoveHeroShop(int ID)
    {
        // Removes only the first offer with that ID.
        HeroBuy shop = heroShopList.Find(I => I.ID == ID);
        if (shop != null)
        {
            heroShopList.Remove(shop);
        }
    }

    public void HeroShopBuy(string UKEY, int ID, int GRADE, SLOT_TYPE slot_type)
    {
        // A bought hero enters with wing level 1 and a WING_COUNT of "0" through the same path as
        // server data.
        SetHero(UKEY, ID, GRADE, 1, slot_type, "0");
    }

    /// <summary>
    /// Parses one offer as "type,count,max,result,ID,cash[,ads]" and updates the existing offer
    /// whose index matches idx; an offer with ID 0 or an unknown index changes nothing, and fewer
    /// than six fields or a non-numeric field throws.
    /// </summary>
    public void SetHeroShopRefresh(int idx, string info)
    {
        string[] split = info.Split(',');
        int index = 0;
        int type = int.Parse(split[index++]);
        int count = int.Parse(split[index++]);
        int max = int.Parse(split[index++]);
        int result = int.Parse(split[index++]);
        int ID = int.Parse(split[index++]);
        int cash = int.Parse(split[index++]);
        int ads = 0;
        if (split.Length > 6)
        {
            ads = int.Parse(split[index++]);
        }
        if (ID == 0)      //0일 경우 무시
            return;

        HeroBuy ret = heroShopList.Find(I => I.index == idx);
        if (ret != null)
        {
            ret.ID = ID;
            // Type 2 maps to MONEY_TYPE value 2 and every other type maps to value 11.
            ret.money_type = (MONEY_TYPE)(type == 2 ? 2 : 11);
            ret.count = count;
            ret.max = max;
            ret.result = result;
            ret.cash = cash;
            ret.ads = ads;
        }
    }

    /// <summary>
    /// Rebuilds the offer list from pipe-separated entries in the same field format as
    /// SetHeroShopRefresh.
    /// </summary>
    public void HeroShopRefresh(string Infos)
    {
        // 초기화
        heroShopList.Clear();

        // Null or one-character input leaves the shop empty after the clear.
        if (string.IsNullOrEmpty(Infos) || Infos.Length < 2)
            return;

        // Indexes start at 1 and count only the offers kept;
        // "2,0,1,0,101,0|1,0,1,0,0,0|1,0,3,0,205,50,1" gives ID 101 at index 1 and ID 205 at index
        // 2 with ads 1.
        int index = 1;
        string[] sInfo = Infos.Split('|');
        foreach (string value in sInfo)
        {
            string[] split = value.Split(',');
            int i = 0;
            int type = int.Parse(split[i++]);
            int count = int.Parse(split[i++]);
            int max = int.Parse(split[i++]);
            int result = int.Parse(split[i++]);
            int ID = int.Parse(split[i++]);
            int cash = int.Parse(split[i++]);
            int ads = 0;
            if (split.Length > 6)
            {
                ads = int.Parse(split[i++]);
            }
            if (ID == 0)      //0일 경우 무시
                continue;

            var db_data = HeroData.i.GetHeroDB(ID);
            var base_data = HeroData.i.GetData(ID);
            HeroBuy heroBuy = new HeroBuy();
            heroBuy.index = index++;
            heroBuy.ID = ID;
            heroBuy.money_type = (MONEY_TYPE)(type == 2 ? 2 : 11);
            heroBuy.count = count;
            heroBuy.max = max;
            heroBuy.result = result;
            heroBuy.cash = cash;
            // The medal price comes from the hero DB row and the star from the base data of the
            // same ID.
            heroBuy.wing = db_data.EQUIP_BUY_MEDAL;
            heroBuy.STAR = base_data.STAR;
            heroBuy.ads = ads;
            heroShopList.Add(heroBuy);
        }
    }

    #region hero Evolution
    /// <summary>
    /// One entry of material picks per target hero ukey, written out by Save as heroEvolution and
    /// restored by Load.
    /// </summary>
    List<HeroEvolutionStat> evolutionList = new List<HeroEvolutionStat>();

    public HeroEvolutionStat GetEvolutinData(string ukey)
    {
        return evolutionList.Find(I => I.ukey == ukey);
    }

    public void RemoveEvolution(string ukey)
    {
        var find = GetEvolutinData(ukey);
        if (find != null)
            evolutionList.Remove(find);
    }

    /// <summary>
    /// 재료 리스트를 최초 갱신해줄때
    /// </summary>
    /// <param name="ukey"></param>
    /// <param name="evolutionID"></param>
    public HeroEvolutionStat GetEvolutionRefrash(string ukey, int evolutionID)
    {
        // Reuses the existing entry for this ukey or creates and registers one, so repeated calls
        // keep one entry per hero.
        var find = GetEvolutinData(ukey);
        if (find == null)
        {
            find = new HeroEvolutionStat();
            find.ukey = ukey;
            evolutionList.Add(find);
        }

        if (find.heroID.Count > 0)
        {
            //reroll 에서도 사용하므로 리셋
            find.heroID.Clear();
        }

        HeroData.HeroEvolutionData data = HeroData.i.GetEvolutionData(evolutionID);

        // heroID gets exactly one value per material slot, in slot order, so GetUpgradeHeroList
        // can match it to hero_data by position.
        for (int i = 0; i < data.hero_data.Length; i++)
        {
            int heroID = 0;
            // A slot with hero_value 0 or less, or with an empty candidate group, keeps ID 0,
            // which GetUpgradeHeroList skips.
            if (data.hero_data[i].hero_value > 0)
            {
                if (data.hero_data[i].hero_type == 0)
                {
                    var upgradeList = HeroData.i.GetEvolution(data.hero_data[i].hero_key);
                    if (upgradeList != null && upgradeList.Count > 0)
                    {
                        // Unity's integer Random.Range excludes the upper bound, so the index
                        // falls in 0..Count-1.
                        int rand = UnityEngine.Random.Range(0, upgradeList.Count);
                        heroID = upgradeList[rand].ID;
                    }
                }
                else
                {
                    // For any hero_type other than 0, hero_key is used directly as the required
                    // hero ID.
                    heroID = data.hero_data[i].hero_key;
                }
            }
            find.heroID.Add(heroID);
        }

        return find;
    }

    /// <summary>
    /// 승급에 성공했을때 승급시킬 재료 리스트를 계산해주는 함수
    /// </summary>
    /// <param name="ukey"></param>
    /// <returns></returns>
    public List<string> GetUpgradeHeroList(string ukey, int evolutionID)
    {
        // Returns an empty list when no picks exist for this ukey; evolutionID must match the one
        // used for the refresh so the slot positions line up.
        List<string> ret = new List<string>();

        HeroEvolutionStat evStat = GetEvolutinData(ukey);
        if (evStat == null)
        {
            return ret;
        }

        HeroData.HeroEvolutionData data = HeroData.i.GetEvolutionData(evolutionID);
        int idx = 0;
        foreach (var ID in evStat.heroID)
        {
            if (ID > 0)
            {
                // Candidates are inventory copies of the picked ID, not counting the target hero
                // itself.
                var find = heroInvenList.FindAll(I => I.ID == ID && I.ukey != ukey);
                int count = data.hero_data[idx].hero_value;
                foreach (HeroInven hero in find)
                {
                    ret.Add(hero.ukey);
                    // Collects at most hero_value ukeys per slot; with hero_value 2 and three
                    // copies it stops after the second, and with one copy it returns just that
                    // one.
                    if (--count <= 0)
                    {
                        break;
                    }
                }
            }
            idx++;
        }

        return ret;
    }
    #endregion

    /// <summary>
    /// Replaces the deck of one league only, parsing '|'-separated "ukey,ID,LEVEL,WING" entries;
    /// entries with fewer than four fields are skipped and extra fields are ignored.
    /// </summary>
    public void SetHeroPveDeck(int league, string s)
    {
        string[] split = s.Split('|');

        //초기화
        RemovePVPList(league);

        foreach (var str in split)
        {
            string[] spl2 = str.Split(',');
            if (spl2.Length < 4)
                continue;
            int index = 0;
            HeroPvp data = new HeroPvp();
            data.league = league;
            data.ukey = spl2[index++];
            data.ID = int.Parse(spl2[index++]);
            data.LEVEL = int.Parse(spl2[index++]);
            data.WING = spl2[index++];

            heroPvpList.Add(data);
        }
    }

    /// <summary>
    /// Same entry format as the league deck, but with no league tag, and it replaces the whole
    /// enemy list.
    /// </summary>
    public void SetEnemyPveDeck(string s)
    {
        string[] split = s.Split('|');

        //초기화
        enemyPvpList.Clear();

        foreach (var str in split)
        {
            string[] spl2 = str.Split(',');

            if (spl2.Length < 4)
                continue;
            int index = 0;
            HeroPvp data = new HeroPvp();
            data.ukey = spl2[index++];
            data.ID = int.Parse(spl2[index++]);
            data.LEVEL = int.Parse(spl2[index++]);
            data.WING = spl2[index++];
            enemyPvpList.Add(data);
        }
    }

    /// <summary>
    /// 현재 무료 충전중인지 확인한다.
    /// </summary>
    public void CheckTicketRefresh()
    {
        // Nothing is scheduled once the ticket count has reached the refresh cap.
        if (MoneyManager.i.GetDouble(MONEY_TYPE.RECRUIT_TICKET) >= Local_Info.HERO_REFRESH_RECRUIT_MAX)
            return;

        // ienumTicket stays set until the coroutine body ends, so calls made in the meantime reuse
        // the same enumerator instead of creating a new one.
        if (ienumTicket == null)
            ienumTicket = coroutineCheckTicket();
        StartCoroutine(ienumTicket);
    }

    System.Collections.IEnumerator ienumTicket = null;
    System.Collections.IEnumerator coroutineCheckTicket()
    {
        if (MoneyManager.i.GetDouble(MONEY_TYPE.RECRUIT_TICKET) < Local_Info.HERO_REFRESH_RECRUIT_MAX)
        {
            long now = GDateTime.Now.GetTimeMilliSecond();
            // Polls once per real-time second, which is unaffected by Time.timeScale, until the
            // millisecond clock reaches changTime.
            while (now < HeroManager.i.changTime)
            {
                yield return new WaitForSecondsRealtime(1);
                now = GDateTime.Now.GetTimeMilliSecond();
            }

            // Checks the count again after the wait, since tickets may have been gained while
            // waiting.
            if (MoneyManager.i.GetDouble(MONEY_TYPE.RECRUIT_TICKET) < Local_Info.HERO_REFRESH_RECRUIT_MAX)
            {
                //갱신을 시도함
                NetManager.i.Net_Hero_Shop_Ticket_Refresh((result) =>
                {
                    if (result == NET_RESULT.NET_OK)
                    {
                        // A successful refresh calls back into the check, which schedules the next
                        // wait if the count is still below the cap.
                        CheckTicketRefresh();
                    }
                }
                );
            }
        }

        // Cleared once the body finishes so that the next CheckTicketRefresh creates a fresh
        // enumerator.
        ienumTicket = null;
    }

    public void Load_BookList()
    {
    }

    public void Add_BookList(int nID)
    {
        // Skips IDs already recorded, so each ID appears once.
        if (is_Get(nID))
            return;

        herobooklist.Add(nID); // 0 베이스 번호가 들어가야함.
    }

    public bool is_Get(int nID)
    {
        // List.Find returns the matching value or 0 when none matches, so comparing the result
        // with nID tells whether the ID is present.
        int found = herobooklist.Find(ID => ID == nID);

        if (found == nID)
        {
            return true; // 도감에 추가되었던 영웅
        }

        return false;
    }


    /// <summary>
    /// Millisecond time that the ticket coroutine waits for; Load restores it and Save writes it.
    /// </summary>
    public long changTime = 0;
}
