/*
 * Shows one hero's row in the dragon battle. Icon, grade, wing level and name are only reloaded
 * when a different HeroDragonStat object is assigned. The damage bar and text are refreshed on
 * every SetData call through UpdateStat.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using BigFloatNumber;

public class UIBattleDragonItem : MonoBehaviour
{
	public Image imageIcon;
	public Image imageGrade;
	public Text textWingLevel;

	public Slider sliderBar;
	public Text textName;
	public Text textDamage;

	public ObjectArrayActive array;

	private HeroDragonStat heroStat;
	private HeroData.Data heroData;
    private CustomDouble ct = new CustomDouble();

	// Start is called before the first frame update
	void Start()
    {
        
    }

    public void SetData(HeroDragonStat stat)
    {
        // The static visuals depend on the reference only, so passing the same object again just
        // updates the damage.
        if(heroStat == null || heroStat != stat)
        {
			heroStat = stat;
			heroData = HeroData.i.GetData(stat.stat.ID);

            // A wing level of 0 shows nothing; otherwise a level of 3 shows +3.
            textWingLevel.text = stat.stat.WING_LEVEL == 0 ? string.Empty : "+" + stat.stat.WING_LEVEL.ToString();
			textName.text = StringManager.GetText(heroData.TEXT_ID);

            SpriteAtlas atlasIcon = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
			imageIcon.sprite = atlasIcon.GetSprite(heroData.ICON);

			SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
            imageGrade.sprite = atlas.GetSprite(StringManager.GetImg(10400 + heroData.STAR));

			array.SetArrayActive(heroData.STAR);
        }

        UpdateStat();
    }

    public void UpdateStat()
    {
        // The bar fraction is this hero's damage over the manager's maxDamage, so 250 of 1000
        // gives 0.25. Zero damage short-circuits to 0.
        sliderBar.value = heroStat.damage == 0 ? 0 : (float)(heroStat.damage / BattleDragonManager.maxDamage);
        ct.Set(heroStat.damage);
		textDamage.text = ct.toString;
    }
}
