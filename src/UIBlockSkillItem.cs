/*
 * Shows one pooled row of the skill list. SetData(stat) caches the skill's table data and level
 * data, and the private SetData then draws the row in one of two modes chosen by the parent's
 * selectSkill. In browse mode the row offers a gem level-up or shows a max marker; while a slot is
 * selected it shows only a use button. Button handlers either cancel the parent's selection or
 * open popups, and the level-up handler redraws the row after a successful server call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIBlockSkillItem : MonoBehaviour
{
    public Button buttonSelect;
    public Image imgaeicon;
    public Text textTitle;
    public Text textContent;

    public Button buttonLevelUp;
    public Text textLevel;
    public Text textCash;

    public Button buttonUse;
    public Text textUse;

    public GameObject objMax;
    public Text textMax;

    public UIHelp help;

    SkillStat stat;
    SkillData.Data skillData;
    SkillData.DataLevel level;
    UIBlockSkill block;

    /// <summary>
    /// Set only when the level-up button is made visible, so a click charges the amount that was
    /// displayed.
    /// </summary>
    int level_up_cash;

    public SkillStat skillStat { get { return stat; } }

    private void Awake()
    {
        block = GetComponentInParent<UIBlockSkill>();
    }

    private void Start()
    {
        buttonSelect.onClick.AddListener(() =>
        {
            // While a slot is selected, tapping the row aborts the swap instead of opening the
            // info popup.
            if (block.selectSkill != null)
            {
                block.OnSkillChangeCancel();
            }
            else
            {
                UIPopup_Skill_Info popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Skill_Info>(POPUP_TYPE.POPUP_SKILL_INFO);
                popup.SetData(stat);
            }
        });

        buttonLevelUp.onClick.AddListener(() =>
        {
            if (!MonoSingleton<MoneyManager>.i.Check_Money(MONEY_TYPE.GEM, level_up_cash, true))
                return;

            UIPopup_Button_Cash.ShowButtonCash(45100, MONEY_TYPE.GEM, level_up_cash, (UIPopup_Button.BUTTON_TYPE type) =>
            {
                // The confirmation popup is closed on either answer; only LEFT_RIGHT_YES sends the
                // upgrade request.
                MonoSingleton<PopupManager>.i.BackPopup();

                if (type == UIPopup_Button.BUTTON_TYPE.LEFT_RIGHT_YES)
                {
                    MonoSingleton<NetManager>.i.Net_Block_Skill_Upgrade(stat.ID, (NET_RESULT result) =>
                    {
                        // Redraws this row from the held stat and cached level data; the skill
                        // list is not re-sorted here.
                        if (result == NET_RESULT.SUCCEED)
                            SetData();
                        else
                            MonoSingleton<NetManager>.i.ErrorPopup(result);
                    });
                }
            });
        });

        buttonUse.onClick.AddListener(() =>
        {
            // Only an unslotted skill can be placed into a slot; on a slotted row this button does
            // nothing.
            if (stat.SLOT == 0)
            {
                UIPopup_Skill_Slot popup = MonoSingleton<PopupManager>.i.ShowPopup<UIPopup_Skill_Slot>(POPUP_TYPE.POPUP_SKILL_SLOT);

                if (popup != null)
                {
                    popup.SetData(block.selectSkill, stat, (int result) =>
                    {
                        // A result of 0 from the slot popup returns the whole screen to browse
                        // mode.
                        if (result == 0)
                            block.OnSkillChangeCancel();

                    });
                }
            }
        });
    }

    public void SetData(SkillStat stat)
    {
        this.stat = stat;

        skillData = SkillData.i.GetData(stat.ID);
        level = SkillData.i.GetDataLevel(stat.ID);

        // The help link is the skill ID offset by 100; for example, ID 7 gives 107.
        help.link_ID = stat.ID + 100;

        SetData();
    }

    void SetData()
    {
        textTitle.text = string.Format(StringManager.GetSkill(skillData.title_string), stat.LEVEL);

        textContent.text = StringManager.GetSkill(skillData.sub_string);

        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        imgaeicon.sprite = atlas.GetSprite(skillData.UI_ICON);

        if (block.selectSkill != null)
        {
            this.objMax.SetActive(false);
            buttonLevelUp.gameObject.SetActive(false);

            buttonUse.gameObject.SetActive(true);
            // The label depends on whether this skill already occupies a slot.
            textUse.text = StringManager.GetGUI((stat.SLOT > 0) ? 40003 : 40004);
        }
        else
        {
            buttonUse.gameObject.SetActive(false);

            if (stat.LEVEL >= level.LEVEL_MAX)
            {
                objMax.SetActive(true);
                buttonLevelUp.gameObject.SetActive(false);

                textMax.text = string.Format(StringManager.GetGUI(40009), stat.LEVEL);
            }
            else
            {
                objMax.SetActive(false);
                buttonLevelUp.gameObject.SetActive(true);

                textLevel.text = string.Format(StringManager.GetGUI(40002), stat.LEVEL + 1);

                // The cost index is LEVEL minus 1, clamped at 0. Levels 0 and 1 both read
                // CASHS[0], and level 4 reads CASHS[3].
                int id = Mathf.Max(0, stat.LEVEL - 1);
                level_up_cash = level.CASHS[id];
                // The "0,0" format adds group separators; for example, 12500 shows as 12,500.
                textCash.text = level_up_cash.ToString("0,0");
            }
        }
    }
}
