/*
 * Renders one Item-shop row and applies its purchase. SetData maps the entry's first option to a
 * skill option and buff type, fills the name, description and event badge, and picks one of two
 * buttons: buttonBuy for ad or gem pricing, or buttonBuy2 for MONEY pricing through InAppManager.
 * Buying through buttonBuy either plays an ad or confirms a gem price, then OnBuy and UseItem
 * apply the buff through ShopManager. SetTime, coroutineTime and TimeUpdate then show a
 * once-a-second countdown on the price label until the buff or ad cooldown ends, after which the
 * ad label returns. The fields stat, type, gold, textMoney and isCoroutine, plus ShopManager's
 * ads_speedx2_date, are shared across these steps.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UIShopItemInfo : MonoBehaviour
{
    public Button buttonBuy;
    public Image imageIcon;
    public Text textName;
    public Text textString;
    public Image imageMoney;
    public Text textCash;

    public Button buttonBuy2;
    public Text textCash2;

    public GameObject objEvent;


    SkillOptionData option;
    ShopData.Data data;
    ShopData.ShopDB shopdb;
    /// <summary>
    /// Set only for option types 515 and 516, as total quest gold times the option value. CASH_GOLD
    /// and ADS_GOLD grant this stored amount.
    /// </summary>
    double gold;

    /// <summary>
    /// Buff state for type, read from ShopManager. For ADS_GOLD its time is an absolute expiry
    /// second; for other types TimeUpdate shows it as remaining seconds.
    /// </summary>
    ShopPremiumStat stat;
    SKILL_GAME_BUFF_TYPE type;

    /// <summary>
    /// Points at textCash2 or textCash, depending on the price type SetData picks. SetTime and
    /// TimeUpdate write through it, so SetData must run before them.
    /// </summary>
    Text textMoney;

    /// <summary>
    /// Set at the end of Start; until then OnEnable returns immediately.
    /// </summary>
    bool bstart;
    bool isbuy = true;

    /// <summary>
    /// True while coroutineTime is looping, so SetTime refreshes the label once instead of starting
    /// a second loop.
    /// </summary>
    bool isCoroutine = false;

	void Start()
    {
        buttonBuy.onClick.AddListener(() => {
            // An ad plays only in two cases: an ad-priced SPEED_X2 whose cooldown date is 0 or
            // already past, or an ADS_GOLD buff with no time left. Every other case goes to the
            // gem confirmation popup.
            bool isPlay = false;
            if (data.cash_type == SHOP_CASH_TYPE.ADS && type == SKILL_GAME_BUFF_TYPE.SPEED_X2)
            {
                if (MonoSingleton<ShopManager>.i.ads_speedx2_date == 0 ||
                    MonoSingleton<ShopManager>.i.ads_speedx2_date < GDateTime.Now.GetTimeSecond())
                    isPlay = true;
            }
            else if(type == SKILL_GAME_BUFF_TYPE.ADS_GOLD)
            {
                // 광고로 얻기 골드 는 시간에 따른 중복셋팅만 방지
                stat = MonoSingleton<ShopManager>.i.GetStat(type);
                if (stat == null || stat.time <= 0)
                {
                    isPlay = true;
                }
            }

            if (isPlay == true)
            {
                MonoSingleton<UnityAdsManager>.i.ShowAd((result) =>
                {
                    // Only a fully watched ad reaches OnBuy; any other ad result grants nothing.
                    if (result == ShowResult.Finished)
                        OnBuy();
                });
            }
            else
            {
                // 구매할건지 물어보기
                string str = string.Format(StringManager.GetMsg(46101), getItemName(false));
                UIPopup_Button_Cash.ShowButtonCash(str, data.get_monytype(), data.cash_value,
                    (type) => {
                        PopupManager.i.BackPopup();
                        if (type == UIPopup_Button.BUTTON_TYPE.OK)
                        {
                            OnBuy();
                        }
                    });
            }
            
        });

        
        buttonBuy2.onClick.AddListener(() =>
        {
            // A purchase limit reached in SetData blocks the in-app purchase without a message.
            if (isbuy == false)
            {
                return;
            }
            InAppManager.i.Buy(data, (result) =>
            {
                // Result 0 redraws the row so the buy count refreshes. Below 0 or above 100 shows
                // the code, and 1 to 100 do nothing here.
                if (result == 0)
                {
                    SetData();
                    EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                }
                else if (result < 0 || 100 < result)
                {
                    UIPopup_Button.ShowButtonOk("error code : " + result,
                        (type) => {
                            PopupManager.i.BackPopup();
                        });
                }
            });
        });

        bstart = true;
        
		// Called by hand because Unity's first OnEnable ran before Start, while bstart was still
		// false.
		OnEnable();
    }
    private void OnEnable()
    {
        // Pool clones are activated before their SetData runs, so this guard keeps that early
        // OnEnable from reading data.
        if (!bstart)
            return;

        if (data.option_type_1[0] == 515 || data.option_type_1[0] == 516)
        {
            MonoSingleton<QuestManager>.i.CheckGoldMax();
            gold = MonoSingleton<QuestManager>.i.totalGold * data.option_value_1[0];
            // Subtracting gold % 1 drops the fraction, so 1234.75 becomes 1234. The SetData call
            // at the end of this method computes gold again from the same product.
            gold -= (gold % 1);
            CustomDouble temp = new CustomDouble(gold);

            textString.text = string.Format(StringManager.GetShop(data.string_table_2), temp.toString);
        }

	    // Unity stops a behaviour's coroutines when it is disabled, so the flag is cleared here to
	    // let SetTime start a fresh countdown.
	    isCoroutine = false;
        if (isbuy == true)
            SetTime();

		SetData();
    }

    public void SetData()
    {
        SetData(data);
    }

    string getItemName(bool bEvent)
    {
        string name = string.Empty;

        // A zero option value uses the name string as it is. Otherwise the value fills its
        // placeholder, and with bEvent the SPEEDX3_TIME_UP event value is appended through GUI
        // string 2203.
        if (data.option_value_1[0] == 0)
        {
            name = StringManager.GetShop(data.string_table_1);
        }
        else
        {
            name = string.Format(StringManager.GetShop(data.string_table_1), data.option_value_1[0]);
            if (bEvent == true)
            {
                name += string.Format(StringManager.GetGUI(2203), OpenEventManager.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.SPEEDX3_TIME_UP));
            }
        }

        return name;
    }
    public void SetData(ShopData.Data data)
    {
        this.data = data;
        shopdb = ShopData.i.GetShopDB(data.order_id);
        option = BuffManager.i.GetSkillOption(data.option_type_1[0]);
        // When no skill option matches, the type is cast from 11, and stat is read for whichever
        // type results.
        type = (SKILL_GAME_BUFF_TYPE)(option == null ? 11 : option.sub_type);
        stat = ShopManager.i.GetStat(type);

        // The badge also shows for SPEED_X3 while the SPEEDX3_TIME_UP event is open, which matches
        // the extra minutes UseItem grants.
        bool bEvent = data.event_ing == 1 ||
            (type == SKILL_GAME_BUFF_TYPE.SPEED_X3 && OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.SPEEDX3_TIME_UP));
        objEvent.SetActive(bEvent);

        isbuy = true;
        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        imageIcon.sprite = atlas.GetSprite(data.icon);

        textName.text = getItemName(bEvent);

        // Applies to any purchase type here. With 2 of 3 bought, "2/3" is appended and isbuy stays
        // true; with 3 of 3, isbuy becomes false.
        if (shopdb != null && shopdb.BUY_NUM_LIMIT > 0)
        {
            int buynum = ShopManager.i.GetInappLimit(shopdb.ORDER_ID);
            textName.text += string.Format("  <color=#a0f0ffff>{0}/{1}</color>", buynum, shopdb.BUY_NUM_LIMIT);
            isbuy = ShopManager.i.GetInappLimit(shopdb.ORDER_ID) < shopdb.BUY_NUM_LIMIT;
        }
	    
	    
        if (data.option_type_1[0] == 515 || data.option_type_1[0] == 516)
        {
            MonoSingleton<QuestManager>.i.CheckGoldMax();
            gold = MonoSingleton<QuestManager>.i.totalGold * data.option_value_1[0];
	        CustomDouble temp = new CustomDouble( gold );

            textString.text = string.Format(StringManager.GetShop(data.string_table_2), temp.toString);
        }
        else
        {
            textString.text = StringManager.GetShop(data.string_table_2);
        }


        // MONEY entries use the in-app button and its text. Ad and gem entries share buttonBuy,
        // with image 8004 for ADS and 8001 otherwise.
        if (data.cash_type == SHOP_CASH_TYPE.MONEY)
        {
            buttonBuy.gameObject.SetActive(false);
            buttonBuy2.gameObject.SetActive(true);
            textMoney = textCash2;
        }
        else
        {
            buttonBuy.gameObject.SetActive(true);
            buttonBuy2.gameObject.SetActive(false);

            imageMoney.sprite = atlas.GetSprite(StringManager.GetImg(data.cash_type == SHOP_CASH_TYPE.ADS ? 8004 : 8001));
            imageMoney.SetNativeSize();
            textMoney = textCash;
        }

	    
		// Ad entries first show GUI label 8101. SetTime then replaces it with a countdown if a
		// cooldown or buff is still running.
		if ( isbuy == true ) {
			textMoney.text = data.cash_type == SHOP_CASH_TYPE.ADS
				? StringManager.GetGUI(8101)
				: data.getPriceString();
			SetTime();
		}
		else {
			textMoney.text = StringManager.GetGUI(40011);
		}
	}

    /// <summary>
    /// Free entries (exprt_type 0) are acted on only when ad-priced, and each ad case rechecks its
    /// timer before UseItem. Gem-priced entries with a non-zero exprt_type first check the GEM
    /// balance, then ask the server, and apply the item only on SUCCESS. Any other combination does
    /// nothing.
    /// </summary>
    void OnBuy()
    {
        // 무료 아이템 구매
        if (data.exprt_type == 0)
        {
            // 광고 보기
            if (data.cash_type == SHOP_CASH_TYPE.ADS)
            {
                // 2배로 돌리기의 경우 시간을 플러스 시간으로 처리
                if (type == SKILL_GAME_BUFF_TYPE.SPEED_X2)
                {
                    // 2배로 돌리기를 몇 번 했든간에 한 번만 가능
                    if (MonoSingleton<ShopManager>.i.ads_speedx2_date == 0 ||
                        MonoSingleton<ShopManager>.i.ads_speedx2_date < GDateTime.Now.GetTimeSecond())
                    {
						// Cleared before UseItem, which writes the new expiry.
						MonoSingleton<ShopManager>.i.ads_speedx2_date = 0;
						this.UseItem();
                    }
                }
                else
                {
                    stat = MonoSingleton<ShopManager>.i.GetStat(type);
                    if (stat == null || stat.time <= 0 )
                    {
                        this.UseItem();
                    }
                }
            }
        }
        // 유료 아이템 구매
        else if (data.cash_type == SHOP_CASH_TYPE.CASH)
        {
            // Returns without a server call when the gem check fails.
            if (MonoSingleton<MoneyManager>.i.Check_Money(MONEY_TYPE.GEM, data.cash_value, true) == false)
            {
                return;
            }

            MonoSingleton<NetManager>.i.Net_Shop_Buy_Item(data.exprt_type, (result) =>
            {
                if (result == NET_RESULT.SUCCESS)
                {
                    this.UseItem();

                    EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                }
                else
                {
                    NetManager.i.ErrorPopup(result);
                }
            });
        }
    }
    /// <summary>
    /// option_value_1[0] is a duration in minutes turned into seconds. A value of 30 gives 1800
    /// seconds, so SPEED_X2 stores now + 1800 as ads_speedx2_date and passes 1800 to SetSpeedX2.
    /// </summary>
    void UseItem()
    {
        SkillOptionData option = MonoSingleton<BuffManager>.i.GetSkillOption(data.option_type_1[0]);
        SKILL_GAME_BUFF_TYPE subType = (SKILL_GAME_BUFF_TYPE)option.sub_type;

        if (subType == SKILL_GAME_BUFF_TYPE.SPEED_X2)
        {
            ShopManager.i.ads_speedx2_date = GDateTime.Now.GetTimeSecond() + (long)data.option_value_1[0] * 60;
            stat = ShopManager.i.SetSpeedX2((long)data.option_value_1[0] * 60);
            
            SetTime();
        }
        else if (subType == SKILL_GAME_BUFF_TYPE.SPEED_X3)
        {
            // While the SPEEDX3_TIME_UP event is open, its value is added as extra minutes before
            // conversion: 30 plus 10 gives 2400 seconds. The (long) cast drops any fraction of a
            // minute first.
            bool bEvent = subType == SKILL_GAME_BUFF_TYPE.SPEED_X3 && OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.SPEEDX3_TIME_UP);
            double dSec = data.option_value_1[0];

            if (bEvent == true)
            {
                dSec += OpenEventManager.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.SPEEDX3_TIME_UP);
            }

            stat = ShopManager.i.SetSpeedX3((long)(dSec) * 60);
        }
        else if (subType == SKILL_GAME_BUFF_TYPE.DAMAGE_X10)
        {
            stat = ShopManager.i.SetDamageX10((long)data.option_value_1[0] * 60);
            
            CharacterManager.i.UpdateDamageUpX10();
        }
        else if (subType == SKILL_GAME_BUFF_TYPE.CASH_GOLD)
        {
            // Grants the gold computed in SetData or OnEnable; no timer is set.
            MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, gold);
        }
        else if (subType == SKILL_GAME_BUFF_TYPE.ADS_GOLD)
        {
            // 광고로 얻기 골드 는 시간에 따른 중복셋팅만 방지
                stat = MonoSingleton<ShopManager>.i.SetStat(SKILL_GAME_BUFF_TYPE.ADS_GOLD, 0, GDateTime.Now.GetTimeSecond() + (long)(data.option_value_1[0] * 60));
                // The ADS_GOLD stat stores an absolute expiry, now plus the option minutes times
                // 60. SetTime starts the countdown before the gold is added.
                SetTime();
                MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, gold);
        }
	    
	    
    }

    /// <summary>
    /// For ad entries, chooses between the ad label and a countdown. SPEED_X2 looks at
    /// ads_speedx2_date and resets an expired date to 0, while other types look at stat.time. If a
    /// coroutine is already running it gets a single TimeUpdate instead of a second loop. Non-ad
    /// entries just show their price.
    /// </summary>
    void SetTime()
    {
        if (data.cash_type == SHOP_CASH_TYPE.ADS)
        {
            bool timeOn = true;
            if (type == SKILL_GAME_BUFF_TYPE.SPEED_X2)
            {
                if (MonoSingleton<ShopManager>.i.ads_speedx2_date <= 0 ||
                   MonoSingleton<ShopManager>.i.ads_speedx2_date < GDateTime.Now.GetTimeSecond())
                {
                    textMoney.text = StringManager.GetGUI(8101);
                    MonoSingleton<ShopManager>.i.ads_speedx2_date = 0;
                    timeOn = false;
                }
            }
            else
            {
                if (stat == null || stat.time <= 0)
                {
                    timeOn = false;
                    textMoney.text = StringManager.GetGUI(8101);
                }
            }

            if (timeOn == true)
            {
                if (isCoroutine == false)
                    StartCoroutine("coroutineTime");
                else
                    TimeUpdate();
                // 시간정보 출력 동작
            }
        }
        else
        {
            textMoney.text = data.getPriceString();
        }
    }


	IEnumerator coroutineTime()
	{
        // With no stat the countdown never starts and isCoroutine stays false.
        if (stat == null)
            yield break;
        
		isCoroutine = true;
		while (isCoroutine == true)
		{
			if (TimeUpdate() == false)
				break;

			// Updates the label once per second. When TimeUpdate reports the end, the closing
			// SetTime puts the ad label back.
			yield return new GWaitForUnscaleSeconds(1f);
		}

		isCoroutine = false;

        SetTime();
	}

    /// <summary>
    /// Returns false once the timer has ended, clearing the stored expiry for SPEED_X2 and
    /// ADS_GOLD. Remaining seconds print as minutes:seconds, so 125 gives "02:05"; past 99 minutes
    /// the minute field just grows.
    /// </summary>
    bool TimeUpdate()
    {
        // 시간 정보 갱신
        if (stat.time <= 0)
        {
            return false;
        }

        if (type == SKILL_GAME_BUFF_TYPE.SPEED_X2)
        {
            if (MonoSingleton<ShopManager>.i.ads_speedx2_date <= GDateTime.Now.GetTimeSecond())
            {
                MonoSingleton<ShopManager>.i.ads_speedx2_date = 0;
                return false;
            }
            long time = (MonoSingleton<ShopManager>.i.ads_speedx2_date - GDateTime.Now.GetTimeSecond());
            textMoney.text = string.Format("{0:00}:{1:00}", (int)(time / 60), (int)(time % 60));
        }
        else if (type == SKILL_GAME_BUFF_TYPE.ADS_GOLD)
        {
            if (stat.time <= GDateTime.Now.GetTimeSecond())
            {
                stat.time = 0;
                return false;
            }
            long time = (stat.time - GDateTime.Now.GetTimeSecond());
            textMoney.text = string.Format("{0:00}:{1:00}", (int)(time / 60), (int)(time % 60));
        }
        else
        {
            // For these types stat.time is shown directly as remaining seconds, not subtracted
            // from the current time.
            textMoney.text = string.Format("{0:00}:{1:00}", (int)(stat.time / 60), (int)(stat.time % 60));
        }

        return true;
    }
}
