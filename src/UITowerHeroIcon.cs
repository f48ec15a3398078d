/*
 * Shows one hero slot on a tower screen. Given a hero stat, it loads the hero's icon from an atlas
 * and grays it out when the current tower rejects that hero. Given null, it shows an empty box
 * sprite chosen by the slot flag. Clicks are passed to whatever action a caller assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.U2D;

public class UITowerHeroIcon : MonoBehaviour
{
    //===========================================
    // UI Object
    //===========================================
    public Image imageBox;
    public Image imageIcon;

    //===========================================
    // Data Variable
    //===========================================
    [HideInInspector]public System.Action actionOnClick = null;
    Button button = null;
    [HideInInspector] public bool isCheckHero = true;    

    void Awake()
    {
        // The button is fetched in Awake so it exists before Start adds the listener, and it must
        // be on the same GameObject.
        button = GetComponent<Button>();
    }

    void Start ()
    {
        // The lambda reads actionOnClick at click time, so callers may set or replace it after
        // Start.
        button.onClick.AddListener(()=>
            {
                if(actionOnClick != null)
                {
                    actionOnClick();
                }
            });
    }
    //===========================================
    // Get, Set
    //===========================================    
    public void SetData(HeroStat stat, bool slot, TowerData.ADMITTED_BAN_TYPE type)
    {
        if(stat != null)
        {
            if(imageBox != null) imageBox.gameObject.SetActive(false);
            imageIcon.gameObject.SetActive(true);
            HeroData.Data data = HeroData.i.GetData(stat.ID);
            SpriteAtlas IMG_Atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
            imageIcon.sprite = IMG_Atlas.GetSprite(data.ICON);

            TowerData.Data towerData = TowerData.i.GetTower(MonoSingleton<UserDataManager>.i.TOWER_NOW_ID, MonoSingleton<UserDataManager>.i.tower_idx);
            // Kept public so other code can see whether the current tower at the user's tower
            // index admits this hero.
            isCheckHero = towerData.isUseHero(data);
            PopupManager.SetGray(imageIcon.transform, !isCheckHero, true, 16777215);
        }
        else
        {
            if(imageBox != null)
            {
                imageBox.gameObject.SetActive(true);
                SpriteAtlas MainUI_Atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
                // A true slot gets "Butten_01", otherwise "icon_off_box".
                imageBox.sprite = MainUI_Atlas.GetSprite(slot == true ? "Butten_01" : "icon_off_box");    
            }            
            imageIcon.gameObject.SetActive(false);
        }
    }
}
