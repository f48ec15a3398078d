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

    public void SetData(int heroID, int max, int count)
    {
        heroData = HeroData.i.GetData(heroID);

        var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageIcon.sprite = atlas.GetSprite(heroData.ICON);
        // Greyed while max is below count; the text reads max/count, e.g. 1 and 3 give "1/3".
        PopupManager.SetGray(imageIcon.transform, (max < count), true, 0xFFFFFF);
        textCount.text = string.Format("{0}/{1}", max, count);

        array.SetArrayActive(heroData.STAR);
    }
}
