/*
 * Shows one level-based premium upgrade. SetData loads or creates the user's USER_SHOP_PRIMIUM
 * record for the entry's exprt_type, and UpdateData renders the name, description, price and
 * max-level state from its LEVEL. Clicking buy checks the gem balance, confirms the current price,
 * then asks the server to buy. On SUCCESS the row is rendered again from the held record and a
 * MONEY event is raised.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UIShopPremiumItem : MonoBehaviour
{
    public Image imageIcon;
    public Text textName;
    public Text textString;
    public Image imageMoney;
    public Text textMoney;
    public Button buttonBuy;
    public GameObject objMax;


    public GameObject objEvent;

    ShopData.Data data;

    USER_SHOP_PRIMIUM shop_primium;

	void Start()
    {
        buttonBuy.onClick.AddListener(() => {

            // The gem check runs before the popup, using the same level-scaled price shown on the
            // label.
            if (MonoSingleton<MoneyManager>.i.Check_Money(MONEY_TYPE.GEM, getCash(), true) == false)
            {
                return;
            }
            string str = string.Format(StringManager.GetMsg(46101), getItemName());
            UIPopup_Button_Cash.ShowButtonCash(str, data.get_monytype(), getCash(),
                (type) => {
                    PopupManager.i.BackPopup();
                    if (type == UIPopup_Button.BUTTON_TYPE.OK)
                    {
                        OnBuy();
                    }
                });
        });
    }

    void OnBuy()
    {
        MonoSingleton<NetManager>.i.Net_Shop_Buy_Primium(data.exprt_type, (result) =>
        {
            if (result == NET_RESULT.SUCCESS)
            {
                UpdateData();

                EventManager.i.OnEvent(EventManager.EVENT_ACTION.MONEY);
            }
            else
            {
                NetManager.i.ErrorPopup(result);
            }
        });
    }

    string getItemName()
    {
        // Builds the same name as UpdateData for the popup text. Option type 520 scales
        // SystemValueData's addSpeed by the level; others scale option_value_1[0].
        if (data.option_type_1[0] == 520)
        {
            return string.Format(StringManager.GetShop(data.string_table_1),
        shop_primium.LEVEL, SystemValueData.i.getFiverData.addSpeed * shop_primium.LEVEL);
        }

        return string.Format(StringManager.GetShop(data.string_table_1),
        shop_primium.LEVEL, data.option_value_1[0] * shop_primium.LEVEL);
    }

    public void SetData(ShopData.Data data)
    {
        this.data = data;
        this.shop_primium = MonoSingleton<UserDataManager>.i.GetShopPrimium(data.exprt_type);
        // A user with no record gets one created through SetShopPrimium with 0, and the entry's
        // level_max is copied onto it.
        if (this.shop_primium == null)
        {
            this.shop_primium = MonoSingleton<UserDataManager>.i.SetShopPrimium(data.exprt_type, 0);
            this.shop_primium.MAX_LEVEL = data.level_max;
        }


        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        imageIcon.sprite = atlas.GetSprite(data.icon);

        UpdateData();

        imageMoney.sprite = atlas.GetSprite(StringManager.GetImg(8001));
        imageMoney.SetNativeSize();

        bool bEvent = data.event_ing == 1;
        if (objEvent.activeInHierarchy != bEvent)
        {
            objEvent.SetActive(bEvent);
        }
    }


    void UpdateData()
    {
        if (data.option_type_1[0] == 520)
        {
            textName.text = string.Format(StringManager.GetShop(data.string_table_1),
            this.shop_primium.LEVEL, SystemValueData.i.getFiverData.addSpeed * this.shop_primium.LEVEL);

            textString.text = StringManager.GetShop(data.string_table_2);
        }
        else
        {
            textName.text = string.Format(StringManager.GetShop(data.string_table_1),
             this.shop_primium.LEVEL, data.option_value_1[0] * this.shop_primium.LEVEL);
            textString.text = string.Format(StringManager.GetShop(data.string_table_2),
                data.option_value_1[0] * this.shop_primium.LEVEL);
        }
        

        // At or above level_max the buy button is hidden and objMax is shown instead.
        bool bmax = this.shop_primium.LEVEL >= data.level_max;
        buttonBuy.gameObject.SetActive(!bmax);
        objMax.SetActive(bmax);
        // Formats with group separators: 1600 shows as "1,600".
        textMoney.text = getCash().ToString("0,0");
    }

    /// <summary>
    /// 가격 계산
    /// </summary>
    public int getCash()
    {
        // Price grows linearly with level: cash_value 100, buy_grow_gem 20 and LEVEL 3 give 160.
        // At level 0, or with no record, the base price is used.
        int cash = data.cash_value;
        if(shop_primium != null && shop_primium.LEVEL > 0)
        {
            cash += data.buy_grow_gem * this.shop_primium.LEVEL;
        }
        return cash; 
    }
}
