/*
 * Shows one clickable hero icon with a hidden number badge. SetData stores the callback, loads the
 * hero's icon and the badge sprite, and hides the badge and the click tween object. A click plays
 * a UI sound, reveals both and passes the hero's ID to the callback. SetData must run before any
 * click, because the click handler reads the hero data and the callback that it stores.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UIMacroClick : MonoBehaviour
{
    public Image imageIcon;
    public Image imageNumber;

    public DOTweenAnimation doTweenClick;

    private Action<int> actionClick;
    private Button buttonClick;

    private HeroData.Data heroData;

    private void Start()
    {
        doTweenClick.onComplete.AddListener(() =>
        {
           
        });

        imageNumber.gameObject.SetActive(false);
        doTweenClick.gameObject.SetActive(false);

        buttonClick = GetComponentInChildren<Button>();
        buttonClick.onClick.AddListener(() =>
        {
            MonoSingleton<SoundManager>.i.PlayOnAwake(new Sound_Info(SOUND_TYPE.UI, "click_sound"));

            imageNumber.gameObject.SetActive(true);
            doTweenClick.gameObject.SetActive(true);
            actionClick.Invoke(heroData.ID);
        });
    }

    public void SetData(int ID, int Number, Action<int> action)
    {
        actionClick = action;
        imageNumber.gameObject.SetActive(false);
        doTweenClick.gameObject.SetActive(false);

        heroData = HeroData.i.GetData(ID);
        SpriteAtlas atlas_img = MonoSingleton<GResourceManager>.i.Load_Atlas(GResourcePath.Img_Path, "Img_Atlas", "img");
        imageIcon.sprite = atlas_img.GetSprite(heroData.ICON);

        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        // The badge sprite name is built from Number, e.g. 3 gives "05_Num3".
        imageNumber.sprite = atlas.GetSprite("05_Num" + Number);
    }
}
