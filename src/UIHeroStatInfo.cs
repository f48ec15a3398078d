/*
 * Fills a hero info panel with stat lines, buff breakdowns and skill descriptions for the hero
 * held by the parent UIPopupHeroInfo. Awake finds that popup, and Start collects the Text rows,
 * copies the popup's heroStat and looks up the hero's table data. Start then sets bstart and calls
 * OnEnable, so SetData runs once on the first show and again on each later enable, never before
 * the arrays exist. In slot mode each line shows a base value with the bonus appended, and the
 * buff rows are shown. Otherwise only plain totals are shown and the buff rows are hidden; both
 * modes end by building the skill text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIHeroStatInfo : MonoBehaviour
{
    public UnityEngine.UI.Text textContent;
    public UnityEngine.UI.Text textSkill;

    public ObjectArrayActive arrayStat;
    public ObjectArrayActive arrayBuf;


    private UnityEngine.UI.Text[] textStat;
    private UnityEngine.UI.Text[] textBuf;

    private UIPopupHeroInfo heroInfo;
    private HeroStat stat;
    private HeroData.Data heroData;
    private bool bstart = false;

    /// <summary>
    /// Runs before Start, so heroInfo is ready when Start reads heroStat from it.
    /// </summary>
    void Awake()
    {
        heroInfo = transform.GetComponentInParent<UIPopupHeroInfo>();
    }


    void Start()
    {
        textStat = arrayStat.GetObjects<UnityEngine.UI.Text>();
        textBuf = arrayBuf.GetObjects<UnityEngine.UI.Text>();


        stat = heroInfo.heroStat;
        heroData = HeroData.i.GetData(stat.ID);
        bstart = true;
        // Start calls OnEnable itself because Unity's first OnEnable happens before Start, when
        // bstart is still false and nothing is filled.
        OnEnable();
    }


    void OnEnable()
    {
        // Guards against running SetData before Start has filled textStat, textBuf, stat and
        // heroData.
        if (bstart == false)
            return;

        SetData();

    }

    /// <summary>
    /// Writes one stat row and appends the bonus part only when value2 is non-empty and its text
    /// does not begin with '0'. For example, "- {0} : {1}" with " (+{2})", "ATK", "120" and "30"
    /// gives "- ATK : 120 (+30)", while value2 "0" gives "- ATK : 120".
    /// </summary>
    void SetText(int idx, string format1, string text, string valuel, string format2, string value2)
    {
        if (string.IsNullOrEmpty(value2) || value2[0] == '0')
            textStat[idx].text = string.Format(format1, text, valuel);
        else
            textStat[idx].text = string.Format(format1 + format2, text, valuel, value2);
    }

    /// <summary>
    /// Numeric overload: the bonus is dropped only when value2 is exactly zero, and the number
    /// formats inside format1 and format2 control rounding.
    /// </summary>
    void SetText(int idx, string format1, string text, double valuel, string format2, double value2)
    {
        if (value2 == 0)
            textStat[idx].text = string.Format(format1, text, valuel);
        else
            textStat[idx].text = string.Format(format1 + format2, text, valuel, value2);
    }

    public void SetData()
    {
        if (heroInfo.isSlot)
        {

            // In slot mode row 0 is a heading, so the stats start at row 1.
            textStat[0].text = "+ " + StringManager.GetGUI(10300);

            // A fresh HeroStat with only ID, LEVEL and WING_LEVEL copied gives the base values,
            // and the difference from the popup's stat is shown as the bonus. For example, base
            // damage 100 and current 130 shows "100 (+30)".
            HeroStat heroStat = new HeroStat();
            heroStat.ID = stat.ID;
            heroStat.LEVEL = stat.LEVEL;
            heroStat.WING_LEVEL = stat.WING_LEVEL;
            heroStat.UpdateStat();


            CustomDouble t = new CustomDouble(heroStat.damage);
            CustomDouble v = new CustomDouble(stat.damage - heroStat.damage);

            SetText(1, "- {0} : {1}", StringManager.GetGUI(10301), t.toString, " (+{2})", v.toString);


            t = new CustomDouble(heroStat.hp);
            v = new CustomDouble(stat.hp - heroStat.hp);
            SetText(2, "- {0} : {1}", StringManager.GetGUI(10302), t.toString, " (+{2})", v.toString);


            t = new CustomDouble(heroStat.def_physical);
            v = new CustomDouble(stat.def_physical - heroStat.def_physical);
            SetText(3, "- {0} : {1}", StringManager.GetGUI(10303), t.toString, " (+{2})", v.toString);

            t = new CustomDouble(heroStat.def_magic);
            v = new CustomDouble(stat.def_magic - heroStat.def_magic);
            SetText(4, "- {0} : {1}", StringManager.GetGUI(10304), t.toString, " (+{2})", v.toString);


            // For attack speed, move speed and range, the bonus is measured from the hero table's
            // base values, not from the recomputed heroStat.
            SetText(5, "- {0} : {1:0.00}", StringManager.GetGUI(10305), heroStat.attack_speed, " (+{2:0.0})", stat.attack_speed - heroData.base_atk_spd);

            SetText(6, "- {0} : {1}", StringManager.GetGUI(10306), heroStat.move_speed, " (+{2:0.0})", stat.move_speed - heroData.base_move_speed);

            SetText(7, "- {0} : {1}", StringManager.GetGUI(10307), heroStat.attack_range, " (+{2:0.0})", stat.attack_range - heroData.base_atk_range);

            v = new CustomDouble(stat.critical_per - heroStat.critical_per);
            SetText(8, "- {0} : {1}%", StringManager.GetGUI(10308), heroStat.critical_per.ToString(), " (+{2:0.0}%)", v.toString);
            v = new CustomDouble(stat.critical_damage - heroStat.critical_damage);
            SetText(9, "- {0} : {1}%", StringManager.GetGUI(10309), heroStat.critical_damage.ToString(), " (+{2:0.0}%)", v.toString);


            // The difference is taken base minus current under a "-" sign, so a revival time
            // lowered from 10 to 8 shows "(-2.0)".
            SetText(10, "- {0} : {1}", StringManager.GetGUI(10310), heroStat.revival_time, " (-{2:0.0})", heroStat.revival_time - stat.revival_time);

            if (arrayBuf.gameObject.activeInHierarchy == false)
                arrayBuf.gameObject.SetActive(true);


            textBuf[0].text = string.Format("<color=#00c8ffff>+ {0}</color>", StringManager.GetGUI(10401));

            string temp = " <color=#00c8ffff>({0:F1}% / {1:F1}% / {2:F1}%)</color>";
            // The guild value is multiplied by 100 to become a percent. It is then subtracted from
            // the hero buff, so the three columns show hero, relic and guild shares separately and
            // the guild share is not counted twice.
            float guildBuff = MonoSingleton<UserDataManager>.i.m_pGuild.Get_BuffValue(GUILD_BUFF.DAMAGE, stat.tribe) * 100f;

            t = new CustomDouble(MonoSingleton<BuffManager>.i.GetBuffHero(SKILL_BUFF_TYPE.DAMAGE, stat) - guildBuff);
            v = new CustomDouble(MonoSingleton<BuffManager>.i.GetBuffRelics(SKILL_BUFF_TYPE.DAMAGE, stat));
            textBuf[1].text = string.Format(temp, t.toString, v.toString, guildBuff);

            guildBuff = MonoSingleton<UserDataManager>.i.m_pGuild.Get_BuffValue(GUILD_BUFF.HP, stat.tribe) * 100f;
            t = new CustomDouble(MonoSingleton<BuffManager>.i.GetBuffHero(SKILL_BUFF_TYPE.HP, stat) - guildBuff);
            v = new CustomDouble(MonoSingleton<BuffManager>.i.GetBuffRelics(SKILL_BUFF_TYPE.HP, stat));
            textBuf[2].text = string.Format(temp, t.toString, v.toString, guildBuff);


            guildBuff = MonoSingleton<UserDataManager>.i.m_pGuild.Get_BuffValue(GUILD_BUFF.DEFED, stat.tribe) * 100f;
            t = new CustomDouble(MonoSingleton<BuffManager>.i.GetBuffHero(SKILL_BUFF_TYPE.DEFED, stat) - guildBuff);
            v = new CustomDouble(MonoSingleton<BuffManager>.i.GetBuffRelics(SKILL_BUFF_TYPE.DEFED, stat));
            textBuf[3].text = string.Format(temp, t.toString, v.toString, guildBuff);
            // Rows 3 and 4 both show the DEFED figures.
            textBuf[4].text = string.Format(temp, t.toString, v.toString, guildBuff);

            float v1 = MonoSingleton<BuffManager>.i.GetBuffHero(SKILL_BUFF_TYPE.ATTACK_SPEED, stat);
            float v2 = MonoSingleton<BuffManager>.i.GetBuffRelics(SKILL_BUFF_TYPE.ATTACK_SPEED, stat);
            // Stats from here on have no guild buff, so the third column is always 0.
            textBuf[5].text = string.Format(temp, v1, v2, 0);
            v1 = MonoSingleton<BuffManager>.i.GetBuffHero(SKILL_BUFF_TYPE.MOVE_SPEED, stat);
            v2 = MonoSingleton<BuffManager>.i.GetBuffRelics(SKILL_BUFF_TYPE.MOVE_SPEED, stat);
            textBuf[6].text = string.Format(temp, v1, v2, 0);

            v1 = MonoSingleton<BuffManager>.i.GetBuffHero(SKILL_BUFF_TYPE.ATTACK_RANGE, stat);
            v2 = MonoSingleton<BuffManager>.i.GetBuffRelics(SKILL_BUFF_TYPE.ATTACK_RANGE, stat);
            textBuf[7].text = string.Format(temp, v1, v2, 0);

            v1 = MonoSingleton<BuffManager>.i.GetBuffHero(SKILL_BUFF_TYPE.CRITICAL, stat);
            v2 = MonoSingleton<BuffManager>.i.GetBuffRelics(SKILL_BUFF_TYPE.CRITICAL, stat);
            textBuf[8].text = string.Format(temp, v1, v2, 0);


            t = new CustomDouble(MonoSingleton<BuffManager>.i.GetBuffHero(SKILL_BUFF_TYPE.CRITICAL_DAMAGE, stat));
            v = new CustomDouble(MonoSingleton<BuffManager>.i.GetBuffRelics(SKILL_BUFF_TYPE.CRITICAL_DAMAGE, stat));
            textBuf[9].text = string.Format(temp, t.toString, v.toString, 0);

            v1 = MonoSingleton<BuffManager>.i.GetBuffHero(SKILL_BUFF_TYPE.REVIVAL_TIME, stat);
            v2 = MonoSingleton<BuffManager>.i.GetBuffRelics(SKILL_BUFF_TYPE.REVIVAL_TIME, stat);
            textBuf[10].text = string.Format(temp, v1, v2, 0);
        }
        else
        {
            CustomDouble t = new CustomDouble(stat.damage);
            textStat[0].text = string.Format("{0} : {1}", StringManager.GetGUI(10301), t.toString);

            t = new CustomDouble(stat.hp);
            textStat[1].text = string.Format("{0} : {1}", StringManager.GetGUI(10302), t.toString);


            t = new CustomDouble(stat.def_physical);
            textStat[2].text = string.Format("{0} : {1}", StringManager.GetGUI(10303), t.toString);

            t = new CustomDouble(stat.def_magic);
            textStat[3].text = string.Format("{0} : {1}", StringManager.GetGUI(10304), t.toString);

            textStat[4].text = string.Format("{0} : {1}", StringManager.GetGUI(10305), stat.attack_speed);
            textStat[5].text = string.Format("{0} : {1}", StringManager.GetGUI(10306), stat.move_speed);
            textStat[6].text = string.Format("{0} : {1}", StringManager.GetGUI(10307), stat.attack_range);

            textStat[7].text = string.Format("{0} : {1}%", StringManager.GetGUI(10308), stat.critical_per);

            t = new CustomDouble(stat.critical_damage);
            textStat[8].text = string.Format("{0} : {1}%", StringManager.GetGUI(10309), t.toString);
            textStat[9].text = string.Format("{0} : {1}", StringManager.GetGUI(10310), stat.revival_time);
            textStat[10].text = string.Empty;


            if (arrayBuf.gameObject.activeInHierarchy == true)
                arrayBuf.gameObject.SetActive(false);


        }
        // Skill text fallback: a missing skill record shows GUI string 2080 instead. Otherwise {0}
        // takes skill_value when positive, and each nonzero option_value[i] fills {i+1}. For
        // example, options [5,0,2] fill {1} with 5 and {3} with 2, and leave {2} as written.
        HeroData.HeroSkillData skillData = HeroData.i.GetHeroSkillData(heroData.normal_action_skil_key);
        string skill = string.Empty;
        if (skillData == null)
            skill = StringManager.GetGUI(2080);
        else
        {
            skill = StringManager.GetSkill(skillData.TEXT_ID);
            if (skillData.skill_value > 0)
            {
                skill = skill.Replace("{0}", skillData.skill_value.ToString());
            }
            for (int i = 0; i < skillData.option_value.Length; i++)
            {
                if (skillData.option_value[i] == 0)
                    continue;

                skill = skill.Replace(string.Format("{{{0}}}", i + 1), skillData.option_value[i].ToString());
            }
        }
        // Assigning here (not +=) clears text from an earlier SetData call before the normal skill
        // is appended.
        textSkill.text = StringManager.GetGUI(2081);
        textSkill.text += skill;



        textContent.text = StringManager.GetSkill(heroData.profile_string);



        skillData = HeroData.i.GetHeroSkillData(heroData.super_action_skil_key);
        skill = string.Empty;
        if (skillData == null)
            skill = StringManager.GetGUI(2080);
        else
        {
            skill = StringManager.GetSkill(skillData.TEXT_ID);
            if (skillData.skill_value > 0)
            {
                skill = skill.Replace("{0}", skillData.skill_value.ToString());
            }
            for (int i = 0; i < skillData.option_value.Length; i++)
            {
                if (skillData.option_value[i] == 0)
                    continue;

                skill = skill.Replace(string.Format("{{{0}}}", i + 1), skillData.option_value[i].ToString());
            }
        }
        textSkill.text += "\n" + StringManager.GetGUI(2082);
        textSkill.text += skill;


        // Special skills are numbered from 1 and count only entries actually shown. A zero key is
        // skipped, and a missing skill record ends the list.
        int index = 1;
        for (int i = 0; i < heroData.skill_key_special.Length; i++)
        {
            if (heroData.skill_key_special[i] == 0)
                continue;
            skillData = HeroData.i.GetHeroSkillData(heroData.skill_key_special[i]);
            skill = string.Empty;
            if (skillData == null)
                break;

            skill = StringManager.GetSkill(skillData.TEXT_ID);
            if (skillData.skill_value > 0)
            {
                // A skill_value_type of 0 means the raw value is scaled by 0.01, so 250 shows as
                // "2.5"; other types show the value unchanged.
                if (skillData.skill_value_type == 0)
                    skill = skill.Replace("{0}", (skillData.skill_value * 0.01f).ToString());
                else
                    skill = skill.Replace("{0}", skillData.skill_value.ToString());
            }
            for (int x = 0; x < skillData.option_type.Length; x++)
            {
                // When the first option type is 0, no numbered placeholders are filled for this
                // skill.
                if (skillData.option_type[0] == 0)
                    break;

                skill = skill.Replace(string.Format("{{{0}}}", x + 1), skillData.option_value[x].ToString());
            }

            textSkill.text += "\n" + string.Format(StringManager.GetGUI(2083), index++);
            textSkill.text += skill;
        }

    }
}
