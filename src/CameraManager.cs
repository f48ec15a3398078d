/*
 * Tracks screen orientation each frame and, while isMove is set, eases the moving transform's x
 * toward a target, clamped so the view stays inside the map rectangle. Orientation changes refresh
 * the pixel rect, resize the view through CameraViewRect and fire actionOrientation.
 */
using UnityEngine;

public class CameraManager : MonoSingleton<CameraManager> 
{
	public Camera mainCamera = null;
	public Transform tr_move = null;	// 움직여야 하는 타켓
	public Transform tr_target = null;	// 움직임 타켓
	public CameraViewRect viewrect = null;

	public Rect rcCamera = new Rect();
	public Rect rcMap = new Rect();

	public System.Action<ScreenOrientation> actionOrientation = delegate(ScreenOrientation a) {  };
	public bool isMove = true;

	private Vector3 pos;
	private float fvelocity = 0;

	private ScreenOrientation orientation = ScreenOrientation.Portrait;

	public bool isLandscape
	{
		get 
		{
			return orientation == ScreenOrientation.LandscapeLeft ||  orientation == ScreenOrientation.LandscapeRight;
		}
	}

	public override void Init()
	{
		m_Instance = this;
		Debug.Log("CameraManager.Init");
		if (viewrect == null)
			viewrect = GetComponent<CameraViewRect>();

		rcCamera = mainCamera.pixelRect;
		// The field orientation stays Portrait here, so on a landscape screen Update sees a
		// mismatch on its first frame and raises the event again.
		actionOrientation(Screen.width <= Screen.height ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft);
	}

	// Use this for initialization
	void Start () 
	{
		if (tr_move == null)
			tr_move = transform;
		pos = tr_move.position;

		rcMap = MonoSingleton<MapManager>.i.rect;

	}

	public static void OnNull()
	{
		Debug.Log("---- CameraManager:OnNull");
		MonoSingleton<CameraManager>.m_Instance = null;
	}

	// Update is called once per frame
	void Update () 
	{
		// A square screen counts as portrait.
		ScreenOrientation so = Screen.width <= Screen.height ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
		if (orientation != so)
		{
			MonoBehaviour.print("------------- screen = " + so);
			rcCamera = mainCamera.pixelRect;
			orientation = so;
			viewrect.UpdateOrthographicSize(orientation);
			actionOrientation(orientation);
		}


		if (isMove)
		{  
			if (tr_target != null && tr_move != null)
			{   

				rcMap = MonoSingleton<MapManager>.i.rect;



				// The speed factor stays in the range 2 to 5. After SetTarget it is 2, then grows
				// by deltaTime each frame, reaching 5 after about three seconds.
				fvelocity = Mathf.Max(2, Mathf.Min(5, fvelocity + Time.deltaTime));
				pos.x = Mathf.SmoothStep(tr_move.position.x, tr_target.position.x, Time.deltaTime * fvelocity);

				// In landscape, the half height is scaled by aspect: 5 on 1920×1080 gives about
				// 8.89.
				float offset = orientation == ScreenOrientation.Portrait ? viewrect.orthographicSize.x : viewrect.orthographicSize.y;

				if (orientation == ScreenOrientation.LandscapeLeft)
				{
					offset *= (float)Screen.width / (float)Screen.height;
				}

				rcCamera.width = offset * 2.0f;
				rcCamera.height = offset * 2.0f;
				rcCamera.x = pos.x - rcCamera.width / 2.0f;
				rcCamera.y = pos.y - rcCamera.height / 2.0f;

				// The right edge is tested first, so a view wider than the map is pinned by its
				// right side.
				if (rcCamera.xMax > rcMap.xMax)
				{
					pos = tr_move.position;
					pos.x = rcMap.xMax - rcCamera.width / 2.0f;
				}
				else if (rcCamera.xMin < rcMap.xMin)
				{
					pos = tr_move.position;
					pos.x = rcMap.xMin + rcCamera.width / 2.0f;
				}

				tr_move.position = pos;
			}
		}
	}

	/// <summary>
	/// Snaps x straight to the target, or to the map's left x when there is no target. The speed
	/// set here is lifted to 2 on the next Update.
	/// </summary>
	public void StartPosition()
	{
		
		rcMap = MonoSingleton<MapManager>.i.rect;


		rcMap.center = MonoSingleton<MapManager>.i.rect.center;
		rcMap.size = MonoSingleton<MapManager>.i.rect.size;


		
		Vector3 pos = this.tr_move.transform.position;

		if (tr_target == null)
			pos.x = rcMap.x;
		else
			pos.x = tr_target.position.x;

		this.tr_move.transform.position = pos;


		this.fvelocity = 1.0f;
	}

	public void SetTarget(Transform tr)
	{
		tr_target = tr;
		fvelocity = 0;
	}


	/// <summary>
	/// Holds the pixel rect after Init or an orientation change, and the world-space clamp rect
	/// after each following step.
	/// </summary>
	public Rect GetRectMainCamera()
	{
		return  rcCamera;
	}





}
