/*
 * Popup where a guild master picks a new grade for a member by tapping grade buttons.
 * ShowButtonGuildMemberGradeChange opens it through PopupManager and then initialises it with the
 * member and the click handler. The caller reads the choice through getGrade inside that handler.
 * Each Image under tfGrade stands for one grade, and its child index matches the GUILD_GRADE
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPopup_Button_Guild_Member_Grade_Change : UIPopup_Button
{
    [SerializeField]
    private Transform tfGrade;
    private Image[] gradelist;
    private Sprite[] btnsprite;
    private GUILD_GRADE select_grade;
    private Guild_User_Info m_pUser;

    public void OnPupupButtonGuildMemberGradeChange(Guild_User_Info pUser, System.Action<BUTTON_TYPE> actionClick)
    {
        m_pUser = pUser;
        gradelist = tfGrade.GetComponentsInChildren<Image>();
        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        btnsprite = new Sprite[2];
        btnsprite[0] = atlas.GetSprite("quest_gold_butten");
        btnsprite[1] = atlas.GetSprite("cash_butten");
        // Starting from the member's current grade highlights it, and getGrade returns that grade
        // until another one is tapped.
        setGrade((int)pUser.m_eGrade);

        this.actionClick = actionClick;
    }

    public static UIPopup_Button_Guild_Member_Grade_Change ShowButtonGuildMemberGradeChange(Guild_User_Info pUser, System.Action<BUTTON_TYPE> actionClick)
    {
        UIPopup_Button_Guild_Member_Grade_Change popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Button_Guild_Member_Grade_Change>(POPUP_TYPE.POPUP_BUTTON_GUILD_MEMBER_GRADE_CHANGE);

        popup.OnPupupButtonGuildMemberGradeChange(pUser, actionClick);
        return popup;
    }
    public GUILD_GRADE getGrade()
    {
        return select_grade;
    }
    /// <summary>
    /// An index with no matching child greys every button but is still stored as the selected
    /// grade.
    /// </summary>
    public void GradeChange(int nIdx)
    {
        setGrade(nIdx);
    }
    private void setGrade(int nIdx)
    {
        select_grade = (GUILD_GRADE)nIdx;
        // The selected index gets sprite 0 and full colour, and every other button gets sprite 1
        // and is greyed. With 3 buttons and nIdx 1, buttons 0 and 2 are grey.
        for (int i = gradelist.Length-1;i > -1; i--)
        {
            bool bClick = (i != nIdx);
            gradelist[i].sprite = bClick ? btnsprite[1] : btnsprite[0];
            PopupManager.SetGray(gradelist[i], bClick);
        }
    }
}
