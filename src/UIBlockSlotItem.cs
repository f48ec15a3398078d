/*
 * Runs one slot widget of the skill screen. Tapping it toggles the parent between browsing and
 * choosing a replacement for this slot's skill, and SetData grays it out while a different skill
 * is the selected one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIBlockSlotItem : MonoBehaviour
{
    public Image imageIcon;

    SkillStat stat;
    SkillData.Data data;

    UIBlockSkill block;
    Button button;

    public SkillStat skillStat { get { return stat; } }

    private void Awake()
    {
        block = GetComponentInParent<UIBlockSkill>();
        button = GetComponent<Button>();
    }

    private void Start()
    {
        button.onClick.AddListener(() =>
        {
            if (block.selectSkill != null)
            {
                block.OnSkillChangeCancel();
            }
            else
            {
                // Starts a selection with this slot's skill; the parent then re-sorts and redraws
                // every slot and row.
                block.OnSkillChangeSelect(skillStat);
            }
        });
    }

    public void SetData(SkillStat stat)
    {
        this.stat = stat;

        data = SkillData.i.GetData(stat.ID);

        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        imageIcon.sprite = atlas.GetSprite(data.ICON);

        PopupManager.SetGray(imageIcon.transform, block.selectSkill != null && block.selectSkill != stat);
    }
}
