/*
 * Fills a stage info popup from a StageData entry and its DungeonData record. It shows the icon,
 * the title, the first reward material with its amount, up to two monster tribe names, the boss
 * level, and labels chosen from the monster and boss skill keys.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.EventSystems;

/// <summary>
/// 스테이지 정보의 팝업
/// 영웅 리스트 스크립트에서 관리된다.
/// </summary>
public class UIPopupDungeonInfo : MonoBehaviour {
    //몬스터 종족, 현재 스테이지의 이름, 클리어 보상
    public Text textTitle;
    public Image imageIcon;
    public Text textMaterial;
    public Image imageMaterial;
    public Text textLockTribl;
    public Text textLevel;
    public Text textMonster;
    public Text textBoss;

    void Start()
    {
        
    }

    public void SetData(DungeonData.StageData stagedata)
    {
        DungeonData.Data dungeondata = DungeonData.i.GetData(stagedata.ID);

        SpriteAtlas atlasIcon = GResourceManager.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        this.imageIcon.sprite = atlasIcon.GetSprite(dungeondata.ICON);

        textTitle.text = StringManager.GetText(stagedata.TEXT_ID);

        SpriteAtlas atlasMaterial = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        this.imageMaterial.sprite = atlasMaterial.GetSprite(StringManager.GetImg(510 + (int)dungeondata.materials[0]));

        // Only the first entry of MATERIALS is shown.
        CustomDouble ct = new CustomDouble(stagedata.MATERIALS[0]);
        textMaterial.text = ct.toString;

        //최대 2개 까지의 종족을 보여준다.
        string temp = string.Empty;
        int count = 0;
        // Tests bits 1, 2, 4 and 8 of the tribe mask in turn; with mask 10 (bits 2 and 8) the
        // label reads GUI 4002 and GUI 4008 joined by a comma, and the loop stops after two names,
        // ignoring any further bits.
        for (int i = 1; i <= 8; i <<= 1)
        {
            CHARACTER_TRIBE tribe = (CHARACTER_TRIBE)((int)dungeondata.tribe & i);

            if (tribe > CHARACTER_TRIBE.NONE)
            {
                if (count > 0)
                    temp += ",";

                temp += StringManager.GetGUI(4000 + (int)tribe); //GUI 테이블 4000번대 사용
                count++;
            }

            if (count >= 2)
                break;
        }
        textLockTribl.text = temp;
        textLevel.text = string.Format(StringManager.GetGUI(3109), stagedata.bossData.LEVEL); // GUI하드코딩 3109 MAX LEVEL: {0}

        int skillID = stagedata.monster_skill_key;
        // Skill key 0 picks GUI 3114, 157 picks 3112 and any other key picks 3113; the boss label
        // follows the same rule.
        textMonster.text = StringManager.GetGUI(skillID == 0 ? 3114 : (skillID == 157 ? 3112 : 3113));
        skillID = stagedata.boss_skill_key;
        textBoss.text = StringManager.GetGUI(skillID == 0 ? 3114 : (skillID == 157 ? 3112 : 3113));
    }
}
