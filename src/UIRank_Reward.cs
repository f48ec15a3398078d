/*
 * Shows one reward bracket. setReward writes the rank label from a localized pattern, and
 * LoadItems fills the preset reward slots from a '|'-separated item string, activating one slot
 * per entry and hiding the rest. Entries beyond the slot count are ignored.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIRank_Reward : MonoBehaviour
{
    [SerializeField]
    private Text txtRank;
    [SerializeField]
    private GameObject[] objRewards;

    private CustomDouble customDouble = new CustomDouble();

    public void setReward(int nStartRank, int nEndRank, string rewards)
    {
        string szRank = "";
        if (nStartRank == nEndRank)
        {
            szRank = string.Format(StringManager.GetGUI(6014), nStartRank);
        }
        else
        {
            // A range formats each end with the same pattern and joins the two with "~", e.g. for
            // ranks 4 and 10.
            szRank = string.Format("{0}~{1}", string.Format(StringManager.GetGUI(6014), nStartRank), string.Format(StringManager.GetGUI(6014), nEndRank));
        }
        txtRank.text = szRank;

        LoadItems(rewards);
    }

    private void LoadItems(string rewards)
    {
        string[] szRewards = rewards.Split('|');
        for (int i = 0; i < objRewards.Length; i++)
        {
            if (i < szRewards.Length)
            {
                objRewards[i].SetActive(true);

                string[] szItem = szRewards[i].Split(',');

                SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

                // Each slot is expected to hold the icon as its first child and the amount text as
                // its second.
                Image imgItem = objRewards[i].transform.GetChild(0).GetComponent<Image>();
                Text txtItem = objRewards[i].transform.GetChild(1).GetComponent<Text>();

                // The entry's second comma field selects the icon, offset by 200 into the image
                // string table.
                imgItem.sprite = atlas.GetSprite(StringManager.GetImg(200 + int.Parse(szItem[1])));
                imgItem.SetNativeSize();

                // The amount is the entry's last field.
                customDouble.Set(double.Parse(szItem[szItem.Length - 1]));

                // Amounts under 10000 use grouped digits, e.g. 2500 gives "2,500"; larger amounts
                // use CustomDouble's text.
                txtItem.text = customDouble.value < 10000 ? string.Format("{0:#,##0}", customDouble.value) : customDouble.toString;
            }
            else
            {
                objRewards[i].SetActive(false);
            }
        }
    }
}
