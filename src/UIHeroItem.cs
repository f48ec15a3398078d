/*
 * Drives one hero row. SetData caches the hero's stats and table data and fills the fixed visuals.
 * UpdateStat refreshes the level, the three stat labels, the one-level gold cost and which of
 * buttonMax or buttonUp shows. Every upgrade button sends a level count to
 * HeroManager.HeroLevelUp, and its callback runs HeroLevelUp for skill unlocks, then UpdateStat,
 * then pushes showTimeUpMax forward, and it may open the extra ×10 and max buttons. coroutineUp
 * reveals those extra buttons, and coroutineUpMaxHide hides them once SHOW_TIME seconds pass with
 * no further upgrade. Gold costs are cut by the HERO_UP buff percentage as cost × 100 / (100 +
 * buff), then truncated to whole gold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class UIHeroItem : MonoBehaviour
{
	public GameObject objBox; //활성, 비활성

	[Header("활성 기준 데이터")]
	public Button buttonHero; // 버튼
	public Image imageHero; // 이미지
	public Image imageGrade; // 등급
	public Text textWingLevel; // 승급
	public Text textLevel; // 레벨
	public Text textName; // 이름
	public ObjectArrayActive arrayStar; // 별 갯수
	public Image[] imageStats;
	public Text[] textStats;

	[Header("레벨업 데이터")]
	public Button buttonMax; // 최대
	public Button buttonUp; // 레벨업
	public Text textGold; // 소모골드

	[Header("레벨업 열렸을때")]
	public Button buttonUpX10; // 10 레벨업
	public Text textUpX10; // 10
	public Text textUpGoldX10; // 소모골드 10 레벨업
	public Button buttonUpMax; // max 레벨업
	public Text textUpMax; // 몇 레벨 인지
	public Text textUpGoldMax; // 소모골드

	public SkeletonGraphic aniLevelUp;

	HeroStat heroStat;
	HeroData.Data heroData;
	private int levelMaxUp = 100;
	private const int LEVEL_UP_X10 = 10;
	/// <summary>
	/// Fallback step sizes for the max button, tried largest first when the gold to reach MAX_LEVEL
	/// is not available.
	/// </summary>
	private static int[] max_level = { 500, 300, 100 };

	private Double levelMaxGold;
	private Double levelUpGold;

	bool disableUpX10 = false;
	bool disableUpMax = false;
	bool openUp = false;
	/// <summary>
	/// Counts taps that each land within 1 second of the previous one; levelUpTime holds that
	/// 1-second deadline.
	/// </summary>
	int levelUpCount = 0; // 레벨업 최근 호출 횟수
	float levelUpTime = 0f; // 레벨업 최근 호출 시간
	const float SHOW_TIME = 3f;
	/// <summary>
	/// Highest skill-unlock level already handled; SetData seeds it with the current level so
	/// unlocks already reached are not announced again.
	/// </summary>
	private int open_level = 0; // 오픈 스킬 체크 변수

	bool isMAX { get { return heroStat.LEVEL >= heroStat.MAX_LEVEL; } }

	bool bstart = false;
	IEnumerator ienumUp = null;
	/// <summary>
	/// Real-time deadline after which coroutineUpMaxHide closes the extra buttons.
	/// </summary>
	float showTimeUpMax = 0f;
	/// <summary>
	/// Running hide timer, kept so it is created once and can be stopped when the buttons close.
	/// </summary>
	IEnumerator ienum = null;

	private void Awake()
	{
		if (aniLevelUp.gameObject.activeInHierarchy)
			aniLevelUp.gameObject.SetActive(false);
	}

	private void Start()
	{
		buttonHero.onClick.AddListener(() =>
		{
			var ui = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupHeroInfo>(POPUP_TYPE.POPUP_HERO_INFO);
			ui.SetData(heroStat);
		});

		buttonMax.onClick.AddListener(() =>
		{
			UIPopup_Button.ShowButtonOk(StringManager.GetMsg(20005), (UIPopup_Button.BUTTON_TYPE msg) =>
			{
				MonoSingleton<PopupManager>.i.BackPopup();
			});
		});


		buttonUp.onClick.AddListener(() =>
		{
			// A tap after the deadline resets the streak and a tap before it extends it. E.g. taps
			// at 0, 0.5, 1.0 and 1.4 s give counts 0, 1, 2 and 3, so the fourth tap opens the
			// extra buttons through levelUpCount > 2.
			if (levelUpTime < Time.realtimeSinceStartup)
			{
				levelUpTime = Time.realtimeSinceStartup + 1f;
				levelUpCount = 0;
			}
			else
			{
				levelUpTime = Time.realtimeSinceStartup + 1f;
				levelUpCount++;
			}

			// Level before the request, so the event check below can tell whether this upgrade
			// crossed the event's CONDITION_VALUE.
			int oldLevel = heroStat.LEVEL;
			MonoSingleton<HeroManager>.i.HeroLevelUp(heroStat, 1, (int result) =>
			{
				HeroLevelUp();
				UpdateStat();
				showTimeUpMax = Time.realtimeSinceStartup + SHOW_TIME;
				if (levelUpCount > 2) UpdateButtonUp(true);
				if (result == (int)NET_RESULT.SUCCESS) OnAnimationLevelUp();

				OpenEventManager.OpenEventStat eventStat = MonoSingleton<OpenEventManager>.i.GetOpentEventStat(OpenEventManager.OPEN_EVENT_TYPE.HERO_LEVEL_UP_REWARD);
				// Claims the reward only on the upgrade that moves the level from below
				// CONDITION_VALUE to at or above it, e.g. from 49 to 50 with a condition of 50,
				// and only while the event is open with COUNT above zero.
				if (eventStat != null && eventStat.IsOpenEvent() && eventStat.COUNT > 0 && oldLevel < eventStat.CONDITION_VALUE && eventStat.CONDITION_VALUE <= heroStat.LEVEL)
				{
					MonoSingleton<NetManager>.i.Net_OpenEvent_Reward(eventStat.EVENT_UKEY, (NET_RESULT net_result) =>
					{
						if (net_result == NET_RESULT.SUCCESS)
						{
							MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.SELECT);
						}
					});
				}
			});
		});

		buttonUpX10.onClick.AddListener(() =>
		{
			MonoSingleton<HeroManager>.i.HeroLevelUp(heroStat, LEVEL_UP_X10, (int result) =>
			{
				HeroLevelUp();
				UpdateStat();
				showTimeUpMax = Time.realtimeSinceStartup + SHOW_TIME;
				UpdateButtonUp(true);
				if (result == (int)NET_RESULT.SUCCESS) OnAnimationLevelUp();
			});
		});

		buttonUpMax.onClick.AddListener(() =>
		{
			// levelMaxUp is the step count last computed by UpdateButtonUp, matching the label
			// shown on this button.
			MonoSingleton<HeroManager>.i.HeroLevelUp(heroStat, levelMaxUp, (int result) =>
			{
				HeroLevelUp();
				UpdateStat();
				showTimeUpMax = Time.realtimeSinceStartup + SHOW_TIME;
				UpdateButtonUp(true);
				if (result == (int)NET_RESULT.SUCCESS) OnAnimationLevelUp();
			});
		});


		// Listeners are added once here. This OnEnable call does the first refresh, because
		// OnEnable runs before Start and returns early while bstart is false.
		bstart = true;
		OnEnable();
	}

	private void OnEnable()
	{
		if (bstart == false)
			return;

		UpdateButtonUp(false);
		UpdateStat();
	}

	public void SetData(HeroStat stat)
	{
		// 영웅 스탯
		heroStat = stat;
		// 영웅 정보
		heroData = HeroData.i.GetData(stat.ID);

		// img Atlas.
		var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
		imageHero.sprite = atlas.GetSprite(heroData.ICON);
		textName.text = StringManager.GetText(heroData.TEXT_ID);

		// MainUI Atlas.
		var itemAtlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
		imageGrade.sprite = itemAtlas.GetSprite(StringManager.GetImg(10400 + heroData.STAR));

		// 스탯 타입별 이미지
		imageStats[0].sprite = itemAtlas.GetSprite((heroData.hero_attack_type == DAMAGE_TYPE.PHYSICAL) ? "attack_icon" : "magic_attack_icon");
		// Uses the same comparison as UpdateStat uses for textStats[2], so the defense icon
		// matches the defense value shown.
		imageStats[2].sprite = itemAtlas.GetSprite((heroData.base_def > heroData.base_magic_def) ? "normal_defensr_icon" : "magic_defensr_icon");

		arrayStar.SetArrayActive(heroData.STAR);
		open_level = heroStat.LEVEL;
		UpdateStat();
	}

	private void HeroLevelUp()
	{
		// Finds skill unlocks with OPEN_LEVEL in (open_level, LEVEL]. E.g. with open_level 20, a
		// new level of 35 and unlocks at 10, 30 and 50, only 30 matches, so open_level becomes 30
		// and hero buffs are rebuilt. The UPDATE event also makes a listening UIHeroShop rebuild
		// its list.
		if (open_level < heroStat.LEVEL)
		{
			var listData = HeroOpenSkillData.i.GetDataList(heroStat.SKILL_ID);
			listData = listData.FindAll(I => open_level < I.OPEN_LEVEL && I.OPEN_LEVEL <= heroStat.LEVEL);
			if (listData != null && listData.Count > 0)
			{
				open_level = listData[listData.Count - 1].OPEN_LEVEL;
				MonoSingleton<BuffManager>.i.UpdateHeroBuffList();
				MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
			}
		}
	}

	public void UpdateStat()
	{
		// Lets BuffManager bring heroStat up to date before any of its values is read below.
		MonoSingleton<BuffManager>.i.UpdateHeroStat(heroStat);

		textWingLevel.text = (heroStat.WING_LEVEL == 0) ? string.Empty : "+" + heroStat.WING_LEVEL.ToString();
		textLevel.text = string.Format(StringManager.GetGUI(1000), heroStat.LEVEL);

		// One CustomDouble is reused: each Set replaces the value, and toString gives the
		// formatted text.
		CustomDouble cd = new CustomDouble((Double)heroStat.LEVEL);
		cd.Set(heroStat.damage);
		textStats[0].text = cd.toString;

		cd.Set(heroStat.hp);
		textStats[1].text = cd.toString;

		cd.Set((heroData.base_def > heroData.base_magic_def) ? heroStat.def_physical : heroStat.def_magic);
		textStats[2].text = cd.toString;

		Double goldMax = MonoSingleton<HeroManager>.i.GetGoldMax(heroStat.LEVEL, 1, heroData.STAR);
		Double gold = MonoSingleton<BuffManager>.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.HERO_UP, heroStat.tribe, heroData.attack_range_type);

		if (gold > 0)
		{
			// Buff discount, e.g. a cost of 1000 with buff 30 gives 1000 × 100 / 130 = 769.23, and
			// removing the fractional part leaves 769.
			goldMax *= (100 / (100 + gold));
			goldMax = goldMax - (goldMax % 1);
		}

		cd.Set(goldMax);
		textGold.text = cd.toString;

		// At the level cap only buttonMax remains, and clicking it just shows a message popup that
		// OK closes.
		if (heroStat.LEVEL < heroStat.MAX_LEVEL)
		{
			buttonMax.gameObject.SetActive(false);
			buttonUp.gameObject.SetActive(true);
			UpdateStatButton();
		}
		else
		{
			buttonMax.gameObject.SetActive(true);
			buttonUp.gameObject.SetActive(false);
		}
	}

	public void UpdateStatButton()
	{
		Double gold = MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.GOLD);

		Double goldMax = MonoSingleton<HeroManager>.i.GetGoldMax(heroStat.LEVEL, 1, heroData.STAR);
		Double up_gold = MonoSingleton<BuffManager>.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.HERO_UP, heroStat.tribe, heroData.attack_range_type);

		if (up_gold > 0)
		{
			goldMax *= (100 / (100 + up_gold));
			goldMax = goldMax - (goldMax % 1);
		}

		// buttonUp is grayed and made non-interactable when the discounted one-level cost exceeds
		// current gold or the hero is at MAX_LEVEL.
		SetGray(buttonUp.transform, (goldMax > gold || heroStat.MAX_LEVEL <= heroStat.LEVEL));

		// While the extra buttons are open, this reapplies their gray state without recomputing
		// costs (update false). At the cap, open is false, which closes them.
		if (openUp) UpdateButtonUp(!isMAX, false);
	}

	private void SetGray(bool gray)
	{
		SetGray(transform, gray);
	}

	/// <summary>
	/// Swaps the material of every Image and Text under tr, tr itself included, and toggles every
	/// Button's interactable. GetComponentsInChildren without arguments skips inactive objects, so
	/// hidden children keep their old state.
	/// </summary>
	private void SetGray(Transform tr, bool gray)
	{
		var imgs = tr.GetComponentsInChildren<Image>();

		for (int i = 0; i < imgs.Length; ++i)
		{
			var img = imgs[i];
			img.material = (gray == true) ? PopupManager.materialGray : PopupManager.materialDefault;
		}

		var texts = tr.GetComponentsInChildren<Text>();
		for (int i = 0; i < texts.Length; ++i)
		{
			var text = texts[i];
			text.material = (gray == true) ? PopupManager.materialGray : PopupManager.materialDefault;
		}

		var btns = tr.GetComponentsInChildren<Button>();
		for (int i = 0; i < btns.Length; ++i)
		{
			var btn = btns[i];
			btn.interactable = !gray;
		}
	}



	/// <summary>
	/// Staggered reveal: the ×10 button shows at once and the max button shows 0.1 seconds of real
	/// time later.
	/// </summary>
	private IEnumerator coroutineUp(bool open)
	{
		if (buttonUpX10.gameObject.activeSelf != open) buttonUpX10.gameObject.SetActive(open);

		float ltime = Time.realtimeSinceStartup;
		yield return new WaitForSecondsRealtime(0.1f);
		Debug.Log("Hero ltime : " + (Time.realtimeSinceStartup - ltime));

		if (buttonUpMax.gameObject.activeSelf != open) buttonUpMax.gameObject.SetActive(open);
		ienumUp = null;
		yield break;
	}

	/// <summary>
	/// Closing hides both buttons at once and stops the hide timer. With update true, opening
	/// recomputes costs, labels and disabled flags; with update false, only the last flags are
	/// reapplied as gray state.
	/// </summary>
	private void UpdateButtonUp(bool open, bool update = true)
	{
		if (open == false)
		{
			if (buttonUpX10.gameObject.activeSelf != open) buttonUpX10.gameObject.SetActive(open);
			if (buttonUpMax.gameObject.activeSelf != open) buttonUpMax.gameObject.SetActive(open);
		}
		else
		{
			// The delayed reveal runs whenever the extra buttons are opened below MAX_LEVEL.
			if (isMAX == false)
			{
				if (buttonUpX10.gameObject.activeSelf != open || buttonUpMax.gameObject.activeSelf != open)
				{
					ienumUp = coroutineUp(true);
					StartCoroutine(ienumUp);
				}
			}
		}

		openUp = open;

		if (open == true && update == true)
		{
			Double up_gold = MonoSingleton<BuffManager>.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.HERO_UP, heroStat.tribe, heroData.attack_range_type);

			textUpX10.text = string.Format(StringManager.GetGUI(2010), LEVEL_UP_X10);
			Double gold = MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.GOLD);
			levelUpGold = MonoSingleton<HeroManager>.i.GetGoldMax(heroStat.LEVEL, LEVEL_UP_X10, heroData.STAR);

			if (up_gold > 0)
			{
				levelUpGold = levelUpGold * (100 / (100 + up_gold));
				levelUpGold = levelUpGold - (levelUpGold % 1);
			}

			CustomDouble cd = new CustomDouble(levelUpGold);
			textUpGoldX10.text = cd.toString;
			// ×10 is disabled when unaffordable or when it would pass MAX_LEVEL, e.g. at LEVEL 195
			// with MAX_LEVEL 200.
			disableUpX10 = (levelUpGold > gold || heroStat.MAX_LEVEL < (heroStat.LEVEL + LEVEL_UP_X10));

			// First tries all remaining levels up to the cap; if that cost is within current gold,
			// the button shows GUI text 2011 and that cost.
			levelMaxUp = heroStat.MAX_LEVEL - heroStat.LEVEL;
			levelMaxGold = MonoSingleton<HeroManager>.i.GetGoldMax(heroStat.LEVEL, levelMaxUp, heroData.STAR);
			if (up_gold > 0)
			{
				levelMaxGold = levelMaxGold * (100 / (100 + up_gold));
				levelMaxGold = levelMaxGold - (levelMaxGold % 1);
			}

			bool disable = false;
			if (levelMaxGold <= gold)
			{
				levelMaxGold = MonoSingleton<HeroManager>.i.GetGoldMax(heroStat.LEVEL, levelMaxUp, heroData.STAR);
				if (up_gold > 0)
				{
					levelMaxGold = levelMaxGold * (100 / (100 + up_gold));
					levelMaxGold = levelMaxGold - (levelMaxGold % 1);
				}
				textUpMax.text = StringManager.GetGUI(2011);
				cd = new CustomDouble(levelMaxGold);
				textUpGoldMax.text = cd.toString;
			}
			else
			{
				// Otherwise tries 500, 300 and then 100 levels and uses the first affordable one.
				// If none is affordable, the loop ends on the 100-level cost, which is still shown
				// while the button stays disabled.
				disable = true;
				int i = 0;
				for (; i < max_level.Length; ++i)
				{
					levelMaxUp = max_level[i];
					levelMaxGold = MonoSingleton<HeroManager>.i.GetGoldMax(heroStat.LEVEL, levelMaxUp, heroData.STAR);
					if (up_gold > 0)
					{
						levelMaxGold = levelMaxGold * (100 / (100 + up_gold));
					}

					if (levelMaxGold <= gold)
					{
						textUpMax.text = "+" + max_level[i].ToString();
						cd.Set(levelMaxGold);
						textUpGoldMax.text = cd.toString;
						disable = false;
						break;
					}
				}

				if (i == max_level.Length)
				{
					textUpMax.text = "+" + max_level[max_level.Length - 1].ToString();
					cd.Set(levelMaxGold);
					textUpGoldMax.text = cd.toString;
				}
			}

			// The max button is also disabled when 10 or fewer levels remain, e.g. at LEVEL 190 of
			// 200, where 200 <= 200 holds, so only ×10 stays usable.
			disableUpMax = disable || heroStat.MAX_LEVEL <= (heroStat.LEVEL + LEVEL_UP_X10);

			// The hide deadline is seeded only when no timer exists. After that, level-up
			// callbacks push showTimeUpMax forward, which keeps the buttons open while upgrades
			// continue.
			if (ienum == null)
			{
				showTimeUpMax = Time.realtimeSinceStartup + SHOW_TIME;
				ienum = coroutineUpMaxHide();
			}

			StartCoroutine(ienum);
		}

		if (open == false && ienum != null)
		{
			StopCoroutine(ienum);
			ienum = null;
		}

		if (open == true)
		{
			SetGray(buttonUpX10.transform, disableUpX10);
			SetGray(buttonUpMax.transform, disableUpMax);
		}
	}

	/// <summary>
	/// Polls every frame until the deadline passes, then closes the extra buttons.
	/// </summary>
	private IEnumerator coroutineUpMaxHide()
	{
		while (showTimeUpMax > Time.realtimeSinceStartup)
		{
			yield return new WaitForEndOfFrame();
		}

		UpdateButtonUp(false);
		ienum = null;
	}

	private void OnAnimationLevelUp()
	{
		// The coroutine is started by name so that StopCoroutine by string can cancel a run still
		// in progress, which restarts the 0.8-second hide for a new level-up.
		if (aniLevelUp.gameObject.activeInHierarchy)
		{
			StopCoroutine("coroutineAnimationLevelUp");
		}

		StartCoroutine("coroutineAnimationLevelUp");
	}

	private IEnumerator coroutineAnimationLevelUp()
	{
		if (!aniLevelUp.gameObject.activeInHierarchy)
			aniLevelUp.gameObject.SetActive(true);

		// Plays "animation" once on track 0, then hides the object after 0.8 seconds of real time.
		aniLevelUp.AnimationState.SetAnimation(0, "animation", false);
		yield return new WaitForSecondsRealtime(0.8f);
		aniLevelUp.gameObject.SetActive(false);
	}
}
