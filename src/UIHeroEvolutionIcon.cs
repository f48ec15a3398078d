using UnityEngine;
using UnityEngine.UI;

public class UIHeroEvolutionIcon : MonoBehaviour
{
    public Image imageIcon;
    public Text textCount;
    public ObjectArrayActive array;
    HeroData.Data heroData;
    // Use this for initialization
    void Start()
    {

    }

    public void SetData(int heroID, int have, int need)
    {
        heroData = HeroData.i.GetData(heroID);

        var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageIcon.sprite = atlas.GetSprite(heroData.ICON);
        // Greyed while have is below need; the text reads have/need, e.g. 1 and 3 give "1/3".
        PopupManager.SetGray(imageIcon.transform, (have < need), true, 0xFFFFFF);
        textCount.text = string.Format("{0}/{1}", have, need);

        array.SetArrayActive(heroData.STAR);
    }
}
