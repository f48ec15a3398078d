/*
 * Hero purchase confirmation built on the cash popup: it adds the hero's name, icon and star grade
 * to the price, all taken from HeroData for the given id. The Inven variant opens a separate popup
 * type and greys the buy button through PopupManager.SetGray when slot is false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using DG.Tweening;

public class UIPopup_Button_HeroBuy : UIPopup_Button_Cash
{
	public Image imageHero;			// Atlas Img
	public Image imageGrade;		// Atlas Img ( 1 = 1Star )
	public Text textName;			// 큰 Atlas 대신에 작은 Text 를 사용

	public UIPopup_Button_HeroBuy()
	{
	}

	void Start()
	{

	}

	public void OnPupupButtonSlotBuy(int heroID, MONEY_TYPE type, int cash, Action<BUTTON_TYPE> actionClick)
	{
		HeroData.Data hData = HeroData.i.GetData(heroID);
		// The message is always GetMsg(20004), whatever the hero; the hero data supplies the name
		// text id, icon name and star count.
		textMessage.text = StringManager.GetMsg(20004);
		textCash.text = cash.ToString();
		this.actionClick = actionClick;

		textName.text = StringManager.GetText(hData.TEXT_ID);

		SpriteAtlas atlasHero = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
		imageHero.sprite = atlasHero.GetSprite(hData.ICON);


		SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
		imageCash.sprite = atlas.GetSprite(StringManager.GetImg(200 + (int)type));
		imageCash.SetNativeSize();

		// The grade sprite key is GetImg of 100 plus STAR, so a 3-star hero reads key 103; it
		// comes from MainUI_Atlas, not the hero atlas.
		imageGrade.sprite = atlas.GetSprite(StringManager.GetImg(100 + hData.STAR));
	}

	public void OnPupupButtonSlotBuyInven(bool slot, int heroID, MONEY_TYPE type, int cash, Action<BUTTON_TYPE> actionClick)
	{
		OnPupupButtonSlotBuy( heroID,  type,  cash,  actionClick);

		PopupManager.SetGray(buttonOK.transform, !slot, true,0xffffff);
	}


	public static void ShowButtonSlotBuy(int heroID, MONEY_TYPE type, int cash, Action<BUTTON_TYPE> actionClick)
    {
        UIPopup_Button_HeroBuy ui = PopupManager.i.ShowPopup<UIPopup_Button_HeroBuy>(POPUP_TYPE.POPUP_BUTTON_HERO_BUY, false);
        ui.OnPupupButtonSlotBuy(heroID, type, cash, actionClick);
    }

    // 인벤토리 사용시, 슬롯이 꽉 차서 AddInventory 가 없을 경우 구매 버튼 회색 처리 ( 구매 불가능 )
    public static void ShowButtonSlotBuyInven(bool slot, int heroID, MONEY_TYPE type, int cash, Action<BUTTON_TYPE> actionClick)
    {
        UIPopup_Button_HeroBuy ui = PopupManager.i.ShowPopup<UIPopup_Button_HeroBuy>(POPUP_TYPE.POPUP_BUTTON_HERO_BUY_INVEN, false);
        ui.OnPupupButtonSlotBuyInven(slot, heroID, type, cash, actionClick);
    }
}
