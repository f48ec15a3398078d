/*
 * Fits a camera to the screen: in portrait it shows a fixed-height band at the top of the safe
 * area, and in landscape it fills the whole safe area, each with its own orthographic size. Start
 * chooses the orientation from the screen's aspect.
 */
using UnityEngine;

public class CameraViewRect : MonoBehaviour
{
	public Camera _camera;

	private Rect saveRect;

	/// <summary>
	/// Reference screen size used to flip viewrect's y into Unity's bottom-up pixel coordinates.
	/// </summary>
	public Vector2 viewscreen = new Vector2(720f, 1280f);

	public Rect viewrect = new Rect(0f, 0f, 720f, 720f);

	public Vector2 orthographicSize = new Vector2(3.6f, 6.4f);

	private void Awake()
	{
		if (_camera == null)
		{
			_camera = Camera.current;
		}
	}

	private void Start()
	{
		saveRect = _camera.pixelRect;
		UpdateOrthographicSize((Screen.width <= Screen.height) ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft);
	}

	public void UpdateRectView()
	{
		if (!(_camera == null))
		{
			float width = viewrect.width;
			float height = viewrect.height;
			Rect rect = viewrect;
			rect.width = width;
			// Converts a top-down y to bottom-up: screen height 1280, rect height 720 and y 0 give
			// y 560.
			rect.y = viewscreen.y - height - rect.y;
			_camera.pixelRect = rect;
			saveRect = rect;
			UpdateOrthographicSize((!(width < height)) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait);
		}
	}

	public Rect getSafeAreaRect()
	{
		Rect safeArea = Screen.safeArea;
		// Safe area expressed as 0–1 fractions of the screen, as Camera.rect expects.
		float x = safeArea.x / Screen.width;
		float y = safeArea.y / Screen.height;
		float width = safeArea.width / Screen.width;
		float height = safeArea.height / Screen.height;
		return new Rect(x, y, width, height);
	}

	public void ResetView()
	{
		_camera.pixelRect = saveRect;
		Rect safeAreaRect = getSafeAreaRect();
		// A band of fixed normalized height whose top edge meets the top of the safe area.
		float num = 0.53125f;
		_camera.rect = new Rect(safeAreaRect.x, safeAreaRect.y + safeAreaRect.height - num, safeAreaRect.width, num);
	}

	public void UpdateFullView()
	{
		Rect safeAreaRect = getSafeAreaRect();
		_camera.rect = safeAreaRect;
	}

	public void UpdateOrthographicSize(ScreenOrientation screen, bool full = false)
	{
		// In full mode only the stored sizes are recomputed, e.g. 720 × 0.005 gives 3.6; the
		// camera itself is not changed.
		if (full)
		{
			orthographicSize.x = viewscreen.x * 0.005f;
			orthographicSize.y = viewrect.height / viewrect.width * _camera.orthographicSize;
		}
		else if (screen == ScreenOrientation.Portrait || screen == ScreenOrientation.PortraitUpsideDown)
		{
			_camera.orthographicSize = orthographicSize.x;
			ResetView();
		}
		else
		{
			_camera.orthographicSize = orthographicSize.y;
			UpdateFullView();
		}
	}
}
