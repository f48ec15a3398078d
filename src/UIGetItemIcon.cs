/*
 * Shows a reward's icon and count: the sprite comes from MainUI_Atlas under image key 7100 plus
 * the money type, and the count is formatted by GUI string 7100.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using DG.Tweening;

public class UIGetItemIcon : MonoBehaviour
{
	public Image imageIcon;
    public Text textCount;

	public void SetData(MONEY_TYPE eType, int nCnt)
	{
		SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
		imageIcon.sprite = atlas.GetSprite(StringManager.GetImg(7100 + (int)eType));
        textCount.text = string.Format(StringManager.GetGUI(7100), nCnt);
    }
}
