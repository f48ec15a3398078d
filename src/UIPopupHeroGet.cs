/*
 * Runs the hero draw popup, where a purchase is paid by ticket, ad or gems and a progress bar
 * plays before the result is revealed. SetData loads the hero's model and starts the first
 * purchase at once. Each OnBuy starts the bar coroutine, hides the buttons and sends the request;
 * the reply callback only records a code in net_result. The coroutine fills the bar, waits for
 * that code, then plays the success or failure result and shows the buttons again. Update drives
 * the model's Animator by hand with unscaled time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIPopupHeroGet : MonoBehaviour
{
    public Button buttonBack;
    public Button buttonTiket;
    public Button buttonAds;
    public GameObject objEvent;

    public Button buttonCash;
    public UnityEngine.UI.Text textTiket;
    public UnityEngine.UI.Text textCash;

    public Button buttonFail;

    public Slider sliderBar;
    public ObjectArrayActive array;
    public UnityEngine.UI.Text textName;


    public GameObject objText;
    public GameObject objEffect;

    public Spine.Unity.SkeletonAnimator skeletonSuccess;
    public Spine.Unity.SkeletonAnimation skeletonFail;

    public Character_Setting_Info setting;
    public UnityEngine.UI.Text ContractText;

    private HeroBuy hero_buy;
    private HeroData.Data heroData;
    /// <summary>
    /// The bar takes this many real-time seconds to fill, whatever the server's reply time.
    /// </summary>
    const float WAIT_TIME = 2f;

    /// <summary>
    /// net_result codes: 0 means waiting, 1 means the hero was obtained, 2 means the draw failed,
    /// and 3 means a network error. The callback writes the code and the coroutine polls it.
    /// </summary>
    private int net_result = 0;
    /// <summary>
    /// A currency amount from the server that is applied as MEDAL money on success.
    /// </summary>
    private string wing_result = "0";

    Animator animator;


    void Awake()
    {
        objText.SetActive(false);
        buttonTiket.gameObject.SetActive(false);
        buttonAds.gameObject.SetActive(false);
        buttonCash.gameObject.SetActive(false);

        objEffect.SetActive(false);
        skeletonSuccess.gameObject.SetActive(false);
        skeletonFail.gameObject.SetActive(false);

    }



    void Start()
    {
        buttonBack.onClick.AddListener(() =>
        {
            // Back is ignored while the bar text is showing, so the popup cannot close mid-draw.
            if (objText.activeInHierarchy == false)
                MonoSingleton<PopupManager>.i.BackPopup();
        });
        buttonTiket.onClick.AddListener(() =>
        {
            // With no tickets left, a message is shown and its OK callback calls BackPopup instead
            // of buying.
            if (hero_buy.count <= 0)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(43003), (a) =>
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
                return;
            }


            OnBuy(HERO_GET_CASH.TICKET);

        });
        buttonAds.onClick.AddListener(() =>
        {
            if (hero_buy.ads <= 0)
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(43003), (a) =>
                {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
                return;
            }


            // The purchase is sent only when the ad was watched to the end.
            MonoSingleton<UnityAdsManager>.i.ShowAd((ShowResult result) =>
            {
                if (result == ShowResult.Finished)
                    OnBuy(HERO_GET_CASH.VIEW_ADS);
            });

        });

        buttonCash.onClick.AddListener(() =>
        {
            // If Check_Money reports too few gems, nothing is bought.
            if (MonoSingleton<MoneyManager>.i.Check_Money(MONEY_TYPE.GEM, hero_buy.cash, true) == false)
                return;

            OnBuy(HERO_GET_CASH.BLUE_CASH);


        });

    }

    void Update()
    {
        // The animator is fetched on first Update and disabled, so this script advances it with
        // unscaled time and the model keeps moving even when timeScale is 0.
        if (animator == null)
        {
            animator = setting.char_machine.char_animation.ani_com.GetComponent<Animator>();
            animator.enabled = false;
        }

        if (animator != null)
            animator.Update(Time.unscaledDeltaTime);

    }


    public void SetData(HeroBuy buy, HERO_GET_CASH cash)
    {
        hero_buy = buy;
        heroData = HeroData.i.GetData(buy.ID);
        array.SetArrayActive(buy.STAR);
        textName.text = StringManager.GetText(heroData.TEXT_ID);
        // The model is loaded before the purchase so the coroutine can trigger its attack motion
        // on success.
        Load();

        objEffect.SetActive(true);
        OnBuy(cash);
    }

    void OnBuy(HERO_GET_CASH cash)
    {
        StartBar();
        ShowButton(false);
        // Both results are reset before the request, so the coroutine waits for this request's
        // reply rather than an old one.
        net_result = 0;
        wing_result = "0";

        MonoSingleton<NetManager>.i.Net_Hero_Shop_Buy(hero_buy.index, (int)cash, true, false, (result, success, wing) =>
        {
            if (result == NET_RESULT.SUCCESS)
            {
                if (success == true)
                {
                    net_result = 1;
                    wing_result = wing;
                }
                else
                {
                    net_result = 2;
                }

            }
            else
            {
                MonoSingleton<NetManager>.i.ErrorPopup(result);
                net_result = 3;
            }
        });
    }

    void ShowButton(bool show)
    {
        buttonCash.gameObject.SetActive(show);

        if (show == true)
        {

            // A result of 0 leaves retries possible. The ticket button needs tickets left, and the
            // ad button appears only when no tickets remain, ads are left and NO_ADS is off. Any
            // other result shows only the fail button.
            if (hero_buy.result == 0)
            {
                buttonTiket.gameObject.SetActive(hero_buy.count > 0);

                if (MonoSingleton<ConfigManager>.i.NO_ADS == false)
                    buttonAds.gameObject.SetActive(hero_buy.count < 1 && hero_buy.ads > 0);

                buttonFail.gameObject.SetActive(false);


                textTiket.text = string.Format(StringManager.GetGUI(7501), hero_buy.count, hero_buy.max);

                bool bOpenEvent = MonoSingleton<OpenEventManager>.i.IsOpenEvent(OpenEventManager.OPEN_EVENT_TYPE.HERO_SHOP_GET);
                if (objEvent.activeInHierarchy != bOpenEvent)
                    objEvent.SetActive(bOpenEvent);
            }
            else
            {
                buttonTiket.gameObject.SetActive(false);
                buttonAds.gameObject.SetActive(false);
                buttonFail.gameObject.SetActive(true);
            }
            // The "0,0" format adds group separators, so 1500 shows as "1,500".
            textCash.text = hero_buy.cash.ToString("0,0");
        }
        else
        {
            buttonTiket.gameObject.SetActive(false);
            buttonAds.gameObject.SetActive(false);
            buttonFail.gameObject.SetActive(false);
        }
    }

    void Load()
    {
        UnityEngine.TextAsset info = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterAlly_Path, heroData.FILE, "ally");
        // A missing or empty asset leaves the model unloaded and the popup otherwise working.
        if (info == null || string.IsNullOrEmpty(info.text))
            return;

        setting.data_info = JsonUtility.FromJson<Character_Data_Info>(info.text);
        setting.data_info.char_type = CHARACTER_TYPE.DOLL;

        setting.char_machine.LoadData(true);
    }

    /// <summary>
    /// Starts the bar only when none is running, since objText is active for the whole coroutine.
    /// </summary>
    void StartBar()
    {
        if (objText.activeInHierarchy == false)
            StartCoroutine("coroutineBar");
    }

    public bool is_Back()
    {
        return objText.activeInHierarchy == false;
    }
    IEnumerator coroutineBar()
    {
        objText.SetActive(true);
        ContractText.text = StringManager.GetGUI(40018);
        float time = Time.realtimeSinceStartup;
        sliderBar.value = 0f;

        while (sliderBar.value < 1f)
        {
            // Progress is elapsed real time over WAIT_TIME, so after 1 second the bar is at 0.5.
            sliderBar.value = Mathf.Min(1f, ((Time.realtimeSinceStartup - time) / WAIT_TIME));
            yield return new WaitForEndOfFrame();
        }
        sliderBar.value = 1f;

        // Waits frame by frame, with no timeout, until the network callback writes a nonzero code.
        while (net_result == 0)
        {
            yield return new WaitForEndOfFrame();
        }

        if (net_result == 1)
        {
            if (heroData.drawing_motion == "ATTACK")
            {
                setting.char_machine.ChangeMachine(MACHINE_TRIGGER.ATTACK);
            }

            skeletonSuccess.gameObject.SetActive(true);
            MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "Soldier_up", false), 1f, "mp3");
            // On success the server's amount is set as MEDAL money and events announce the update.
            MonoSingleton<MoneyManager>.i.SetMoney(MONEY_TYPE.MEDAL, wing_result);
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
            GooglePlayServiceManager.i.HeroBuy();
        }
        else if (net_result == 2)
        {
            objEffect.SetActive(false);
            MonoSingleton<EventManager>.i.OnEvent(EventManager.EVENT_ACTION.UPDATE);
            skeletonFail.gameObject.SetActive(true);
            // The failure animation loops. When a pass completes, the handler hides it and brings
            // the buttons and effect back.
            skeletonFail.state.SetAnimation(0, skeletonFail.AnimationName, true).Complete += (t) =>
            {
                ShowButton(true);
                skeletonFail.gameObject.SetActive(false);
                objEffect.SetActive(true);
            };
            MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "fail_sound", false), 1f, "mp3");
        }
        else
        {
            // After a network error the callback has already shown an error popup, so the buttons
            // return at once.
            objEffect.SetActive(true);
            ShowButton(true);
        }

        // Hiding objText re-enables Back and lets StartBar run again, even while the failure
        // animation is still playing.
        objText.SetActive(false);
    }


    /// <summary>
    /// Sent to the server as an int in Net_Hero_Shop_Buy: TICKET is 1, BLUE_CASH is 2 and VIEW_ADS
    /// is 3.
    /// </summary>
    public enum HERO_GET_CASH
    {
        TICKET = 1,
        BLUE_CASH,
        VIEW_ADS,
        END,
    };
}
