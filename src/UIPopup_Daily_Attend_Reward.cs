/*
 * Attendance reward popup that hides its talk objects and fills the day slots from
 * RewardManager.dataList.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopup_Daily_Attend_Reward : MonoBehaviour
{
	public Button		buttonOk;

	private UIDailyAttendReward[] rewards;

	public Text OpeningText;

	[SerializeField]
	private GameObject[] objTalk;

	void Start()
	{		
		for (int i = objTalk.Length - 1; i > -1; i--)
		{
			objTalk[i].SetActive(false);
		}		

		rewards = GetComponentsInChildren<UIDailyAttendReward>();

		buttonOk.onClick.AddListener(() => {
			MonoSingleton<PopupManager>.i.BackPopup();
		});

		SetDate();
	}

	void SetDate()
	{
		RewardManager.RewardStat laststat = MonoSingleton<RewardManager>.i.lastStat;
        // Slots are filled from the last child backward, so the first data entry goes to the last
        // slot. Slots left over at the front are hidden.
        int index = rewards.Length - 1;
		foreach (RewardManager.RewardData I in MonoSingleton<RewardManager>.i.dataList)
		{
			if (index < 0)
				break;

			rewards[index].SetData(I, laststat);
			index--;
		}

		while (index >= 0)
		{
            rewards[index].gameObject.SetActive(false);
            index--;
		}
    }
    
}
