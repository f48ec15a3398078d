/*
 * Shows one row of the hero inventory list. SetData fills icons, name, count, stats and the medal
 * price, and grays the buy button when the held medals are below the price. The buy button asks
 * for confirmation, then asks the server to move this hero from inventory to equipment. On success
 * it raises UPDATE so the parent list rebuilds, plus MONEY. Every frame the row hides its objBox
 * while it lies outside the scroll viewport.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIHeroInvenItem : MonoBehaviour
{
    public GameObject objBox;

    public Button buttonHero;
    public Image imageHero;
    public Image imageGrade;
    public Text textName;
    public ObjectArrayActive arrayStar;
    public Text textCount;
    public Image[] imageStats;
    public Text[] textStats;

    public Button buttonBuy;
    public Text textWing;

    HeroInven hero_inven;
    HeroData.Data heroData;

    RectTransform rect;
    RectTransform rectContent;
    RectTransform rectViewPort;

    private void Awake()
    {
        // Expects the hierarchy viewport, then content, then this row, all as RectTransforms;
        // otherwise these casts throw.
        rect = (RectTransform)transform;
        rectContent = (RectTransform)transform.parent;
        rectViewPort = (RectTransform)rectContent.parent;
    }

    private void Start()
    {
        buttonHero.onClick.AddListener(() =>
        {
            UIPopupHeroInfo popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupHeroInfo>(POPUP_TYPE.POPUP_HERO_INFO);
            popup.SetData(hero_inven);
        });

        buttonBuy.onClick.AddListener(() =>
        {
            // When isSlot is false, a message popup replaces the purchase flow.
            if (MonoSingleton<HeroManager>.i.isSlot)
            {
                HeroData.HeroDB db = HeroData.i.GetHeroDB(heroData.ID);
                // The price is read again from the hero table at click time, not taken from the
                // displayed text.
                int cash = db.EQUIP_BUY_MEDAL;

                UIPopup_Button_HeroBuy.ShowButtonSlotBuy(heroData.ID, MONEY_TYPE.MEDAL, cash, (UIPopup_Button.BUTTON_TYPE type) =>
                {
                    // The confirmation popup is closed on either answer; only LEFT_RIGHT_YES sends
                    // the request.
                    MonoSingleton<PopupManager>.i.BackPopup();
                    if (type == UIPopup_Button.BUTTON_TYPE.LEFT_RIGHT_YES)
                    {
                        MonoSingleton<NetManager>.i.Net_Inven_To_Equip(ITEM_TYPE.HERO, hero_inven.ukey, hero_inven.ID, (NET_RESULT result) =>
                         {
                             if (result == NET_RESULT.SUCCEED)
                             {
                                 MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                                 MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                             }
                             else
                                 MonoSingleton<NetManager>.i.ErrorPopup(result);
                         });
                    }
                });
            }
            else
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(20003), (type) =>
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
            }

        });
    }

    private void Update()
    {
        float height = rect.rect.height;
        float yPos = rect.anchoredPosition.y * -1f;
        // Gives the row's top edge measured downward from the viewport top. Example: a 100-high
        // row at anchored y -300 with the content at y 250 sits at 50, which is visible in a
        // 400-high viewport. With the content at y 450 it sits at -150, and -150 + 100 < 0 hides
        // it.
        float localYpos = yPos - rectContent.localPosition.y;

        float viewHeight = rectViewPort.rect.height;

        bool bActive = true;
        // The row counts as visible if any part of it overlaps the viewport, edges included.
        if (localYpos + height < 0 || localYpos > viewHeight)
            bActive = false;

        // Only objBox is toggled, so the row keeps its place in the layout while offscreen.
        if (bActive != objBox.activeInHierarchy)
            objBox.SetActive(bActive);
    }

    public void SetData(HeroInven inven, int count)
    {
        hero_inven = inven;

        heroData = HeroData.i.GetData(inven.ID);

        SpriteAtlas atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageHero.sprite = atlas.GetSprite(heroData.ICON);

        textName.text = StringManager.GetText(heroData.TEXT_ID);

        // For example, a count of 3 shows as "[+3]".
        textCount.text = string.Format("[+{0}]", count);

        SpriteAtlas uiatlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        // The sprite name is looked up under 10400 plus the star count; for example, 3 stars reads
        // 10403.
        imageGrade.sprite = uiatlas.GetSprite(StringManager.GetImg(10400 + heroData.STAR));

        imageStats[0].sprite = uiatlas.GetSprite(heroData.hero_attack_type == DAMAGE_TYPE.PHYSICAL ? "attack_icon" : "magic_attack_icon");
        // The defense icon and value follow whichever defense is higher; on a tie the magic
        // defense is used.
        imageStats[2].sprite = uiatlas.GetSprite(heroData.base_def > heroData.base_magic_def ? "normal_defensr_icon" : "magic_defensr_icon");

        arrayStar.SetArrayActive(heroData.STAR);

        textStats[0].text = heroData.base_atk.ToString();
        textStats[1].text = heroData.base_hp.ToString();
        textStats[2].text = (heroData.base_def > heroData.base_magic_def ? heroData.base_def : heroData.base_magic_def).ToString();

        double have = MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.MEDAL);

        HeroData.HeroDB db = HeroData.i.GetHeroDB(inven.ID);
        double wing = db.EQUIP_BUY_MEDAL;

        textWing.text = wing.ToString();

        // Grays only when the price exceeds the held medals; an exact match stays normal.
        PopupManager.SetGray(buttonBuy.transform, wing > have);
    }
}
