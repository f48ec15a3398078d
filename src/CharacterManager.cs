/*
 * Keeps the registry of characters for both camps: active lists per camp, queues of dead machines
 * waiting for reuse, and the current portal or boss per camp. Pooled machines come back through
 * the Pop methods, which call AddMachine; DeathCharacter deactivates one and RemoveMachine queues
 * it again. Loading and spawning go to the CharacterLoad components, and the search methods pick
 * attack targets from the active lists. Init must run before Clear or ClearCharacter, because
 * those dereference the pools it creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : MonoSingleton<CharacterManager> 
{
	private Character_Setting_Manager _setting;
	public CharacterLoad loadAlly;
	public CharacterLoad loadEnemy;
	

	Character_Machine _portal_ally;
	public Character_Machine portal_ally
	{
		get 
		{ 
			return _portal_ally;
		}
	}

	Character_Machine _portal_enemy;
	public Character_Machine portal_enemy
	{
		get 
		{ 
			return _portal_enemy;
		}
	}

	public bool IsPortalDeath()
	{
		// A camp with no registered portal counts as dead, so this is true until AddMachine has
		// registered portals for both camps.
		return (_portal_ally == null ? true : _portal_ally.isDeath) || (_portal_enemy == null ? true : _portal_enemy.isDeath);
	}

	/// <summary>
	/// An ally is in range once its right box pivot reaches the enemy portal's body pivot x. An
	/// enemy is in range once its right box pivot reaches the ally portal's x from the other side.
	/// The portal of the opposing camp must already be set.
	/// </summary>
	public bool IsPortalLength(Character_Machine machine)
	{
		bool result = false;

		if (machine.getDataInfo.camp_type == CHARACTER_CAMP.Ally)
		{
			if (machine.char_collider.getBoxPivotRight.x >= _portal_enemy.char_collider.getBodyPivot.x)
			{
				result = true;
			}
		}
		else
		{
			if (machine.char_collider.getBoxPivotRight.x <= _portal_ally.char_collider.getBodyPivot.x)
			{
				result = true;
			}
		}

		return result;
	}

	ObjectPoolManager pool_ally;
	public ObjectPoolManager parent_ally
	{
		get { return this.pool_ally; }
	}
	ObjectPoolManager pool_enemy;
	public ObjectPoolManager parent_enemy
	{
		get { return this.pool_enemy; }
	}

	[HideInInspector]
	public bool isSpawnLock = false;

	public Character_Setting_Manager setting
	{
		get 
		{
			if (_setting == null)
				_setting = GetComponent<Character_Setting_Manager>();
			return _setting;
		}
	}

	public override void Init()
	{
		m_Instance = this;
		Debug.Log("CharacterManager.Init");

		// An existing "ally" child gets a new pool component; without that child, one is created
		// at the manager's origin. The enemy pool follows the same steps.
		if (pool_ally == null)
		{
			Transform tr = transform.Find("ally");
			if (tr != null)
				pool_ally = tr.gameObject.AddComponent<ObjectPoolManager>();
		}

		if (pool_ally == null)
		{
			Transform tr = new GameObject("ally").transform;
			tr.parent = this.transform;
			tr.localPosition = Vector3.zero;

			pool_ally = tr.gameObject.AddComponent<ObjectPoolManager>();
		}

		if (parent_enemy == null)
		{
			Transform tr = transform.Find("enemy");
			if (tr != null)
				pool_enemy = tr.gameObject.AddComponent<ObjectPoolManager>();
		}

		if (pool_enemy == null)
		{
			Transform tr = new GameObject("enemy").transform;
			tr.parent = this.transform;
			tr.localPosition = Vector3.zero;

			pool_enemy = tr.gameObject.AddComponent<ObjectPoolManager>();
		}
	}

	public static void OnNull()
	{
		Debug.Log("CharacterManager:OnNUll()");
		MonoSingleton<CharacterManager>.m_Instance = null;
	}

	// Use this for initialization
	void Start () 
	{
	
	}


	public void Clear()
	{
		// Characters are cleared before the pools themselves, then the loaders are reset.
		ClearCharacter();

		parent_ally.Clear();
		parent_enemy.Clear();

		if (loadAlly != null)
			loadAlly.Clear();

		if (loadEnemy != null)
			loadEnemy.Clear();
	}

	public void ClearCharacter()
	{
		parent_ally.EnableClear();
		parent_enemy.EnableClear();

		CharacterList.Clear();
		CharacterAllyList.Clear();
		CharacterEnemyList.Clear();

		disableAllyList.Clear();
		disableEnemyList.Clear();

	}

	public void LoadCharacter()
	{


		if(loadAlly != null && (GSceneManager.IsScene(GSceneManager.SCENE_TYPE.PVP) || GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Dragon)))
		{
			// PVP and Dragon scenes force single spawning when an ally loader is assigned.
			loadAlly.spawn_type = CharacterLoad.SPAWN_TYPE.one;
		}
		if (loadAlly != null)
			loadAlly.Load();


		if (loadEnemy != null)
			loadEnemy.Load();
	}

	#region List 관리

	/// <summary>
	/// CharacterList gains every added machine and loses them only in ClearCharacter. The per-camp
	/// lists hold active machines. The disable lists, exposed as spawn_allys and spawn_enemys, hold
	/// dead machines waiting for reuse.
	/// </summary>
	List<Character_Machine> CharacterList = new List<Character_Machine>();
	List<Character_Machine> CharacterAllyList = new List<Character_Machine>();
	List<Character_Machine> CharacterEnemyList = new List<Character_Machine>();




	public List<Character_Machine> allys
	{
		get { return this.CharacterAllyList; }
	}

	public List<Character_Machine> enemys
	{
		get { return this.CharacterEnemyList; }
	}


	List<Character_Machine> disableAllyList = new List<Character_Machine>();
	List<Character_Machine> disableEnemyList = new List<Character_Machine>();

	public List<Character_Machine> spawn_allys
	{
		get { return this.disableAllyList; }
	}

	public List<Character_Machine> spawn_enemys
	{
		get { return this.disableEnemyList; }
	}

	public bool isPopAlly
	{
		get
		{
			return disableAllyList.Count > 0;
		}
	}

	public bool isPopEnemy
	{
		get
		{
			return disableEnemyList.Count > 0;
		}
	}


	/// <summary>
	/// First-in, first-out: the longest-queued dead ally is reused and re-registered. A null entry
	/// is still removed and comes back as null.
	/// </summary>
	public Character_Machine PopAlly()
	{
		Character_Machine machine = null;

		if (disableAllyList.Count > 0)
		{
			machine = disableAllyList[0];
			disableAllyList.RemoveAt(0);

			if (machine != null)
				AddMachine(machine);
		}

		return machine;

	}
		
	public Character_Machine PeekAlly()
	{
		Character_Machine machine = null;

		if (disableAllyList.Count > 0)
		{
			machine = disableAllyList[0];
		}

		return machine;
	}

	public Character_Machine PopEnemy()
	{
		Character_Machine machine = null;

		if (disableEnemyList.Count > 0)
		{
			machine = disableEnemyList[0];
			disableEnemyList.RemoveAt(0);

			if (machine != null)
				AddMachine(machine);
		}

		return machine;
	}

	public Character_Machine PopEnemyRandom()
	{
		Character_Machine machine = null;

		if (disableEnemyList.Count > 0)
		{
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// Count-1.
			int index = Random.Range(0, disableEnemyList.Count);
			machine = disableEnemyList[index];
			disableEnemyList.RemoveAt(index);

			if (machine != null)
				AddMachine(machine);
		}

		return machine;
	}

	public Character_Machine PeekEnemy()
	{
		Character_Machine machine = null;

		if (disableEnemyList.Count > 0)
		{
			machine = disableEnemyList[0];
		}

		return machine;
	}

	public System.Action<Character_Machine> actionDeath = delegate(Character_Machine machine) {  };
	/// <summary>
	/// The listeners run after the machine is hidden and queued for reuse, so they already see it
	/// in spawn_allys or spawn_enemys.
	/// </summary>
	public void DeathCharacter(Character_Machine machine)
	{
		// 캐릭터 꺼주기
		machine.gameObject.SetActive(false);
		RemoveMachine(machine);
		actionDeath(machine);
	}

	public System.Action<Character_Machine, double> actionDamage = delegate(Character_Machine a, double b) {  };
	public void DamageCharacter(Character_Machine machine, double damage)
	{
		actionDamage(machine, damage);
	}

	/// <summary>
	/// The Contains checks make repeat calls harmless. Outside the Main scene, each enemy also
	/// reports damage through actionDamage. PORTAL, BOSS and SLEEP_BOSS types become their camp's
	/// portal, and a later one replaces an earlier one.
	/// </summary>
	public void AddMachine(Character_Machine machine)
	{
		if (machine == null)
			return;

		if (!CharacterList.Contains(machine))
		{
			CharacterList.Add(machine);
		}

		switch (machine.getDataInfo.camp_type)
		{
			case CHARACTER_CAMP.Ally :
				
				if (!CharacterAllyList.Contains(machine))
				{
					CharacterAllyList.Add(machine);
				}
				break;

			case CHARACTER_CAMP.Enemy :
				if (!CharacterEnemyList.Contains(machine))
				{
					CharacterEnemyList.Add(machine);
				}

				if (!GSceneManager.IsScene(GSceneManager.SCENE_TYPE.Main))
				{
					machine.SetActionDamage(DamageCharacter);
				}
				break;
		}

		if (machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL)
		{
			switch (machine.getDataInfo.camp_type)
			{
				case CHARACTER_CAMP.Ally :
					_portal_ally = machine;
					break;

				case CHARACTER_CAMP.Enemy :
					_portal_enemy = machine;
					break;
			}
		}
		else if(machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS || machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
		{
			switch (machine.getDataInfo.camp_type)
			{
				case CHARACTER_CAMP.Ally :
					_portal_ally = machine;
					break;

				case CHARACTER_CAMP.Enemy :
					_portal_enemy = machine;
					break;
			}
		}
	}

	/// <summary>
	/// This moves a machine from its active camp list into its reuse queue. CharacterList and the
	/// portal fields are left as they are.
	/// </summary>
	public void RemoveMachine(Character_Machine machine)
	{
		if (machine == null)
			return;

		
		switch (machine.getDataInfo.camp_type)
		{
			case CHARACTER_CAMP.Ally :
				if (CharacterAllyList.Contains(machine))
				{
					CharacterAllyList.Remove(machine);
				}
				if (!disableAllyList.Contains(machine))
				{
					disableAllyList.Add(machine);
				}
				break;

			case CHARACTER_CAMP.Enemy :
				if (CharacterEnemyList.Contains(machine))
				{
					CharacterEnemyList.Remove(machine);
				}
				if (!disableEnemyList.Contains(machine))
				{
					disableEnemyList.Add(machine);
				}
				break;
		}
		
	}




	/// <summary>
	/// Picks the machine with the smallest full distance strictly under serche_length, skipping
	/// excepts, which must not be null. With a limit of 5 and machines at 3 and 4, the one at 3
	/// wins. If none qualifies, the camp's portal is returned whatever its distance.
	/// </summary>
	public Character_Machine GetSercheNearMachine(Vector3 center, float serche_length, CHARACTER_CAMP camp, List<Character_Machine> excepts)
	{
		Character_Machine result = null;

		List<Character_Machine> list = camp == CHARACTER_CAMP.Ally ? this.CharacterAllyList : this.CharacterEnemyList;

		float length = serche_length;

		foreach (Character_Machine machine in list)
		{
			if (excepts.Contains(machine))
				continue;

			float offest = (center - machine.char_collider.getBodyPivot).magnitude;

			if (offest < length)
			{
				result = machine;
				length = offest;
			}
		}


		if (result == null)
		{
			result = camp == CHARACTER_CAMP.Ally ? portal_ally : portal_enemy;
		}

		return result;
	}

	/// <summary>
	/// Allies are searched first; enemies only when no ally qualifies.
	/// </summary>
	public Character_Machine GetSercheFront()
	{
		Character_Machine result = GetSercheFront(CHARACTER_CAMP.Ally);

		if (result == null)
		{
			result = GetSercheFront(CHARACTER_CAMP.Enemy);
		}

		return result;
	}

	public Character_Machine GetSercheFront(CHARACTER_CAMP camp)
	{
		
		Character_Machine result = null;

		// The front is the map's right edge for allies and its left edge for enemies. With a right
		// edge of 50 and allies at 10 and 30, the offsets are 40 and 20, so the ally at 30 wins.
		// Only offsets under 100 count, so far-away camps yield null.
		float serche_x = camp == CHARACTER_CAMP.Ally ? MonoSingleton<MapManager>.i.rect.max.x : MonoSingleton<MapManager>.i.rect.min.x;

		List<Character_Machine> list = camp == CHARACTER_CAMP.Ally ? this.CharacterAllyList : this.CharacterEnemyList;


		float estimate = 100;
		float x = 0;

		foreach (Character_Machine machine in list)
		{
			if (machine.isDeath || machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL)
				continue;

			x = machine.transform.position.x;

			float offset = Mathf.Abs(serche_x - x);
			if (offset < estimate)
			{
				result = machine;
				estimate = offset;
			}
		}


		


		return result;
	}

	/// <summary>
	/// Only soldiers count unless portal is true. Because of &lt;=, the later of two equal
	/// candidates wins.
	/// </summary>
	public Character_Machine GetSercheMachine(Vector3 pos, float dis, CHARACTER_CAMP camp, bool portal=false)
	{
		Character_Machine result = null;

		List<Character_Machine> list = camp == CHARACTER_CAMP.Ally ? this.CharacterAllyList : this.CharacterEnemyList;


		Vector2 test = Vector2.zero;
		float estimate = 100000;

		foreach (Character_Machine machine in list)
		{
			if (machine.isDeath)
				continue;

			if (machine.getDataInfo.char_type != CHARACTER_TYPE.SOLDIER && !portal)
				continue;


			test = machine.char_collider.getBoxPivotRight;
			


			float offset = Mathf.Abs(pos.x - test.x);
			if (offset <= estimate)
			{
				result = machine;
				estimate = offset;
			}
		}


		return result;
	}

	public Character_Machine GetSercheFrontMachine(Character_Machine owner)
	{
		Character_Machine result = null;

		List<Character_Machine> list = owner.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? this.CharacterEnemyList : this.CharacterAllyList;

		// Attack range is stored in hundredths: 250 becomes 2.5 world units.
		float attack_range = owner.getDataInfo.attack_range * 0.01f;

		Vector2 owner_pos = owner.char_collider.getBodyPivot;
		Vector2 target_pos = Vector2.zero;

		
		bool estimate_direction = false;


		// A hidden owner skips every soldier and can only fall back to the enemy portal.
		if(!owner.isHiding)
		{
			foreach (Character_Machine machine in list)
			{
				if (machine == null || machine.isDeath || !machine.gameObject.activeSelf)
					continue;

				if (owner.getDataInfo.camp_type == machine.getDataInfo.camp_type)
					continue;
			
				if (machine.isHiding && !owner.isDetect)
					continue;

				target_pos = machine.char_collider.getBodyPivot;
				
				bool direction = true;
				if ((owner.transform.right.x > 0 && target_pos.x - owner_pos.x < 0) || (owner.transform.right.x < 0 && owner_pos.x - target_pos.x < 0))
				{
					direction = false;
				}
				

				if(owner.transform.right.x < 0 && owner_pos.x - target_pos.x<0)
					continue;

				if(machine.getDataInfo.class_type == CHARACTER_CLASS.SKY && !owner.getDataInfo.isAttackClass(ATTACK_CLASS_TYPE.SKY))
					continue;
				
				target_pos = machine.char_collider.getBoxPivotRight;


				// The distance runs from the owner's body pivot to the target's right box pivot.
				// The range shrinks to each accepted offset, so later picks must be as close or
				// closer. Once a target in front is chosen, one behind cannot replace it.
				float offset = Mathf.Abs(owner_pos.x - target_pos.x);
				if (offset <= attack_range)
				{
					if (direction || !estimate_direction)
					{
						estimate_direction = direction;
						result = machine;
						attack_range = offset;
					}
				}
			}
		}




	


		if (result == null)
		{
			// The portal fallback uses full 2D distance against the range, which may have shrunk
			// already.
			Character_Machine portal_machine = owner.getDataInfo.camp_type == CHARACTER_CAMP.Ally ? this.portal_enemy : this.portal_ally;

			if (portal_machine != null)
			{
				target_pos = portal_machine.char_collider.getBodyPivot;

				float offset = (owner_pos - target_pos).magnitude;

				if (offset <= attack_range)
				{
					result = portal_machine;
					attack_range = offset;
				}
			}
		}


		return result;
	}


	public void StartSpawnAlly()
	{
		if (loadAlly != null)
			loadAlly.Spawn();
	}

	public void StartSpawnEnemy()
	{
		if (loadEnemy != null)
			loadEnemy.Spawn();
	}


	/// <summary>
	/// Uses horizontal distance only, includes dead machines and portals, and ignores anything 1000
	/// or more units away.
	/// </summary>
	public Character_Machine GetAllyNear(Vector3 pos)
	{
		float length = 1000;
		Character_Machine result = null;

		foreach (Character_Machine machine in CharacterAllyList)
		{
			float offset = Mathf.Abs(machine.transform.position.x - pos.x);
			if (offset < length)
			{
				length = offset;
				result = machine;
			}
		}

		return result;
	}

	#endregion
	// 캐릭터상요

	public static Character_Machine CreateCharacterEnemy(string charName)
	{
		// The first request for a name builds a template from the shared prefab and that enemy's
		// JSON data, then registers it with ObjectManager under the prefixed name. Later requests
		// only instantiate from it.
		string strname = "Character_Enemy_" + charName;

		if (MonoSingleton<ObjectManager>.i.IsLoadObject(strname) == false)
		{
			GameObject baseObj = MonoSingleton<GResourceManager>.i.ResourcesLoad_GameObject(GResourcePath.Resource_Prefab_Path, "Character_Enemy");
		
			if (baseObj != null)
			{
				TextAsset jsonText = MonoSingleton<GResourceManager>.i.Load_Text(GResourcePath.CharacterEnemy_Path, charName, "enemy");

				Character_Setting_Info info = baseObj.GetComponent<Character_Setting_Info>();
				info.data_info.SetData(JsonUtility.FromJson<Character_Data_Info>(jsonText.text), true);
				info.char_machine.OnInitialized();

				baseObj.name = strname;

				MonoSingleton<ObjectManager>.i.LoadObject(baseObj);
				
			}
		}


		GameObject spawnObj = MonoSingleton<ObjectManager>.i.Instantiate(strname);
		Character_Machine machine = spawnObj.GetComponent<Character_Machine>();
		return machine;
	}

	public List<Character_Machine> GetSercheMachines(CHARACTER_CAMP camp, TARGET_TRIBE trib)
	{
		List<Character_Machine> list = new List<Character_Machine>();

		List<Character_Machine> targetList = camp == CHARACTER_CAMP.Ally ? this.allys : this.enemys;

		// The flag checks are independent, so a machine matching both an attack-range flag and its
		// tribe bit is added once per match. A boss-type match skips the tribe test.
		if (trib == TARGET_TRIBE.ALL)
		{
			list.AddRange(targetList);
		}
		else
		{
			foreach (Character_Machine machine in targetList)
			{
				if ((trib & TARGET_TRIBE.MELEE) > 0)
				{
					if (machine.getDataInfo.atk_range == ATTACK_RANGE_TYPE.MELEE)
					{
						list.Add(machine);
					}
				}

				if ((trib & TARGET_TRIBE.RANGE) > 0)
				{
					if (machine.getDataInfo.atk_range == ATTACK_RANGE_TYPE.RANGE)
					{
						list.Add(machine);
					}
				}

				if ((trib & TARGET_TRIBE.BOSS) > 0)
				{
					if (machine.getDataInfo.char_type == CHARACTER_TYPE.PORTAL || machine.getDataInfo.char_type == CHARACTER_TYPE.BOSS || machine.getDataInfo.char_type == CHARACTER_TYPE.SLEEP_BOSS)
					{
						list.Add(machine);
						continue;
					}
				}

				if (((TARGET_TRIBE)machine.getDataInfo.tribe_type & trib) > 0)
				{
					list.Add(machine);
				}

			}
		}
		return list;
	}

	public List<Character_Machine> GetSercheMachines(CHARACTER_CAMP camp, TARGET_TRIBE trib, Vector3 pos, float range)
	{
		List<Character_Machine> list = new List<Character_Machine>();

		List<Character_Machine> targetList = GetSercheMachines(camp, trib);

		foreach (Character_Machine machine in targetList)
		{
			// Only horizontal distance counts, and the range is inclusive.
			float offset = Mathf.Abs(machine.char_collider.getBodyPivot.x - pos.x);
			if (range < offset)
				continue;

			list.Add(machine);
		}
		return list;
	}

	// Character_Machine 몬스터 가장 가까운 타겟
	public Character_Machine GetSercheEnemyLengthMachine(Character_Machine owner)
	{
		
		Character_Machine result = null;

		Vector3 pos = owner.transform.position;

		float length = 1000;

		// Takes the nearest living, active machine of the other camp by x, within 1000 units.
		List<Character_Machine> machines = owner.camp == CHARACTER_CAMP.Ally ? enemys : allys;

		foreach (Character_Machine machine in machines)
		{
			if (machine.isDeath || !machine.gameObject.activeInHierarchy)
				continue;

			float len = Mathf.Abs(machine.transform.position.x - pos.x);
			if (length > len)
			{
				length = len;
				result = machine;
			}
		}

		return result;
	}

	/// <summary>
	/// This scales the base damage of active and queued allies and copies it to their live data.
	/// Each call multiplies again, so two calls give ×100 and each ClearDamageUpX10 undoes one
	/// factor of 10.
	/// </summary>
	public void UpdateDamageUpX10()
	{
		foreach (Character_Machine machine in CharacterAllyList)
		{
			machine.getBaseDataInfo.Damage = machine.getBaseDataInfo.Damage* 10.0f;
			machine.getDataInfo.Damage = machine.getBaseDataInfo.Damage;
		}
		foreach (Character_Machine machine in disableAllyList)
		{
			machine.getBaseDataInfo.Damage = machine.getBaseDataInfo.Damage* 10.0f;
			machine.getDataInfo.Damage = machine.getBaseDataInfo.Damage;
		}

	}
	public void ClearDamageUpX10()
	{
		foreach (Character_Machine machine in CharacterAllyList)
		{
			machine.getBaseDataInfo.Damage = machine.getBaseDataInfo.Damage* (1.0f/10.0f);
			machine.getDataInfo.Damage = machine.getBaseDataInfo.Damage;
		}
		foreach (Character_Machine machine in disableAllyList)
		{
			machine.getBaseDataInfo.Damage = machine.getBaseDataInfo.Damage* (1.0f/10.0f);
			machine.getDataInfo.Damage = machine.getBaseDataInfo.Damage;
		}
	}
}
