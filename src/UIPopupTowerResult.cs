/*
 * Result popup after a tower battle. It shows a win or a not-win panel, the final per-hero rows
 * from BattleTowerManager.heroList, and on a win the reward of the current tower. Everything is
 * filled once in Start, and OK goes back one popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupTowerResult : MonoBehaviour {
	public GameObject[] objResults;

	public Button buttonOK;

	public GameObject objReward;
	public Image imageReward;
	public Text textReward;

	UIBattleTowerItem[] items;

	private void Start()
	{
		buttonOK.onClick.AddListener(() => {
			MonoSingleton<PopupManager>.i.BackPopup();
		});
		items = GetComponentsInChildren<UIBattleTowerItem>();
		SetData();
	}

	public void SetData()
	{
		objResults[0].gameObject.SetActive(BattleTowerManager.result == BattleTowerManager.TOWER_RESULT.WIN);
		// Every result other than WIN shows the second panel, so exactly one panel is visible.
		objResults[1].gameObject.SetActive(BattleTowerManager.result != BattleTowerManager.TOWER_RESULT.WIN);

		// Rows are filled in list order; extra heroes get no row, and unused rows are hidden.
		int index = 0;
		foreach(HeroTowerStat stat in BattleTowerManager.heroList)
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

		if(BattleTowerManager.result == BattleTowerManager.TOWER_RESULT.WIN)
		{
			if(!objReward.activeInHierarchy)
				objReward.SetActive(true);
			// The reward comes from the tower with id TOWER_NOW_ID. Its icon is image id 200 plus
			// REWARD_TYPE, and its text is REWARD_VALUE.
			TowerData.TowerDB tower = TowerData.i.GetTowerDB(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID);
			var atlas1 = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
			imageReward.sprite = atlas1.GetSprite(StringManager.GetImg(200+tower.REWARD_TYPE));
			textReward.text = tower.REWARD_VALUE.ToString();
		}
		else
		{
			if(objReward.activeInHierarchy)
				objReward.SetActive(false);
		}
	}
}
