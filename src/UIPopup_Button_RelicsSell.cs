/*
 * Sell confirmation for a relic, showing its icon, grade, level and a fixed sell price. For each
 * material it displays the amount stored on the relic added to the relic's base purchase cost.
 * buttonOK is always shown and buttonOK2 always hidden. The static ShowButtonrSlotSell opens the
 * popup and then fills it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Button_RelicsSell : UIPopup_Button_Cash
{
    public Image imageRelic;
    public Image imageGrade;
    public Text textName;
    public Text textLevel;
    public Image[] imageIcons;
    public Text[] textMaterials;

    /// <summary>
    /// The relic being sold and its static data, both set on every OnPupupButtonSlotSell call.
    /// </summary>
    private RelicsStat relicsStat;

    private RelicsData.Data relicsData;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void OnPupupButtonSlotSell(RelicsStat stat, System.Action<BUTTON_TYPE> actionClick)
    {
        this.relicsStat = stat;

        relicsData = RelicsData.i.GetData(relicsStat.ID);

        textMessage.text = StringManager.GetMsg(20045);

        buttonOK.gameObject.SetActive(true);
        buttonOK2.gameObject.SetActive(false);

        textCash.text = Local_Info.RELIC_SELL_CASH.ToString();
        
        this.actionClick = actionClick;

        var Icon_Atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageRelic.sprite = Icon_Atlas.GetSprite(relicsData.ICON);


        var Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        // The grade sprite is image id 600 plus the relic's star count.
        imageGrade.sprite = Atlas.GetSprite(StringManager.GetImg((int)(600 + relicsStat.STAR)));

        textName.text = StringManager.GetText(relicsData.TEXT_ID);
        // Level 0 shows no text, and any other level shows as "+N", for example "+3".
        textLevel.text = stat.LEVEL == 0 ? string.Empty : "+" + stat.LEVEL;

        var RelicsDB = RelicsData.i.GetRelicsDB(relicsStat.ID);

        imageIcons[0].sprite = Atlas.GetSprite(StringManager.GetImg((int)(500 + RelicsDB.EQUIP_BUY_TYPE_CASH_1)));
        
        // The sum is done with CustomBigInteger and then reformatted through CustomDouble for
        // display. Example: a stored 500 plus a cost of 1000 shows 1500.
        var cnt = new CustomBigInteger(stat.materail1);
        cnt.Pluses(RelicsDB.EQUIP_BUY_NUM_CASH_1);

        CustomDouble num = new CustomDouble(cnt.ToString());

        textMaterials[0].text = num.toString;

        // The second material row is hidden when that type is NONE or MAX. Otherwise the row is
        // re-enabled, because an earlier call may have hidden it.
        if (RelicsDB.ENCHANT_TYPE_CASH_2 == MATERIAL_TYPE.NONE || RelicsDB.ENCHANT_TYPE_CASH_2 == MATERIAL_TYPE.MAX)
        {
            imageIcons[1].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            cnt = new CustomBigInteger(stat.materail2);
            cnt.Pluses(RelicsDB.EQUIP_BUY_NUM_CASH_2);

            num = new CustomDouble(cnt.ToString());
            textMaterials[1].text = num.toString;

            imageIcons[1].transform.parent.gameObject.SetActive(true);
            imageIcons[1].sprite = Atlas.GetSprite(StringManager.GetImg((int)(500 + RelicsDB.EQUIP_BUY_TYPE_CASH_2)));
        }
    }


    public static void ShowButtonrSlotSell(RelicsStat stat, System.Action<BUTTON_TYPE> actionClick)
    {
        var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Button_RelicsSell>(POPUP_TYPE.POPUP_BUTTON_RELICS_SELL, false);
        popup.OnPupupButtonSlotSell(stat, actionClick);
    }
}
