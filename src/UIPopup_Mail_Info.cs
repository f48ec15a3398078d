/*
 * Shows one mail's text and reward entries and handles its single action button. SetData reads the
 * mail from the popup's data, fills the child UIMailInfoItem entries in order, and records which
 * entries need a hero choice and which are gacha-type. For unread mail, OK checks the hero choices
 * and asks the server to receive. It then plays a delayed gacha sequence or shows the rewards
 * directly. For read mail, OK deletes the mail, and isClick locks both buttons while the gacha
 * sequence runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UIPopup_Mail_Info : MonoBehaviour
{
	public Text textTitle;
	public Text textNotic;
	public Button buttonOk;
	public Text textOk;
    public Button buttonClose;

    UIMailInfoItem[] items = new UIMailInfoItem[0];

	private List<UIMailInfoItem> itemSelect = new List<UIMailInfoItem> ();
	private List<UIMailInfoItem> itemGacha = new List<UIMailInfoItem> ();

	private UserDataManager.MAIL_INFO data;
	private List<NetManager.POST_RECV_INFO_RESPONSE.ITEM_ADD_INFO_DATA> Items;
	private bool isClick = true;
	private GameObject objGacah;

	// Use this for initialization
	void Awake ()
	{
		// Only children active at Awake are collected, and their number caps how many rewards can
		// be shown.
		items = GetComponentsInChildren<UIMailInfoItem> ();
	}

	void Start ()
	{
        buttonClose.onClick.AddListener(() => {
            if(isClick)
			    MonoSingleton<PopupManager>.i.BackPopup ();
        });

        buttonOk.onClick.AddListener (() => {
			if (!isClick)
				return;
			if (!data.READ) {
				int itemid = 0;
				// Every selectable entry must have a hero chosen, and one still at 0 shows message
				// 40001 and stops. Otherwise the first entry with a chosen ID is sent, so a single
				// hero ID reaches the server.
				if (itemSelect.Count > 0) {
					UIMailInfoItem item = itemSelect.Find ((I) => {
						return I.isSelect && I.selectItemID == 0;
					});
					if (item != null) {
						UIPopup_Button.ShowButtonOk (StringManager.GetMsg (40001), (res) => {
							MonoSingleton<PopupManager>.i.BackPopup ();
						});
						return;
					}
					item = itemSelect.Find ((I) => {
						return I.selectItemID > 0;
					});
					itemid = item.selectItemID;
				}
				// The returned list describes what was granted. It is kept in Items so the gacha
				// coroutine can show it later.
				MonoSingleton<NetManager>.i.Net_Mail_Recv_Info (data.INVEN, data.ukey, itemid, (result, exchange_cash, items) => {
					if (result == NET_RESULT.SUCCESS) {
						data.READ = true;
						Items = items;
						if (items.Count > 0) {
							// With any gacha-type entry, the Gacha prefab is loaded, both buttons
							// are locked, sound and music are muted and a gacha sound is queued
							// after 1 second. After 4.5 real seconds the earlier mute flags are
							// restored and the results are shown.
							if (itemGacha.Count > 0) {
								MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject (GResourcePath.Resource_Prefab_Path, "Gacha");
								isClick = false;
								bool mouteSound = MonoSingleton<SoundManager>.i.IsMutSound;
                                bool mouteBGM = MonoSingleton<SoundManager>.i.IsMuteBGM;
								MonoSingleton<SoundManager>.i.IsMutSound = true;
                                MonoSingleton<SoundManager>.i.IsMuteBGM = true;
                                MonoSingleton<SoundManager>.i.PlayOneDelayTime(1.0f, new Sound_Info(SOUND_TYPE.UI, "gacha sound"));
                                StartCoroutine (coroutineShowItem (4.5f, () => {
									MonoSingleton<SoundManager>.i.IsMutSound = mouteSound;
                                    MonoSingleton<SoundManager>.i.IsMuteBGM = mouteBGM;
                                }));
							} else {
								// Without a gacha entry, this popup closes first and the reward
								// popup opens in its place.
								MonoSingleton<PopupManager>.i.BackPopup ();
								SetItem (items);
							}

						} else {
							// When nothing was granted, the popup stays open and is only
							// refreshed, so the entries turn grey as read.
							SetData ();
						}
                        if (exchange_cash > 0)
                        {
                            string msg = string.Format(StringManager.GetMsg(46100), exchange_cash);
                            UIPopup_Button.ShowButtonOk(msg, (but_type) =>
                            {
                                MonoSingleton<PopupManager>.i.BackPopup();
                            });
                        }
						MonoSingleton<EventManager>.i.OnEvent (EventManager.EVENT_ACTION.REVIVE);
						MonoSingleton<EventManager>.i.OnEvent (EventManager.EVENT_ACTION.UPDATE);
						MonoSingleton<EventManager>.i.OnEvent (EventManager.EVENT_ACTION.MONEY);
						CheckMailCount ();
					} else {
						MonoSingleton<NetManager>.i.ErrorPopup (result);
					}
				});
			} else {
				// The delete result is not checked here: events, recount and closing run whatever
				// the server answers.
				MonoSingleton<NetManager>.i.Net_Mail_Del_Info (data.ukey, (result) => {
					MonoSingleton<EventManager>.i.OnEvent (EventManager.EVENT_ACTION.REVIVE);
					MonoSingleton<EventManager>.i.OnEvent (EventManager.EVENT_ACTION.UPDATE);
					CheckMailCount ();
					MonoSingleton<PopupManager>.i.BackPopup ();
				});
			}			
		});

		SetData ();
	}

	void SetData ()
	{
		// The mail is the data object passed to ShowPopup for POPUP_MAIL_INFO, as UIMailItem does.
		data = (UserDataManager.MAIL_INFO)MonoSingleton<PopupManager>.i.GetPopupItem (POPUP_TYPE.POPUP_MAIL_INFO).data;


		textTitle.text = data.TITLE;
		textNotic.text = data.CONTENTS;

		// The OK label follows READ because the same button receives unread mail and deletes read
		// mail.
		textOk.text = StringManager.GetGUI (data.READ ? 7103 : 7102);

		itemSelect.Clear ();
		itemGacha.Clear ();
		int count = 0;
		// Rewards beyond the number of child entries are not shown. For example, 5 rewards with 4
		// entries show only the first 4.
		foreach (UserDataManager.MAIL_ITEM info in data.items) {
			if (count >= items.Length)
				break;

			items [count].SetData (info, data.READ);

			if (items [count].isSelect) {
				itemSelect.Add (items [count]);
			}

			if (items [count].isGacha) {
				itemGacha.Add (items [count]);
			}
            count++;
		}
        
		for (; count < items.Length; count++) {
			if (items [count].gameObject.activeInHierarchy)
				items [count].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Same recount as in UIPopup_Mail, run here after receive or delete so CountMail and SELECT
	/// listeners follow the change.
	/// </summary>
	void CheckMailCount ()
	{
		MonoSingleton<UserDataManager>.i.CountMail = 0;
		foreach (UserDataManager.MAIL_INFO info in MonoSingleton<UserDataManager>.i.mailList) {
			if (info.READ)
				continue;
			MonoSingleton<UserDataManager>.i.CountMail++;
            MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "new_message"), 1.0f, "mp3");
        }
        MonoSingleton<EventManager>.i.OnEvent (EventManager.EVENT_ACTION.SELECT);
	}

	IEnumerator coroutineShowItem (float time, System.Action action)
	{
		// WaitForSecondsRealtime keeps counting even when Time.timeScale is zero.
		yield return new WaitForSecondsRealtime (time);
		action ();
		MonoSingleton<PopupManager>.i.BackPopup ();
		UIPopup_HeroGacha.Gacha_Items = Items;
		SetItem (Items);
	}

	void SetItem (List<NetManager.POST_RECV_INFO_RESPONSE.ITEM_ADD_INFO_DATA> items)
	{
		// A single result opens its own detail popup. For heroes and relics, EQUIP 0 looks up the
		// inventory copy by UKEY and any other value the equipped stat copy. Money shows a
		// get-item popup. Longer lists go to the gacha list popup.
		if (items.Count == 1) {
			NetManager.POST_RECV_INFO_RESPONSE.ITEM_ADD_INFO_DATA info = items [0];
			switch (info.CATEGORY) {
			case 1:
				UIPopupHeroInfo popuphero;
				popuphero = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupHeroInfo> (POPUP_TYPE.POPUP_HERO_INFO, false);
				if (info.EQUIP == 0) {
					HeroInven userHero = MonoSingleton<HeroManager>.i.GetHeroInven (info.UKEY);
					popuphero.SetData (userHero);
				} else {
					HeroStat userHero = MonoSingleton<HeroManager>.i.GetHeroStat (info.UKEY);
					popuphero.SetData (userHero);
				}
				break;
			case 2:
				UIPopupRelicsInfo popuprelics;
				popuprelics = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupRelicsInfo> (POPUP_TYPE.POPUP_RELICS_INFO, false);
				if (info.EQUIP == 0) {
					RelicsInven userHero = MonoSingleton<RelicsManager>.i.GetRelicsInven (info.UKEY);
					popuprelics.SetData (userHero);
				} else {
					RelicsStat userHero = MonoSingleton<RelicsManager>.i.GetRelicsStat (info.UKEY);
					popuprelics.SetData (userHero);
				}
				break;
			case 3:
				UIPopup_GetItem.ShowGetItem ((MONEY_TYPE)info.ID, info.GRADE, (type) => {
					MonoSingleton<PopupManager>.i.BackPopup ();
				}); 
				break;
			}
		} else {            
            // This must be set before ShowPopup, because UIPopup_HeroGacha reads it in Start.
            UIPopup_HeroGacha.Gacha_Items = items;

			MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_HeroGacha> (POPUP_TYPE.POPUP_HERO_GACHA, false);
		}
	}

	public void set_select_hero (System.Action<int> action)
	{
	}
}
