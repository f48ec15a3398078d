/*
 * Drives the evolution panel inside a hero info popup. It shows the ticket count, title, memo and
 * skill lines for the hero's evolution entry, and one child icon per required material hero. The
 * change button pays gems to reroll the required heroes on the server. The ticket button sends the
 * material list for the upgrade itself. Both success paths and every enable after Start end in
 * SetData, which redraws the panel and recomputes isChange and isTiket, the flags that gate both
 * click handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroEvolution : MonoBehaviour
{
    public Button buttonChange;
    public Button buttonTiket;
    public Text textTicket;
    public Text textTitle;
    public Text textMemo;
    public RectTransform content;

    /// <summary>
    /// Text components under content, in hierarchy order; SetData writes them by index from
    /// evolutionData.skill and blanks the rest.
    /// </summary>
    Text[] TextSkills;
    /// <summary>
    /// Indexed in step with evolData.heroID and evolutionData.hero_data in SetData.
    /// </summary>
    UIHeroEvolutionIcon[] icons;
    UIPopupHeroInfo heroInfo;
    HeroData.HeroEvolutionData evolutionData;
    /// <summary>
    /// Unity calls OnEnable before Start, so this flag keeps the first OnEnable from calling
    /// SetData before Start has run.
    /// </summary>
    bool bstart;

    /// <summary>
    /// Both start true but SetData overwrites them; when false, the matching click handler returns
    /// at once, so a greyed button also ignores taps.
    /// </summary>
    bool isChange = true;
    bool isTiket = true;
    private void Awake()
    {
        icons = GetComponentsInChildren<UIHeroEvolutionIcon>();
        heroInfo = transform.GetComponentInParent<UIPopupHeroInfo>();
        TextSkills = content.GetComponentsInChildren<Text>();
    }

    void Start()
    {
        buttonChange.onClick.AddListener(() =>
        {
            if (!isChange)
            {
                return;
            }

            // The reroll gem price comes from the upgrade table row for the hero's current star.
            var data = HeroData.i.GetHeroUpgradeDB(heroInfo.heroStat.STAR);
            UIPopup_Button_Cash.ShowButtonCash(StringManager.GetMsg(20006), MONEY_TYPE.GEM, data.USE_UPGRADE_REFRESH_GEM,
                (type) =>
                {
                    // The confirm popup is closed whichever button was pressed; only RIGHT goes
                    // on.
                    PopupManager.i.BackPopup();

                    if (type == UIPopup_Button.BUTTON_TYPE.RIGHT)
                    {
                        // If the gem check fails, no request is sent.
                        if (!MoneyManager.i.Check_Money(MONEY_TYPE.GEM, data.USE_UPGRADE_REFRESH_GEM, true))
                        {
                            return;
                        }

                        NetManager.i.Net_Hero_Upgrade_refresh(heroInfo.ukey, heroInfo.heroID, (result) =>
                        {
                            if (result == NET_RESULT.SUCCESS)
                            {
                                // On success, the mission counter is bumped, the local
                                // required-hero set is rerolled for this evolution key and saved,
                                // and then the panel is redrawn.
                                MissionManager.i.AddHeroUpgrade();
                                MissionManager.i.Save();

                                HeroManager.i.GetEvolutionRefrash(heroInfo.ukey, evolutionData.key);
                                HeroManager.i.Save();
                                SetData();
                                EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                                GooglePlayServiceManager.i.HeroEvolution();
                            }
                            else
                            {
                                NetManager.i.ErrorPopup(result);
                            }
                        });
                    }
                });
        });

        buttonTiket.onClick.AddListener(() =>
        {
            if (!isTiket)
            {
                return;
            }
            UIPopup_Button.ShowButtonOkCancel(StringManager.GetMsg(20007), (type) =>
            {
                PopupManager.i.BackPopup();

                if (type == UIPopup_Button.BUTTON_TYPE.RIGHT)
                {
                    // The material list is built locally for this hero and evolution key and sent
                    // with the upgrade request.
                    var list = HeroManager.i.GetUpgradeHeroList(heroInfo.ukey, evolutionData.key);
                    NetManager.i.Net_Hero_Upgrade(heroInfo.ukey, heroInfo.heroID, list, (result, hero_key, slot) =>
                    {
                        if (result == NET_RESULT.SUCCESS)
                        {
                            // slot tells whether the upgraded hero sits in an equip slot or in the
                            // inventory, which picks the record the popup reloads from.
                            if (slot == SLOT_TYPE.EQUIP)
                            {
                                var stat = HeroManager.i.GetHeroStat(hero_key);
                                heroInfo.SetData(stat);
                            }
                            else
                            {
                                var inven = HeroManager.i.GetHeroInven(hero_key);
                                heroInfo.SetData(inven);
                            }

                            // The info subpanel is redrawn from the reloaded heroStat, and UPDATE
                            // and MONEY are raised so other listeners redraw too.
                            heroInfo.heroinfo.SetData(heroInfo.heroStat);
                            EventManager.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                            EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);

                            // Removing the stored evolution record means that, if the lookup in
                            // SetData then returns null, a fresh set is rolled and saved.
                            HeroManager.i.RemoveEvolution(heroInfo.ukey);
                            SetData();
                        }
                        else
                        {
                            NetManager.i.ErrorPopup(result);
                        }
                    });
                }
            });
        });

        bstart = true;
        // Calls OnEnable by hand, because the engine's first OnEnable was skipped while bstart was
        // false.
        OnEnable();
    }

    private void OnEnable()
    {
        if (!bstart)
        {
            return;
        }
        SetData();
    }

    void SetData()
    {
        // The RUBY balance is truncated to an int before display and comparison.
        int iCount = (int)MoneyManager.i.GetDouble(MONEY_TYPE.RUBY);
        evolutionData = HeroData.i.GetEvolutionData(heroInfo.heroData.hero_evolution_key);
        var upgradeData = HeroData.i.GetHeroUpgradeDB(heroInfo.heroData.STAR);
        CustomDouble cd = new CustomDouble(iCount);
        // Reads held/needed, e.g. 7 held against a need of 10 gives "7/10", with 7 formatted by
        // CustomDouble.
        textTicket.text = string.Format("{0}/{1}", cd.toString, upgradeData.USE_UPGRADE_TICKET);
        // At or above STAR_MAX, the title is a fixed string and the memo is empty.
        textTitle.text = Local_Info.STAR_MAX <= heroInfo.heroData.STAR ? StringManager.GetSkill(5005) : StringManager.GetSkill(evolutionData.title);
        textMemo.text = Local_Info.STAR_MAX <= heroInfo.heroData.STAR ? string.Empty : StringManager.GetSkill(evolutionData.memo);

        // Starts from the RUBY check against change_value; the material loop below can only clear
        // it, never set it.
        isTiket = iCount >= evolutionData.change_value;

        int i;
        for (i = 0; i < evolutionData.skill.Length; i++)
        {
            if (evolutionData.skill[i] <= 0)
            {
                break;
            }
            TextSkills[i].text = StringManager.GetSkill(evolutionData.skill[i]);
            TextSkills[i].color = i < heroInfo.heroData.STAR ? Color.white : Color.gray;
        }

        // i continues from where the fill loop stopped, so only the unused lines are blanked.
        for (; i < TextSkills.Length; i++)
        {
            TextSkills[i].text = string.Empty;
        }

        // The required-hero set is stored per hero ukey; when none exists, one is rolled and saved
        // at once.
        var evolData = HeroManager.i.GetEvolutinData(heroInfo.ukey);
        if (evolData == null)
        {
            evolData = HeroManager.i.GetEvolutionRefrash(heroInfo.ukey, evolutionData.key);
            HeroManager.i.Save();
        }

        // At max star, no materials are shown.
        if (Local_Info.STAR_MAX <= heroInfo.heroData.STAR)
        {
            foreach (var icon in icons)
            {
                icon.gameObject.SetActive(false);
            }
        }
        else
        {
            // j walks evolData.heroID while indexing icons and hero_data, so both need at least as
            // many entries.
            int j = 0;
            foreach (var heroID in evolData.heroID)
            {
                // A slot is hidden when it has no hero or no positive requirement. Otherwise it
                // shows have/need, and any shortfall disables the ticket action.
                if (heroID == 0 || evolutionData.hero_data[j].hero_value <= 0)
                {
                    icons[j].gameObject.SetActive(false);
                }
                else
                {
                    int iCnt = HeroManager.i.GetHeroInvenCount(heroID, heroInfo.ukey);
                    if (iCnt < evolutionData.hero_data[j].hero_value)
                    {
                        isTiket = false;
                    }
                    icons[j].SetData(heroID, iCnt, evolutionData.hero_data[j].hero_value);
                }
                j++;
            }
        }

        // isChange is true only if some hero_data entry has a positive hero_key and hero_type 0.
        // If every entry has another type or no key, isCheck stays true and the change button is
        // greyed.
        i = 0;
        bool isCheck = true;
        for (; i < evolutionData.hero_data.Length; i++)
        {
            if (evolutionData.hero_data[i].hero_key > 0 && evolutionData.hero_data[i].hero_type == 0)
            {
                isCheck = false;
            }
        }
        isChange = !isCheck;

        // At max star, both buttons are greyed; otherwise each is greyed when its flag is false.
        if (Local_Info.STAR_MAX <= heroInfo.heroData.STAR)
        {
            PopupManager.SetGray(buttonChange.transform, true, true, 0xFFFFFF);
            PopupManager.SetGray(buttonTiket.transform, true, true, 0xFFFFFF);
        }
        else
        {
            PopupManager.SetGray(buttonChange.transform, !isChange, true, 0xFFFFFF);
            PopupManager.SetGray(buttonTiket.transform, !isTiket, true, 0xFFFFFF);
        }
    }
}
