/*
 * Shows one hero offered in the shop, set through SetData with a HeroBuy, and chooses which ways
 * to obtain it are offered. When result is 2 or more, only the complete mark shows. When
 * money_type is MAX, the hero is obtained through tickets, rewarded ads or gems via
 * UIPopupHeroGet; otherwise a direct buy request goes to the server. Button handlers read
 * hero_buy, so SetData must run before any click. While enabled, a marker object follows the
 * HERO_SHOP_GET open event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

[DisallowMultipleComponent]
public class UIHeroShopItem : MonoBehaviour
{
    public Button buttonHero;
    public Image imageHero;
    public Image imageGrade;
    public Text textName;
    public ObjectArrayActive arrayStar;
    public Image[] imageStats;
    public Text[] textStats;
    public Button buttonBuy;
    public Text textWing;
    public Button buttonTiket;
    public Button buttonAds;
    public Text textTiket;
    public Button buttonFail;
    public Button buttonBuyCash;
    public Text textCash;
    public GameObject objComplete;

    public GameObject objEvent;//도전 가능 이벤트

    private HeroBuy hero_buy;
    private HeroData.Data heroData;

    bool bstart = false;

    void Awake()
    {
        if (objEvent.activeSelf == true) objEvent.SetActive(false);
    }
    void Start( )
    {
        buttonHero.onClick.AddListener(() =>
        {
            var popup = PopupManager.i.ShowPopup<UIPopupHeroInfo>(POPUP_TYPE.POPUP_HERO_INFO, false);
            popup.SetData(hero_buy.ID);
        });

        buttonBuy.onClick.AddListener(OnBuy);

        buttonTiket.onClick.AddListener(() =>
        {
            // With no tickets left, a message popup shows instead of the get popup.
            if (hero_buy.count <= 0)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(43003), (type) => { PopupManager.i.BackPopup(); });
                return;
            }

            var popup = PopupManager.i.ShowPopup<UIPopupHeroGet>(POPUP_TYPE.POPUP_HERO_GET);
            popup.SetData(hero_buy, UIPopupHeroGet.HERO_GET_CASH.TICKET);
        });

        buttonAds.onClick.AddListener(() =>
        {
            if (hero_buy.ads <= 0)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(43003), (type) => { PopupManager.i.BackPopup(); });
                return;
            }

            UnityAdsManager.i.ShowAd((result) =>
            {
                // Only a fully watched ad opens the get popup; a skipped or failed ad does nothing
                // here.
                if (result != ShowResult.Finished) return;
                var popup = PopupManager.i.ShowPopup<UIPopupHeroGet>(POPUP_TYPE.POPUP_HERO_GET);
                popup.SetData(hero_buy, UIPopupHeroGet.HERO_GET_CASH.VIEW_ADS);
            });
        });

        buttonBuyCash.onClick.AddListener(() =>
        {
            // Returns without any prompt when Check_Money reports fewer gems than hero_buy.cash.
            if (MoneyManager.i.Check_Money(MONEY_TYPE.GEM, hero_buy.cash) == false) return;

            UIPopup_Button_Cash.ShowButtonCash(StringManager.GetMsg(30002), MONEY_TYPE.GEM, hero_buy.cash, (type) =>
            {
                PopupManager.i.BackPopup();
                // Either YES or OK2 from the cash popup confirms the gem purchase.
                if (type == UIPopup_Button.BUTTON_TYPE.YES || type == UIPopup_Button.BUTTON_TYPE.OK2)
                {
                    var popup = PopupManager.i.ShowPopup<UIPopupHeroGet>(POPUP_TYPE.POPUP_HERO_GET);
                    popup.SetData(hero_buy, UIPopupHeroGet.HERO_GET_CASH.BLUE_CASH);
                }
            });
        });

        // bstart is set before calling OnEnable so the event hookup runs now. Unity's own OnEnable
        // call, which comes before Start, returned early.
        bstart = true;
        OnEnable();
    }

    void OnBuy( )
    {
        // GEM offers are priced in cash and any other currency in wing, e.g. a wing offer of 50
        // checks for 50 of hero_buy.money_type.
        int price = hero_buy.money_type == MONEY_TYPE.GEM ? hero_buy.cash : hero_buy.wing;
        if (MoneyManager.i.Check_Money(hero_buy.money_type, price)== false) return;

        NetManager.i.Net_Hero_Shop_Buy(hero_buy.index, 2, true, false, (result, success, wing) =>
        {
            if (result == NET_RESULT.SUCCESS)
            {
                // On success the returned wing value becomes the MEDAL balance, and UPDATE and
                // MONEY events let listening screens redraw.
                MoneyManager.i.SetMoney(MONEY_TYPE.MEDAL, wing);
                EventManager.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
            }
            else
                NetManager.i.ErrorPopup(result);
        });
    }

    void OnEnable()
    {
        if (bstart == false) return;

        OnOpenEvent();

        EventManager.i.AddEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);//도전가능 이벤트
    }

    void OnDisable()
    {
        if (EventManager.IsInstance()== true)    EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
    }

    void OnOpenEvent()//도전가능 이벤트
    {
        bool enable = OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_GET);

        if (objEvent.activeInHierarchy != enable) objEvent.SetActive(enable);
    }

    public void SetData(HeroBuy buy)
    {
        hero_buy = buy;
        heroData = HeroData.i.GetData(hero_buy.ID);

        var sprite_atlas = GResourceManager.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageHero.sprite = sprite_atlas.GetSprite(heroData.ICON);

        textName.text = StringManager.GetText(heroData.TEXT_ID);

        var sprite_atlas2 = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        imageGrade.sprite = sprite_atlas2.GetSprite(StringManager.GetImg(10400 + heroData.STAR));
        // Slot 0 shows the attack type. Slot 2 shows whichever defense is higher, and a tie counts
        // as magic. Slot 1 keeps its prefab icon.
        imageStats[0].sprite = sprite_atlas2.GetSprite(heroData.hero_attack_type == DAMAGE_TYPE.PHYSICAL ? "attack_icon" : "magic_attack_icon");
        imageStats[2].sprite = sprite_atlas2.GetSprite(heroData.base_def > heroData.base_magic_def ? "normal_defensr_icon" : "magic_defensr_icon");

        arrayStar.SetArrayActive(hero_buy.STAR);
        textStats[0].text = heroData.base_atk.ToString();
        textStats[1].text = heroData.base_hp.ToString();
        // The shown defense matches the icon above, e.g. base_def 40 and base_magic_def 55 shows
        // 55 with the magic icon.
        textStats[2].text = (heroData.base_def > heroData.base_magic_def ? heroData.base_def : heroData.base_magic_def).ToString();

        // A result of 2 or more counts as obtained and hides every purchase button.
        bool isSuccess = hero_buy.result >= 2;

        if (isSuccess == true)
        {
            buttonBuy.gameObject.SetActive(false);
            buttonTiket.gameObject.SetActive(false);
            buttonAds.gameObject.SetActive(false);
            buttonFail.gameObject.SetActive(false);
            buttonBuyCash.gameObject.SetActive(false);
            objComplete.SetActive(true);
        }
        else
        {
            // MONEY_TYPE.MAX marks an offer with no direct currency price, so it uses the ticket,
            // ad and gem buttons instead of buttonBuy.
            if (hero_buy.money_type == MONEY_TYPE.MAX)
            {
                buttonBuy.gameObject.SetActive(false);
                buttonBuyCash.gameObject.SetActive(true);
                objComplete.SetActive(false);

                // Result 0 keeps the attempt open. Any other result below 2 shows only the fail
                // button next to the gem button.
                if (hero_buy.result == 0)
                {
                    buttonTiket.gameObject.SetActive(hero_buy.count > 0);
                    // The ad button shows only when ads are allowed, no tickets remain and ad uses
                    // are left. For example, count 0 and ads 2 shows it, while count 1 hides it in
                    // favor of the ticket button.
                    buttonAds.gameObject.SetActive(MonoSingleton<ConfigManager>.i.NO_ADS == false && hero_buy.count < 1 && hero_buy.ads > 0);
                    buttonFail.gameObject.SetActive(false);
                    // GUI text 7501 is a format string filled with the remaining and maximum
                    // tickets.
                    textTiket.text = string.Format(StringManager.GetGUI(7501), buy.count, buy.max);
                }
                else
                {
                    buttonTiket.gameObject.SetActive(false);
                    buttonAds.gameObject.SetActive(false);
                    buttonFail.gameObject.SetActive(true);
                }

                textCash.text = buy.cash.ToString("0,0");
            }
            else
            {
                buttonBuy.gameObject.SetActive(true);
                buttonTiket.gameObject.SetActive(false);
                buttonAds.gameObject.SetActive(false);
                buttonBuyCash.gameObject.SetActive(false);
                objComplete.SetActive(false);
                textWing.text = buy.wing.ToString();
            }
        }
    }
}
