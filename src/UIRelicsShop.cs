/*
 * Runs the relic shop screen. It lists RelicsManager.RelicsShopList through a pool of cloned item
 * views, shows the refresh countdown and slot count, and handles the back and refresh buttons.
 * SetData does all the drawing and runs on enable, on each UPDATE event and after a successful
 * refresh request. A refresh is free while RelicsManager.isChange is true; otherwise the player
 * confirms a gem price first. While isChange is false, coroutineTime counts down in textState1
 * until changTime passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 유물 연구소(장비 가게)
/// </summary>
public class UIRelicsShop : MonoBehaviour
{
	public Button buttonBack;
	public Button buttonChang;

	/// <summary>
	/// Shown while either relic shop open event is active.
	/// </summary>
	public GameObject objEvent;
	public Text textState1;
	public Text textState2;

	//리스트 생성을 위해~
	public RectTransform rectItem;

	private bool bstart = false;

	/// <summary>
	/// Pooled item views; views beyond the current list stay in the array, hidden, for later reuse.
	/// </summary>
	private UIRelicsShopItem[] items = new UIRelicsShopItem[0];

	/// <summary>
	/// Running countdown enumerator, so SetData does not create a new one while one exists; cleared
	/// when it ends and on disable.
	/// </summary>
	private System.Collections.IEnumerator ienum = null;
	/// <summary>
	/// Countdown format built in SetData and reused by coroutineTime on each tick.
	/// </summary>
	private string strFormat = string.Empty;



	void Awake()
	{
		// rectItem is a template: it stays hidden, and SetData clones it for each new entry.
		if (rectItem != null && rectItem.gameObject.activeSelf == true)
			rectItem.gameObject.SetActive(false);
	}

	void Start()
	{
		buttonBack.onClick.AddListener(() =>
		{
			MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.BACK);
		});
		buttonChang.onClick.AddListener(() =>
		{
			if (MonoSingleton<RelicsManager>.i.isChange == true)
			{
				MonoSingleton<NetManager>.i.Net_Relics_Shop_Refresh((result) =>
				{
					if (result == NET_RESULT.SUCESS)
					{
						SetData();
					}
					else
					{
						MonoSingleton<NetManager>.i.ErrorPopup(result);
					}
				});
			}
			else
			{
				// The gem price defaults to Local_Info.RELIC_CHANG_CASH and is replaced by the
				// open event's value while that event runs.
				int changCash = Local_Info.RELIC_CHANG_CASH;
				if (MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_CASH) == true)
					changCash = MonoSingleton<OpenEventManager>.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_CASH);

				UIPopup_Button_Cash.ShowButtonCash(StringManager.GetMsg(20041), MONEY_TYPE.GEM, changCash, (type) =>
				{
					if (type == UIPopup_Button.BUTTON_TYPE.OK)
					{
						// When Check_Money returns false, the handler returns before any request
						// is sent.
						if (MonoSingleton<MoneyManager>.i.Check_Money(MONEY_TYPE.GEM, changCash) == false)
							return;

						MonoSingleton<NetManager>.i.Net_Relics_Shop_Refresh((result) =>
						{
							// BackPopup closes the gem confirmation popup before the result is
							// handled.
							MonoSingleton<PopupManager>.i.BackPopup();
							if (result == NET_RESULT.SUCESS)
							{
								SetData();
								MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
							}
							else
							{
								MonoSingleton<NetManager>.i.ErrorPopup(result);
							}
						});
					}
					else
					{
						MonoSingleton<PopupManager>.i.BackPopup();
					}
				});
			}
		});

		bstart = true;
		OnEnable();
	}

	void OnEnable()
	{
		if (bstart == false)
			return;

		SetData();
		OnOpenEvent();

		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
	}

	void OnDisable()
	{
		// Unity stops a MonoBehaviour's coroutines when its GameObject is deactivated, so the
		// stored enumerator is dropped and a fresh one is made after the next enable.
		ienum = null;
		if (MonoSingleton<EventManager>.IsInstance() == true)
		{
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
		}
	}

	//이벤트
	void OnOpenEvent()
	{
		var _state = MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_CASH) ||
			MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.RELICS_SHOP_CHANG_TIME);

		// SetActive is called only when the wanted state differs.
		if (objEvent.activeInHierarchy != _state)
			objEvent.SetActive(_state);
	}

	private void SetData()
	{
		if (rectItem == null)
			return;

		//먼저 만들고 백업해놓는다
		List<UIRelicsShopItem> listItem = new List<UIRelicsShopItem>();

		// Views are reused by index, and clones are added only past the end. With 5 pooled views
		// and 3 entries, views 0 to 2 are filled and 3 and 4 are hidden but kept; with 7 entries,
		// 2 clones are added.
		int count = 0;
		foreach (var i in MonoSingleton<RelicsManager>.i.RelicsShopList)
		{
			UIRelicsShopItem item = null;
			if (count < items.Length)
			{
				item = items[count];
			}
			else
			{
				GameObject go = Instantiate(rectItem.gameObject, rectItem.parent) as GameObject;
				go.transform.SetAsLastSibling();
				item = go.GetComponent<UIRelicsShopItem>();
			}

			if (item == null)
				continue;

			if (item.gameObject.activeInHierarchy == false)
				item.gameObject.SetActive(true);

			item.SetData(i);
			listItem.Add(item);

			// count follows listItem, so a view without a UIRelicsShopItem does not advance the
			// index.
			count = listItem.Count;
		}

		for (; count < items.Length; count++)
		{
			UIRelicsShopItem item = items[count];
			if (item.gameObject.activeInHierarchy == true)
				item.gameObject.SetActive(false);

			listItem.Add(item);
		}

		items = listItem.ToArray();

		//갱신 시간을 표시해주자
		strFormat = StringManager.GetGUI(5004) + " [{0:D2}:{1:D2}:{2:D2}]";
		// changTime and the current time are in milliseconds, so this gives the seconds left. For
		// example, 3725 shows as 01:02:05 (3725/3600 = 1, 3725/60 % 60 = 2, 3725 % 60 = 5), and
		// anything under 1 shows zeros.
		int time = (int)((MonoSingleton<RelicsManager>.i.changTime - GDateTime.Now.GetTimeMilliSecond()) / 1000L);
		
		if (time < 1)
			textState1.text = string.Format(strFormat, 0, 0, 0);
		else
			textState1.text = string.Format(strFormat, time / (60 * 60), (time / 60) % 60, time % 60);

		textState2.text = string.Format(StringManager.GetGUI(5005), 
			MonoSingleton<RelicsManager>.i.CountSlot.ToString(), MonoSingleton<RelicsManager>.i.RELIC_SLOT_NUM.ToString());

		//시간 도는거 
		if (MonoSingleton<RelicsManager>.i.isChange == false)
		{
			// The countdown only runs while a refresh is not yet available.
			if (ienum == null)
				ienum = coroutineTime();
			StartCoroutine(ienum);
		}
	}

	private IEnumerator coroutineTime()
	{
		long now = GDateTime.Now.GetTimeMilliSecond();
		// Ticks every 0.1 s of real time and reads changTime again on each pass; at the end it
		// shows zeros and clears ienum so a later SetData can start a new countdown.
		while (MonoSingleton<RelicsManager>.i.changTime > now)
		{
			int time = (int)((MonoSingleton<RelicsManager>.i.changTime - now) / 1000L);
			textState1.text = string.Format(strFormat, time / (60 * 60), (time / 60) % 60, time % 60);

			yield return new WaitForSecondsRealtime(0.1f);
			now = GDateTime.Now.GetTimeMilliSecond();
		}

		textState1.text = string.Format(strFormat, 0, 0, 0);
		ienum = null;
	}
}
