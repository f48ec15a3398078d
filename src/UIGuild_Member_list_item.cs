/*
 * Renders one guild member row with grade, name and point total, and offers grade change,
 * expulsion and gifting. setData derives permissions from whether the row is the local player.
 * Expel and grade are available only to a master viewing someone else, and gifting is offered on
 * every row except one's own, greyed when bGift is false. Each action confirms through a popup,
 * then calls the matching GuildData request. On success it runs the callback with this row's
 * GameObject so the list can refresh or remove the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGuild_Member_list_item : MonoBehaviour
{
    [SerializeField]
    private SUI m_sUI;
    private Guild_User_Info m_pData;
    private bool m_bMaster;
    private bool m_bGift;
    private bool m_bMaster_Pemmision;
    private bool m_bGift_Pemmision;

    System.Action<GameObject> m_pCB;
    UIPopup_Button_Guild_Member_Grade_Change popup;
    public void setData(Guild_User_Info pData, bool bMaster, bool bGift, System.Action<GameObject> action = null)
    {
        m_pData = pData;
        // Comparing account keys marks the local player's own row, which gets neither expel/grade
        // rights nor a gift button.
        var my = MonoSingleton<UserDataManager>.i.ACC_UKEY.Equals(m_pData.ACC_UKEY);
        m_bMaster = bMaster;
        m_bMaster_Pemmision = bMaster && !my;
        m_bGift_Pemmision = !my;

        m_bGift = bGift;
        m_pCB = action;

        setUI();
    }
    private void setUI()
    {
        m_sUI.txtGrade.text = StringManager.GetGuildGradeName(m_pData.m_eGrade, true);
        m_sUI.txtName.text = m_pData.m_strName;
        // Points get group separators and no decimals, so 1234567 shows as 1,234,567 in a culture
        // that groups with commas.
        m_sUI.txtPoint.text = m_pData.m_lPoint.ToString("#,##0");

        m_sUI.btnFire.gameObject.SetActive(m_bMaster_Pemmision);
        m_sUI.btnGift.gameObject.SetActive(m_bGift_Pemmision);

        // The gift button stays visible but is greyed while m_bGift is false, for example after a
        // gift has gone out.
        PopupManager.SetGray(m_sUI.btnGift.transform, !m_bGift);
    }
    public void Btn_Grade()
    {
        if(m_bMaster_Pemmision == false){return;}
        // The popup is kept in a field so the close handler can read the picked grade through
        // getGrade. Only type 0 goes on to send Grade_Change.
        popup = UIPopup_Button_Guild_Member_Grade_Change.ShowButtonGuildMemberGradeChange(m_pData, (type) => {
        MonoSingleton<PopupManager>.i.BackPopup();
        if (type == 0)
        {
            MonoSingleton<UserDataManager>.i.m_pGuild.Grade_Change(m_pData, popup.getGrade(), (result) => {
                if (result == NET_RESULT.SUCCESS)
                {
                        UIPopup_Button.ShowButtonOk(string.Format(StringManager.GetMsg(50015), m_pData.m_strName, StringManager.GetGuildGradeName(m_pData.m_eGrade, false)), (button) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        // After a successful change the member list is reloaded, and only then
                        // does the callback run, so the owner rebuilds from fresh data.
                        MonoSingleton<UserDataManager>.i.m_pGuild.Load_MemberList((result2) => {
                            m_pCB(gameObject);
                        }, false);
                    }
            });
        }
    });

    }
    public void Btn_Fire()
    {
        if(m_bMaster_Pemmision == false){return;}

        UIPopup_Button.ShowButtonOkCancel(string.Format(StringManager.GetMsg(50012), m_pData.m_strName), (button) => {
            MonoSingleton<PopupManager>.i.BackPopup();

            if (button == UIPopup_Button.BUTTON_TYPE.OK)
            {
                MonoSingleton<UserDataManager>.i.m_pGuild.Fire(m_pData, (result) => {

                    if (result == NET_RESULT.SUCCESS)
                    {
                        // Clearing m_bGift makes Btn_Gift do nothing on this row after the
                        // expulsion, even before the owner removes it.
                        m_bGift = false;

                        m_pCB(gameObject);

                        UIPopup_Button.ShowButtonOk(string.Format(StringManager.GetMsg(50013), m_pData.m_strName), (button2) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                    }
                });
            }
        });
    }
    public void Btn_Gift()
    {
        if (m_bGift == false)
        {
            return;
        }

        Guild_User_Info pGuild_User_Info = MonoSingleton<UserDataManager>.i.m_pGuild.getUserInfo(MonoSingleton<UserDataManager>.i.ACC_UKEY);

        // The cap comes from the local player's own member entry, not from this row. When
        // m_GiftList already holds that many entries, for example 5 with a cap of 5, a notice
        // replaces the confirmation.
        if (pGuild_User_Info.getMaxGiftCnt() <= MonoSingleton<UserDataManager>.i.m_pGuild.m_GiftList.Count)
        {
            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50011), (button) => {
                MonoSingleton<PopupManager>.i.BackPopup();
            });
            return;
        }

        UIPopup_Button.ShowButtonOkCancel(string.Format(StringManager.GetMsg(50009), pGuild_User_Info.getMaxGiftCnt()), (button) => {
            MonoSingleton<PopupManager>.i.BackPopup();

            if (button == UIPopup_Button.BUTTON_TYPE.OK)
            {
                MonoSingleton<UserDataManager>.i.m_pGuild.Send_Gift(m_pData, (result) => {
                    // ERROR_1006 is treated like success, so the row is disabled either way. setUI
                    // is rerun to apply the grey state.
                    if (result == NET_RESULT.SUCCESS || result == NET_RESULT.ERROR_1006)
                    {
                        m_bGift = false;
                        setUI();
                        m_pCB(gameObject);
                    }
                });
            }
        });
    }

    [System.Serializable]
    private struct SUI
    {
        public Text txtGrade;
        public Text txtName;
        public Text txtPoint;
        public Button btnGrade;
        public Button btnFire;
        public Button btnGift;

    }
}
