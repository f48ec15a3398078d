/*
 * Shows one hero's row in a PVP battle list: icon, grade, stars, wing level, name, and a damage
 * bar with its number. SetData reloads these fixed parts only when it is handed a different
 * HeroPVPStat reference. It then always calls UpdateStat, which redraws the damage against
 * BattlePVPManager.maxDamage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattlePVPItem : MonoBehaviour {
	public Image imageIcon;
	public Image imageGrade;
	public Text  textWingLevel;
	public Slider sliderBar;
	public Text textName;
	public Text textDamage;
	public ObjectArrayActive array;

	HeroPVPStat heroStat;
	HeroData.Data heroData;

	void Start () {
		
	}

	/// <summary>
	/// A single CustomDouble is reused for every refresh and turns the damage value into its
	/// display text.
	/// </summary>
	CustomDouble ct = new CustomDouble();

	public void SetData(HeroPVPStat stat)
	{
		if(heroStat == null || heroStat != stat)
		{
			heroStat = stat;
			heroData = HeroData.i.GetData(stat.stat.ID);
			// A wing level of 0 shows nothing, and 3 shows "+3".
			textWingLevel.text = (stat.stat.WING_LEVEL == 0)?string.Empty:"+"+stat.stat.WING_LEVEL;
			textName.text = StringManager.GetText(heroData.TEXT_ID);

			var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
			imageIcon.sprite = atlas.GetSprite(heroData.ICON);

			var atlas1 = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
			// The grade sprite is looked up by image id 10400 plus the star count.
			imageGrade.sprite = atlas1.GetSprite(StringManager.GetImg(10400 + heroData.STAR));
			array.SetArrayActive(heroData.STAR);
		}

		UpdateStat();
	}

	public void UpdateStat()
	{
		// A damage of zero sets the bar to 0 without dividing, so that case never depends on
		// maxDamage.
		sliderBar.value = (heroStat.damage == 0)?0:(float)(heroStat.damage/BattlePVPManager.maxDamage);

		ct.Set(heroStat.damage);
		textDamage.text = ct.toString;
	}
}
