/*
 * One skill row showing its icon, its text with open level and value, and a yellow wing bonus.
 * SetData only stores the data and the stat; UpdateStat draws them. UpdateStat runs on each enable
 * after Start and on every UPDATE event while the row is enabled. UpdateStat reads both stored
 * values, so SetData must have run first.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UIHeroSkillInfoItem : MonoBehaviour
{
    public Image imageIcon;
    public Text textStat;
    HeroOpenSkillData.Data data;
    HeroStat stat;

    bool bstart;

    // Use this for initialization
    void Start()
    {
        bstart = true;
        // Replays the OnEnable that the bstart guard skipped before Start.
        OnEnable();
    }

    private void OnEnable()
    {
        if (!bstart)
        {
            return;
        }

        UpdateStat();
        MonoSingleton<EventManager>.i.AddEvent(EventManager.EVENT_ACTION.UPDATE, UpdateStat);
    }

    private void OnDisable()
    {
        if (MonoSingleton<EventManager>.IsInstance())
            MonoSingleton<EventManager>.i.RemoveEvent(EventManager.EVENT_ACTION.UPDATE, UpdateStat);
    }

    public void SetData(HeroOpenSkillData.Data data, HeroStat stat)
    {
        this.data = data;
        this.stat = stat;
    }

    public void UpdateStat()
    {
        var atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        imageIcon.sprite = atlas.GetSprite(data.ICON);
        // The icon is greyed while the hero's level is below the skill's open level.
        PopupManager.SetGray(imageIcon.transform, data.OPEN_LEVEL > stat.LEVEL, true, 0xFFFFFF);

        CustomDouble cd = null;
        // The "(+{2})" placeholder is cut from the text; {0} takes the open level and {1} the
        // value.
        string value = StringManager.GetSkill(data.TEXT_ID).Replace("(+{2})", string.Empty);

        if (data.OPEN_LEVEL <= stat.LEVEL)
        {
            cd = new CustomDouble(data.value);
            textStat.text = string.Format(value, data.OPEN_LEVEL, cd.toString);
        }
        else
        {
            cd = new CustomDouble(data.value);
            // Rows that are still locked are wrapped in a grey color tag.
            textStat.text = string.Format("<color=#9e9e9eff>" + value + "</color>", data.OPEN_LEVEL, cd.toString);
        }

        // When the wing level reaches the open level, twice the value is appended in yellow, e.g.
        // a value of 10 adds "(+20)".
        if (data.OPEN_LEVEL <= stat.WING_LEVEL)
        {
            cd = new CustomDouble((data.value * 2));
            textStat.text += " " + string.Format("<color=#ffff00ff>(+{0})</color>", cd.toString);
        }
    }
}
