/*
 * Draws one slot of the PVP team popup and passes clicks on a filled slot to that popup: in wing
 * mode the slot is selected, otherwise its hero is removed. The five-argument SetData sets the
 * index, the hero and all visuals, while the HeroStat overload only updates ID, LEVEL, WING and
 * the level text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using DG.Tweening;

public class UIPvpTeamSlot : MonoBehaviour
{
    public Button                   button;
    public Image                    imageSlot;
    public Image                    imageHero;
    public Text                     textWing;
    public ObjectArrayActive        array;

    [HideInInspector]
    public int      ID;
    [HideInInspector]
    public int      LEVEL;
    [HideInInspector]
    public string   WING;

    int                             index;
    HeroData.Data                   heroData;
    UIPopup_PVP_Team                popup;

    void Start()
    {
        // The slot has to sit under a UIPopup_PVP_Team, which receives every click.
        popup = GetComponentInParent<UIPopup_PVP_Team>();

        button.onClick.AddListener(() =>
        {
            if (ID == 0)
                return;

            if (popup.isWing)
            {
                popup.SelectHeroSlot(index);
            }
            else
            {
                popup.RemoveSlot(index);
            }            
        });        
    }    


    public void SetData(HeroStat stat)
    {
        this.ID       = stat.ID;
        // LEVEL is taken from WING_LEVEL and WING from WING_COUNT; index and the hero image keep
        // their previous values.
        this.LEVEL    = stat.WING_LEVEL;
        this.WING     = stat.WING_COUNT;

        textWing.text = this.LEVEL.ToString();
    }

    public void SetData(int idx, int id, int level, string wing, bool slot = true)
    {
        this.index      = idx;
        this.ID         = id;
        this.LEVEL      = level;
        this.WING       = wing;

        heroData        = HeroData.i.GetData(id);

        // Any positive id counts as a hero; 0 empties the slot and hides the image, level text and
        // stars.
        bool op = (id > 0);
        if (imageHero.gameObject.activeInHierarchy != op)
            imageHero.gameObject.SetActive(op);

        if (textWing.gameObject.activeInHierarchy != op)
            textWing.gameObject.SetActive(op);

        if (textWing.gameObject.activeInHierarchy != op)
            textWing.gameObject.SetActive(op);

        if (array.gameObject.activeInHierarchy != op)
            array.gameObject.SetActive(op);

        // The frame sprite is only swapped while the frame exists and is active; slot picks the
        // open or the closed sprite.
        if (imageSlot != null && imageSlot.gameObject.activeInHierarchy)
        {
            SpriteAtlas atlas    = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
            imageSlot.sprite     = atlas.GetSprite((slot) ? "Butten_01" : "icon_off_box");
        }    

        if (op)
        {
            SpriteAtlas atlasIMG= MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
            imageHero.sprite    = atlasIMG.GetSprite(heroData.ICON);
            textWing.text       = level.ToString();
            // The hero's STAR value sets how many star objects are active.
            array.SetArrayActive(heroData.STAR);
        }
    }
}
