/*
 * Shows one received guild gift with sender, date, amount and currency icon, and lets the player
 * send a gift back. setData asks GuildData whether the sender's account already has a gift
 * recorded and enables the button only if it has not. Gift repeats the member row's cap check,
 * confirmation and Send_Gift request, then disables itself and notifies the owner on success.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIGuild_Rcv_Gift_list_item : MonoBehaviour
{
    [SerializeField]
    private SUI m_sUI;
    private Guild_Gift_User_Info m_pData;
    public bool m_bGift;
    System.Action<GameObject> m_pCB;

    public void setData(Guild_Gift_User_Info pData, System.Action<GameObject> action = null)
    {
        m_pData = pData;
        m_pCB = action;

        GuildData pGuild = MonoSingleton<UserDataManager>.i.m_pGuild;
        m_bGift = !pGuild.IS_Gift(pData.ACC_UKEY);

        setUI();
    }
    private void setUI()
    {
        m_sUI.txtName.text = m_pData.m_strName;
        m_sUI.txtDate.text = m_pData.m_strDate;
        // The "0,0" format pads to at least two digits with grouping, so 5 shows as 05 and 12345
        // as 12,345.
        m_sUI.txtCnt.text = m_pData.m_nCnt.ToString("0,0");

        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        // The icon name is looked up at 200 plus the money type's enum value, so each money type
        // needs a matching image entry.
        m_sUI.imgIcon.sprite = atlas.GetSprite(StringManager.GetImg(200 + (int)m_pData.m_eMoneyType));
        m_sUI.imgIcon.SetNativeSize();

        // tfGiftBtn is greyed, not hidden, when a gift back is no longer allowed.
        PopupManager.SetGray(m_sUI.tfGiftBtn, !m_bGift);
    }

    public void Gift()
    {
        if (m_bGift == false)
        {
            return;
        }

        Guild_User_Info pGuild_User_Info = MonoSingleton<UserDataManager>.i.m_pGuild.getUserInfo(MonoSingleton<UserDataManager>.i.ACC_UKEY);

        // When the local player's sent-gift list has reached their cap, the player gets a notice
        // and no request is sent.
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
                    // ERROR_1006 takes the same path as success and leaves the button greyed.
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
        public Text txtName;
        public Text txtDate;
        public Text txtCnt;
        public Image imgIcon;
        public Transform tfGiftBtn;
    }
}
