/*
 * Displays one guild in a search or application list and handles joining, or withdrawing a pending
 * application. setData fills the icon, names, member count and join mode. When bJoin is true it
 * also greys the button if the guild is already in UserDataManager.m_pJoinGuild, the local list of
 * pending applications. Btn_Join sends NetGuildJoin with 1 to join or 3 to withdraw. An auto-join
 * guild reloads guild info and swaps the join popup for the guild popup, while other guilds are
 * added to m_pJoinGuild. Known error codes map to messages, and any other code goes to the generic
 * error popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIGuild_list_item : MonoBehaviour
{
    [SerializeField]
    private SUI m_sUI;
    private GuildData m_pData;
    private bool m_bJoin;

    System.Action<GameObject> m_pCB;

    public void setData(GuildData pData, bool bJoin, System.Action<GameObject> action = null)
    {
        m_pData = pData;
        m_bJoin = bJoin;

        m_pCB = action;
        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        // Tribe NONE uses the generic profile sprite. Any other tribe uses the image name at 5000
        // plus the tribe's enum value.
        m_sUI.imgTribeIcon.sprite = atlas.GetSprite(pData.m_eTribe == CHARACTER_TRIBE.NONE ? "profile" : StringManager.GetImg(5000 + (int)pData.m_eTribe));
        m_sUI.imgTribeIcon.SetNativeSize();
        m_sUI.txtTribeName.text = StringManager.GetTribeName(pData.m_eTribe);
        m_sUI.txtGuildName.text = string.Format("{0} (LV.{1})", pData.m_strName, pData.m_nLV);
        m_sUI.txtNotice.text = pData.m_strNotice;
        m_sUI.txtMemberCnt.text = string.Format("{0}/{1}", pData.m_nMemberCnt, pData.m_nMaxMember);
        // The join-state label is read at 60007 plus the GUILD_JOIN value, so each join mode needs
        // its own consecutive GUI entry. AUTO is coloured green and every other mode red.
        m_sUI.txtJoinState.text = StringManager.GetGUI(60007 + (int)pData.m_eJoin);
        m_sUI.txtJoinState.color = pData.m_eJoin == GUILD_JOIN.AUTO ? Color.green : Color.red;
        // txtBtn is optional here. Without it, the caption and grey state are skipped.
        if(m_sUI.txtBtn != null)
        {
            m_sUI.txtBtn.text = StringManager.GetGUI(bJoin ? 60006 : 101);

            if (bJoin)
            {
                GuildData pList = MonoSingleton<UserDataManager>.i.m_pJoinGuild.Find((I) => { return I.ID == m_pData.ID; });

                // The button is reached as txtBtn's parent, so the label must stay a direct child
                // of the button object.
                PopupManager.SetGray(m_sUI.txtBtn.transform.parent, pList != null, true);
            }
        }
    }

    public void Btn_Join()
    {
        // The pending application is looked up by ID before branching. It is null when none
        // exists, and the withdraw path removes this same entry.
        GuildData pGuild = MonoSingleton<UserDataManager>.i.m_pJoinGuild.Find((I)=> { return I.ID == m_pData.ID; });
        if (m_bJoin)
        {
            // A player who already belongs to a guild is stopped locally before any request is
            // sent.
            if (MonoSingleton<UserDataManager>.i.m_pGuild.is_Guild())
            {
                UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50022), (btn) => {
                    MonoSingleton<PopupManager>.i.BackPopup();
                });
                return;
            }

            // Auto-join guilds are checked for a full roster, for example 20 of 20. Other join
            // modes instead refuse a second application to the same guild.
            if (m_pData.m_eJoin == GUILD_JOIN.AUTO)
            {
                if (m_pData.m_nMemberCnt == m_pData.m_nMaxMember)
                {
                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50006), (btn) => {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });

                    return;
                }
            }
            else
            {
                if (pGuild != null)
                {
                    UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50004), (btn) => {
                        MonoSingleton<PopupManager>.i.BackPopup();
                    });

                    return;
                }
            }

            // Mode 1 is the join or apply request. Every reply code is mapped to a message or an
            // action below.
            MonoSingleton<NetManager>.i.NetGuildJoin(m_pData, 1, (result)=> {
                switch (result)
                {
                    case NET_RESULT.SUCCESS:
                        if (m_pData.m_eJoin == GUILD_JOIN.AUTO)
                        {
                            // Auto-join succeeds immediately, so guild info is reloaded. Only
                            // after that does the join popup close and the guild popup open.
                            MonoSingleton<UserDataManager>.i.Load_GuildInfo((result2)=> {
                                if (result2 == NET_RESULT.SUCCESS)
                                {
                                    MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_GUILD_JOIN);
                                    MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_GUILD);
                                }
                            });
                        }
                        else
                        {
                            // For guilds that need approval, the application is recorded locally
                            // and the button greyed at once, matching what setData shows when the
                            // list is rebuilt.
                            MonoSingleton<UserDataManager>.i.m_pJoinGuild.Add(m_pData);

                            PopupManager.SetGray(m_sUI.txtBtn.transform.parent, true, true);

                            UIPopup_Button.ShowButtonOk(string.Format(StringManager.GetMsg(50025), m_pData.m_strName), (btn) => {
                                MonoSingleton<PopupManager>.i.BackPopup();
                            });
                        }

                        break;
                    case NET_RESULT.ERROR_1005:
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50021), (btn) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        break;
                    case NET_RESULT.ERROR_1006:
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50017), (btn) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        break;
                    case NET_RESULT.ERROR_1007:
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50022), (btn) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        break;
                    case NET_RESULT.ERROR_1008:
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50004), (btn) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        break;
                    default:
                        MonoSingleton<NetManager>.i.ErrorPopup(result);
                        break;
                }
            });

        }
        else
        {
            // Mode 3 withdraws this row's application, with the same error mapping as joining.
            MonoSingleton<NetManager>.i.NetGuildJoin(m_pData, 3, (result) =>
            {
                switch (result)
                {
                    case NET_RESULT.SUCCESS:

                        // The entry found before the request is removed here, and the callback is
                        // optional in this path.
                        MonoSingleton<UserDataManager>.i.m_pJoinGuild.Remove(pGuild);

                        if (m_pCB != null)
                        {
                            m_pCB(gameObject);
                        }

                        break;
                    case NET_RESULT.ERROR_1005:
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50021), (btn) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        break;
                    case NET_RESULT.ERROR_1006:
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50017), (btn) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        break;
                    case NET_RESULT.ERROR_1007:
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50022), (btn) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        break;
                    case NET_RESULT.ERROR_1008:
                        UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50004), (btn) => {
                            MonoSingleton<PopupManager>.i.BackPopup();
                        });
                        break;

                    default:
                        MonoSingleton<NetManager>.i.ErrorPopup(result);
                        break;
                }
            });
        }

    }

    [System.Serializable]
    private struct SUI
    {
        public Image imgTribeIcon;
        public Text txtTribeName;
        public Text txtGuildName;
        public Text txtNotice;
        public Text txtMemberCnt;
        public Text txtJoinState;
        public Text txtBtn;
    }
}
