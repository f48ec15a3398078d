/*
 * Drives the hero detail popup. One of the SetData overloads fills the hero state, and enabling
 * the popup refreshes medal prices, tabs and the embedded UIHeroInfo from it, so SetData must run
 * before activation. Wing buttons spend medals to raise WING_LEVEL by 1, 10, 100 or 1000 through
 * NetManager; only the first is shown until three presses reveal the rest for five seconds after
 * the last press. The sell button returns an owned hero to the inventory after a confirmation
 * dialog, and prices and greying refresh on each MONEY event while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using DG.Tweening;

public class UIPopupHeroInfo : MonoBehaviour {

    public Button buttonBack;
    public Button[] buttonWings;

    public Text[] textUps;
    public Text[] textWings;

    public Text[] WingEnchantText = new Text[4];

    public Button buttonSell;

    public GameObject[] objTabs;

    public Text OpenSkillText;
    public Text MercenarySellText;

    /// <summary>
    /// Enchant step for each wing button index; buttonWings, textUps and textWings are indexed over
    /// this array, so each needs at least four entries.
    /// </summary>
    int[] wingMax = new int[] { 1, 10, 100, 1000 };

    CustomDouble ct = new CustomDouble();

    [HideInInspector]
    public HeroData.Data heroData;

    HeroStat m_stat;
    [HideInInspector]
    public HeroStat heroStat
    {
        get { return m_stat; }
    }

    [HideInInspector]
    public string ukey {
        get;
        set;
    }

    [HideInInspector]
    public int heroID
    {
        get;
        set;
    }

    [HideInInspector]
    public bool isSlot {
        get;
        set;
    }

    [HideInInspector]
    public UIHeroInfo heroinfo;

    void Start()
	{
        OpenSkillText.text = StringManager.GetGUI(2050); // "장비 옵션";
        MercenarySellText.text = StringManager.GetGUI(40021); // "100강 판매"; -> 용병 판매

        heroinfo = GetComponentInChildren<UIHeroInfo>();

        buttonBack.onClick.AddListener(delegate ()
        {
            PopupManager.i.BackPopup();
        });

        buttonWings[0].onClick.AddListener(delegate ()
        {
            OnWingUp(0);
        });

        buttonWings[1].onClick.AddListener(delegate ()
        {
            OnWingUp(1);
        });

        buttonWings[2].onClick.AddListener(delegate ()
        {
            OnWingUp(2);
        });

		buttonWings [3].onClick.AddListener (delegate() {
			OnWingUp (3);
		});

        buttonSell.onClick.AddListener(delegate ()
        {
            // Selling is refused while the hero count is at or below Local_Info.HERO_PLAY_MIN.
            if(HeroManager.i.heroList.Count <= Local_Info.HERO_PLAY_MIN)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(46005), delegate (UIPopup_Button.BUTTON_TYPE type)
                {
                    PopupManager.i.BackPopup();
                });
                return;
            }

            UIPopup_Button_HeroSell.ShowButtonSlotSell(m_stat, delegate (UIPopup_Button.BUTTON_TYPE type)
            {
                PopupManager.i.BackPopup();

                if (type == UIPopup_Button.BUTTON_TYPE.OK || type == UIPopup_Button.BUTTON_TYPE.OK2)
                {
                    // At or above HERO_EQUIP_SELL_ENCHANT wing levels the sale also needs
                    // HERO_SELL_CASH gems; if that check fails, no request is sent.
                    bool isEnchant = m_stat.WING_LEVEL >= Local_Info.HERO_EQUIP_SELL_ENCHANT ? true : false;
                    if (isEnchant == true && MoneyManager.i.Check_Money(MONEY_TYPE.GEM, Local_Info.HERO_SELL_CASH, true) == false)
                        return;

                    // On success the UPDATE and MONEY events refresh other listeners and BackPopup
                    // runs once more, after the confirmation dialog was already backed out; on
                    // failure the error popup is shown.
                    NetManager.i.Net_Equip_To_Inven(ITEM_TYPE.HERO, m_stat.ukey, m_stat.ID, (result) =>
                        {
                            if (result == NET_RESULT.OK)
                            {
                                EventManager.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                                EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                                PopupManager.i.BackPopup();
                            }
                            else
                            {
                                NetManager.i.ErrorPopup(result);
                            }
                        });
                }
            });
        });

        // OnEnable runs before Start on first activation, when listeners and heroinfo are not yet
        // set, so Start flags readiness and calls it once itself.
        bstart = true;
        OnEnable();
    }

    bool bstart;
    void OnEnable()
    {
        if (bstart == false)
            return;

		for (int i = 0; i < WingEnchantText.Length; i++)
		{
			WingEnchantText [i].text = StringManager.GetGUI(2034);
		}

        UpdateMoney();
        EventManager.i.AddEvent(EventManager.EVENT_ACTION.MONEY, UpdateMoney);

        // Each enable starts with only the first wing button visible and the press count reset.
        for (int i = 1; i < buttonWings.Length; i++)
        {
            buttonWings[i].gameObject.SetActive(false);
        }

        this.buttonCount = 0;

        // Tabs show only for a hero with an evolution entry and a non-empty ukey, so the preview
        // built from hero data never shows them.
        bool showTabs = HeroData.i.GetEvolutionData(heroData.hero_evolution_key) != null && !string.IsNullOrEmpty(ukey);

        foreach (GameObject obj in objTabs)
        {
            if (obj.activeInHierarchy != showTabs)
            {
                obj.SetActive(showTabs);
            }
        }
        heroinfo.SetData(m_stat);
    }

    public void OnDisable()
    {
        if(EventManager.IsInstance())
            EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.MONEY, UpdateMoney);
    }

    /// <summary>
    /// Owned hero: keeps the given stat object, marks it as a slot hero and shows the wing and sell
    /// controls.
    /// </summary>
    public void SetData(HeroStat stat)
    {
        ukey = stat.ukey;
        heroID = stat.ID;
        isSlot = true;
        m_stat = stat;
        buttonWings[0].transform.parent.gameObject.SetActive(true);
        buttonSell.gameObject.SetActive(true);
        this.heroData = HeroData.i.GetData(stat.ID);
    }

    public void SetData(int ID)
    {
        this.heroData = HeroData.i.GetData(ID);
        SetData(heroData);
    }

    /// <summary>
    /// Preview without an owned copy: builds a fresh HeroStat at the table's STAR with an empty
    /// ukey, and hides the wing and sell controls.
    /// </summary>
    public void SetData(HeroData.Data data)
    {
        isSlot = false;
        ukey = string.Empty;
        heroID = data.ID;
        heroData = data;

        m_stat = new HeroStat();
        m_stat.ukey = string.Empty;
        m_stat.ID = data.ID;
        m_stat.STAR = heroData.STAR;
        m_stat.UpdateStat();

        if (buttonWings[0].transform.parent.gameObject.activeInHierarchy) {
            buttonWings[0].transform.parent.gameObject.SetActive(false);
        }

        if (buttonSell.gameObject.activeInHierarchy) {
            buttonSell.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Inventory hero: ukey comes from the inventory entry, but the HeroStat built here does not
    /// have its own ukey assigned; the wing and sell controls are hidden.
    /// </summary>
    public void SetData(HeroInven inven)
    {
        ukey = inven.ukey;
        heroID = inven.ID;
        m_stat = null;

        isSlot = false;

        this.heroData = HeroData.i.GetData(inven.ID);

        m_stat = new HeroStat();

        m_stat.ID = inven.ID;
        m_stat.STAR = heroData.STAR;
        m_stat.UpdateStat();

        if (buttonWings[0].transform.parent.gameObject.activeInHierarchy) {
            buttonWings[0].transform.parent.gameObject.SetActive(false);
        }

        if (buttonSell.gameObject.activeInHierarchy) {
            buttonSell.gameObject.SetActive(false);
        }
    }

    void UpdateMoney()
    {
        double medal = MoneyManager.i.GetDouble(MONEY_TYPE.MEDAL);

        // The first wing button is always refreshed, the others only while visible. Each price
        // comes from GetWingdMax for the current WING_LEVEL and step, and a button is greyed when
        // its price exceeds the medal balance.
        for (int i = 0; i < wingMax.Length; i++)
        {
            if (i != 0)
            {
                if (!this.buttonWings[i].gameObject.activeInHierarchy) {
                    continue;
                }
            }

            this.textUps[i].text = wingMax[i].ToString();

            double price = HeroManager.i.GetWingdMax(m_stat.WING_LEVEL, wingMax[i]);

            CustomDouble ct = new CustomDouble(price);
            this.textWings[i].text = ct.toString;

            PopupManager.SetGray(this.buttonWings[i].transform, price > medal, true, 0xFFFFFF);
        }

        double gems = MoneyManager.i.GetDouble(MONEY_TYPE.GEM);
        // The sell button is greyed when WING_LEVEL is at least 100 and gems are below
        // HERO_SELL_CASH.
        PopupManager.SetGray(this.buttonSell.transform, (heroStat.WING_LEVEL >= 100 && Local_Info.HERO_SELL_CASH > gems), true, 0xFFFFFF);
    }

    bool isNetWingUp;
    void OnWingUp(int idx)
    {
        // isNetWingUp blocks new presses until the server answers, and a blocked press does not
        // count toward revealing the extra buttons.
        if (isNetWingUp)
            return;

        int enchant = wingMax[idx];

        double price = HeroManager.i.GetWingdMax(m_stat.WING_LEVEL, enchant);
        if(price >  MoneyManager.i.GetDouble(MONEY_TYPE.MEDAL))
        {
            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(20012), delegate (UIPopup_Button.BUTTON_TYPE type)
            {
                PopupManager.i.BackPopup();
            });
            return;
        }

        // The medal price is sent as the string form of a CustomBigInteger.
        CustomBigInteger medal = new CustomBigInteger(price);

        isNetWingUp = true;
        NetManager.i.Net_Equip_Enchant(ITEM_TYPE.HERO, m_stat.ukey, m_stat.ID, wingMax[idx], medal.ToString(), "0", (result) =>
        {
            if (result == NET_RESULT.OK)
            {
                EventManager.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
            }
            else
            {
                NetManager.i.ErrorPopup(result);
            }

            isNetWingUp = false;
        });

        // Every sent request extends the window to five real seconds after it, whether or not it
        // later succeeds. Time alone does not reset the count, so presses at t=0, 20 and 21 reveal
        // the buttons at t=21, and they hide at t≥26 unless more presses extend the window;
        // presses beyond the third only extend it.
        this.buttonCount += 1;
        this.time = Time.unscaledTime + 5f;
        if (this.buttonCount == 3)
        {
            StartCoroutine("coroutineButton");
            ShowButtonWing();
        }
    }

    float time;
    int buttonCount;

    /// <summary>
    /// Polls once per frame against unscaled time, then resets the count and hides the extra
    /// buttons.
    /// </summary>
    IEnumerator coroutineButton()
    {
        while (this.time > Time.unscaledTime)
        {
            yield return new WaitForEndOfFrame();
        }

        this.buttonCount = 0;

        HideButtonWing();
    }

    void ShowButtonWing()
    {
        for (int i = 1; i < this.buttonWings.Length; i++)
        {
            if(!buttonWings[i].gameObject.activeSelf)
            {
                buttonWings[i].gameObject.SetActive(true);
            }
        }

        // Refreshes all four labels at once, since the extra buttons were just activated, using
        // the shared ct formatter.
        double medal = MoneyManager.i.GetDouble(MONEY_TYPE.MEDAL);
        for (int i = 0; i < wingMax.Length; i++)
        {
            this.textUps[i].text = wingMax[i].ToString();

            double price = HeroManager.i.GetWingdMax(m_stat.WING_LEVEL, wingMax[i]);

            ct.Set(price);
            this.textWings[i].text = ct.toString;

            PopupManager.SetGray(this.buttonWings[i].transform, price > medal, true, 0xFFFFFF);
        }
    }

    void HideButtonWing()
    {
        for (int i = 1; i < this.buttonWings.Length; i++)
        {
            buttonWings[i].gameObject.SetActive(false);
        }
    }
}
