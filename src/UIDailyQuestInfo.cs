/*
 * Shows one daily quest row and claims its reward. The parallel arrays hold one widget set per
 * MISSION_RESULT value. The private SetData activates only the box whose index equals the result
 * and fills that set's icon, number, texts and reward. The public SetData stores the quest stat,
 * its MissionData entry and the display number before drawing. The reward button calls the network
 * claim and redraws from the stat's result afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.Events;
using System.Linq;

public class UIDailyQuestInfo : MonoBehaviour
{
    public GameObject[]		objBoxs;

    public Image[]          imageIcons;
    public Text[]           textNumbers;
    public Text[]           textTitles;
	public Text[]			textStats;

    public Button           buttonReward;
	public Text				buttonText;

	public Image[]			imageRewardIcon;
	public Text[]			textRewardValue;

	private MissionData.Data data;
	private DailyQuestStat stat;
	private int number = 1;
	private bool bConnect;

	// Start is called before the first frame update
	void Start()
    {
		buttonReward.onClick.AddListener(() => {

            // Only a REWARD result may claim. bConnect then blocks repeated taps until the network
            // callback clears it, whether the call succeeded or failed.
            if(stat.result_type != MISSION_RESULT.REWARD)
				return;

			if (bConnect)
				return;

			bConnect = true;

			MonoSingleton<NetManager>.i.Net_Daily_Quest_Reward(stat.index, (result) => 
            {
                if(result == NET_RESULT.SUCCESS)
                {
                    SetData(stat.result_type);
                }
                else
					MonoSingleton<NetManager>.i.ErrorPopup(result);

				bConnect = false;
			});
            
        });
    }
    
    public void SetData(DailyQuestStat stat, int num)
    {
        this.stat = stat;
		data = MissionData.i.GetData(stat.key);
		number = num;

		SetData(stat.result_type);
	}

	private void SetData(MISSION_RESULT type)
	{
        // The enum value is used directly as an array index, so every array needs an entry for
        // each result value the stat can hold.
        int index = (int)type;
        for (int i = 0; i < objBoxs.Length; i++)
            objBoxs[i].SetActive(index == i);

        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        imageIcons[index].sprite = atlas.GetSprite(data.ICON);
        textNumbers[index].text = number.ToString() + ".";
        textTitles[index].text = StringManager.GetGUI(data.text_key_string_1);
        textStats[index].text = StringManager.GetGUI(data.text_key_string_2);
        
		imageRewardIcon[index].sprite = atlas.GetSprite(StringManager.GetImg(11000 + (int)data.reward_type_1));

        imageRewardIcon[index].SetNativeSize();

        // Scales the reward icon so its larger native side fits 25 units. For example, a 50x40
        // sprite gets min(0.5, 0.625) = 0.5.
        float fScale = Mathf.Min(25 / imageRewardIcon[index].rectTransform.sizeDelta.x, 25 / imageRewardIcon[index].rectTransform.sizeDelta.y);
        imageRewardIcon[index].rectTransform.localScale = new Vector3(fScale, fScale, 1);

        textRewardValue[index].text = data.reward_value_1.ToString();

		if (type == MISSION_RESULT.CAN_REWARD)
		{
			// Appends progress on a new line after the button label, such as 3/5.
			buttonText.text = string.Format(StringManager.GetGUI(7203) + "\n{0}/{1}", stat.complete_value, stat.complete_max);
		}
	}
}
