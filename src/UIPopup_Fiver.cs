/*
 * Popup that pays out the gold and cash held in FiverManager, either as it stands or doubled after
 * a finished ad. Start fills the labels, wires both buttons and shows both amounts. When cash is
 * due it is granted on the server first, and gold is added locally only if that request succeeds.
 * With no cash due, the gold is added straight away. The popup closes on every outcome, and a
 * MONEY event follows each gold grant.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIPopup_Fiver : MonoBehaviour
{
    public Button buttonGet;
    public Text textGoldGet;
    public Text textCashGet;

    public Button buttonX2;
    public Text textGoldX2;
    public Text textCashX2;

    public Text textname;
    public Text NoramlText;
    public Text PremiumText;
    void Start()
    {
        textname.text = StringManager.GetGUI(40037);
        NoramlText.text = StringManager.GetGUI(40035);
        PremiumText.text = StringManager.GetGUI(40034);
        buttonGet.onClick.AddListener(() => {
            // Gold is read before the request, so the callback adds the amount shown when the
            // button was pressed.
            double _Gold = MonoSingleton<FiverManager>.i.fiverGold;
            if (MonoSingleton<FiverManager>.i.fiverCash > 0)
            {
                MonoSingleton<NetManager>.i.Net_Cash_Gain((int)MonoSingleton<FiverManager>.i.fiverCash, (result) => {
                    MonoSingleton<PopupManager>.i.BackPopup();
                    if (result == NET_RESULT.SUCCESS)
                    {
                        // Subtracting the remainder of division by 1 drops the fraction, so
                        // 1234.75 becomes 1234.
                        MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, _Gold - _Gold % 1);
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
                MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, _Gold - _Gold % 1);
                MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
            }
        });
        buttonX2.onClick.AddListener(() => {
            // Reward runs only when the ad reports Finished. A skipped or failed ad grants nothing
            // and leaves the popup open.
            MonoSingleton<UnityAdsManager>.i.ShowAd((result =>
            {
                if (result == ShowResult.Finished)
                    Reward();
            }));
        });
        SetDate();
    }
    void Reward()
    {
        // Gold and cash are both doubled here. For example, 1500.6 gold pays 3001 once the
        // fraction is dropped.
        double _Gold = MonoSingleton<FiverManager>.i.fiverGold * 2;
        if (MonoSingleton<FiverManager>.i.fiverCash > 0)
        {
            MonoSingleton<NetManager>.i.Net_Cash_Gain((int)MonoSingleton<FiverManager>.i.fiverCash*2, (res) => {
                MonoSingleton<PopupManager>.i.BackPopup();
                if (res == NET_RESULT.SUCCESS)
                {
                    MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "Event 3"), 1, "mp3");
                    MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, _Gold - _Gold % 1);
                    MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
                }
                else
                {
                    MonoSingleton<NetManager>.i.ErrorPopup(res);
                }
            });
        }
        else
        {
            MonoSingleton<PopupManager>.i.BackPopup();
            MonoSingleton<MoneyManager>.i.PluseMoney(MONEY_TYPE.GOLD, _Gold - _Gold % 1);
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
        }
    }
    void SetDate()
    {
        // The x2 labels are computed from the same FiverManager values that Reward doubles, so the
        // shown and paid amounts match.
        CustomDouble a = new CustomDouble(MonoSingleton<FiverManager>.i.fiverGold);
        textGoldGet.text = a.toString;
        textCashGet.text = MonoSingleton<FiverManager>.i.fiverCash.ToString();
        a = new CustomDouble(MonoSingleton<FiverManager>.i.fiverGold * 2);
        textGoldX2.text = a.toString;
        textCashX2.text = (MonoSingleton<FiverManager>.i.fiverCash * 2).ToString();
    }
}
