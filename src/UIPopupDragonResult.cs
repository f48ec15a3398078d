/*
 * Shows the dragon battle result: a win or lose banner, each hero's damage row, and the gold
 * reward. SetData also adds that gold to the player's gold on a win.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.Events;

public class UIPopupDragonResult : MonoBehaviour
{
    public GameObject[] objResults;
    public Text textGold;

    public Button buttonOK;

    UIBattleDragonItem[] items;

    // Start is called before the first frame update
    void Start()
    {
		buttonOK.onClick.AddListener(() => {
			MonoSingleton<PopupManager>.i.BackPopup();
		});

        items = GetComponentsInChildren<UIBattleDragonItem>();

		SetData();
    }

	void OnDestroy()
	{
        
	}

	public void SetData()
    {
        // Index 0 is the win banner and index 1 the lose banner; any other result hides both.
        objResults[0].gameObject.SetActive(BattleDragonManager.result == DRAGON_RESULT.WIN);
        objResults[1].gameObject.SetActive(BattleDragonManager.result == DRAGON_RESULT.LOSE);

        int index = 0;

		foreach (HeroDragonStat I in BattleDragonManager.heroList)
		{
			if (index >= items.Length)
				break;

			if (!items[index].gameObject.activeInHierarchy)
				items[index].gameObject.SetActive(true);

			items[index].SetData(I);
			index++;
		}

		for (; index < items.Length; index++)
		{
			if (items[index].gameObject.activeInHierarchy)
				items[index].gameObject.SetActive(false);
		}

		if (BattleDragonManager.result == DRAGON_RESULT.WIN)
        {
            // Gold is the quest total gold, at least 1, times the dragon gold multiplier. A total
            // of 0 with a multiplier of 50 still gives 50.
            double icGold = System.Math.Max(1, MonoSingleton<QuestManager>.i.totalGold) * SystemValueData.i.dragonData.gold_max;
            CustomDouble iGold = new CustomDouble(icGold);
            textGold.text = "+" + iGold.toString;
            MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, icGold);
        }
        else
            textGold.text = "0";
    }
}
