/*
 * Notice popup that shows an icon and a line of text. Start waits two seconds and then plays every
 * DOTween animation found in its children. SetData fills the icon from the main UI atlas and sets
 * the text. BackPopup closes this popup by its type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPopup_Active_Notic : MonoBehaviour
{
    public Image imageIcon;
    public Text textNotic;

    IEnumerator Start()
    {
        // Animations are gathered before the wait, so only children present at Start are played.
        var tweens = GetComponentsInChildren<DOTweenAnimation>();
        
        yield return new WaitForSeconds(2);

        foreach (DOTweenAnimation tween in tweens)
        {
            tween.DOPlay();
        }
    }

    public void BackPopup()
    {
        MonoSingleton<PopupManager>.i.BackPopup(POPUP_TYPE.POPUP_ACTIVE_NOTIC);
    }

    public void SetData(string spriteIcon, string text)
    {
        var Atlas = GResourceLoad.Resource_Object<UnityEngine.U2D.SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");

        imageIcon.sprite = Atlas.GetSprite(spriteIcon);
        textNotic.text = text;
    }
}
