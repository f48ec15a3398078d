/*
 * One slot of the tower team popup. An empty slot shows a box whose sprite marks it open or
 * closed. A filled slot shows the hero icon and stars, grayed out when the current floor's
 * isUseHero rejects the hero. Clicking a filled slot asks the parent popup to remove that hero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UITowerTeamSlot : MonoBehaviour
{
    public Button                       button;
    public Image                        imageBox;
    public Image                        imageHero;
    public ObjectArrayActive            array;

    [HideInInspector]
    public int      ID;
    [HideInInspector]
    public int      LEVEL;
    [HideInInspector]
    public string   WING;

    [HideInInspector]
    public bool     isCheckHero = true;
    int             index;
    HeroData.Data   heroData;
    UIPopup_Tower_Team  popup;

    void Start()
    {
        popup = GetComponentInParent<UIPopup_Tower_Team>();

        button.onClick.AddListener(() => 
        {
            if (ID == 0)
                return;

            // index is the position in the popup's heroList that SetHeroSlot passed in.
            popup.RemoveSlot(index);
        });        
    }

    public void SetData(int idx, int id, bool slot, TowerData.ADMITTED_BAN_TYPE type)
    {
        index           = idx;
        ID              = id;
        heroData        = HeroData.i.GetData(id);

        bool op         = (id > 0);
        if (imageHero.gameObject.activeInHierarchy != op)
            imageHero.gameObject.SetActive(op);

        if (array.gameObject.activeInHierarchy != op)
            array.gameObject.SetActive(op); ;

        if (op)
        {
            if(imageBox != null)
                imageBox.gameObject.SetActive(false);

            imageHero.gameObject.SetActive(true);

            SpriteAtlas atlas       = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
            imageHero.sprite        = atlas.GetSprite(heroData.ICON);

            array.SetArrayActive(heroData.STAR);

            TowerData.Data tdata    = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);
            // The check uses the floor currently stored in UserDataManager rather than a passed
            // value.
            isCheckHero             = tdata.isUseHero(heroData);

            PopupManager.SetGray(imageHero.transform, !isCheckHero);
        }
        else
        {
            if(imageBox != null)
            {
                imageBox.gameObject.SetActive(true);

                SpriteAtlas atlasMain   = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
                // slot is true for positions within the floor's admitted_soldier_number.
                imageBox.sprite         = atlasMain.GetSprite((slot) ? "Butten_01" : "icon_off_box");
            }

            imageHero.gameObject.SetActive(false);
        }
    }
}
