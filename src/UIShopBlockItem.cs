/*
 * One shop row that shows an entry's icon, name, description and price, and buys it through
 * InAppManager, repainting when the purchase returns 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIShopBlockItem : MonoBehaviour
{
    public Image imageIcon;
    public Text textName;
    public Text textString;
    public Button buttonBuy;
    public Text textMoney;

    ShopData.Data data;
    ShopData.ShopDB shopdb = null;

    /// <summary>
    /// Cleared by SetData when the purchase limit is reached; while false, the buy button does
    /// nothing.
    /// </summary>
    bool isbuy = true;

    void Start()
    {
        buttonBuy.onClick.AddListener(() =>
        {
            if (!isbuy) return;
            MonoSingleton<InAppManager>.i.Buy(data, (result) =>
            {
                // A result of 0 repaints the row so the limit counter updates. A result below 0 or
                // above 100 shows the code in a popup, and 1 to 100 shows nothing.
                if (result == 0)
                {
                    SetData();
                }
                else if (result < 0 || result > 100)
                {
                    UIPopup_Button.ShowButtonOk("error code : " + result.ToString(), (type) =>
                    {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });
                }
            });
        });
    }

    public void SetData(ShopData.Data data)
    {
        this.data = data;
        shopdb = ShopData.i.GetShopDB(data.order_id);
        SetData();
    }
    void SetData()
    {
        isbuy = true;
        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        imageIcon.sprite = atlas.GetSprite(data.icon);
        textName.text = StringManager.GetShop(data.string_table_1);
        textString.text = StringManager.GetShop(data.string_table_2);
        // Only entries with a positive BUY_NUM_LIMIT show a count. With 2 of 3 bought, the row
        // appends 2/3 and still allows buying; at 3 of 3, buying is blocked and the price is
        // replaced by a fixed label.
        if (shopdb != null && shopdb.BUY_NUM_LIMIT > 0)
        {
            int limit = MonoSingleton<ShopManager>.i.GetInappLimit(shopdb.ORDER_ID);
            textName.text += string.Format("  <color=#a0f0ffff>{0}/{1}</color>", limit, shopdb.BUY_NUM_LIMIT);
            isbuy = MonoSingleton<ShopManager>.i.GetInappLimit(shopdb.ORDER_ID) < shopdb.BUY_NUM_LIMIT;
        }
        textMoney.text = isbuy ? data.getPriceString() : StringManager.GetGUI(40011);
    }
}
