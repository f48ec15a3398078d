/*
 * Shows one pending guild applicant's name and level and lets the player accept or reject them.
 * setData stores the applicant and a callback, then fills the texts. Both buttons send the
 * applicant's account key to the guild's Apply call, with 1 for accept and 2 for reject. On
 * success they hand this row's GameObject to the callback so the owning list can drop the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGuild_Apply_User_list_item : MonoBehaviour
{
    [SerializeField]
    private SUI m_sUI;
    private Guild_User_Info m_pData;

    /// <summary>
    /// Both button handlers call this without a null check, so the owning list has to supply an
    /// action.
    /// </summary>
    System.Action<GameObject> m_pCB;

    public void setData(Guild_User_Info pData, System.Action<GameObject> action = null)
    {
        m_pData = pData;

        m_pCB = action;

        setUI();
    }
    private void setUI()
    {
        m_sUI.txtName.text = m_pData.m_strName;
        m_sUI.txtLv.text = string.Format(StringManager.GetGUI(60058), m_pData.m_nLV);
    }
    public void Btn_no()
    {
        MonoSingleton<UserDataManager>.i.m_pGuild.Apply(m_pData.ACC_UKEY, 2, (result) =>
        {
            if (result == NET_RESULT.SUCCESS)
            {
                m_pCB(gameObject);
            }
        });
    }
    public void Btn_yes()
    {
        GuildData pGuild = MonoSingleton<UserDataManager>.i.m_pGuild;
        // Accepting is stopped locally when the guild is already full, for example 30 of 30
        // members, and a message is shown instead of sending a request. Rejecting has no such
        // check.
        if (pGuild.m_nMemberCnt >= pGuild.m_nMaxMember)
        {
            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50021), (button) => {
                MonoSingleton<PopupManager>.i.BackPopup();
            });

            return;
        }

        MonoSingleton<UserDataManager>.i.m_pGuild.Apply(m_pData.ACC_UKEY, 1, (result)=> {
            if (result == NET_RESULT.SUCCESS)
            {
                m_pCB(gameObject);
            }
        });
    }

    [System.Serializable]
    private struct SUI
    {
        public Text txtName;
        public Text txtLv;
    }
}
