/*
 * Shows the hero recruit shop. SetData fills one row per HeroManager.heroShopList entry, reusing
 * rows from earlier calls or cloning the hidden rectItem template, and updates the inventory,
 * roster/slot and recruit-ticket labels. While enabled, the shop listens for UPDATE to rebuild and
 * for OPEN_EVENT to toggle the event badge, and OnDisable removes both. The refresh button asks
 * the server for a new list, paying with a recruit ticket when one is held or with gems after a
 * confirmation popup. Below HERO_REFRESH_RECRUIT_MAX tickets, a countdown coroutine shows the time
 * left until changTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIHeroShop : MonoBehaviour
{
	public Button buttonBack;
	public Button buttonChang;
	public Text textState1;
	public Text textState2;
	public Text textState3;
	public RectTransform rectItem;
	public GameObject objEvent;

	bool bstart = false;
	IEnumerator ienum = null;

	UIHeroShopItem[] items = new UIHeroShopItem[0];

	private void Awake()
	{
		if (objEvent.activeSelf == true) objEvent.SetActive(false);

		// The template row is hidden so it never appears as a shop entry; SetData only clones it.
		if (rectItem != null && rectItem.gameObject.activeSelf == true) rectItem.gameObject.SetActive(false);
	}

	private void Start()
	{
		buttonBack.onClick.AddListener(() =>
		{
			MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.BACK);
		});

		buttonChang.onClick.AddListener(() =>
		{
			int ticket = (int)MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.RECRUIT_TICKET);

			// With a ticket, the refresh request is sent directly. Otherwise the gem price is
			// HERO_REFRESH_GEM, or the event value while HERO_SHOP_CHANG_CASH is open.
			if (ticket > 0)
			{
				MonoSingleton<NetManager>.i.Net_Hero_Shop_Refresh((NET_RESULT result) =>
				{
					if (result == NET_RESULT.SUCCESS)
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
				int refresh_cash = Local_Info.HERO_REFRESH_GEM;
				if (MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_CASH))
				{
					refresh_cash = MonoSingleton<OpenEventManager>.i.GetOpentEventValue(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_CASH);
				}

				UIPopup_Button_Cash.ShowButtonCash(StringManager.GetMsg(20001), MONEY_TYPE.GEM, refresh_cash, (UIPopup_Button.BUTTON_TYPE type) =>
				{
					if (type == UIPopup_Button.BUTTON_TYPE.OK)
					{
						// If the gem check fails, the confirmation popup stays open and no request
						// is sent.
						if (!MonoSingleton<MoneyManager>.i.Check_Money(MONEY_TYPE.GEM, refresh_cash, true))
							return;

						MonoSingleton<PopupManager>.i.BackPopup();

						MonoSingleton<NetManager>.i.Net_Hero_Shop_Refresh((NET_RESULT result) =>
						{
							if (result == NET_RESULT.SUCCESS)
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

	/// <summary>
	/// OnEnable runs before Start, so the first refresh and the subscriptions come from Start's
	/// call, after the listeners exist.
	/// </summary>
	private void OnEnable()
	{
		if (bstart == false)
			return;

		SetData();
		OnOpenEvent();

		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
		MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
	}

	private void OnDisable()
	{
		if (ienum != null)
			StopCoroutine(ienum);

		ienum = null;

		// Unsubscribing is skipped when IsInstance reports no EventManager.
		if (MonoSingleton<EventManager>.IsInstance())
		{
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, SetData);
			MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.OPEN_EVENT, OnOpenEvent);
		}
	}

	private void OnOpenEvent()
	{
		bool open = (MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_DROP) ||
			MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_CASH) ||
			MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_CHANG_TIME));

		if (objEvent.activeInHierarchy != open)
			objEvent.SetActive(open);
	}

	private void SetData()
	{
		if (rectItem == null) return;

		List<UIHeroShopItem> list = new List<UIHeroShopItem>();
		int index = 0;

		foreach (HeroBuy data in MonoSingleton<HeroManager>.i.heroShopList)
		{
			UIHeroShopItem item = null;
			// Rows are reused by index, and new ones are cloned past the pool's end. E.g. 3 old
			// rows and 5 entries reuse 3 rows and clone 2; 5 old rows and 3 entries fill 3 rows
			// and hide 2, which stay in items for later reuse.
			if (index < items.Length)
			{
				item = items[index];
			}
			else
			{
				var obj = GameObject.Instantiate(rectItem.gameObject, rectItem.parent);
				obj.transform.SetAsLastSibling();
				item = obj.GetComponent<UIHeroShopItem>();
			}

			// A row without a UIHeroShopItem is skipped and not kept in items.
			if (item == null)
				continue;

			if (!item.gameObject.activeInHierarchy)
				item.gameObject.SetActive(true);

			item.SetData(data);

			list.Add(item);
			index = list.Count;
		}

		for (; index < items.Length; ++index)
		{
			UIHeroShopItem item = items[index];
			if (item.gameObject.activeInHierarchy)
				item.gameObject.SetActive(false);

			list.Add(item);
		}

		items = list.ToArray();

		textState1.text = string.Format(StringManager.GetGUI(2040), MonoSingleton<HeroManager>.i.heroInvenList.Count);
		textState2.text = string.Format(StringManager.GetGUI(2041), MonoSingleton<HeroManager>.i.heroList.Count, MonoSingleton<HeroManager>.i.HERO_SLOT_NUM);

		int iChangeTIcket = (int)MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.RECRUIT_TICKET);
		textState3.text = string.Format(StringManager.GetGUI(2042), iChangeTIcket);
		// The countdown runs only below the ticket cap and is created once; the coroutine clears
		// ienum when it ends.
		if (iChangeTIcket < Local_Info.HERO_REFRESH_RECRUIT_MAX)
		{
			if (ienum == null)
				ienum = coroutineTime();

			StartCoroutine(ienum);
		}
	}

	private IEnumerator coroutineTime()
	{
		long cur = GDateTime.Now.GetTimeMilliSecond();
		int ichange = (int)MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.RECRUIT_TICKET);
		string format = StringManager.GetGUI(2042);
		// Appends placeholders 1 to 3 for hours, minutes and seconds after the ticket count in
		// {0}.
		format += "\n       [{1:D2}:{2:D2}:{3:D2}]";

		// Re-reads the ticket count every second of real time and stops once it reaches the cap,
		// then restores the plain label.
		while (ichange < Local_Info.HERO_REFRESH_RECRUIT_MAX)
		{
			// Whole seconds left until changTime, clamped at 0; e.g. 3725 seconds shows as
			// 01:02:05.
			int time = Mathf.Max(0, (int)((MonoSingleton<HeroManager>.i.changTime - cur) / 1000));
			textState3.text = string.Format(format, ichange, (time / (60 * 60)), ((time / 60) % 60), (time % 60));
			yield return new WaitForSecondsRealtime(1f);
			cur = GDateTime.Now.GetTimeMilliSecond();
			ichange = (int)MonoSingleton<MoneyManager>.i.GetDouble(MONEY_TYPE.RECRUIT_TICKET);
		}

		textState3.text = string.Format(StringManager.GetGUI(2042), ichange);

		ienum = null;
		yield break;
	}
}
