/*
 * Purchase confirmation for a relic. It shows the relic's name, icon and grade, and one or two
 * material costs taken from the relic's database entry. ShowButtonSlotBuy and
 * ShowButtonSlotBuyInven open different popup types. The inventory variant also shows or hides the
 * confirm button according to its slot flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Button_RelicsBuy : UIPopup_Button
{
    public Image imageRelics;
    public Image imageGrade;    
    public Text textName;
    public Image[] imageIcons;
    public Text[] textMaterials;

    

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnPupupButtonSlotBuy(int relicsID, System.Action<BUTTON_TYPE> actionClick)
    {
        var data = RelicsData.i.GetData(relicsID);
        textMessage.text = StringManager.GetMsg(20044);

        this.actionClick = actionClick;

        textName.text = StringManager.GetText(data.TEXT_ID);
        
        var Icon_Atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        // The relic icon comes from the separately loaded image atlas, while the grade and
        // material icons come from the main UI atlas.
        imageRelics.sprite = Icon_Atlas.GetSprite(data.ICON);

        var Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        imageGrade.sprite = Atlas.GetSprite(data.GRADE_ICON);

        var RelicsDB = RelicsData.i.GetRelicsDB(relicsID);

        // Material icons are image id 500 plus the material type. The first cost is always shown,
        // formatted through CustomDouble.
        imageIcons[0].sprite = Atlas.GetSprite(StringManager.GetImg((int)(500 + RelicsDB.EQUIP_BUY_TYPE_CASH_1)));
        var num = new CustomDouble(RelicsDB.EQUIP_BUY_NUM_CASH_1);
        textMaterials[0].text = num.toString;

        // The second cost's row is hidden when its type is NONE. Otherwise it is switched back on
        // explicitly, because the same popup may have hidden it for an earlier relic.
        if (RelicsDB.EQUIP_BUY_TYPE_CASH_2 == MATERIAL_TYPE.NONE)
        {
            imageIcons[1].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            imageIcons[1].transform.parent.gameObject.SetActive(true);
            num = new CustomDouble(RelicsDB.EQUIP_BUY_NUM_CASH_2);
            textMaterials[1].text = num.toString;
            imageIcons[1].sprite = Atlas.GetSprite(StringManager.GetImg((int)(500 + RelicsDB.EQUIP_BUY_TYPE_CASH_2)));
        }
    }

    /// <summary>
    /// The integer passed through is used as a relic ID. The base fill runs first, and then the
    /// slot flag decides whether the confirm button stays visible.
    /// </summary>
    public void OnPupupButtonSlotBuyInven(bool slot, int heroID, System.Action<BUTTON_TYPE> actionClick)
    {
        OnPupupButtonSlotBuy(heroID, actionClick);

        if (buttonOK.gameObject.activeInHierarchy != slot)
        {
            buttonOK.gameObject.SetActive(slot);
        }
    }

    public static void ShowButtonSlotBuy(int relicsID, System.Action<BUTTON_TYPE> actionClick)
    {
        var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Button_RelicsBuy>(POPUP_TYPE.POPUP_BUTTON_RELICS_BUY, false);
        popup.OnPupupButtonSlotBuy(relicsID, actionClick);
    }

    public static void ShowButtonSlotBuyInven(bool slot, int relichsID, System.Action<BUTTON_TYPE> actionClick)
    {
        var popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Button_RelicsBuy>(POPUP_TYPE.POPUP_BUTTON_RELICS_BUY_INVEN, false);
        popup.OnPupupButtonSlotBuyInven(slot, relichsID, actionClick);
    }
}
