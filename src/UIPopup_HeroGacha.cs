/*
 * Lists the results of a reward that granted several items. Start reads the static Gacha_Items,
 * which must be set before this popup opens. For each entry it clones the hero, relic or money
 * template under that template's parent and fills it. Grade stars are shown by activating the
 * first GRADE children of a fixed child container. The close button returns to the previous popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

using System.Collections.Generic;

public class UIPopup_HeroGacha : MonoBehaviour
{
	public UnityEngine.UI.Button buttonClose;
	public GameObject HeroItem;
	public GameObject RelicItem;
	public GameObject MoneyItem;

	/// <summary>
	/// Static so UIPopup_Mail_Info can hand the list over before this popup's Start runs.
	/// </summary>
	public static List<NetManager.POST_RECV_INFO_RESPONSE.ITEM_ADD_INFO_DATA> Gacha_Items;

	// Use this for initialization
	void Start ()
	{

		GameObject obj = null;
		for (int i = 0; i < Gacha_Items.Count; i++) {
			switch (Gacha_Items [i].CATEGORY) {
			case 1:
				obj = GameObject.Instantiate<GameObject> (HeroItem);
				obj.transform.SetParent (HeroItem.transform.parent);
				obj.transform.localScale = HeroItem.transform.localScale;
				obj.GetComponent<UIHeroBookInfo> ().SetDate (HeroData.i.GetData (Gacha_Items [i].ID));
				// Hero stars are the children of child 3, relic stars those of child 2. For
				// example, GRADE 3 activates children 0, 1 and 2.
				for (int j = 0; j < Gacha_Items [i].GRADE; j++) {
					obj.transform.GetChild (3).GetChild (j).gameObject.SetActive (true); 
				}
				break;
			case 2:
				obj = GameObject.Instantiate<GameObject> (RelicItem);
				obj.transform.SetParent (RelicItem.transform.parent);
				obj.transform.localScale = RelicItem.transform.localScale;
				obj.GetComponent<UIRelicsBookInfo> ().SetDate (RelicsData.i.GetData (Gacha_Items [i].ID));
				for (int j = 0; j < Gacha_Items [i].GRADE; j++) {
					obj.transform.GetChild (2).GetChild (j).gameObject.SetActive (true); 
				}
				break;
			case 3:
				obj = GameObject.Instantiate<GameObject> (MoneyItem);
				obj.transform.SetParent (MoneyItem.transform.parent);
				obj.transform.localScale = MoneyItem.transform.localScale;
				// For money, the ID is cast to MONEY_TYPE and GRADE is passed as the second
				// argument.
				obj.GetComponent<UIGetItemIcon> ().SetData ((MONEY_TYPE)Gacha_Items [i].ID, Gacha_Items [i].GRADE);
				break;
			}

			obj.SetActive (true);
		}

		buttonClose.onClick.AddListener (() => {
			MonoSingleton<PopupManager>.i.BackPopup ();
		});

	}
}
