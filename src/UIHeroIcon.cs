/*
 * Fills a hero icon slot from a HeroStat or a hero ID. The icon sprite comes from the hero table's
 * ICON in Img_Atlas, and the grade sprite from the hero's STAR. The wing and level labels show
 * "+N", or nothing at zero. The stat overloads switch between a filled icon and the empty box, and
 * the two-argument overload runs the one-argument one first and then picks the box sprite.
 * Optional images and labels are skipped when unassigned, except in the ID overload, which always
 * writes both images.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.EventSystems;

public class UIHeroIcon : MonoBehaviour {
    public Image imageBox;
    public Image imageIcon;
    public Image imageGrade;
    public Text textWing;
    public Text textLevel;

    // Use this for initialization
    void Start () {
		
	}

    /// <summary>
    /// The one-argument call hides the box for a non-null stat, so the box sprite is swapped only
    /// when the stat is null and the box is still active in the hierarchy; slot true picks
    /// Butten_01, false picks icon_off_box.
    /// </summary>
    public void SetData(HeroStat stat, bool slot)
    {
        SetData(stat);

        if(imageBox != null && imageBox.gameObject.activeInHierarchy)
        {
            SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
            imageBox.sprite = atlas.GetSprite(slot ? "Butten_01" : "icon_off_box");
        }
    }

    public void SetData(HeroStat stat)
    {
        if (stat != null)
        {
            if (imageBox != null)
            {
                this.imageBox.gameObject.SetActive(false);
            }

            this.imageIcon.gameObject.SetActive(true);
            HeroData.Data data = HeroData.i.GetData(stat.ID);

            SpriteAtlas atlasIcon = GResourceManager.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
            this.imageIcon.sprite = atlasIcon.GetSprite(data.ICON);

            if (this.imageGrade != null)
            {
                SpriteAtlas atlasGrade = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
                // The grade sprite key is 10400 plus STAR, so a STAR of 3 looks up GetImg(10403).
                this.imageGrade.sprite = atlasGrade.GetSprite(StringManager.GetImg(10400 + data.STAR));
            }

            if (this.textWing != null)
            {
                this.textWing.text = stat.WING_LEVEL == 0 ? string.Empty : "+" + stat.WING_LEVEL.ToString();
            }

            if (this.textLevel != null)
            {
                this.textLevel.text = stat.LEVEL == 0 ? string.Empty : "+" + stat.LEVEL.ToString();
            }
        }
        else
        {
            // A null stat means an empty slot: the box is shown and the icon hidden, while the
            // labels keep whatever text they had before.
            if (imageBox != null)
            {
                this.imageBox.gameObject.SetActive(true);
            }

            this.imageIcon.gameObject.SetActive(false);
        }
    }

    public void SetData(int ID, int LEVEL = 0)
    {
        HeroData.Data data = HeroData.i.GetData(ID);
        SpriteAtlas atlasIcon = GResourceManager.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        this.imageIcon.sprite = atlasIcon.GetSprite(data.ICON);

        SpriteAtlas atlasGrade = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        this.imageGrade.sprite = atlasGrade.GetSprite(StringManager.GetImg(10400 + data.STAR));

        if (this.textWing != null)
        {
            // Both labels receive the same LEVEL value, so 5 gives "+5" in each and 0 clears both.
            this.textWing.text = LEVEL == 0 ? string.Empty : "+" + LEVEL.ToString();
        }

        if (this.textLevel != null)
        {
            this.textLevel.text = LEVEL == 0 ? string.Empty : "+" + LEVEL.ToString();
        }
    }
}
