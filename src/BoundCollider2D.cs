/*
 * Hit volume that follows a Spine slot's bounding box on a character found among its parents.
 * SetData stores the attack settings, picks the layer and binds the followers to that character's
 * skeleton. Each enable restores the hit count. Each trigger contact with a living character of
 * another camp spends one hit and hands the settings to that character's skill.
 */
using UnityEngine;

public class BoundCollider2D : MonoBehaviour
{
	private Character_Machine _machine;
	public Character_Machine char_machine
	{
		get
		{
			if (_machine == null)
			{
				_machine = GetComponentInParent<Character_Machine>();
			}
			return _machine;
		}
	}
	private Attack_Setting_Info info;
	private bool bstart = false;
	private int attack_count = 1;

	void Start()
	{
		bstart = true;
		OnEnable();
	}

    /// <summary>
    /// Unity calls OnEnable before Start, so the first call is skipped and Start repeats it.
    /// Without settings the count is 1.
    /// </summary>
    private void OnEnable()
    {
		if (!bstart) return;
		attack_count = info == null ? 1 : info.collider_info.attack_count;
	}

    void OnTriggerEnter2D(Collider2D other)
	{
		if(char_machine == null)
        {
			ObjectManager.i.Destroy(gameObject);
			return;
        }
		// SetData does not reset the count; only the next enable restores it.
		if (attack_count <= 0) return;
		Character_Collider target_collider = other.GetComponent<Character_Collider>();

		if (target_collider == null || target_collider.char_machine.isDeath) return;

		if (target_collider != null && attack_count > 0 && target_collider.char_interface.getDataInfo.camp_type != char_machine.getDataInfo.camp_type)
		{
			if (target_collider.char_interface.isDeath) return;
			attack_count--;
			target_collider.char_interface.char_skill.SetData(info, char_machine);
		}
	}

	public void SetData(Attack_Setting_Info info, string slotName, string boneName)
    {
		this.info = info;
		// A search type of exactly ALLY picks the other camp's layer name, and anything else picks
		// the owner's own. An Ally owner with ALLY gets "Enemy".
		string layerName = info.scarch_info.search_type == SEARCH_TYPE.ALLY ? char_machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? "Enemy" : "Ally" :
			char_machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? "Ally" : "Enemy";
		int layer = LayerMask.NameToLayer(layerName);
		gameObject.layer = layer;
		// Both followers must sit on this object and share the character's skeleton renderer.
		var bbox_f = GetComponent<Spine.Unity.BoundingBoxFollower>();
		bbox_f.skeletonRenderer = char_machine.char_interface.char_animation.ani_com.GetComponent<Spine.Unity.SkeletonRenderer>();
		bbox_f.slotName = slotName;

		var body_f = GetComponent<Spine.Unity.BoneFollower>();
		body_f.skeletonRenderer = bbox_f.skeletonRenderer;
		body_f.boneName = boneName;

	}
}
