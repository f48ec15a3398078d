/*
 * Shows a skill's icon, its name with level, its description and level-scaled stat lines, and
 * closes on OK.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPopup_Skill_Info : MonoBehaviour
{
	public Image imageIcon;
	public Text textName;
	public Text textContent;
	public Text textStat;
	public Button buttonOK;

	void Start()
	{
		buttonOK.onClick.AddListener( ()=> {
			PopupManager.i.BackPopup();
		} );
	}

	public void SetData( SkillStat stat )
	{
		// Looks up the table row by stat.ID. Only LEVEL comes from stat itself.
		SkillData.Data data = SkillData.i.GetData( stat.ID );

		SpriteAtlas spriteAtlas = GResourceLoad.Resource_Object<SpriteAtlas>( GResourcePath.Resource_Atlas_Path, "MainUI_Atlas" );
		imageIcon.sprite = spriteAtlas.GetSprite( data.ICON );
		textName.text = string.Format( StringManager.GetSkill( data.title_string ), stat.LEVEL );
		textContent.text = StringManager.GetSkill( data.sub_string );

		// Each stat value is the per-level point times LEVEL, e.g. points {2, 5} at level 3 format
		// as 6 and 15.
		string text = string.Format( StringManager.GetSkill( data.link_skill_string1 ), data.skill_levle_up_point_1[ 0 ] * stat.LEVEL , data.skill_levle_up_point_1[ 1 ] * stat.LEVEL );

		// The second and third lines are added only when their string key is above 0, and the
		// third line passes three scaled values.
		if( data.link_skill_string2 > 0 )
			text += "\n" + string.Format( StringManager.GetSkill( data.link_skill_string2 ), data.skill_levle_up_point_2[ 0 ] * stat.LEVEL , data.skill_levle_up_point_2[ 1 ] * stat.LEVEL );

		if( data.link_skill_string3 > 0 )
			text += "\n" + string.Format( StringManager.GetSkill( data.link_skill_string3 ), data.skill_levle_up_point_3[ 0 ] * stat.LEVEL , data.skill_levle_up_point_3[ 1 ] * stat.LEVEL, data.skill_levle_up_point_3[ 2 ] * stat.LEVEL );

		textStat.text = text;
	}
}
