/*
 * Shows one greyed hero icon that reacts to the outcome of a pick. SetData loads and greys the
 * icon and hides both tween objects. OnSelect removes the grey and shows the select tween. OnFail
 * stores a callback and shows the fail tween, whose completion listener from Start then invokes
 * that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.U2D;

public class UIMacroSelect : MonoBehaviour
{
    public Image imageIcon;

    public DOTweenAnimation doTweenSelect;
    public DOTweenAnimation doTweenFail;

    private Action actioncomplete;

    private HeroData.Data heroData;

    private void Start()
    {
        doTweenSelect.onComplete.AddListener(() =>
        {

        });

        doTweenFail.onComplete.AddListener(() =>
        {
            actioncomplete.Invoke();
        });

        doTweenSelect.gameObject.SetActive(false);
        doTweenFail.gameObject.SetActive(false);
    }

    public void SetData(int ID)
    {
        heroData = HeroData.i.GetData(ID);
        SpriteAtlas atlas_img = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageIcon.sprite = atlas_img.GetSprite(heroData.ICON);
        PopupManager.SetGray(imageIcon, true);
        doTweenSelect.gameObject.SetActive(false);
        doTweenFail.gameObject.SetActive(false);
    }

    public void OnSelect()
    {
        PopupManager.SetGray(imageIcon, false);

        doTweenSelect.gameObject.SetActive(true);
    }

    public void OnFail(Action action)
    {
        // Stored before the fail tween object is activated, so the callback is in place when the
        // tween completes.
        actioncomplete = action;

        doTweenFail.gameObject.SetActive(true);
    }
}
