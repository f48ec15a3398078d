/*
 * Shows one relic in the book: icon, grade image and star markers, grayed out when RelicsManager's
 * is_Get is false for its ID. Clicking opens the relic info popup for the data stored by SetDate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIRelicsBookInfo : MonoBehaviour
{
    public Button button;
    public Image imageHero;
    public Image imageGrad;

    public ObjectArrayActive array;

    RelicsData.Data data;

    void Start()
    {
        button.onClick.AddListener(() =>
        {
            UIPopupRelicsInfo relics = MonoSingleton<PopupManager>.i.ShowPopup<UIPopupRelicsInfo>(POPUP_TYPE.POPUP_RELICS_INFO, false);
            relics.SetData(data);
        });
    }

    public void SetDate(RelicsData.Data data)
    {
        this.data = data;

        var sprites = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageHero.sprite = sprites.GetSprite(data.ICON);

        var sprites2 = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        // Unlike the hero row, the grade sprite name comes straight from GRADE_ICON.
        imageGrad.sprite = sprites2.GetSprite(data.GRADE_ICON);

        // array is optional; rows without it skip the star markers.
        if (array != null)
        {
            array.SetArrayActive(data.STAR);
        }

        PopupManager.SetGray(this.transform, !MonoSingleton<RelicsManager>.i.is_Get(data.ID), true, 0xFFFFFF);
    }
}
