/*
 * Shows one hero's row in a tower battle list: icon, grade, stars, name, and a damage bar with its
 * number. The icon is greyed by the stat's ben flag. SetData reloads the fixed parts only for a
 * new HeroTowerStat reference, and every call then redraws the grey state and the damage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleTowerItem : MonoBehaviour {
	public Image imageIcon;
	public Image imageGrade;
	public Slider sliderBar;
	public Text textName;
	public Text textDamage;
	public ObjectArrayActive array;

	HeroTowerStat heroStat;
	HeroData.Data heroData;

	void Start () {
		
	}

	CustomDouble ct = new CustomDouble();

	public void SetData(HeroTowerStat stat)
	{
		// Icon, grade and name are reloaded only when the row receives a different HeroTowerStat
		// reference.
		if(heroStat == null || heroStat != stat)
		{
			heroStat = stat;
			heroData = HeroData.i.GetData(stat.stat.ID);
			textName.text = StringManager.GetText(heroData.TEXT_ID);

			var atlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
			imageIcon.sprite = atlas.GetSprite(heroData.ICON);

			var atlas1 = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
			imageGrade.sprite = atlas1.GetSprite(StringManager.GetImg(10400 + heroData.STAR));
			array.SetArrayActive(heroData.STAR);
		}

		// This runs on every call, outside the reload check, so a change to ben on the same stat
		// still updates the grey state.
		PopupManager.SetGray(imageIcon.transform, stat.ben, true);
		UpdateStat();
	}

	public void UpdateStat()
	{
		// Zero damage is handled first.
		sliderBar.value = (heroStat.damage == 0)?0:(float)(heroStat.damage/BattleTowerManager.maxDamage);

		// The reused CustomDouble turns the damage into its display text.
		ct.Set(heroStat.damage);
		textDamage.text = ct.toString;
	}
}
