/*
 * Offline reward popup. It shows the time away, the stages progressed and the idle gold from
 * SystemManager. OK pays the plain amount; confirming a gem purchase that the server accepts pays
 * double instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopup_Offline : MonoBehaviour
{
	public Button		buttonOK;
	public Button		buttonCash;

	public Text			textCash;
    public Text			textContent;
	public Text			textTime;
    public Text			texttStage;
    public Text			textGold;

	private double add_gold;
	private double add_goldX2;

	void Start()
	{
		buttonOK.onClick.AddListener(() => {
			MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "reward"), 1.0f, "mp3");
            MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, add_gold);
			MonoSingleton<PopupManager>.i.BackPopup();
		});

		buttonCash.onClick.AddListener(() => {
            // The first BackPopup closes the confirmation. After server success, a second one
            // closes this popup before the doubled gold is added.
            UIPopup_Button_Cash.ShowButtonCash(StringManager.GetMsg((int)MSG_ID.OFFLINE_GOLD_X2), MONEY_TYPE.GEM, Local_Info.OFFLINE_GOLD_GEM, (type) => {
                MonoSingleton<PopupManager>.i.BackPopup();

                if (type == UIPopup_Button.BUTTON_TYPE.OK)
                {
                    // The gem cost is sent as a negative gain.
                    MonoSingleton<NetManager>.i.Net_Cash_Gain(-Local_Info.OFFLINE_GOLD_GEM, (result) =>
                    {
                        if (result == NET_RESULT.SUCCESS)
                        {
							MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "reward"), 1.0f, "mp3");
                            MonoSingleton<PopupManager>.i.BackPopup();
                            MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, add_goldX2);
                        }
                        else
                            MonoSingleton<NetManager>.i.ErrorPopup(result);
                    });
                }
            });
		});

		SetData();
	}

	private void SetData()
	{
		// 방치보상
		add_gold = MonoSingleton<SystemManager>.i.auto_get_gold;
		add_goldX2 = add_gold * 2;

		textCash.text = Local_Info.OFFLINE_GOLD_GEM.ToString();

		// 조건
		textContent.text = StringManager.GetGUI(23007) + StringManager.GetGUI(23008);

		// 시간
		long time = MonoSingleton<SystemManager>.i.offline_time;
		// Seconds are split into hours, minutes and seconds, so 3725 shows 01:02:05.
		textTime.text = string.Format(StringManager.GetGUI(23006) + " {0:D2}:{1:D2}:{2:D2}", (time / 3600), (time / 60) % 60, (time % 60));	

		// 스테이지
		texttStage.text = string.Format(StringManager.GetGUI(23001), MonoSingleton<SystemManager>.i.start_stage, MonoSingleton<SystemManager>.i.move_stage);

		// 골드
		CustomDouble cd = new CustomDouble(add_gold);
		CustomDouble cdx2 = new CustomDouble(add_goldX2);
		textGold.text = string.Format(StringManager.GetGUI(23003), cd.toString, cdx2.toString);

		// The gem button is greyed when there is no gold to double.
		PopupManager.SetGray(buttonCash.transform, (add_gold <= 0));
	}
}
