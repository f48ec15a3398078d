/*
 * Fits the UI root to the screen in portrait and landscape, taking the CanvasScaler's reference
 * resolution at Start as the portrait design size. Start applies the portrait layout and
 * subscribes to CameraManager orientation changes, and OnDestroy removes that subscription. Each
 * orientation change reruns SetPortrait or SetLandscape. Both set the scaler's match mode and the
 * root's size and insets, and they show the side wall or the top-and-bottom wall when the screen
 * aspect differs from the design aspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWindowManager :  MonoBehaviour
{
    Canvas canvas;
    CanvasScaler scaler;
    RectTransform rectTransform;
    Vector2 screenSize;

    public RectTransform wall_top_button;
    public RectTransform wall_left_right;

    void Start()
    {
        canvas = transform.GetComponentInParent<Canvas>();
        scaler = canvas.GetComponent<CanvasScaler>();
        rectTransform = (RectTransform)transform;
        screenSize = scaler.referenceResolution;

        SetPortrait();

        if (CameraManager.IsInstance())
            CameraManager.i.actionOrientation += actionOrientation;
    }

    private void OnDestroy()
    {
        if (CameraManager.IsInstance())
            CameraManager.i.actionOrientation -= actionOrientation;
    }
    private void actionOrientation(ScreenOrientation orientation)
    {
        if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown)
            SetPortrait();
        else if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
            SetLandscape();
    }

    void SetPortrait()
    {
        Vector2 size = new Vector2(Screen.width, Screen.height);

        // Matches width (0) when the screen is narrower than the design aspect and height (1)
        // otherwise. For example, a 1080x2340 screen against a 720x1280 design gives 0.46 <
        // 0.5625, so width is matched.
        scaler.matchWidthOrHeight = size.x / size.y < screenSize.x / screenSize.y ? 0 : 1;
        scaler.referenceResolution = screenSize;

        Vector2 sizeDelta = this.rectTransform.sizeDelta;
        sizeDelta = screenSize;
        this.rectTransform.sizeDelta = sizeDelta;

        this.rectTransform.offsetMax = new Vector2(this.rectTransform.offsetMax.x, 0);
        this.rectTransform.offsetMin = new Vector2(this.rectTransform.offsetMin.x, 0);

        if (size.x / size.y > screenSize.x / screenSize.y)
        {
            wall_left_right.gameObject.SetActive(true);
            wall_top_button.gameObject.SetActive(false);
        }
        else
        {
            wall_left_right.gameObject.SetActive(false);
            wall_top_button.gameObject.SetActive(false);
        }
    }

    void SetLandscape()
    {
        Vector2 size = new Vector2(Screen.width, Screen.height);

        scaler.matchWidthOrHeight = 0;
        scaler.referenceResolution = new Vector2(screenSize.y, screenSize.x);

        Vector2 sizeDelta = this.rectTransform.sizeDelta;
        sizeDelta.x = screenSize.y;
        sizeDelta.y = screenSize.x;
        this.rectTransform.sizeDelta = sizeDelta;

        // Canvas height in reference units when width is matched. If it exceeds the design height,
        // the root is inset at top and bottom by half the excess. For example, a 720x1280 design
        // on a 1024x768 screen gives 960, so the inset is 120 on each side.
        float viewY = screenSize.y * ((float)Screen.height / Screen.width);

        if (viewY > screenSize.x)
        {
            viewY = (viewY - screenSize.x) / 2;
            this.rectTransform.offsetMin = new Vector2(this.rectTransform.offsetMin.x, viewY);
            this.rectTransform.offsetMax = new Vector2(this.rectTransform.offsetMax.x, -viewY);
        }
        else
        {
            this.rectTransform.offsetMin = new Vector2(this.rectTransform.offsetMin.x, 0);
            this.rectTransform.offsetMax = new Vector2(this.rectTransform.offsetMax.x, 0);
        }

        // The top-and-bottom wall shows when the screen is taller than the landscape design
        // aspect.
        if (size.x / size.y < screenSize.y / screenSize.x)
        {
            wall_left_right.gameObject.SetActive(false);
            wall_top_button.gameObject.SetActive(true);
        }
        else
        {
            wall_left_right.gameObject.SetActive(false);
            wall_top_button.gameObject.SetActive(false);
        }
    }
}
