/*
 * Button that cycles the game speed and shows the matching sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UISpeed : MonoBehaviour
{
    public SpriteAtlas atlas;
    Image image;
    private void Start()
    {
        if (atlas == null)
            atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        image = GetComponent<Image>();
        image.sprite = atlas.GetSprite("play_" + ((int)UserDataManager.i.timeSpeed).ToString("D2"));
        Button button = GetComponent<Button>();
        // Each click steps timeSpeed from 1 to 5 and wraps 5 back to 1. It sets Time.timeScale to
        // that speed and DOTween.timeScale to its reciprocal, which offsets the scaling for tweens
        // on scaled time. Speed 3 shows sprite play_03.
        button.onClick.AddListener(() => 
        {
            UserDataManager.i.timeSpeed++;
            if (UserDataManager.i.timeSpeed > 5)
                UserDataManager.i.timeSpeed = 1 ;

            Time.timeScale = UserDataManager.i.timeSpeed;
            DG.Tweening.DOTween.timeScale = 1 / Time.timeScale;
            image.sprite = atlas.GetSprite("play_"+ ((int)UserDataManager.i.timeSpeed).ToString("D2"));
        });
    }

    private void Update()
    {

    }
}
