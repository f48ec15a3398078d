/*
 * One cell of the PVP hero grid. SetData stores the hero ID and free copy count and shows the
 * icon, count and stars. A click passes the ID to the parent popup's AddSlot only when the count
 * is above zero. The popup is found in Start, so the cell has to sit under it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPvpTeamHeroInfo : MonoBehaviour
{
	public Image imageHero;
	public Text textCount;
	public ObjectArrayActive array;

	[HideInInspector]
	public int ID;
	[HideInInspector]
	public int COUNT;

	private HeroData.Data heroData;
	private Button button;

	private UIPopup_PVP_Team popup;

	void Start()
	{
		popup = GetComponentInParent<UIPopup_PVP_Team>();
		button = GetComponent<Button>();
		button.onClick.AddListener(() => {
			if (COUNT > 0)
			{
				popup.AddSlot(ID);
			}
		});
	}

	public void SetData(int id, int count)
	{
		ID = id;
		COUNT = count;

		heroData = HeroData.i.GetData(id);
		SpriteAtlas imgAtlas = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
		imageHero.sprite = imgAtlas.GetSprite(heroData.ICON);
		textCount.text = count.ToString();
		array.SetArrayActive(heroData.STAR);
	}
}
