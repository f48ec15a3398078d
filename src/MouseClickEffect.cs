/*
 * Spawns a pooled effect object under a UI window wherever the primary mouse button or a touch
 * goes down. The screen position is scaled to the reference layout size before it is used. Start
 * registers the prefab in the object pool if it is not there yet, and Update takes an instance
 * from that pool on each press.
 */
using UnityEngine;

public class MouseClickEffect : MonoBehaviour
{
    public RectTransform tr_window = null;

    string touch_eff = "touch_eff";
    /// <summary>
    /// Reference layout in units, portrait 720 by 1280. Its ratio of 0.5625 picks the scaling
    /// branch below.
    /// </summary>
    Vector2 screenSize = new Vector2(720, 1280);

    void Start()
    {
        // The prefab is loaded and pooled only when the pool lacks it, so more than one instance
        // of this component does not register it twice.
        if(MonoSingleton<ObjectManager>.i.IsLoadObject(touch_eff) == false)
        {
            var res = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, touch_eff, true);
            if (res != null)
            {
                MonoSingleton<ObjectManager>.i.LoadObject(res, (int)POOL_TYPE.START_SAVE_0);
            }
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var obj  = MonoSingleton<ObjectManager>.i.Instantiate(touch_eff);
            if (obj != null)
            { 
                var tr = (RectTransform)obj.transform;

                tr.SetParent(tr_window);
                tr.SetAsLastSibling();
                tr.localScale = Vector3.one;

                Vector2 pos = Input.mousePosition;

                // Every branch scales x and y by one shared factor. When the screen is narrower
                // than 0.5625 the factor is 720/Screen.width; otherwise it is 1280 divided by the
                // longer of width and height. A landscape screen cannot be narrower than 0.5625,
                // so the first branch has no else.
                if ((float)Screen.width / Screen.height < screenSize.x / screenSize.y)
                {
                    //가로가 폰 '세로'가 Screen.width
                    if (Screen.width < Screen.height)
                    {
                        // For example, on a 1080x2340 screen, height = 720*2340/1080 = 1560 and
                        // both factors are 0.667, so a press at (540,1170) becomes (360,780).
                        float height = screenSize.x * ((float)Screen.height / (float)Screen.width);
                        pos.x = (Input.mousePosition.x) * (screenSize.x / Screen.width);
                        pos.y = (Input.mousePosition.y) * (height / Screen.height);
                    }
                }
                else
                {
                    //세로가 폰 '가로'가 Screen.width
                    if (Screen.width < Screen.height)
                    {
                        // For example, a 1080x1920 screen has a ratio of exactly 0.5625, so it
                        // lands here: width = 720 and both factors are 1280/1920 = 0.667.
                        float width = screenSize.y * ((float)Screen.width / (float)Screen.height);
                        pos.x = (Input.mousePosition.x) * (width / Screen.width);
                        pos.y = (Input.mousePosition.y) * (screenSize.y / Screen.height);
                    }
                    else
                    {
                        // For example, on a 1920x1080 screen, height = 1280*1080/1920 = 720, and
                        // both factors are 1280/1920 = 0.667.
                        float height = screenSize.y * ((float)Screen.height / (float)Screen.width);
                        pos.x = (Input.mousePosition.x) * (screenSize.y / Screen.width);
                        pos.y = (Input.mousePosition.y) * (height / Screen.height);
                    }
                }

                tr.anchoredPosition = pos;
            }
        }
    }
}
