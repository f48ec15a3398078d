/*
 * Pools GameObjects in FIFO queues keyed by object name and keeps pooled objects as children of
 * this transform. Prefab-based GetObject reuses a queued object or instantiates one named like the
 * prefab, so SetObject later files it back under the same key. totalCount counts all children,
 * whether handed out or queued.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;



public class ObjectPoolManager : MonoBehaviour
{
    public int totalCount
	{
		get{
			return transform.childCount;
		}
	}
	private Dictionary<string, Queue<GameObject>> dicData = new Dictionary<string, Queue<GameObject>>();

	private Queue<GameObject> GetQueue(string objName)
	{
		if (!dicData.ContainsKey(objName))
		{
			dicData.Add(objName, new Queue<GameObject>());
		}
		return dicData[objName];
	}

	// Use this for initialization
	void Start()
	{      
	}

	public GameObject PeekObject(string objName)
	{
		if (!dicData.ContainsKey(objName) || dicData[objName].Count == 0)
			return null;

		return dicData [objName].Peek ();
	}

	/// <summary>
	/// Scans children from last to first and returns the char_machine of the first one whose
	/// heroStat.ukey equals ukey, or null when none does.
	/// </summary>
	public Character_Machine getMatchine( string ukey )
	{
		int count = transform.childCount;

		for (int i = transform.childCount - 1; 
			-1 < i; 
			i--) {
			Character_Setting_Info script = transform.GetChild (i).GetComponent<Character_Setting_Info> ();
			if( script.char_machine.heroStat.ukey.Equals(ukey) )
				return script.char_machine;
		}

		return null;
	}

	/// <summary>
	/// Never instantiates: returns null when no object with this name is queued.
	/// </summary>
	public GameObject GetObject(string objName, bool enable = true)
	{
		GameObject result = null;
		Queue<GameObject> queue = GetQueue(objName);
		if (queue.Count > 0)
		{
			result = queue.Dequeue();
		}

		if (result != null && result.activeInHierarchy != enable)
			result.SetActive (enable);

		return result;
	}

	public GameObject GetObject(GameObject prefab, Vector3 position, Quaternion rotation, bool enable = true)
	{
		if (prefab == null)
		{
			return null;
		}

		GameObject result = null;
		Queue<GameObject> queue = GetQueue(prefab.name);
		if (queue.Count > 0)
		{
			result = queue.Dequeue();
			result.transform.position = position;
			result.transform.rotation = rotation;
		}

		if (result == null)
		{
			result = Instantiate(prefab, position, rotation) as GameObject;
			result.name = prefab.name;
		}

		if (result.activeInHierarchy != enable)
			result.SetActive (enable);

		return result;
	}

	public void SetObject(GameObject obj, bool enable = false)
	{
		if (obj == null)
		{
			return;
		}

		Queue<GameObject> queue = GetQueue(obj.name);
		queue.Enqueue(obj);
		// Parenting back under the pool keeps queued objects where EnableClear and totalCount find
		// them.
		obj.transform.parent = transform;

		if (obj.activeInHierarchy != enable)
			obj.SetActive (enable);
	}

	public void AddObject(GameObject prefab)
	{
		if (prefab == null)
		{
			return;
		}

		GameObject obj = Instantiate(prefab) as GameObject;
		obj.name = prefab.name;
		SetObject(obj);
	}

	/// <summary>
	/// Destroys only queued objects; objects handed out and not returned stay alive.
	/// </summary>
	public void Clear()
	{
		foreach (KeyValuePair<string, Queue<GameObject>> data in dicData)
		{
			foreach (GameObject tmpObj in data.Value)
			{
				DestroyImmediate(tmpObj);
			}
			data.Value.Clear();
		}
		dicData.Clear();
	}

	/// <summary>
	/// Returns every child not already queued to the pool, deactivated through SetObject's default
	/// of false.
	/// </summary>
	public void EnableClear()
	{
		int count = transform.childCount;
		for( int i  = 0 ; i < count ; ++i)
		{
			Transform trans = transform.GetChild (i);

			if (!GetQueue (trans.gameObject.name).Contains (trans.gameObject))
				SetObject (trans.gameObject);

		}
	}
}
