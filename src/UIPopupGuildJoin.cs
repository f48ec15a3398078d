/*
 * Guild popup with three tabs: browsing and searching guilds to join, creating a guild, and
 * listing the player's pending join requests. State_Change swaps the tab art and starts the chosen
 * tab's load. The JOIN and CANCEL data arrive through the Load_GuildList and LoadResList
 * callbacks, which fill the list panels. Each list is resized to its data count by cloning the
 * item prefab or destroying trailing children, then each child is bound by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPopupGuildJoin : MonoBehaviour
{
    /// <summary>
    /// Join-tab references plus the page of guilds currently shown.
    /// </summary>
    [Serializable]
    struct UIJOIN
    {
        public GameObject objActive;
        public UIGuild_list_item listprefab;
        public Transform listPanal;
        public Text txtPage;
        public ScrollRect pScroll;
        public List<GuildData> pGuildList;
        public void Init()
        {
            // A vertical normalized position of 1 is the top of a ScrollRect.
            pScroll.verticalNormalizedPosition = 1;
        }
        public void setData()
        {
            objActive.SetActive(true);
            int nCount = listPanal.childCount;
            int nGuildCount = pGuildList.Count;

            // Positive nApply is the surplus of children and negative is the shortfall. For
            // example, 5 children and 3 guilds destroys children 4 and 3, and 2 children and 6
            // guilds clones 4 items.
            int nApply = nCount - nGuildCount;

            if (nApply < 0)
            {
                nApply *= -1;
                for (int i = 0; i < nApply; i++)
                {
                    Instantiate(listprefab, listPanal);
                }
            }
            else
            {
                // Destroy takes effect at the end of the frame, so children are removed from the
                // back; the binding loop below only touches indices below the guild count, which
                // these removals never reach.
                nCount = nCount - 1;
                for (int i = 0; i < nApply; i++)
                {
                    Destroy(listPanal.GetChild(nCount).gameObject);
                    nCount--;
                }
            }

            for (int i = 0; i < nGuildCount; i++)
            {
                UIGuild_list_item pItem = listPanal.GetChild(i).GetComponent<UIGuild_list_item>();
                pItem.setData(pGuildList[i], true);
            }

            // Page label text, e.g. page 2 of 5 appends "(2/5)".
            txtPage.text = string.Format("{0}({1}/{2})", StringManager.GetGUI(60004), UserDataManager.i.nGuildListPage, UserDataManager.i.nGuildListPageMax);
        }

    }
    /// <summary>
    /// Create-form state. The two selection indices are hidden in the inspector and set only
    /// through Init, setTribe and setJoinState.
    /// </summary>
    [Serializable]
    struct UICREATE
    {
        public GameObject objActive;
        public InputField inputName;
        public InputField inputNotice;
        public GameObject[] tribes;
        public GameObject[] joinstate;

        [HideInInspector]
        public int nSelectTribe;
        [HideInInspector]
        public int nSelectJoinState;
        public void Init()
        {
            inputName.text = string.Empty;
            inputNotice.text = string.Empty;
            nSelectTribe = 0;
            nSelectJoinState = 0;
        }

        public CHARACTER_TRIBE getTribe()
        {
            // 1 to 3 map to other tribes; 0 and any other value give HUMAN.
            switch (nSelectTribe)
            {
                case 1: { return CHARACTER_TRIBE.DEMON; }
                case 2: { return CHARACTER_TRIBE.UNDEAD; }
                case 3: { return CHARACTER_TRIBE.FURRY; }
            }
            return CHARACTER_TRIBE.HUMAN;
        }
        public void setData()
        {
            objActive.SetActive(true);
            setTribe(nSelectTribe);
            setJoinState(nSelectJoinState);
        }
        public void setTribe(int nPos)
        {
            nSelectTribe = nPos;

            // Only the selected index is left ungreyed, e.g. nPos 2 of 4 greys entries 0, 1 and 3;
            // an out-of-range nPos greys them all.
            for(int i = tribes.Length - 1; i > -1; i--)
            {
                PopupManager.SetGray(tribes[i].transform, (i != nPos ), false, 0xF29322);
            }
        }
        public void setJoinState(int nPos)
        {
            nSelectJoinState = nPos;

            for (int i = joinstate.Length - 1; i > -1; i--)
            {
                PopupManager.SetGray(joinstate[i].transform, (i != nPos), false, 0xFFFFFF);
            }
        }
    }
    /// <summary>
    /// Request-list tab; it reads UserDataManager's m_pJoinGuild directly instead of holding its
    /// own list.
    /// </summary>
    [Serializable]
    struct UICANCEL
    {
        public GameObject objActive;
        public UIGuild_list_item listprefab;
        public Transform listPanal;
        public ScrollRect pScroll;
        public void Init()
        {
            pScroll.verticalNormalizedPosition = 1;
        }
        public void setData()
        {
            objActive.SetActive(true);
            int nCount = listPanal.childCount;
            int nGuildCount = UserDataManager.i.m_pJoinGuild.Count;

            int nApply = nCount - nGuildCount;

            if (nApply < 0)
            {
                nApply *= -1;
                for (int i = 0; i < nApply; i++)
                {
                    Instantiate(listprefab, listPanal);
                }
            }
            else
            {
                nCount = nCount - 1;
                for (int i = 0; i < nApply; i++)
                {
                    Destroy(listPanal.GetChild(nCount).gameObject);
                    nCount--;
                }
            }

            for (int i = 0; i < nGuildCount; i++)
            {
                UIGuild_list_item pItem = listPanal.GetChild(i).GetComponent<UIGuild_list_item>();
                // UICANCEL is a struct, so the ItemCB delegate carries a boxed copy; setData uses
                // only reference fields and UserDataManager, so the copy rebuilds the same panel.
                pItem.setData(UserDataManager.i.m_pJoinGuild[i], false, ItemCB);
            }
        }
        public void ItemCB(GameObject obj)
        {
            setData();
        }
    }
    /// <summary>
    /// JOIN, CREATE and CANCEL match the indices of the tab arrays and the int passed to
    /// State_Change; NONE is the starting value, so the first State_Change(0) is not skipped.
    /// </summary>
    public enum JOINTAB
    {
        NONE = -1,
        JOIN = 0,
        CREATE,
        CANCEL,
        END
    }

    [SerializeField]
    GameObject[] m_tabbacks;
    [SerializeField]
    GameObject[] m_tabups;

    [SerializeField]
    UIJOIN m_joinUI; //Join
    [SerializeField]
    UICREATE m_createUI; //Create
    [SerializeField]
    UICANCEL m_cancelUI; //cancel

    JOINTAB m_eTab = JOINTAB.NONE;

    void Awake()
    {
        // Gives the join panel an empty list before any load arrives.
        m_joinUI.pGuildList = new List<GuildData>();
        m_joinUI.Init();
        // The popup always opens on the JOIN tab.
        State_Change(0);
    }

    public void State_Change(int nState)
    {
        // Picking the tab that is already active does nothing and reloads nothing.
        if (m_eTab == (JOINTAB)nState)
        {
            return;
        }

        // m_tabups is indexed with m_tabbacks' indices, so it needs at least as many entries.
        for (int i = m_tabbacks.Length - 1; i > -1; i--)
        {
            m_tabbacks[i].SetActive(i == nState ? false : true);
            m_tabups[i].SetActive(i == nState ? true : false);

        }

        m_eTab = (JOINTAB)nState;

        switch (m_eTab)
        {
            case JOINTAB.JOIN:
                {
                    // The join panel is shown later, by setData, when the search reset calls back
                    // with the guild list.
                    UserDataManager.i.Search_Init(Load_GuildList);
                    m_createUI.objActive.SetActive(false);
                    m_cancelUI.objActive.SetActive(false);
                }
                break;
            case JOINTAB.CREATE:
                {
                    m_joinUI.objActive.SetActive(false);
                    m_cancelUI.objActive.SetActive(false);

                    m_createUI.Init();
                    m_createUI.setData();
                }
                break;
            case JOINTAB.CANCEL:
                {
                    // The other panels are hidden only in LoadResList, after the request returns.
                    NetManager.i.NetGuildJoinRequest(LoadResList);
                }
                break;
        }
    }

    public void Back()
    {
        PopupManager.i.BackPopup();
    }


    public void Load_GuildList(List<GuildData> pGuildList)
    {
        m_joinUI.pGuildList = pGuildList;
        m_joinUI.pScroll.verticalNormalizedPosition = 1;
        m_joinUI.setData();
    }

    /// <summary>
    /// nMode goes straight to UserDataManager's page change, whose result refills the join list.
    /// </summary>
    public void ListLoad(int nMode)
    {
        UserDataManager.i.GuildList_PageChange(nMode, Load_GuildList);

    }

    public void Search_Guild()
    {
        UserDataManager.i.Search_Guild(Load_GuildList);
    }

    public void SelectTribe(int nPos)
    {
        m_createUI.setTribe(nPos);
    }

    public void SelectJoinState(int nPos)
    {
        m_createUI.setJoinState(nPos);
    }

    public void CreateGuild()
    {

        // Creation needs 1000 gems. When gems are short, RIGHT closes every popup and opens the
        // cash shop, and any other button only backs out.
        if (!MoneyManager.i.Check_Money(MONEY_TYPE.GEM, 1000, false))
        {
            UIPopup_Button_Low_Cash.ShowButtonLowCash(StringManager.GetMsg(20011),
                MONEY_TYPE.GEM, delegate (UIPopup_Button.BUTTON_TYPE bt)
                {
                    if (bt == UIPopup_Button.BUTTON_TYPE.RIGHT)
                    {
                        PopupManager.i.AllClose();
                        UIPopupMain.i.MoveShop(UIShop.ShopMenu.cash);
                    }
                    else
                    {
                        PopupManager.i.BackPopup();
                    }

                });

            return;
        }

        // Names shorter than 2 characters are rejected with a message.
        if (m_createUI.inputName.text.Length < 2)
        {
            UIPopup_Button.ShowButtonOk(StringManager.GetMsg(50002), delegate (UIPopup_Button.BUTTON_TYPE type2)
            {
                PopupManager.i.BackPopup();
            });
            return;
        }

        // The join-state index is cast directly to GUILD_JOIN, so the button order has to match
        // that enum.
        UserDataManager.i.m_pGuild.Create(m_createUI.inputName.text, m_createUI.inputNotice.text, m_createUI.getTribe(), (GUILD_JOIN)m_createUI.nSelectJoinState);
    }


    void LoadResList(NET_RESULT result)
    {
        // DATA_NULL is handled like success, so the cancel panel still opens and rebuilds from
        // whatever m_pJoinGuild holds.
        if (result == NET_RESULT.SUCCESS || result == NET_RESULT.DATA_NULL)
        {
            m_joinUI.objActive.SetActive(false);
            m_createUI.objActive.SetActive(false);
            m_cancelUI.Init();
            m_cancelUI.setData();
        }
        else
        {
            NetManager.i.ErrorPopup(result);
        }
    }
}
