/*
 * Shows one reward tier of a league, together with its cash and ruby amounts. Tiers starting at
 * rank 3 or better get an image; other tiers get a rank or rank-range text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPVP_RewardItem : MonoBehaviour
{
    public Image imageRank = null;
    public Text textRank = null;
    public Text textRankMinMax = null;

    public Text textCash = null;
    public Text textRuby = null;

    void Start()
    {

    }

    public void SetData(PVPData.RewardData data)
    {
        if (data.RANK_MIN <= 3)
        {
            imageRank.gameObject.SetActive(true);
            textRankMinMax.gameObject.SetActive(false);

            var atlas_main = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
            // The sprite key is 6000 plus the starting rank, so RANK_MIN 2 looks up GetImg(6002).
            imageRank.sprite = atlas_main.GetSprite(StringManager.GetImg(6000 + data.RANK_MIN));

            textRank.text = string.Format(StringManager.GetGUI(6014), data.RANK_MIN);

        }
        else
        {
            imageRank.gameObject.SetActive(false);
            textRankMinMax.gameObject.SetActive(true);

            // A tier whose RANK_MIN equals its RANK_MAX, such as 10 to 10, uses the single-rank
            // format; a tier from 4 to 10 uses the range format.
            textRankMinMax.text = (data.RANK_MIN < data.RANK_MAX ? string.Format(StringManager.GetGUI(6015), data.RANK_MIN, data.RANK_MAX) : string.Format(StringManager.GetGUI(6014), data.RANK_MIN));
        }

        textCash.text = data.CASH.ToString();
        textRuby.text = data.RUBY.ToString();
    }
}
