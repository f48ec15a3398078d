/*
 * Asks the player to pay gems to put one skill into another skill's slot, showing both icons and
 * the cost. SetData must run first. It stores both skills, the cost row for the incoming skill and
 * the callback, which gets 0 on success and 1 on cancel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPopup_Skill_Slot : MonoBehaviour
{
    public Image imageIcon1;
    public Image imageIcon2;
    public Text textMsg;
    public Text textCash;
    public Button buttonOK;
    public Button buttonCancel;

    SkillData.Data skilldata;
    SkillData.DataLevel datalevel;

    SkillStat stat1, stat2;

    System.Action<int> actionResult;

    void Start()
    {
        buttonCancel.onClick.AddListener(()=> {
            actionResult.Invoke(1);
            PopupManager.i.BackPopup();
        });

        // With too few gems nothing happens. Otherwise the server places stat2's skill into
        // stat1's SLOT.
        buttonOK.onClick.AddListener(()=> {
            if( MoneyManager.i.Check_Money( MONEY_TYPE.GEM, datalevel.EQUIP_CASH, true ) == false )
                return;

            NetManager.i.Net_Block_Skill_Slot( stat2.ID, stat1.SLOT, ( result ) => {
                if( result == NET_RESULT.SUCCESS )
                {
                    actionResult.Invoke(0);
                    PopupManager.i.BackPopup();
                }
                else
                {
				    // On failure the error popup shows, and this popup stays open without invoking
				    // the callback.
				    NetManager.i.ErrorPopup( result );
                }
            } );
        });
    }

    public void SetData( SkillStat stat1, SkillStat stat2, System.Action<int> action )
    {
        actionResult = action;

        this.stat1 = stat1;
        this.stat2 = stat2;

        skilldata = SkillData.i.GetData( stat2.ID );
        datalevel = SkillData.i.GetDataLevel( stat2.ID );

        SpriteAtlas spriteAtlas = GResourceLoad.Resource_Object<SpriteAtlas>( GResourcePath.Resource_Atlas_Path, "MainUI_Atlas" );
        SkillData.Data data = SkillData.i.GetData( stat1.ID );

        imageIcon1.sprite = spriteAtlas.GetSprite( data.ICON );
        imageIcon2.sprite = spriteAtlas.GetSprite( skilldata.ICON );

        // The cost comes from stat2's level row, e.g. EQUIP_CASH 50 shows in both the message and
        // the cash text.
        textMsg.text = string.Format( StringManager.GetGUI( 40007 ), datalevel.EQUIP_CASH );
        textCash.text = datalevel.EQUIP_CASH.ToString();
    }
}
