/*
 * Shows one hero in the book: portrait, star-grade image, attack-type icon and star markers,
 * greyed out when the hero isn't owned. Clicking it opens the hero info popup for the data stored
 * by SetDate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIHeroBookInfo : MonoBehaviour
{
    public Button button;
    public Image imageHero;
    public Image imageGrad;
    public Image imageIcon;
    public ObjectArrayActive array;

    HeroData.Data data;

    void Start()
    {
        // The listener reads the field when clicked, so it uses whatever the latest SetDate
        // stored.
        button.onClick.AddListener(() =>
        {
            UIPopupHeroInfo hero = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupHeroInfo>(POPUP_TYPE.POPUP_HERO_INFO, false);
            hero.SetData(data);
        });
    }

    public void SetDate(HeroData.Data data)
    {
        this.data = data;
        var sprites = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageHero.sprite = sprites.GetSprite(data.ICON);

        var sprites2 = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        // The grade key is 10400 plus the star count, e.g. STAR 3 looks up 10403.
        imageGrad.sprite = sprites2.GetSprite(StringManager.GetImg(10400 + data.STAR));
        imageIcon.sprite = sprites2.GetSprite(data.hero_attack_type == DAMAGE_TYPE.PHYSICAL ? "attack_icon" : "magic_attack_icon");

        if (array != null)
        {
            array.SetArrayActive(data.STAR);
        }

        // Gray is applied when is_Get returns false for the hero ID.
        PopupManager.SetGray(this.transform, !MonoSingleton<HeroManager>.i.is_Get(data.ID), true, 0xFFFFFF);
    }
}
