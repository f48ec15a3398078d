/*
 * Shows one ruby shop entry and runs its purchase. SetData stores the entry and fills the icon,
 * price, titles and buy/owned state. The buy button checks rubies, asks for confirmation, then
 * OnBuy sends the purchase. On success, gacha results appear after a muted, delayed sound
 * sequence, while other items open an info popup at once and re-run SetData. Items carries the
 * server's item list from the purchase callback to the delayed display.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShopRubyItem : MonoBehaviour
{
    public Image imageIcon;
    public Text textTitle;
    public Text textString;

    public Image imageMoney;
    public Text textMoney;

    public Button buttonBuy;

    public GameObject objComplete;

    public Button buttonInfo;

    public GameObject objEvent;

    /// <summary>
    /// Set only by the public SetData; the Start handlers read it, so SetData must run before any
    /// click.
    /// </summary>
    private ShopData.Data data;

    /// <summary>
    /// Purchase result list, kept so the delayed coroutine can show it.
    /// </summary>
    private List<NetManager.ITEM_SHOP_HONOR_BUY_INFO_RESPONSE.ITEM_ADD_INFO_DATA> Items;

    void Start()
    {
        buttonBuy.onClick.AddListener(() =>
        {
            // When the ruby check fails, no confirmation popup opens.
            if (!MonoSingleton<MoneyManager>.i.Check_Money(MONEY_TYPE.RUBY, data.cash_value, true))
            {                
                return;
            }
            string msg = string.Format(StringManager.GetMsg(46101), getItemName());
            UIPopup_Button_Cash.ShowButtonCash(msg, data.get_monytype(), data.cash_value, (type) =>
            {
                // The confirmation popup is closed for any choice, and the purchase goes ahead
                // only on OK.
                MonoSingleton<PopupManager>.i.BackPopup();
                if( type == UIPopup_Button.BUTTON_TYPE.OK)
                {
                    this.OnBuy();
                }
            });
        });

        buttonInfo.onClick.AddListener(() =>
        {
            // The info popup exists only for Relics, which matches SetData making buttonInfo
            // interactable only for that type.
            if (data.item_type == SHOP_ITEM.Relics)
            {
                var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupRelicsInfo>(POPUP_TYPE.POPUP_RELICS_INFO, false);
                popup.SetData(data.item_index);
            }
        });
    }

    private void SetData()
    {
        // Re-applies the stored entry after a purchase; an owned relic then hides the buy button
        // and shows objComplete.
        SetData(data);
    }
    private void OnBuy()
    {
        MonoSingleton<NetManager>.i.Net_Shop_Buy_Ruby(data.exprt_type, (result, items) =>
        {
            if (result == NET_RESULT.SUCCESS)
            {
                switch (data.item_type)
                {
                    case SHOP_ITEM.Relics_Gacha:
                    case SHOP_ITEM.Hero_Gacha:
                        //GachaPopup Show
                        MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Gacha", false);
                        Items = items;

                        //sound off
                        bool mouteBGM = MonoSingleton<SoundManager>.i.IsMuteBGM;
                        MonoSingleton<SoundManager>.i.IsMuteBGM = true;
                        bool mouteSound = MonoSingleton<SoundManager>.i.IsMutSound;
                        MonoSingleton<SoundManager>.i.IsMutSound = true;

                        MonoSingleton<SoundManager>.i.PlayOneDelayTime(1, new Sound_Info(SOUND_TYPE.UI, "gacha sound", false));
                        StartCoroutine( coroutineShowItem(4.5f, delegate {
                            //sound on
                            MonoSingleton<SoundManager>.i.IsMuteBGM = mouteBGM;
                            MonoSingleton<SoundManager>.i.IsMutSound = mouteSound;
                        }));

                        break;
                    case SHOP_ITEM.Relics:
                    case SHOP_ITEM.Hero:
                    default:
                        SetItem(items);
                        // Only this branch refreshes the entry; the gacha branch does not call
                        // SetData.
                        SetData();
                        break;
                }
                // MONEY is raised after either success branch, while the gacha display is still
                // pending.
                MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
            }
            else
            {
                MonoSingleton<NetManager>.i.ErrorPopup(result);
            }
        });
    }


    private string getItemName()
    {
       // Gacha names come from the shop table via string_table_2; all other types read the text
       // table via string_table_1.
       switch(data.item_type)
        {
            case SHOP_ITEM.Relics_Gacha:
            case SHOP_ITEM.Hero_Gacha:
                return StringManager.GetShop(data.string_table_2);
            default:
                return StringManager.GetText(data.string_table_1);
        }
    }


    public void SetData(ShopData.Data data)
    {
        this.data = data;

        var atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        // The currency icon's string id is 8000 plus the cash type value; a cash_type of 1 reads
        // GetImg(8001).
        imageMoney.sprite = atlas.GetSprite(StringManager.GetImg(8000 + (int)data.cash_type));
        imageMoney.SetNativeSize();
        textMoney.text = data.getPriceString();

        // Only an event_ing of exactly 1 shows the event marker.
        var isEvent = data.event_ing == 1;
        if (objEvent.activeInHierarchy != isEvent)
            objEvent.SetActive(isEvent);


        switch (data.item_type)
        {
            case SHOP_ITEM.Relics_Gacha:
            case SHOP_ITEM.Hero_Gacha:
                
                // Gacha icons come from MainUI_Atlas and have no subtitle; other types switch to
                // Img_Atlas and add a shop subtitle.
                imageIcon.sprite = atlas.GetSprite(data.icon);
                textTitle.text = getItemName();
                textString.text = string.Empty;
                break;
            case SHOP_ITEM.Relics:
            case SHOP_ITEM.Hero:
            default:

                atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
                imageIcon.sprite = atlas.GetSprite(data.icon);
                textTitle.text = getItemName();
                textString.text = StringManager.GetShop(data.string_table_2);
                break;
        }
        
        if (data.item_type == SHOP_ITEM.Relics)
        {
            // A relic that is already owned shows objComplete instead of the buy button.
            bool have = MonoSingleton<RelicsManager>.i.IsRelics(data.item_index);

            buttonBuy.gameObject.SetActive(!have);
            objComplete.SetActive(have);
            buttonInfo.interactable = true;
        }
        else
        {
            buttonBuy.gameObject.SetActive(true);
            objComplete.SetActive(false);
            buttonInfo.interactable = false;
        }
    }



    private System.Collections.IEnumerator coroutineShowItem(float time, Action action)
    {
        // Realtime waiting keeps the delay at 4.5 seconds whatever Time.timeScale is.
        yield return new WaitForSecondsRealtime(time);

        // Sound is restored before the popup opens, so the popup plays with the player's previous
        // mute settings.
        action();
        SetItem(Items);
    }

    private void ShowItem()
    {
        // Closes the current popup, then shows the stored purchase result.
        MonoSingleton<PopupManager>.i.BackPopup();
        SetItem(Items);
    }


    private void SetItem(List<NetManager.ITEM_SHOP_HONOR_BUY_INFO_RESPONSE.ITEM_ADD_INFO_DATA> items)
    {
        // Only the first entry is shown, so the list must be non-empty. CATEGORY 1 opens hero info
        // and 2 opens relic info, while any other value opens nothing. EQUIP 0 reads inventory
        // data and anything else reads stat data.
        var data = items[0];

        if (data.CATEGORY == 1)  //hero
        {
            var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupHeroInfo>(POPUP_TYPE.POPUP_HERO_INFO, false);
            if (data.EQUIP == 0)
            {
                var heroInven = MonoSingleton<HeroManager>.i.GetHeroInven(data.UKEY);
                popup.SetData(heroInven);
            }
            else
            {
                var herostat = MonoSingleton<HeroManager>.i.GetHeroStat(data.UKEY);
                popup.SetData(herostat);
            }
        }
        else if (data.CATEGORY == 2) //relics
        {
            var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupRelicsInfo>(POPUP_TYPE.POPUP_RELICS_INFO, false);
            if (data.EQUIP == 0)
            {
                var relicsInven = MonoSingleton<RelicsManager>.i.GetRelicsInven(data.UKEY);
                popup.SetData(relicsInven);
            }
            else
            {
                var relicsStat = MonoSingleton<RelicsManager>.i.GetRelicsStat(data.UKEY);
                popup.SetData(relicsStat);
            }
        }
    }
}
