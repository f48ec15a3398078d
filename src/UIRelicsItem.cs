/*
 * Shows one equipped relic with its level, current stat values and enchant cost, and sends enchant
 * requests. SetData stores the RelicsStat and fills the fixed parts of the item. It then shows
 * either the max-level button or the enchant button, and UpdateButton computes the cost kept in
 * value1 and value2. The enchant click sends those stored costs and blocks repeat clicks until the
 * reply. On success it refreshes buffs, broadcasts UPDATE and MONEY, plays a level-up animation
 * and redraws the stat texts. Once Start has run, every UPDATE event while enabled reruns
 * UpdateButton, so costs follow the current level.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;


public class UIRelicsItem : MonoBehaviour
{
	public Button buttonRelic;

	public Image imageRelic;
	public Image imageGrade;

	public Text textLevel;

	public Text TextName;
	public Text[] TextSkills;

	public Button buttonMax;
	public Button buttonUp;
	public Image[] imageIcons;
	public Text[] textMaterials;

	/// <summary>
	/// Level-up effect, hidden in Awake and shown only while coroutineAnimationLevelUp runs.
	/// </summary>
	public SkeletonGraphic aniLevelUp;


	private RelicsStat relicsStat;
	private RelicsData.Data relicsData;

	//강화를 위한 변수
	private double value1;
	/// <summary>
	/// Costs computed in UpdateButton and sent as strings with the enchant request; they keep their
	/// last computed values until UpdateButton runs again.
	/// </summary>
	private double value2;

	/// <summary>
	/// True while an enchant request waits for its reply; it is set before sending and cleared in
	/// the callback whether the request succeeded or failed.
	/// </summary>
	private bool isNetEnchant = false;

	/// <summary>
	/// Stays false until Start has wired the buttons, so the first OnEnable, which Unity runs
	/// before Start, registers nothing.
	/// </summary>
	private bool bstart = false;
	public UIRelicsItem()
	{

	}

	void Awake()
	{
		if (aniLevelUp.gameObject.activeInHierarchy == true)
			aniLevelUp.gameObject.SetActive(false);
	}

	void Start()
	{
		buttonRelic.onClick.AddListener(() =>
		{
			UIPopupRelicsInfo ui = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupRelicsInfo>(POPUP_TYPE.POPUP_RELICS_INFO, false);
			ui.SetData(relicsStat);
		});
		//강화 버튼. 최대 등급!!
		buttonMax.onClick.AddListener(() =>
		{
			UIPopup_Button.ShowButtonOk(StringManager.GetMsg(20005), (msg) =>
			{
				MonoSingleton<PopupManager>.i.BackPopup();
			});
		});
		//강화 버튼
		buttonUp.onClick.AddListener(() =>
		{
            // Ignores clicks while an earlier enchant request is pending, so a second request is
            // not sent before the first returns.
            if (isNetEnchant)
                return;

		    isNetEnchant = true;

			// The double costs are converted to CustomBigInteger and sent as their string form.
			CustomBigInteger big1 = new CustomBigInteger(value1);
			CustomBigInteger big2 = new CustomBigInteger(value2);

			MonoSingleton<NetManager>.i.Net_Equip_Enchant(ITEM_TYPE.RELICS, relicsStat.ukey, relicsStat.ID, 1, big1.ToString(), big2.ToString(), (result) =>
			{
				if (result == NET_RESULT.SUCESS)
				{
					// On success the relic buffs are rebuilt, UPDATE reruns UpdateButton on
					// listening items and MONEY redraws currency, before the animation and stat
					// texts follow.
					MonoSingleton<BuffManager>.i.UpdateRelicsBuffList();
					MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
					MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
					OnAnimationLevelUp();
					UpdateStat();
				}
				else
				{
					MonoSingleton<NetManager>.i.ErrorPopup(result);
				}
                
                isNetEnchant = false;
			});
		});
		// Start sets bstart and calls OnEnable itself because Unity's first OnEnable already ran
		// and returned early.
		bstart = true;
		OnEnable();
	}

	void OnEnable()
	{
		if (bstart == false)
			return;

		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, UpdateButton);
	}
	void OnDisable()
	{
		if (MonoSingleton<EventManager>.IsInstance() == true)
		{
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, UpdateButton);
		}
	}

	//스킬 표시
	private string GetSkillText(TARGET_TRIBE tribe, int skill_option, double value)
	{
		SkillOptionData sod = MonoSingleton<BuffManager>.i.GetSkillOption(skill_option);
		if (sod == null)
			return string.Empty;

		string strText = string.Empty;

		if (tribe == 0 || tribe == TARGET_TRIBE.ALL)
		{
			strText = string.Format("{0} : {1}%", StringManager.GetGUI(50000 + (int)skill_option),relicsStat.value1);
		}
		else
		{
			strText = string.Format("{0} {1} : {2}%", GetHerosName(relicsData.TRIBE), 
										StringManager.GetGUI(50000 + (int)skill_option), relicsStat.value1);
		}

		return strText;
	}


	public void SetData(RelicsStat stat)
	{
		relicsStat = stat;
		relicsData = RelicsData.i.GetData(stat.ID);
		// Without a table row for the ID nothing else is drawn, and the item keeps its previous
		// contents.
		if (relicsData == null)
			return;

		UnityEngine.U2D.SpriteAtlas atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
		imageRelic.sprite = atlas.GetSprite(relicsData.ICON);
		// Level 0 shows no label; level 3 shows "+3".
		textLevel.text = (relicsStat.LEVEL == 0 ? string.Empty : "+" + relicsStat.LEVEL.ToString());
		UnityEngine.U2D.SpriteAtlas atlas2 = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
		imageGrade.sprite = atlas2.GetSprite(StringManager.GetImg(10500 + relicsData.grad));

		TextName.text = StringManager.GetText(relicsData.TEXT_ID);

		// UpdateStat reads relicsData, so it can only run after the lookup above.
		UpdateStat();

		//강화value 는 레벨에 따라 가변적이기때문에 업데이트 해줘야된다~
		RelicsData.RelicsDB relicsDB = RelicsData.i.GetRelicsDB(relicsStat.ID);
		imageIcons[0].sprite = atlas2.GetSprite(StringManager.GetImg(500 + (int)relicsDB.ENCHANT_TYPE_CASH_1));
		if (relicsDB.ENCHANT_TYPE_CASH_2 == MATERIAL_TYPE.NONE ||
			relicsDB.ENCHANT_TYPE_CASH_2 == MATERIAL_TYPE.MAX)
		{
			imageIcons[1].transform.parent.gameObject.SetActive(false);
		}
		else
		{
			imageIcons[1].transform.parent.gameObject.SetActive(true);
			imageIcons[1].sprite = atlas2.GetSprite(StringManager.GetImg(500 + (int)relicsDB.ENCHANT_TYPE_CASH_2));
		}

		// At or above MAX_LEVEL only the max button shows, and it just opens message 20005; below
		// it the enchant button shows and its cost is computed.
		if (relicsData.MAX_LEVEL <= relicsStat.LEVEL)
		{
			buttonMax.gameObject.SetActive(true);
			buttonUp.gameObject.SetActive(false);
		}
		else
		{
			buttonMax.gameObject.SetActive(false);
			buttonUp.gameObject.SetActive(true);
			UpdateButton();
		}
	}

	public void UpdateStat()
	{
		// Skill texts show the relic's current value1 and value2 from RelicsStat instead of the
		// table's base values.
		TextSkills[0].text = string.Format(StringManager.GetSkill(relicsData.skill_string[0]), relicsStat.value1);
		if (relicsData.SKILL[1] == 0)
		{
			TextSkills[1].gameObject.SetActive(false);
		}
		else
		{
			TextSkills[1].gameObject.SetActive(true);
			TextSkills[1].text = string.Format(StringManager.GetSkill(relicsData.skill_string[1]), relicsStat.value2);
		}
	}

	public void UpdateButton()
	{
		textLevel.text = (relicsStat.LEVEL == 0 ? string.Empty : "+" + relicsStat.LEVEL.ToString());

		//강화 가격을 보여준다!
		RelicsData.RelicsDB relicsDB = RelicsData.i.GetRelicsDB(relicsStat.ID);
		// The cost grows linearly with level: at LEVEL 4 with ENCHANT_NUM_CASH_1 of 100, value1 is
		// (4 + 1) * 100 = 500.
		value1 = (relicsStat.LEVEL + 1) * relicsDB.ENCHANT_NUM_CASH_1;
		this.value2 = (relicsStat.LEVEL + 1) * relicsDB.ENCHANT_NUM_CASH_2;


		// bClose becomes true when a cost exceeds the owned amount; the second cost is checked
		// only when the first is affordable and its type lies strictly between GEM_SILVER and
		// PORT_MILEAGE.
		bool bClose = value1 > MonoSingleton<MaterialManager>.i.GetMaterial(relicsDB.ENCHANT_TYPE_CASH_1);

		CustomDouble value = new CustomDouble(value1);
		CustomDouble value2 = new CustomDouble(this.value2);
		textMaterials[0].text = value.toString;
		if (relicsDB.ENCHANT_TYPE_CASH_2 > MATERIAL_TYPE.GEM_SILVER &&
			relicsDB.ENCHANT_TYPE_CASH_2 < MATERIAL_TYPE.PORT_MILEAGE)
		{
			textMaterials[1].text = value2.toString;
			if (bClose == false)
			{
				bClose = this.value2 > MonoSingleton<MaterialManager>.i.GetMaterial(relicsDB.ENCHANT_TYPE_CASH_2);
			}
		}
		// Grays the enchant button when the owned materials do not cover a cost.
		PopupManager.SetGray(buttonUp.transform, bClose);
	}

	/// <summary>
	/// Builds a label from the GUI texts of the set flags, testing HUMAN, DEMON, UNDEAD and FURRY
	/// in that order.
	/// </summary>
	public string GetHerosName(TARGET_TRIBE tribe)
	{
		string strName = string.Empty;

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

		return strName;
	}







	//레벨업 연출
	private void OnAnimationLevelUp()
	{
		// StopCoroutine by name only stops coroutines started by name, which is why both calls
		// pass the string; restarting makes each new level-up replay the effect from the start.
		if (aniLevelUp.gameObject.activeInHierarchy == true)
			StopCoroutine("coroutineAnimationLevelUp");

		StartCoroutine("coroutineAnimationLevelUp");
	}

	private IEnumerator coroutineAnimationLevelUp()
	{
		if (aniLevelUp.gameObject.activeInHierarchy == false)
			aniLevelUp.gameObject.SetActive(true);

		aniLevelUp.AnimationState.SetAnimation(0, "animation", false);

		// This is a realtime wait, so the effect hides after 0.8 s whatever Time.timeScale is.
		yield return new WaitForSecondsRealtime(0.8f);

		aniLevelUp.gameObject.SetActive(false);
	}
}
