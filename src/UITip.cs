/*
 * Scrolling tip ticker: a coroutine picks a random tip icon and an unused tip string, then slides
 * the bar from x 730 to minus its width over 20 seconds before showing the next tip. Start sets
 * bstart and calls OnEnable, because the OnEnable that runs before Start returns early. OnDisable
 * puts the bar back at x 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using DG.Tweening;

public class UITip : MonoBehaviour
{
    const int STRINT_ID_MIN = 30010;
    const int STRINT_ID_MAX = 30030;
    Vector3 localPos;
    public RectTransform rect;
    public Image imageIcon;
    public Text textTip;
    bool bstart = false;

    private void Start()
    {
        localPos = rect.localPosition;
        bstart = true;
        OnEnable();
    }

    private void OnEnable()
    {
        if (!bstart)
            return;

        StartCoroutine("coroutineTip");
    }
    
    private void OnDisable()
    {
        rect.DOPause();
        localPos.x = 0;
        rect.DOPause();
        rect.localPosition = localPos;
    }

    IEnumerator coroutineTip()
    {
        SpriteAtlas atlas = GResourceLoad.Resource_Object<SpriteAtlas>(GResourcePath.Resource_Atlas_Path, "MainUI_Atlas");
        List<int> listText = new List<int>();

        while (true)
        {
            // Refills the pool with all 21 ids from 30010 to 30030 only when it is empty, so every
            // tip shows once before any tip repeats.
            if (listText.Count == 0)
            {
                for (int i = STRINT_ID_MIN; i <= STRINT_ID_MAX; i++)
                    listText.Add(i);
            }

            if(!rect.gameObject.activeSelf)
                rect.gameObject.SetActive(true);

            yield return new WaitForEndOfFrame();
            // Integer Random.Range excludes the upper bound, so the icon is tip_01 or tip_02.
            int rand_idx = Random.Range(1, 3);
            imageIcon.sprite = atlas.GetSprite("tip_"+ rand_idx.ToString("D2"));

            rand_idx = Random.Range(0, listText.Count);
            textTip.text = StringManager.GetGUI(listText[rand_idx]);
            listText.RemoveAt(rand_idx);

            float width = rect.sizeDelta.x;
            localPos.x = 730;
            rect.DOPause();
            rect.localPosition = localPos;

            DOTween.defaultEaseType = Ease.Linear;
            bool isMove = true;
            // In the Tutorial scene no tween starts, so isMove stays true and the ticker stays on
            // the current tip.
            if (!GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Tutorial))
                rect.DOLocalMoveX(-width, 20).onComplete =
                    delegate ()
                    {
                        isMove = false;
                    };

            while (isMove)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
