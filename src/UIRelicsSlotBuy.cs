/*
 * Button that buys one more relic slot with gems. The price comes from
 * Local_Info.GetRelicSlotCash(RELIC_SLOT_NUM + 1) and appears on the label and in the confirm
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRelicsSlotBuy : MonoBehaviour {
	public Button buttonSlot;

	public Text		textTitle;
	public Text		textCash;

	void Start () {
		int cash = Local_Info.GetRelicSlotCash(MonoSingleton<RelicsManager>.i.RELIC_SLOT_NUM + 1);
		
        textTitle.text = StringManager.GetGUI(5015);
        textCash.text = cash.ToString();
		buttonSlot.onClick.AddListener(() => {
			// The click handler captures the local cash variable, so the price reassigned after a
			// success is what the next tap shows.
			UIPopup_Button_Cash.ShowButtonCash(StringManager.GetMsg(20042), MONEY_TYPE.GEM, cash, (type1) => {
				MonoSingleton<PopupManager>.i.BackPopup();
				if(type1 == UIPopup_Button.BUTTON_TYPE.OK)
				{
					// After a successful expand, the price is recomputed from RELIC_SLOT_NUM, and
					// the UPDATE and MONEY events let other UI redraw. A failure shows
					// NetManager's error popup.
					MonoSingleton<NetManager>.i.Net_Equip_Slot_Expand(ITEM_TYPE.RELICS, (result) => {
						if(result == NET_RESULT.SUCCESS)
						{
							cash = Local_Info.GetRelicSlotCash(MonoSingleton<RelicsManager>.i.RELIC_SLOT_NUM + 1);
							textCash.text = cash.ToString();
							MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
							MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
						}
						else
							MonoSingleton<NetManager>.i.ErrorPopup(result);
					});
				}
			});
		});
	}
}
