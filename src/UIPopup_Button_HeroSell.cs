/*
 * Sell confirmation for a hero, filled by the static ShowButtonSlotSell right after PopupManager
 * opens it. It shows the hero's name, icon, star grade and wing counts, along with a fixed sell
 * price. It then chooses which confirm button to show by comparing the hero's wing level with a
 * threshold from Local_Info.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Button_HeroSell : UIPopup_Button_Cash
{
public Image imageHero;
public Image imageGrade;
public Text textName;
public Text textWingBuy;
public Text textWingUp;

void Start()
    {
        
    }

public void OnPupupButtonSlotSell(HeroStat stat, System.Action<BUTTON_TYPE> actionClick)
{
    var data = HeroData.i.GetData(stat.ID);
    textMessage.text = StringManager.GetMsg(20020);

    this.actionClick = actionClick;
    textName.text = StringManager.GetText(data.TEXT_ID);

    var Icon_Atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
    imageHero.sprite = Icon_Atlas.GetSprite(data.ICON);

    var Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
    imageCash.sprite = Atlas.GetSprite(StringManager.GetImg(201));
    imageCash.SetNativeSize();

    // The grade sprite is image id 100 plus the hero's star count.
    imageGrade.sprite = Atlas.GetSprite(StringManager.GetImg((int)(100 + data.STAR)));

    var heroDB = HeroData.i.GetHeroDB(stat.ID);

    double medalCnt = heroDB.EQUIP_BUY_MEDAL;
    // The medal cost is truncated to an integer for display.
    textWingBuy.text = ((int)medalCnt).ToString();

    textWingUp.text = stat.WING_COUNT;
    textCash.text = Local_Info.HERO_SELL_CASH.ToString();

    // Reaching the threshold shows buttonOK, and anything below it shows buttonOK2. Example: wing
    // level 3 with a threshold of 5 shows buttonOK2.
    bool check = stat.WING_LEVEL < Local_Info.HERO_EQUIP_SELL_ENCHANT ? false : true;
    buttonOK.gameObject.SetActive(check);
    buttonOK2.gameObject.SetActive(!check);
}

public static void ShowButtonSlotSell(HeroStat stat, System.Action<BUTTON_TYPE> actionClick)
{
    var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Button_HeroSell>(POPUP_TYPE.POPUP_BUTTON_HERO_SELL, false);
    popup.OnPupupButtonSlotSell(stat, actionClick);
}
}
