/*
 * Fills one row of the daily reward table from a DayRankData range. Ranges whose MIN is 3 or less
 * show a rank image with single-rank text. Other ranges hide the image and show either a MIN–MAX
 * range or a single rank.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIDay_RewardItem : MonoBehaviour
{
	public Image imageRank;
	public Text textRank;
	public Text textRankMinMax;
	public Text textCash;
	public Text textRuby;

	void Start()
	{
		
	}

	public void SetData(DBData.DayRankData data)
	{
		// The branch depends on MIN alone. The sprite id is 6000 plus MIN, so MIN 2 gives 6002.
		if (data.MIN <= 3)
		{
			imageRank.gameObject.SetActive(true);
			textRankMinMax.gameObject.SetActive(false);

			SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
			imageRank.sprite = atlas.GetSprite(StringManager.GetImg(6000 + data.MIN));
			textRank.text = string.Format(StringManager.GetGUI(6014), data.MIN);
		}
		else
		{
			imageRank.gameObject.SetActive(false);
			textRankMinMax.gameObject.SetActive(true);
			// With MIN 4 and MAX 10 the range format is used. When MIN equals MAX the single-rank
			// format is used.
			textRankMinMax.text = data.MIN < data.MAX ? string.Format(StringManager.GetGUI(6015), data.MIN, data.MAX) : string.Format(StringManager.GetGUI(6014), data.MIN);
		}

		textCash.text = data.REWARD_GEM.ToString();
		textRuby.text = data.REWARD_RUBY.ToString();
	}
}
