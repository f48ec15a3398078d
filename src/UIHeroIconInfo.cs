/*
 * Shows one hero's atlas icon, its level prefixed with "+" (level 5 reads "+5"), and as many
 * active star objects as the hero's STAR value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHeroIconInfo : MonoBehaviour
{
    public Image imageHero;
    public Text textLevel;
    public ObjectArrayActive array;
    HeroData.Data data;

    // Use this for initialization
    void Start()
    {

    }

    public void SetData(int ID,int LEVEL)
    {
        data = HeroData.i.GetData(ID);

        var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageHero.sprite = atlas.GetSprite(data.ICON);
        textLevel.text = "+"+LEVEL.ToString();
        array.SetArrayActive(data.STAR);
    }
}
