/*
 * Main menu controller that switches tab panels, shows result popups after returning from battle
 * scenes and toggles event badges on menu buttons. Start syncs toggle targets, opens the quest
 * tab, records the rest heights of the skill and tip bars, then runs the OnEnable work that the
 * first OnEnable skipped. OnEnable and OnDisable pair the OPEN_EVENT subscription that refreshes
 * the badges, and OnShop slides the skill and tip bars while the shop is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIPopupMain : MonoSingleton<UIPopupMain>
{
	/// <summary>
	/// Tab indices; menu and menu_names follow this order.
	/// </summary>
	enum MENU
	{
		quest,
		hero,
		dungeon,
		relics,
		pvp,
		shop,
		end
	}

	[System.Serializable]
	struct SMenu
	{
		public GameObject objPanal;
		public GameObject objMenu;
		public GameObject objPopup;
		public Text txtName;
	}

	[SerializeField]
	SMenu[] menu;
	[SerializeField]
	GameObject panho_menu_center_image;

	Toggle[] all_toggles;
	/// <summary>
	/// Rest height of the skill bar, replaced in Start by the real anchored y.
	/// </summary>
	float skill_y = 65;
	float skill_up_y = 195;
	public RectTransform rectSkill;
	float tip_y;
	float tip_up_y = 203;
	public RectTransform rectTip;
	public GameObject objHeroEvent;
	public GameObject objDungeonEvent;
	public GameObject objRelicsEvent;
	bool bstart = false;
	/// <summary>
	/// Tab label GUI ids, indexed like menu; State_Change reads one per menu entry, so menu may
	/// have at most seven entries.
	/// </summary>
	int[] menu_names = {40017, 40016, 40015, 40014, 40013, 40012, 70039} ;
	[SerializeField]
	UIShop pShop = null;

    public override void Init()
	{
		m_Instance = this;
		if (all_toggles == null)
		{
			all_toggles = GetComponentsInChildren<Toggle>();
		}

	}
	IEnumerator Start()
	{
		if (panho_menu_center_image != null)
		{
			panho_menu_center_image.gameObject.SetActive(false);
		}
		if (all_toggles == null)
		{
			all_toggles = GetComponentsInChildren<Toggle>();
		}

		if (all_toggles != null)
		{
			foreach (Toggle toggle in all_toggles)
			{
				// The first persistent onValueChanged target of each toggle is cast to the
				// GameObject it shows, and that object's active state is matched to isOn.
				GameObject Go = (GameObject)toggle.onValueChanged.GetPersistentTarget(0);
				if(Go.activeInHierarchy != toggle.isOn)
					Go.SetActive(toggle.isOn);
			}
		}
		State_Change((int)MENU.quest);
		if (rectSkill != null)
			skill_y = rectSkill.anchoredPosition.y;
		if (rectTip != null)
			tip_y = rectTip.anchoredPosition.y;
		// Calls OnEnable by hand, since the first OnEnable ran before bstart was set and returned
		// early.
		bstart = true;
		OnEnable();

		yield return new WaitForEndOfFrame();
		if (GSceneManager.i.scene == GSceneManager.SCENE_TYPE.Main &&
			RewardManager.i.isRewardGet == true)
			PopupManager.i.ShowPopup(POPUP_TYPE.POPUP_DAILY_ATTEND_REWARD);
	}

	public void State_Change(int nIdx)
	{
		if (menu == null)
			return;
		Color off = new Color(182f / 256, 119f / 256, 45f / 256);
		// Only index nIdx is shown and drawn white; the rest are hidden and drawn in the off
		// colour, and an out-of-range nIdx hides them all.
		for (int i = menu.Length - 1; i > -1; i--)
		{
			bool isOn = (nIdx == i);
			menu[i].objMenu.SetActive(isOn);
			menu[i].objPopup.SetActive(isOn);
			menu[i].txtName.text = StringManager.GetGUI(menu_names[i]);
			menu[i].txtName.color = isOn ? Color.white : off;
		}
		switch (nIdx)
		{
			case (int)MENU.hero:
				MissionData.i.Check_CompleTalk(ACHI_ID.TUTO_HERO_MENU);
				break;

			case (int)MENU.dungeon:
				MissionData.i.Check_CompleTalk(ACHI_ID.TUTO_DUNGEON);
				break;

			case (int)MENU.relics:
				MissionData.i.Check_CompleTalk(ACHI_ID.TUTO_RELIC);
				break;

			case (int)MENU.pvp:
				MissionData.i.Check_CompleTalk(ACHI_ID.TUTO_PVP);
				// The pvp popup must carry a UIMatch, which is reinitialised each time the tab
				// opens.
				UIMatch pvp = menu[nIdx].objPopup.GetComponent<UIMatch>();
				pvp.Active_Init();
				break;

			case (int)MENU.shop:
				MissionData.i.Check_CompleTalk(ACHI_ID.TUTO_SHOP);
				break;
		}
	}

	private void OnEnable()
	{
		if (!bstart)
			return;

		switch (GSceneManager.back_scene)
		{
			case GSceneManager.SCENE_TYPE.Dungeon:
				PopupManager.i.ShowPopup(POPUP_TYPE.POPUP_DUNGEON_RESULT);
				break;

			case GSceneManager.SCENE_TYPE.PVP:
				PopupManager.i.ShowPopup(POPUP_TYPE.POPUP_PVP_ENTER);
				PopupManager.i.ShowPopup(POPUP_TYPE.POPUP_PVP_RESULT);
				break;

			case GSceneManager.SCENE_TYPE.Tower:
				PopupManager.i.ShowPopup(POPUP_TYPE.POPUP_TOWER_RESULT);
				break;

			case GSceneManager.SCENE_TYPE.Dragon:
				PopupManager.i.ShowPopup(POPUP_TYPE.POPUP_DRAGON_RESULT);
				break;
		}
		// Reset so that a result popup is not shown again on the next enable.
		GSceneManager.back_scene = GSceneManager.SCENE_TYPE.Main;
		OnOpenEvent();
		// Removed again in OnDisable, so one handler is registered per enable.
		EventManager.i.AddEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
	}

	private void OnDisable()
	{
		if (EventManager.IsInstance())
			EventManager.i.RemoveEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
	}

	/// <summary>
	/// Each badge is on when any of its event types is open; SetActive runs only when the state
	/// changes.
	/// </summary>
	void OnOpenEvent()
	{
		bool bActive = OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_GET)
			|| OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_DROP)
			|| OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_CASH)
			|| OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_TIME);
		if (objHeroEvent != null && objHeroEvent.activeInHierarchy != bActive)
			objHeroEvent.SetActive(bActive);

		bActive = OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.DUNGEON_ALL_ENTER)
			|| OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.DUNGEON_MATERIAL_ADD);
		if (objDungeonEvent != null && objDungeonEvent.activeInHierarchy != bActive)
			objDungeonEvent.SetActive(bActive);

		bActive = OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_CASH)
			|| OpenEventManager.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_TIME);
		if (objRelicsEvent != null && objRelicsEvent.activeInHierarchy != bActive)
			objRelicsEvent.SetActive(bActive);
	}

	/// <summary>
	/// Shop on raises both bars by skill_up_y and tip_up_y above their rest heights, and shop off
	/// restores them; a skill rest height of 65 goes to 260. Nothing moves in the Tutorial scene.
	/// </summary>
	public void OnShop(bool value)
	{
		if (rectSkill == null || rectTip == null
			|| GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Tutorial))
			return;
        
		if (value)
		{
			Vector3 pos = rectSkill.anchoredPosition;
			pos.y = skill_y + skill_up_y;
			rectSkill.anchoredPosition = pos;

			pos = rectTip.anchoredPosition;
			pos.y = tip_y + tip_up_y;
			rectTip.anchoredPosition = pos;
		}
		else
		{
			Vector3 pos = rectSkill.anchoredPosition ;
			pos.y = skill_y;
			rectSkill.anchoredPosition = pos;

			pos = rectTip.anchoredPosition;
			pos.y = tip_y;
			rectTip.anchoredPosition = pos;
		}
	}

	public void MoveShop(UIShop.ShopMenu menu)
	{
		if (pShop == null)
			return;

		State_Change((int)MENU.shop);
		pShop.StateChange(menu);
	}
}
