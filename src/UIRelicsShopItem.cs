/*
 * Shop entry for one relic. SetData fills the icon, grade, name, one or two skill lines and one or
 * two price slots from RelicsData, and UpdateButton writes the price amounts. Tapping the relic
 * opens its info popup. Tapping buy checks owned materials against both prices, then shows a
 * purchase popup and sends the buy request through NetManager, raising UPDATE on success.
 * GetHerosName turns TARGET_TRIBE flags into GUI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRelicsShopItem : MonoBehaviour {
	public Button buttonRelic;
	public Image imageRelic;
	public Image imageGrade;

	public Text TextName;
	public Text[] TextSkills;

	public Button		buttonBuy;
	public Image[]		imageIcons;
	public Text[]		textMaterials;

	RelicsBuy	relicsBuy;
	RelicsData.Data relicsData;
	bool bstart = false;

	void Start () {
		buttonRelic.onClick.AddListener(() => {
			UIPopupRelicsInfo popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupRelicsInfo>(POPUP_TYPE.POPUP_RELICS_INFO);
			popup.SetData(relicsBuy);
		});
		buttonBuy.onClick.AddListener(() => {
			RelicsData.RelicsDB db = RelicsData.i.GetRelicsDB(relicsBuy.ID);
			// The second price counts only when its type lies strictly between NONE and MAX.
			// Lacking either price is enough to block the buy with a message.
			bool bLacking = db.EQUIP_BUY_NUM_CASH_1 > MonoSingleton<MaterialManager>.i.GetMaterial(db.EQUIP_BUY_TYPE_CASH_1);
			if(db.EQUIP_BUY_TYPE_CASH_2 > MATERIAL_TYPE.NONE && db.EQUIP_BUY_TYPE_CASH_2 < MATERIAL_TYPE.MAX)
			{
				bLacking |= db.EQUIP_BUY_NUM_CASH_2 > MonoSingleton<MaterialManager>.i.GetMaterial(db.EQUIP_BUY_TYPE_CASH_2);
			}
			if(bLacking)
			{
				UIPopup_Button.ShowButtonOk(StringManager.GetMsg(20050), (type) => {
					MonoSingleton<PopupManager>.i.BackPopup();
				});
			}
			else
			{
				// The purchase popup receives RelicsManager's isSlot and the relic ID, and the
				// button it returns decides what follows.
				UIPopup_Button_RelicsBuy.ShowButtonSlotBuyInven(MonoSingleton<RelicsManager>.i.isSlot, relicsBuy.ID, (type) => {
					MonoSingleton<PopupManager>.i.BackPopup();
					// CANCEL sends nothing. Any other answer sends the request, passing true for
					// OK2 and false otherwise.
					if(type != UIPopup_Button.BUTTON_TYPE.CANCEL)
					{
						MonoSingleton<NetManager>.i.Net_Relics_Shop_Buy(relicsBuy.ID, type == UIPopup_Button.BUTTON_TYPE.OK2, (result) => {
							if(result == NET_RESULT.SUCCESS)
							{
								// Relic buffs are rebuilt only for OK, not for OK2.
								if(type == UIPopup_Button.BUTTON_TYPE.OK)
								{
									MonoSingleton<BuffManager>.i.UpdateRelicsBuffList();
								}
								// UPDATE tells listening UI to redraw, and the purchase is then
								// reported to GooglePlayServiceManager; a failed result shows
								// NetManager's error popup instead.
								MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
                                GooglePlayServiceManager.i.RelicsBuy();
							}
							else
								MonoSingleton<NetManager>.i.ErrorPopup(result);
						});
					}
				});
			}
		});
	}

	private void OnEnable()
	{
		if(!bstart)
			return;
		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, UpdateButton);
	}

	private void OnDisable()
	{
		if(MonoSingleton<EventManager>.IsInstance())
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, UpdateButton);
	}

	public void SetData(RelicsBuy stat)
	{
		relicsBuy = stat;
		relicsData = RelicsData.i.GetData(stat.ID);

		var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
		imageRelic.sprite = atlas.GetSprite(relicsData.ICON);

		var atlas1 = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
		// The grade sprite is image id 10500 plus grad.
		imageGrade.sprite = atlas1.GetSprite(StringManager.GetImg(10500 + relicsData.grad));

		TextName.text = StringManager.GetText(relicsData.TEXT_ID);
		TextSkills[0].text = string.Format(StringManager.GetSkill(relicsData.skill_string[0]), relicsData.skill_value[0]);
		// A zero second skill hides its line; the first skill line is always written.
		if(relicsData.SKILL[1] == 0)
			TextSkills[1].gameObject.SetActive(false);
		else
		{
			TextSkills[1].gameObject.SetActive(true);
			TextSkills[1].text = string.Format(StringManager.GetSkill(relicsData.skill_string[1]), relicsData.skill_value[1]);
		}

		RelicsData.RelicsDB db = RelicsData.i.GetRelicsDB(relicsBuy.ID);
		// Price icons are image id 500 plus the material type's number.
		imageIcons[0].sprite = atlas1.GetSprite(StringManager.GetImg(500 + (int)db.EQUIP_BUY_TYPE_CASH_1));
        // The second price slot is hidden by hiding the icon's parent when its type is NONE or
        // MAX.
        if (db.EQUIP_BUY_TYPE_CASH_2 == MATERIAL_TYPE.NONE || db.EQUIP_BUY_TYPE_CASH_2 == MATERIAL_TYPE.MAX)
            imageIcons[1].transform.parent.gameObject.SetActive(false);
        else
        {
            imageIcons[1].transform.parent.gameObject.SetActive(true);
            imageIcons[1].sprite = atlas1.GetSprite(StringManager.GetImg(500 + (int)db.EQUIP_BUY_TYPE_CASH_2));
        }

		UpdateButton();
	}

	public void UpdateButton()
	{
		RelicsData.RelicsDB db = RelicsData.i.GetRelicsDB(relicsBuy.ID);
		// Only the amounts are written here, since the icons are set in SetData. The second amount
		// is written only for a type between NONE and MAX.
		CustomDouble mat = new CustomDouble(db.EQUIP_BUY_NUM_CASH_1);
		textMaterials[0].text = mat.toString;

        if (db.EQUIP_BUY_TYPE_CASH_2 > MATERIAL_TYPE.NONE && db.EQUIP_BUY_TYPE_CASH_2 < MATERIAL_TYPE.MAX)
        {
            mat = new CustomDouble(db.EQUIP_BUY_NUM_CASH_2);
            textMaterials[1].text = mat.toString;
        }
    }

	/// <summary>
	/// Checks HUMAN, DEMON, UNDEAD and FURRY in that order with a bitwise AND; with no flag set, it
	/// returns an empty string.
	/// </summary>
	public string GetHerosName(TARGET_TRIBE tribe)
	{
		string name = string.Empty;
		if((tribe & TARGET_TRIBE.HUMAN) == TARGET_TRIBE.HUMAN)
			name = StringManager.GetGUI(4001);
		if((tribe & TARGET_TRIBE.DEMON) == TARGET_TRIBE.DEMON)
		{
			if(!string.IsNullOrEmpty(name))
				name += " ";
			name = StringManager.GetGUI(4002);
		}
		if((tribe & TARGET_TRIBE.UNDEAD) == TARGET_TRIBE.UNDEAD)
		{
			if(!string.IsNullOrEmpty(name))
				name += " ";
			name = StringManager.GetGUI(4003);
		}
		if((tribe & TARGET_TRIBE.FURRY) == TARGET_TRIBE.FURRY)
		{
			if(!string.IsNullOrEmpty(name))
				name += " ";
			name = StringManager.GetGUI(4004);
		}
		return name;
	}
}
