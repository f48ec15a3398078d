/*
 * Purchase confirmation like the plain shop popup, with one extra button that reports MYCARD as a
 * third payment choice. It also creates an Android Java class handle in Start and keeps it in a
 * field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPopup_Shop_Buy_MyCard : MonoBehaviour
{
    private AndroidJavaClass MyCardSDK;
    public Button buttonOK;
    public Button buttonCancel;
    public Button buttonMyCard;
    public Button buttonLink;

    public Image imageIcon;
    public Text textTitle;
    public Text textStat;
    public Text textMoney;

    /// <summary>
    /// No-op default, so buttons pressed before SetData report nothing.
    /// </summary>
    System.Action<SHOP_BUY_RESULT> actionResult = (a)=>{};

    void Start()
	{
        MyCardSDK = new AndroidJavaClass("tw.com.mycard.paymentsdk.unity.MyCardSDK");

        // OK and the extra button report MARKET or MYCARD and leave the popup open. Only Cancel
        // closes it, before reporting CANCEL.
        buttonOK.onClick.AddListener( () => {
            actionResult.Invoke( SHOP_BUY_RESULT.MARKET );
        } );

        buttonCancel.onClick.AddListener( () => {
            PopupManager.i.BackPopup();
            actionResult.Invoke( SHOP_BUY_RESULT.CANCEL );
        } );

        buttonMyCard.onClick.AddListener( () => {
            actionResult.Invoke( SHOP_BUY_RESULT.MYCARD );
        } );

        buttonLink.onClick.AddListener( () => {
            UIPopup_Link_Notice un = PopupManager.i.ShowPopup<UIPopup_Link_Notice>( POPUP_TYPE.POPUP_LINK_NOTICE );
            // Opens the offer notice, fetching OFFER_URL plus Offer_ and the language code with
            // .txt, e.g. Offer_en.txt.
            un.SetData( StringManager.GetShop( 20001 ), ConfigManager.i.config.OFFER_URL + string.Format( "Offer_{0}.txt", StringManager.getLanguageCode() ) );
        } );
    }

    public void SetData( ShopData.Data data, System.Action<SHOP_BUY_RESULT> action )
    {
        // Stores the callback, then fills the icon, title and stat text from shop string keys and
        // the price string.
        actionResult = action;

        SpriteAtlas spriteSub = GResourceLoad.Resource_Object<SpriteAtlas>( GResourcePath.Resource_Atlas_Path, "MainUI_Atlas" );
        imageIcon.sprite = spriteSub.GetSprite( data.icon );

        textTitle.text = StringManager.GetShop( data.string_table_1 );
        textStat.text = StringManager.GetShop( data.string_table_3 );

        textMoney.text = data.getPriceString();
    }
}
