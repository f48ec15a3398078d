/*
 * Fills the dungeon result popup from the static results in BattleDungeonManager: a win or lose
 * banner, one UIBattleDungeonItem per hero, and on a win the reward amounts. The stage is found
 * from DungeonManager.dungeon_ID and the level that SetEnterID stored on entry. A win also passes
 * the reward to MissionManager and saves it when something changed. SetData relies on the items
 * collected in Start, so it is called from there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static DungeonData;

public class UIPopupDungeonResult : MonoBehaviour
{
    public GameObject[] objResults;
    public RectTransform[] tr_materials;
    public Button buttonOK;

    UIBattleDungeonItem[] items;
    void Start()
    {
        buttonOK.onClick.AddListener(() => {
            MonoSingleton<PopupManager>.i.BackPopup();
        });

        // GetComponentsInChildren without includeInactive skips children on inactive objects, so
        // only hero slots active at Start join the pool.
        items = GetComponentsInChildren<UIBattleDungeonItem>();

        SetData();
    }
    void OnDestroy()
    {
    }
    public void SetData()
    {
        // A result that is neither WIN nor LOSE leaves both banners hidden.
        objResults[0].gameObject.SetActive(BattleDungeonManager.result == DUNGEON_RESULT.WIN);
        objResults[1].gameObject.SetActive(BattleDungeonManager.result == DUNGEON_RESULT.LOSE);

        int n = 0;
        // Heroes beyond the slot count are not shown, and spare slots are hidden below.
        foreach (var item in BattleDungeonManager.heroList)
        {
            if (n >= items.Length)
            {
                break;
            }

            if (!items[n].gameObject.activeInHierarchy)
            {
                items[n].gameObject.SetActive(true);
            }

            items[n].SetData(item);

            ++n;
        }

        for (; n < items.Length; ++n)
        {
            if (items[n].gameObject.activeInHierarchy)
            {
                items[n].gameObject.SetActive(false);
            }
        }

        var dungeon_Data = DungeonData.i.GetData(DungeonManager.dungeon_ID);
        var stageData = DungeonData.i.GetStageLevel(DungeonManager.dungeon_ID, MonoSingleton<DungeonManager>.i.GetEnterID(DungeonManager.dungeon_ID));
        if (BattleDungeonManager.result == DUNGEON_RESULT.WIN)
        {
            var icon = tr_materials[0].GetComponentInChildren<Image>();
            var text = tr_materials[0].GetComponentInChildren<Text>();
            UnityEngine.U2D.SpriteAtlas m_Atlas_material = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
            icon.sprite = m_Atlas_material.GetSprite(StringManager.GetImg((int)MISSION_DETAIL_TYPE.MATERIAL_HERO + (int)dungeon_Data.materials[0]));
            // The base amount can be followed by yellow rich-text extras, each added only when
            // positive. A base of 120 with a bonus of 30 reads "+120" followed by a yellow "+30",
            // with each number formatted by CustomDouble.
            var num = new CustomDouble(BattleDungeonManager.material);
            text.text = "+" + num.toString;
            if (BattleDungeonManager.pluse_material > 0)
            {
                num = new CustomDouble(BattleDungeonManager.pluse_material);
                text.text += string.Format(" <color=#ffff00ff>+{0}</color>", num.toString);
            }

            if (BattleDungeonManager.event_material > 0)
            {
                num = new CustomDouble(BattleDungeonManager.event_material);
                text.text += string.Format(" <color=#ffff00ff>+{0}</color>", num.toString);
            }


            // The second material row is always hidden on a win.
            bool active = false;
            if (tr_materials[1].gameObject.activeInHierarchy != active)
            {
                tr_materials[1].gameObject.SetActive(active);
            }

            // Only material types above REVIVE_SCROLL are passed to MissionManager, together with
            // the stage's first MATERIALS amount.
            if (dungeon_Data.materials[0] > MATERIAL_TYPE.REVIVE_SCROLL)//미션 추가
            {
                MonoSingleton<MissionManager>.i.AddMaterial(dungeon_Data.materials[0], stageData.MATERIALS[0]);
            }

            // 재료 저장
            if (MonoSingleton<MissionManager>.i.isChange)
            {
                // Saves only when MissionManager's isChange flag is set.
                MonoSingleton<MissionManager>.i.Save();
            }
        }
        else
        {
            // On any result other than WIN, both reward rows are hidden.
            tr_materials[0].gameObject.SetActive(false);
            tr_materials[1].gameObject.SetActive(false);
        }
    }
}
