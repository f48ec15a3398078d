/*
 * One tower stage row that shows the stage number and its reward from TowerData and animates a
 * portal while the stage is open. On click, it records the chosen stage in UserDataManager and
 * opens the tower entry popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using Spine.Unity;


public class UITower_Item : MonoBehaviour
{
    public Button buttonPortal;
    public Text textTitle;
    public Image imageIcon;
    public Text textValue;
    public SkeletonGraphic objPortal;
    ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA data = null;
    bool open = true;

    void Start()
    {
        buttonPortal.onClick.AddListener(() =>
        {
            if(open)
            {
                // The stage ID is clamped to at least 1. tower_idx takes the key at ID - 1 when
                // the ID fits within tower_key_list, otherwise 1: ID 4 with 5 keys reads index 3.
                MonoSingleton<UserDataManager>.i.TOWER_NOW_ID = Mathf.Max(1, data.ID);
                MonoSingleton<UserDataManager>.i.tower_idx = MonoSingleton<UserDataManager>.i.TOWER_NOW_ID <= MonoSingleton<UserDataManager>.i.tower_key_list.Count ? MonoSingleton<UserDataManager>.i.tower_key_list[data.ID - 1] : 1;
                MonoSingleton<PopupManager>.i.ShowPopup(POPUP_TYPE.POPUP_TOWER_ENTER);
            }
        });
    }
    void Update()
    {
        // Keeps the portal animating at real-time speed: with Time.timeScale at 0.5 its own scale
        // becomes 2, so the product is 1.
        if(objPortal != null && objPortal.timeScale * Time.timeScale != 1f)
        {
            objPortal.timeScale = 1f / Time.timeScale;
        }
    }
    public void SetData(ACCOUNT_USER_INFO_RESPONSE.USER_STAGE_TOWER_INFO_DATA data, int idx)
    {
        TowerData.TowerDB db = TowerData.i.GetTowerDB(data.ID);
        this.data = data;
        // A RESULT of 3 closes the stage: the portal is hidden, clicks are ignored, and the title,
        // icon and value are grayed.
        open = (data.RESULT != 3);
        if (objPortal.gameObject.activeInHierarchy != open)
        {
            objPortal.timeScale = 1f / Time.timeScale;
            objPortal.gameObject.SetActive(open);
        }
        textTitle.text = string.Format(StringManager.GetGUI(6500), data.ID);
        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        imageIcon.sprite = atlas.GetSprite(StringManager.GetImg(200 + db.REWARD_TYPE));
        textValue.text = db.REWARD_VALUE.ToString();
        PopupManager.SetGray(textTitle.transform, !open);
        PopupManager.SetGray(imageIcon.transform, !open);
        PopupManager.SetGray(textValue.transform, !open);
    }
}
