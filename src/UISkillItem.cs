/*
 * One skill button bound to a slot number. SetData loads the skill in that slot from SkillManager
 * and shows its icon, and a click hands the item to UISkillManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UISkillItem : MonoBehaviour
{
	Button button;
	public Image image;
	Image connect;

	SkillData.Data data;

	[HideInInspector]
	public int SLOT = 1;
							   
	[HideInInspector]
	public bool isMove;
	[HideInInspector]
	public bool isClick;
	[HideInInspector]
	public GameObject objLine;

	SpriteAtlas atlas;

	SkillStat stat;

	void Awake()
	{
		button = GetComponent<Button>();
		// A click goes through only when the item is not moving and not already clicked. isClick
		// stays set until OnEnable clears it, so each enable allows one click.
		button.onClick.AddListener(()=>{
			if( isMove == false && isClick == false )
			{
				isClick = true;
				MissionData.i.Check_CompleTalk( ACHI_ID.TUTO_BLOCK_SKILL, null );
				MonoSingleton<UISkillManager>.i.UseItemClick( this );
			}
		});
		Transform trans = this.transform.GetChild( 0 );
		// The first child's Image is the connection marker that isConnect toggles.
		connect = trans.GetComponent<Image>();

		atlas = GResourceLoad.Resource_Object<SpriteAtlas>( GResourcePath.Resource_Atlas_Path, "MainUI_Atlas" );
	}

	// Use this for initialization
	void Start()
	{
	}

	void OnEnable()
	{
		isClick = false;

		// A line object left from earlier use is destroyed through ObjectManager when the item is
		// re-enabled.
		if( objLine != null )
		{
			MonoSingleton<ObjectManager>.i.Destroy( objLine );
			objLine = null;
		}
	}

	public SkillData.SKILL_TYPE ID
	{
		get
		{
			return ( data == null ) ? 0 : (SkillData.SKILL_TYPE) data.ID;
		}
	}

	public int level
	{
		get
		{
			return ( stat == null ) ? 1 : stat.LEVEL;
		}
	}

	public SkillData.Data skillData
	{
		get
		{
			return data;
		}
	}

	public bool isConnect
	{
		get
		{
			return connect.enabled;
		}
		set
		{
			connect.enabled = value;
		}
	}

	public Sprite connectSprite
	{
		set
		{
			connect.sprite = value;
		}
	}

	public void SetData( int SLOT )
	{
		this.SLOT = SLOT;

		stat = MonoSingleton<SkillManager>.i.skillList.Find( ( it ) => it.SLOT == SLOT );

		// With no skill in the slot, stat becomes null and level reads 1, while data and the icon
		// keep their earlier values.
		if( stat == null )
			return;

		data = SkillData.i.GetData( stat.ID );

		if( data == null )
			return;

		isConnect = false;

		image.sprite = atlas.GetSprite( data.ICON );
	}
}
