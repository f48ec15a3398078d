/*
 * Lets the player drag the camera sideways with the mouse, keeping it inside the map rectangle,
 * then eases it back to local x 0 on release or exit. It shares CameraManager.isMove: a press
 * clears it so the manager stops following, and release, click or exit sets it again so following
 * resumes.
 */
using UnityEngine;
using DG.Tweening;

public class CameraClickMove : MonoBehaviour 
{
	public Transform tr_camera = null;

	private Vector3 dragOrigin;

	private Rect rcCamera = new Rect();
	private Rect rcMap;

	public float dragSpeed = 1.0f;


	// Use this for initialization
	void Start () {

		rcMap = MonoSingleton<MapManager>.i.rect;
		
	}

	void OnMouseDown()
	{
		// While a popup has the pointer, the drag is handed back to CameraManager and no origin is
		// recorded.
		if (PopupManager.mouseOn)
		{
			MonoSingleton<CameraManager>.i.isMove = true;
			return;
		}

		dragOrigin = Input.mousePosition;
		rcMap = MonoSingleton<MapManager>.i.rect;
		MonoSingleton<CameraManager>.i.isMove = false;
	}

	void OnMouseDrag()
	{
		if (MonoSingleton<CameraManager>.i.isMove)
			return;

		Vector3 pos = tr_camera.position;

		if (Input.mousePosition.x != dragOrigin.x)
		{
			// The screen delta becomes a viewport fraction: on a full-screen 1000-pixel-wide
			// camera, a 100-pixel drag right gives -0.1, moving the camera 0.1 × dragSpeed units
			// left.
			pos = MonoSingleton<CameraManager>.i.mainCamera.ScreenToViewportPoint(dragOrigin - Input.mousePosition);
			dragOrigin = Input.mousePosition;
			Vector3 move = new Vector3(pos.x * dragSpeed, 0, 0);

			tr_camera.Translate(move, Space.World);
		}
		
		pos = tr_camera.position;

		// orthographicSize holds half extents, so doubling gives the visible width and height used
		// for the clamp.
		rcCamera.width = MonoSingleton<CameraManager>.i.viewrect.orthographicSize.x * 2.0f;
		rcCamera.height = MonoSingleton<CameraManager>.i.viewrect.orthographicSize.y * 2.0f;
		rcCamera.x = pos.x - rcCamera.width / 2.0f;
		rcCamera.y = pos.y - rcCamera.height / 2.0f;

		if (rcCamera.xMin < rcMap.xMin)
		{
			// This branch takes the bound from the local map rect and the position from the
			// camera, as the right edge does.
			pos = tr_camera.position;
			pos.x = rcMap.xMin + rcCamera.width / 2.0f;
			tr_camera.position = pos;
		}
		else if (rcCamera.xMax > rcMap.xMax)
		{
			pos = tr_camera.position;
			pos.x = rcMap.xMax - rcCamera.width / 2.0f;
			tr_camera.position = pos;
		}
		
	}

	void OnMouseUp()
	{
		// The half-second tween starts only when the camera is off its rest position.
		if (tr_camera.localPosition.x != 0)
			tr_camera.DOLocalMoveX(0, 0.5f);

		MonoSingleton<CameraManager>.i.isMove = true;
	}

	void OnMouseUpAsButton()
	{
		if (tr_camera.localPosition.x != 0)
			tr_camera.DOLocalMoveX(0, 0.5f);

		MonoSingleton<CameraManager>.i.isMove = true;
	}

	void OnMouseExit()
	{
		if (tr_camera.localPosition.x != 0)
			tr_camera.DOLocalMoveX(0, 0.5f);

		MonoSingleton<CameraManager>.i.isMove = true;
	}
}
