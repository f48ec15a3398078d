/*
 * Fills a quest info popup from a QuestStat. It shows the icon and a title with the level, the
 * current gold with the gain from the next level, and the delay as hours, minutes and seconds. It
 * also shows the level-up figure reduced by the QUEST_UP buff, plus lines giving the total, skill
 * and relic parts of three quest buffs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.EventSystems;

public class UIPopup_Quest_Info : MonoBehaviour {

	public Image imgIcon;
	public Text textIcon;
	public Text textStat;
	public Text textStatSub;

	void Start () {
	}

	public void SetData(QuestStat stat){
		QuestData.Data data = QuestData.i.GetData (stat.ID);
		SpriteAtlas img_atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
		imgIcon.sprite = img_atlas.GetSprite(data.ICON);
		CustomDouble level = new CustomDouble (stat.level);
		textIcon.text = string.Format ("No.{0:D2}\n{1} (LV.{2})", data.ID, StringManager.GetText (data.TEXT_ID), level.toString);

		// nextStat is a copy advanced by UpdateStatLevel. The label shows the current gold, plus
		// the gain the copy's next level adds.
		QuestStat nextStat = new QuestStat (stat);
		nextStat.UpdateStatLevel ();

		{
			CustomDouble old_gold = new CustomDouble (stat.get_gold);
			CustomDouble add_gold = new CustomDouble (nextStat.get_gold - stat.get_gold);
			textStat.text = string.Format (StringManager.GetGUI(2005)+" {0} (+{1})", old_gold.toString, add_gold.toString);
		}

		{
			textStat.text += "\n";
			// The int casts drop fractions; for example, delaytime 3725 gives 01:02:05.
			textStat.text += string.Format (StringManager.GetGUI(2006)+" {0:D2}:{1:D2}:{2:D2}", ((int)stat.delaytime)/3600, ((int)stat.delaytime)/60%60, ((int)stat.delaytime)%60);
		}

		{
            double UpLevel = MonoSingleton<QuestManager>.i.GetGoldMax(stat.level, 1.0, data.UP_USE_VALUE);
			// Divides by (100 + buff) / 100; with a buff of 25, 200 becomes 160.
			UpLevel = UpLevel * (100.0 / (100.0 + MonoSingleton<BuffManager>.i.GetGameBuffValue(SKILL_GAME_BUFF_TYPE.QUEST_UP)));
			UpLevel = GMath.Max (1.0, UpLevel );
            // Subtracting the remainder drops the fraction, and since the value is at least 1
            // here, 12.7 becomes 12.
            UpLevel = UpLevel - (UpLevel % 1.0); //미세한 오차가 보이잖아.
            CustomDouble upAdd = new CustomDouble (UpLevel);
			textStat.text += "\n";
			textStat.text += StringManager.GetGUI(2007)+" "+upAdd.toString;
		}

		{
			// Each block fills one line with a buff type's combined value and its skill and relic
			// parts, using format strings 2008 or 2009.
			double value = MonoSingleton<BuffManager>.i.GetGameBuffValue (SKILL_GAME_BUFF_TYPE.QUEST_GOLD_GET);
			double sval = MonoSingleton<BuffManager>.i.GetGameBuffSkillValue (SKILL_GAME_BUFF_TYPE.QUEST_GOLD_GET);
			double rval = MonoSingleton<BuffManager>.i.GetGameBuffRelicsValue (SKILL_GAME_BUFF_TYPE.QUEST_GOLD_GET);
			CustomDouble all = new CustomDouble (value);
			CustomDouble skill = new CustomDouble (sval);
			CustomDouble relics = new CustomDouble (rval);
			textStatSub.text = string.Format (StringManager.GetGUI(2008), all.toString, skill.toString, relics.toString);
		}

		{
			double value = MonoSingleton<BuffManager>.i.GetGameBuffValue (SKILL_GAME_BUFF_TYPE.QUEST_TIME);
			double sval = MonoSingleton<BuffManager>.i.GetGameBuffSkillValue (SKILL_GAME_BUFF_TYPE.QUEST_TIME);
			double rval = MonoSingleton<BuffManager>.i.GetGameBuffRelicsValue (SKILL_GAME_BUFF_TYPE.QUEST_TIME);
			CustomDouble all = new CustomDouble (value);
			CustomDouble skill = new CustomDouble (sval);
			CustomDouble relics = new CustomDouble (rval);
			textStatSub.text += "\n";
			textStatSub.text += string.Format (StringManager.GetGUI(2009), all.toString, skill.toString, relics.toString);
		}
		{
			double value = MonoSingleton<BuffManager>.i.GetGameBuffValue (SKILL_GAME_BUFF_TYPE.QUEST_UP);
			double sval = MonoSingleton<BuffManager>.i.GetGameBuffSkillValue (SKILL_GAME_BUFF_TYPE.QUEST_UP);
			double rval = MonoSingleton<BuffManager>.i.GetGameBuffRelicsValue (SKILL_GAME_BUFF_TYPE.QUEST_UP);
			CustomDouble all = new CustomDouble (value);
			CustomDouble skill = new CustomDouble (sval);
			CustomDouble relics = new CustomDouble (rval);
			textStatSub.text += "\n";
			textStatSub.text += string.Format (StringManager.GetGUI(2009), all.toString, skill.toString, relics.toString);
		}
	}
}
