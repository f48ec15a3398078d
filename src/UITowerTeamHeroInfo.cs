/*
 * One entry in the tower team popup's hero list, showing a hero's icon, stars and number of free
 * copies. A click asks the parent popup to add one copy to the team, but only while COUNT is above
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UITowerTeamHeroInfo : MonoBehaviour
{
    public Image        imageHero;
    public Text         textCount;
    public ObjectArrayActive        array;

    [HideInInspector]
    public int          ID;

    [HideInInspector]
    public int          COUNT;

    HeroData.Data       heroData;
    Button              button;
    UIPopup_Tower_Team  popup;

    void Start()
    {
        popup       = GetComponentInParent<UIPopup_Tower_Team>();

        // Expects a Button component on the same GameObject.
        button      = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            if (COUNT > 0)
                popup.AddSlot(ID);
        });
    }

    public void SetData(int id, int count)
    {
        ID              = id;
        COUNT           = count;
        heroData        = HeroData.i.GetData(id);

        SpriteAtlas atlas       = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageHero.sprite        = atlas.GetSprite(heroData.ICON);

        textCount.text          = count.ToString();
        array.SetArrayActive(heroData.STAR);
    }
}
