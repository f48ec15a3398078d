/*
 * Edits the PVP team for one league. Start loads the owned heroes sorted by star, makes a local
 * copy of the saved team, and draws the slots and a grid of heroes that can still be added. The
 * grid is filtered by tribe toggles and excludes copies already on the team. Grid clicks call
 * AddSlot, slot actions call RemoveSlot or SelectHeroSlot, and wing buttons raise a member's level
 * while adding the cost to its WING. SetHeroSlot shows the remaining wing currency as the total
 * minus every slot's WING. Save sends the team only when it differs from the stored one, then
 * replaces the stored list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIPopup_PVP_Team : MonoBehaviour
{
	public Button buttonBack;
	public Button buttonReset;
	public Button buttonWing;
	public Button buttonSave;
	public Text textButtonWing;
	public Text textTotalWing;
	public Text textWing;
	public Toggle[] toggleTribe;

	public UIPvpTeamHeroInfo infoItem;
	public UIHeroInfo heroinfo;
	public Button[] buttonWings;
	public Text[] textUps;
	public Text[] textWings;
	public Button buttonOK;
	public Text textTribe;

	private bool bwing = false;  //기술각성 여부
	private int selectIdx = 0;  //선택한 slot

	/// <summary>
	/// Deadline in unscaled seconds. Each wing-up moves it to 5 seconds after the press, and
	/// coroutineButton hides the bulk buttons once it passes.
	/// </summary>
	private float time = 0;
	/// <summary>
	/// Only coroutineButton resets this to 0. The third press starts that coroutine, so later
	/// presses don't start another one.
	/// </summary>
	private int buttonCount = 0;  //버튼 클릭 횟수

	/// <summary>
	/// Collected from children in Awake. Slot i shows heroPvpList[i].
	/// </summary>
	private UIPvpTeamSlot[] slots = new UIPvpTeamSlot[0];

	/// <summary>
	/// Maps a hero ID to the unique keys of each owned copy. SetData replaces it with a star-sorted
	/// copy.
	/// </summary>
	private Dictionary<int, List<string>> heroMap = new Dictionary<int, List<string>>();   //소유 영웅정보
	private UIPvpTeamHeroInfo[] infoItems = new UIPvpTeamHeroInfo[0];

	/// <summary>
	/// Holds copies of the stored entries, so edits leave HeroManager unchanged until SaveSlot.
	/// </summary>
	private List<HeroPvp> heroPvpList = new List<HeroPvp>();  //편성 영웅리스트

	private CustomBigInteger bigTotalWing = new CustomBigInteger();   //보유 가문무늬
	private CustomBigInteger bigWingCount = new CustomBigInteger();   //현재 날개 갯수

	//속성 체크
	private bool[] btoggles = new bool[0];

	private Dictionary<int, List<string>> heroCount = new Dictionary<int, List<string>>(); //현재 창에 보여지는 영웅
	/// <summary>
	/// Indexed by wing button, so button 2 adds 100 levels.
	/// </summary>
	private int[] wingMax = { 1, 10, 100, 1000 };   //날개 업그레이드 갯수
	/// <summary>
	/// Also the team size limit: slots at index league or above are disabled, and AddSlot stops at
	/// league members.
	/// </summary>
	private int league = 3;

	public bool isWing { get { return bwing; } }

	void Awake()
	{
		if (infoItem.gameObject.activeInHierarchy)
			infoItem.gameObject.SetActive(false);
		if (heroinfo.gameObject.activeInHierarchy)
			heroinfo.gameObject.SetActive(false);

		slots = GetComponentsInChildren<UIPvpTeamSlot>();
	}

	void Start()
	{
		buttonBack.onClick.AddListener(() => {
			PopupManager.i.BackPopup();
		});
		buttonReset.onClick.AddListener(() => {
			foreach (var pvp in heroPvpList)
			{
				pvp.LEVEL = 0;
				pvp.WING = "0";
			}
			SetHeroSlot();
		});
		buttonWing.onClick.AddListener(() => {
			// Turning wing mode on needs at least one member. Turning it off is always allowed.
			if (bwing == false && heroPvpList.Count == 0)
				return;

			bwing = !bwing;
			SetHeroInfo();
		});
		buttonSave.onClick.AddListener(() => {
			if (heroPvpList.Count == 0)
			{
				UIPopup_Button.ShowButtonOk(StringManager.GetMsg(41002), type => {
					PopupManager.i.BackPopup();
				});
				return;
			}

			// The request is sent only when the team differs from the stored one.
			if (IsSaveSlot())
			{
				NetManager.i.Net_PVP_Deck_Save(league, heroPvpList, (result) => {
					if (result == NET_RESULT.SUCCESS)
					{
						SaveSlot();
					}
					else NetManager.i.ErrorPopup(result);
				});
			}
			else
			{
				UIPopup_Button.ShowButtonOk(StringManager.GetMsg(41001), type => {
					PopupManager.i.BackPopup();
				});
			}
		});
		buttonWings[0].onClick.AddListener(() => {
			OnWingUp(0);
		});
		buttonWings[1].onClick.AddListener(() => {
			OnWingUp(1);
		});
		buttonWings[2].onClick.AddListener(() => {
			OnWingUp(2);
		});
		buttonWings[3].onClick.AddListener(() => {
			OnWingUp(3);
		});
		buttonOK.onClick.AddListener(() => {
			heroinfo.gameObject.SetActive(false);
		});

		// Records the toggles' starting states so OnToggleValue can ignore events that don't
		// change a value. The four listeners match the four tribe checks in SetHeroInfo.
		btoggles = new bool[toggleTribe.Length];
		for (int i = 0; i < toggleTribe.Length; i++)
		{
			btoggles[i] = toggleTribe[i].isOn;
		}

		toggleTribe[0].onValueChanged.AddListener((bool value) => { OnToggleValue(0, value); });
		toggleTribe[1].onValueChanged.AddListener((bool value) => { OnToggleValue(1, value); });
		toggleTribe[2].onValueChanged.AddListener((bool value) => { OnToggleValue(2, value); });
		toggleTribe[3].onValueChanged.AddListener((bool value) => { OnToggleValue(3, value); });

		SetData();
	}

	private void OnToggleValue(int idx, bool value)
	{
		if (btoggles[idx] != value)
		{
			btoggles[idx] = value;
			SetHeroInfo();
		}
	}

	/// <summary>
	/// Stores the league that Start's SetData() loads, so it has to be called before Start to take
	/// effect.
	/// </summary>
	public void SetData(int league)
	{
		this.league = league;
	}

	private void SetData()
	{
		textTribe.text = StringManager.GetGUI(40145);
		heroMap = MonoSingleton<HeroManager>.i.heroTotalKey;

		List<KeyValuePair<int, List<string>>> heroSortList = new List<KeyValuePair<int, List<string>>>(heroMap);
		// Sorts by STAR, highest first. The result is copied into a new dictionary in sorted
		// order, and SetHeroInfo enumerates that dictionary.
		heroSortList.Sort((a, b) => {
			HeroData.Data a0 = HeroData.i.GetData(a.Key);
			HeroData.Data b0 = HeroData.i.GetData(b.Key);
			return b0.STAR.CompareTo(a0.STAR);
		});

		Dictionary<int, List<string>> heroSortMap = new Dictionary<int, List<string>>();
		foreach (var item in heroSortList)
		{
			heroSortMap.Add(item.Key, item.Value);
		}
		heroMap = heroSortMap;

		heroPvpList.Clear();
		var heroPvp = MonoSingleton<HeroManager>.i.GetHeroPVPList(league);
		foreach (var item in heroPvp)
		{
			HeroPvp pvp = new HeroPvp();
			pvp.WING = item.WING;
			pvp.ID = item.ID;
			pvp.LEVEL = item.LEVEL;
			pvp.ukey = item.ukey;
			heroPvpList.Add(pvp);
		}

		// Remaining wing currency starts from this total. SetHeroSlot subtracts what each slot has
		// spent.
		bigTotalWing = new CustomBigInteger(MonoSingleton<UserDataManager>.i.big_accrue_wing);
		textTotalWing.text = bigTotalWing.ToString();
		SetHeroSlot();
		SetHeroInfo();
	}

	/// <summary>
	/// Fills slot i from the team for each i below both the team count and league, and empties the
	/// rest. Then it works out the remaining currency: a total of 1000 with slot WINGs of "200" and
	/// "50" shows 750.
	/// </summary>
	private void SetHeroSlot()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			if (i < heroPvpList.Count && i < league)
			{
				HeroPvp pvp = heroPvpList[i];
				slots[i].SetData(i, pvp.ID, pvp.LEVEL, pvp.WING, true);
			}
			else
			{
				slots[i].SetData(i, 0, 0, "0", (i < league));
			}
		}

		bigWingCount = new CustomBigInteger(bigTotalWing);
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i].WING == "0" || string.IsNullOrEmpty(slots[i].WING))
				continue;

			CustomBigInteger next = new CustomBigInteger(slots[i].WING);
			bigWingCount.Minus(next);
		}

		textWing.text = bigWingCount.ToString();
	}

	/// <summary>
	/// Rebuilds the hero grid. A hero is hidden if any of its tribe bits has its toggle off, so a
	/// HUMAN|DEMON hero disappears when either toggle is off.
	/// </summary>
	private void SetHeroInfo()
	{
		textButtonWing.text = StringManager.GetGUI(bwing ? 20506 : 20504);

		heroCount = new Dictionary<int, List<string>>();
		foreach (KeyValuePair<int, List<string>> pair in heroMap)
		{
			HeroData.Data data = HeroData.i.GetData(pair.Key);
			if (btoggles[0] == false)
			{
				if ((data.TRIBE & CHARACTER_TRIBE.HUMAN) == CHARACTER_TRIBE.HUMAN)
					continue;
			}
			if (btoggles[1] == false)
			{
				if ((data.TRIBE & CHARACTER_TRIBE.DEMON) == CHARACTER_TRIBE.DEMON)
					continue;
			}
			if (btoggles[2] == false)
			{
				if ((data.TRIBE & CHARACTER_TRIBE.UNDEAD) == CHARACTER_TRIBE.UNDEAD)
					continue;
			}
			if (btoggles[3] == false)
			{
				if ((data.TRIBE & CHARACTER_TRIBE.FURRY) == CHARACTER_TRIBE.FURRY)
					continue;
			}
			// The key list is copied so that removing team members here, or in AddSlot, leaves
			// heroMap intact.
			heroCount.Add(pair.Key, new List<string>(pair.Value));
		}

		//슬롯에 있는 영웅리스트 제거
		int count = 0;
		// Removes the exact team copies by ukey, so each count shows copies still free. Three
		// owned copies with one on the team show 2.
		for (; count < heroPvpList.Count; ++count)
		{
			HeroPvp pvp = heroPvpList[count];
			if (heroCount.ContainsKey(pvp.ID))
			{
				List<string> uniqueKeys = heroCount[pvp.ID];
				if (uniqueKeys.Contains(pvp.ukey))
				{
					uniqueKeys.Remove(pvp.ukey);

				}
			}
		}

		List<UIPvpTeamHeroInfo> itemList = new List<UIPvpTeamHeroInfo>();
		count = 0;
		foreach (KeyValuePair<int, List<string>> item in heroCount)
		{
			UIPvpTeamHeroInfo hero = null;
			if (count < infoItems.Length)
			{
				hero = infoItems[count];
			}
			else
			{
				// SetParent keeps the world transform, so the template's localScale is copied back
				// afterwards.
				GameObject go = Instantiate(infoItem.gameObject);
				go.transform.SetParent(infoItem.transform.parent);
				go.transform.localScale = infoItem.transform.localScale;

				hero = go.GetComponent<UIPvpTeamHeroInfo>();
			}

			if (hero == null)
				continue;

			if (hero.gameObject.activeInHierarchy == false)
				hero.gameObject.SetActive(true);
			hero.SetData(item.Key, item.Value.Count);
			// Grid items are grayed while wing mode is on.
			PopupManager.SetGray(hero.transform, bwing, true, 16777215);

			itemList.Add(hero);
			count = itemList.Count;
		}

		for (; count < infoItems.Length; ++count)
		{
			if (infoItems[count].gameObject.activeInHierarchy)
				infoItems[count].gameObject.SetActive(false);
			itemList.Add(infoItems[count]);
		}
		infoItems = itemList.ToArray();
	}

	/// <summary>
	/// ID has to be a key of heroCount, meaning a hero currently in the grid. The call is ignored
	/// when the team is full or no free copy is left. The new member takes the first free ukey,
	/// level 0 and WING "0".
	/// </summary>
	public void AddSlot(int ID)
	{
		List<string> uniqueKeys = heroCount[ID];
		if (heroPvpList.Count < league && uniqueKeys.Count > 0)
		{
			HeroPvp hero = new HeroPvp();
			hero.ukey = uniqueKeys[0];
			uniqueKeys.RemoveAt(0);
			hero.ID = ID;
			hero.LEVEL = 0;
			hero.WING = "0";
			heroPvpList.Add(hero);

			SetHeroSlot();
			SetHeroInfo();

			// The wing button is grayed when the team is empty.
			PopupManager.SetGray(buttonWing.transform, (heroPvpList.Count < 1), true, 15778443);
		}
	}

	/// <summary>
	/// idx is a team index. Removing it moves later members one slot left.
	/// </summary>
	public void RemoveSlot(int idx)
	{
		heroPvpList.RemoveAt(idx);
		SetHeroSlot();
		SetHeroInfo();
		PopupManager.SetGray(buttonWing.transform, (heroPvpList.Count < 1), true, 15778443);
	}

	/// <summary>
	/// Shows the stats of the slot's hero, using a fresh HeroStat with only ID set, and refreshes
	/// the wing costs for this slot.
	/// </summary>
	public void SelectHeroSlot(int idx)
	{
		selectIdx = idx;

		HeroStat hero = new HeroStat();
		hero.ID = slots[idx].ID;
		hero.UpdateStat();
		if (heroinfo.gameObject.activeInHierarchy == false)
			heroinfo.gameObject.SetActive(true);
		heroinfo.SetData(hero);

		UpdateWing();
	}

	/// <summary>
	/// The cost of adding wingMax[idx] levels from the current LEVEL is added to WING, so WING
	/// holds the total spent on this member. For example, button 1 at LEVEL 5 raises it to 15 and
	/// adds GetWingdMax(5, 10).
	/// </summary>
	private void OnWingUp(int idx)
	{
		if (selectIdx >= heroPvpList.Count)
			return;
		HeroPvp pvp = heroPvpList[selectIdx];
		int level = wingMax[idx];
		double price = MonoSingleton<HeroManager>.i.GetWingdMax(pvp.LEVEL, level);
		CustomBigInteger next = new CustomBigInteger(price);
		next.Pluses(pvp.WING);

		pvp.LEVEL += level;
		pvp.WING = next.ToString();

		SetHeroSlot();

		buttonCount++;
		time = Time.unscaledTime + 5.0f;
		// The bulk buttons appear on the third press, and pressing any bulk button (idx > 0) shows
		// them again.
		if (buttonCount == 3)
		{
			StartCoroutine("coroutineButton");
			ShowButtonWing();
		}
		else if (idx > 0)
		{
			ShowButtonWing();
		}

		UpdateWing();
	}

	/// <summary>
	/// Waits until 5 seconds pass without a press, then resets the count and hides the bulk
	/// buttons. It is started by name, so the method name has to stay as it is.
	/// </summary>
	private IEnumerator coroutineButton()
	{
		while (time > Time.unscaledTime)
		{
			yield return new WaitForEndOfFrame();
		}

		buttonCount = 0;
		HideButtonWing();
		yield break;
	}

	//날개 기술 레벨에 맞는 무늬 계산.
	private void UpdateWing()
	{
		// For the selected member, shows the cost of each visible step and grays a button whose
		// cost is above the remaining currency. Button 0 is always updated; the others only while
		// visible.
		if (selectIdx >= heroPvpList.Count)
			return;
		var pvp = heroPvpList[selectIdx];
		double wing = bigWingCount.DoubleValue();

		for (int i = 0; i < wingMax.Length; i++)
		{
			if (i != 0 && buttonWings[i].gameObject.activeInHierarchy == false)
				continue;

			textUps[i].text = wingMax[i].ToString();
			double result = MonoSingleton<HeroManager>.i.GetWingdMax(pvp.LEVEL, wingMax[i]);

			CustomDouble cr = new CustomDouble(result);
			textWings[i].text = cr.toString;
			PopupManager.SetGray(buttonWings[i].transform, (result > wing), true, 16777215);
		}
	}

	/// <summary>
	/// Button 0 is never touched by ShowButtonWing or HideButtonWing.
	/// </summary>
	private void ShowButtonWing()
	{
		for (int i = 1; i < buttonWings.Length; i++)
		{
			if (buttonWings[i].gameObject.activeSelf == false)
			{
				buttonWings[i].gameObject.SetActive(true);
			}
		}
		UpdateWing();
	}

	private void HideButtonWing()
	{
		for (int i = 1; i < buttonWings.Length; i++)
		{
			buttonWings[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs only after the server accepts the deck. It replaces the stored list for this league
	/// with copies tagged by league, persists it, and raises UPDATE.
	/// </summary>
	private void SaveSlot()
	{
		//pvp_deck save
		MonoSingleton<HeroManager>.i.RemovePVPList(league);
		foreach (HeroPvp pvp in heroPvpList)
		{
			HeroPvp hero = new HeroPvp();
			hero.league = league;
			hero.ukey = pvp.ukey;
			hero.ID = pvp.ID;
			hero.LEVEL = pvp.LEVEL;
			hero.WING = pvp.WING;
			MonoSingleton<HeroManager>.i.AddHeroPvpList(hero);
		}
		MonoSingleton<HeroManager>.i.Save();

		MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
	}

	/// <summary>
	/// A different member count counts as changed. Otherwise members are compared position by
	/// position on ukey and LEVEL, so the same heroes in swapped order also count as changed.
	/// </summary>
	private bool IsSaveSlot()
	{
		bool bSave = false;

		int count = MonoSingleton<HeroManager>.i.CountPvpList(league);
		if (heroPvpList.Count != count)
		{
			bSave = true;
		}
		else
		{
			var list = MonoSingleton<HeroManager>.i.GetHeroPVPList(league);
			for (int i = 0; i < heroPvpList.Count; i++)
			{
				HeroPvp save = list[i];
				HeroPvp cur = heroPvpList[i];

				if (save.ukey != cur.ukey)
				{
					bSave = true;
					break;
				}

				if (save.LEVEL != cur.LEVEL)
				{
					bSave = true;
					break;
				}
			}
		}

		return bSave;
	}
}
