/*
 * Shows one owned relic in an inventory list and lets the player move it into an equip slot by
 * paying its listed price. SetData stores the RelicsInven entry and looks up its table row. It
 * fills the icon, grade, name, skill texts and price icons, then calls UpdateButton to write the
 * price amounts. Both buttons wired in Start act on that stored entry. A purchase checks
 * RelicsManager.isSlot and the owned amounts, asks for confirmation, sends the equip request and
 * broadcasts UPDATE and MONEY on success.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;

/// <summary>
/// 유물 리스트 아이템
/// </summary>
public class UIRelicsInvenItem : MonoBehaviour
{
	public Button buttonRelic;

	public Image imageRelic;
	public Image imageGrade;

	public Text textName;
	public Text textCount;

	public Text[] TextSkills;

	public Button buttonBuy;
	public Image[] imageIcons;
	public Text[] textMaterials;

	/// <summary>
	/// Entry passed to SetData; the click handlers and UpdateButton read its ID and ukey from here.
	/// </summary>
	private RelicsInven relicsInven;
	/// <summary>
	/// Table row for relicsInven.ID, used for the icon, grade, name and skill texts.
	/// </summary>
	private RelicsData.Data relicsData;

	private bool bstart = false;



	/// <summary>
	/// 생성자
	/// </summary>
	public UIRelicsInvenItem()
	{

	}


	void Start()
	{
		buttonRelic.onClick.AddListener(() =>
		{
			// Opens the relic info popup and hands it the stored inventory entry.
			UIPopupRelicsInfo ui = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupRelicsInfo>(POPUP_TYPE.POPUP_RELICS_INFO, false);
			ui.SetData(relicsInven);
		});

		buttonBuy.onClick.AddListener(() =>
		{
			//slot으로 살 것인지
			if (MonoSingleton<RelicsManager>.i.isSlot == true)
			{
				//돈이 충분한지~
				RelicsData.RelicsDB relicsDB = RelicsData.i.GetRelicsDB(relicsInven.ID);
				// The first price is always checked; the second check below joins it.
				bool bClose = relicsDB.EQUIP_BUY_NUM_CASH_1 > MonoSingleton<MaterialManager>.i.GetMaterial(relicsDB.EQUIP_BUY_TYPE_CASH_1);

				// A second price counts only when its material type lies strictly between
				// GEM_SILVER and PORTAL_BLUE in enum order; the |= makes either shortfall enough
				// to refuse.
				if (relicsDB.EQUIP_BUY_TYPE_CASH_2 > MATERIAL_TYPE.GEM_SILVER && relicsDB.EQUIP_BUY_TYPE_CASH_2 < MATERIAL_TYPE.PORTAL_BLUE)
				{
					bClose |= relicsDB.EQUIP_BUY_NUM_CASH_2 > MonoSingleton<MaterialManager>.i.GetMaterial(relicsDB.EQUIP_BUY_TYPE_CASH_2);
				}

				// A shortfall shows message 20050 and stops there; otherwise a confirmation popup
				// opens, and any answer but CANCEL sends the equip request.
				if (bClose == true)
				{
					UIPopup_Button.ShowButtonOk(StringManager.GetMsg(20050), (type) =>
					{
						MonoSingleton<PopupManager>.i.BackPopup();
					});
				}
				else
				{
					UIPopup_Button_RelicsBuy.ShowButtonSlotBuy(relicsData.ID, (type) =>
					{
						MonoSingleton<PopupManager>.i.BackPopup();

						if (type != UIPopup_Button.BUTTON_TYPE.CANCEL)
						{
							// Server request that moves this relic, identified by ukey and ID,
							// from inventory to equip; on success UPDATE lets listeners redraw
							// their lists and MONEY lets them redraw currency.
							MonoSingleton<NetManager>.i.Net_Inven_To_Equip(ITEM_TYPE.RELICS, relicsInven.ukey, relicsInven.ID, (result) =>
							{
								if (result == NET_RESULT.SUCESS)
								{
									MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
									MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
								}
								else
								{
									MonoSingleton<NetManager>.i.ErrorPopup(result);
								}
							});
						}
					});
				}
			}
			else
			{
				// When isSlot is false there is no slot to buy into, so the player only gets
				// message 20043.
				UIPopup_Button.ShowButtonOk(StringManager.GetMsg(20043), (type) =>
				{
					MonoSingleton<PopupManager>.i.BackPopup();
				});
			}
		});
	}


	void OnEnable()
	{
		if (bstart == false)
			return;

		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, UpdateButton);
	}


	void OnDisable()
	{
		// RemoveEvent runs only when IsInstance reports an EventManager, so the removal is skipped
		// when none exists.
		if (MonoSingleton<EventManager>.IsInstance() == true)
		{
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, UpdateButton);
		}
	}

	public void SetData(RelicsInven inven, int count = 0)
	{
		relicsInven = inven;
		relicsData = RelicsData.i.GetData(inven.ID);

		// The relic icon comes from the image atlas loaded through GResourceManager, while the
		// grade and price icons come from MainUI_Atlas.
		UnityEngine.U2D.SpriteAtlas atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
		imageRelic.sprite = atlas.GetSprite(relicsData.ICON);
		UnityEngine.U2D.SpriteAtlas atlas2 = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
		// The grade sprite name is looked up by 10500 plus the grade, so grad 3 gives
		// GetImg(10503).
		imageGrade.sprite = atlas2.GetSprite(StringManager.GetImg(10500 + relicsData.grad));

		textName.text = StringManager.GetText(relicsData.TEXT_ID);
		// The count text is always cleared here.
		textCount.text = string.Empty;

		// Skill lines use the table's base skill_value formatted into the localized skill string;
		// the second line is hidden when SKILL[1] is 0.
		TextSkills[0].text = string.Format(StringManager.GetSkill(relicsData.skill_string[0]), relicsData.skill_value[0]);
		if (relicsData.SKILL[1] == 0)
		{
			TextSkills[1].gameObject.SetActive(false);
		}
		else
		{
			TextSkills[1].gameObject.SetActive(true);
			TextSkills[1].text = string.Format(StringManager.GetSkill(relicsData.skill_string[1]), relicsData.skill_value[1]);
		}

		//구매가
		RelicsData.RelicsDB relicsDB = RelicsData.i.GetRelicsDB(relicsInven.ID);
		// Price icons are looked up by 500 plus the material type's enum value.
		imageIcons[0].sprite = atlas2.GetSprite(StringManager.GetImg(500 + (int)relicsDB.EQUIP_BUY_TYPE_CASH_1));

		// NONE or MAX means there is no second price, so the whole parent cell of the second icon
		// is hidden.
		if (relicsDB.EQUIP_BUY_TYPE_CASH_2 == MATERIAL_TYPE.NONE ||
			relicsDB.EQUIP_BUY_TYPE_CASH_2 == MATERIAL_TYPE.MAX)
		{
			imageIcons[1].transform.parent.gameObject.SetActive(false);
		}
		else
		{
			imageIcons[1].transform.parent.gameObject.SetActive(true);
			imageIcons[1].sprite = atlas2.GetSprite(StringManager.GetImg(500 + (int)relicsDB.EQUIP_BUY_TYPE_CASH_2));
		}

		UpdateButton();
	}

	/// <summary>
	/// Writes the price amounts from the same RelicsDB row, formatted through CustomDouble; the
	/// second amount is written only for the material range that the buy check also uses.
	/// </summary>
	public void UpdateButton()
	{
		RelicsData.RelicsDB relicsDB = RelicsData.i.GetRelicsDB(relicsInven.ID);
		CustomDouble value = new CustomDouble(relicsDB.EQUIP_BUY_NUM_CASH_1);
		textMaterials[0].text = value.toString;
		if (relicsDB.EQUIP_BUY_TYPE_CASH_2 > MATERIAL_TYPE.GEM_SILVER && 
			relicsDB.EQUIP_BUY_TYPE_CASH_2 < MATERIAL_TYPE.PORTAL_BLUE)
		{
			value = new CustomDouble(relicsDB.EQUIP_BUY_NUM_CASH_2);
			textMaterials[1].text = value.toString;
		}
	}

	/// <summary>
	/// Builds a label from the GUI texts of the tribe flags set in tribe, testing HUMAN, FURRY,
	/// UNDEAD and DEMON in that order.
	/// </summary>
	public string GetHerosName(CHARACTER_TRIBE tribe)
	{
		string strName = string.Empty;

		// AND-ing with the flag equals the flag only when that flag is set in tribe, so mixed
		// masks match each of their flags.
		if ((tribe & CHARACTER_TRIBE.HUMAN) == CHARACTER_TRIBE.HUMAN)
			strName = StringManager.GetGUI(4001);

		if ((tribe & CHARACTER_TRIBE.FURRY) == CHARACTER_TRIBE.FURRY)
        {
			if (string.IsNullOrEmpty(strName) == false)
				strName += " ";
            strName = StringManager.GetGUI(4004);
		}

		if ((tribe & CHARACTER_TRIBE.UNDEAD) == CHARACTER_TRIBE.UNDEAD)
        {
			if (string.IsNullOrEmpty(strName) == false)
				strName += " ";
            strName = StringManager.GetGUI(4003);
		}

		if ((tribe & CHARACTER_TRIBE.DEMON) == CHARACTER_TRIBE.DEMON)
        {
			if (string.IsNullOrEmpty(strName) == false)
				strName += " ";
            strName = StringManager.GetGUI(4002);
		}

		return strName;
	}

	/// <summary>
	/// Runs the same tests over TARGET_TRIBE in the order HUMAN, DEMON, UNDEAD, FURRY, then PORTAL
	/// with GUI text 4007.
	/// </summary>
	public string GetHerosName(TARGET_TRIBE tribe)
	{
		string strName = string.Empty;

		// Same test as the CHARACTER_TRIBE overload: it matches when this flag is set.
		if ((tribe & TARGET_TRIBE.HUMAN) == TARGET_TRIBE.HUMAN)
			strName = StringManager.GetGUI(4001);

		if ((tribe & TARGET_TRIBE.DEMON) == TARGET_TRIBE.DEMON)
        {
			if (string.IsNullOrEmpty(strName) == false)
				strName += " ";
            strName = StringManager.GetGUI(4002);
		}

		if ((tribe & TARGET_TRIBE.UNDEAD) == TARGET_TRIBE.UNDEAD)
        {
			if (string.IsNullOrEmpty(strName) == false)
				strName += " ";
            strName = StringManager.GetGUI(4003);
		}

		if ((tribe & TARGET_TRIBE.FURRY) == TARGET_TRIBE.FURRY)
        {
			if (string.IsNullOrEmpty(strName) == false)
				strName += " ";
            strName = StringManager.GetGUI(4004);
		}

		//포탈
		if ((tribe & TARGET_TRIBE.PORTAL) == TARGET_TRIBE.PORTAL)
        {
			if (string.IsNullOrEmpty(strName) == false)
				strName += " ";
            strName = StringManager.GetGUI(4007);
        }


		return strName;
	}
}
