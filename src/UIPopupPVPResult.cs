/*
 * Result popup after a PVP battle. It shows the win or lose panel and the final rows from
 * BattlePVPManager.heroList, filled once in Start, and the OK button goes back one popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupPVPResult : MonoBehaviour {
	public GameObject[] objResults;

	public Button buttonOK;

	UIBattlePVPItem[] items;

	private void Start()
	{
		buttonOK.onClick.AddListener(() => {
			MonoSingleton<PopupManager>.i.BackPopup();
		});
		items = GetComponentsInChildren<UIBattlePVPItem>();
		SetData();
	}

	public void SetData()
	{
		// A result other than WIN or LOSE leaves both panels hidden.
		objResults[0].gameObject.SetActive(BattlePVPManager.result == BattlePVPManager.PVP_RESULT.WIN);
		objResults[1].gameObject.SetActive(BattlePVPManager.result == BattlePVPManager.PVP_RESULT.LOSE);

		// Rows are filled in list order; extra heroes get no row, and unused rows are hidden.
		int index = 0;
		foreach(HeroPVPStat stat in BattlePVPManager.heroList)
		{
			if(index >= items.Length)
				break;

			if(!items[index].gameObject.activeInHierarchy)
				items[index].gameObject.SetActive(true);
			items[index].SetData(stat);
			++index;
		}

		for(;index < items.Length; ++index)
		{
			if(items[index].gameObject.activeInHierarchy)
				items[index].gameObject.SetActive(false);
		}
	}
}
