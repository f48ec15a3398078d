/*
 * Pools GameObjects in FIFO queues keyed by name and sorts them under two child containers:
 * "enable" for handed-out objects and "disable" for pooled ones. Init finds or creates both
 * containers in Awake and is retried lazily before use. GetObject dequeues or instantiates and
 * moves the object under "enable". SetObject queues it, moves it under "disable" and deactivates
 * it, so enableCount and disableCount mirror those containers.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PoolManager : MonoBehaviour
{
	Transform tr_enable = null;
	Transform tr_disable = null;

	private Dictionary<string, Queue<GameObject>> dicData = new Dictionary<string, Queue<GameObject>>();

	private Queue<GameObject> GetQueue(string objName)
    {
        if (!dicData.ContainsKey(objName))
        {
            dicData.Add(objName, new Queue<GameObject>());
        }
        return dicData[objName];
    }

	public int enableCount
	{
		get{ return tr_enable.childCount; }
	}

	public int disableCount
	{
		get{ return tr_disable.childCount; }
	}

	void Awake()
	{
		Init ();
	}

	/// <summary>
	/// Looks up an existing child by name before creating one, so a prefab or scene that already
	/// has the containers reuses them.
	/// </summary>
	public void Init()
	{
		if( tr_enable == null )
			tr_enable = transform.Find ("enable");

		if( tr_enable == null )
		{
			tr_enable = (new GameObject ("enable")).transform;
			tr_enable.parent = transform;
		}

		if( tr_disable == null )
			tr_disable = transform.Find ("disable");

		if( tr_disable == null )
		{
			tr_disable = (new GameObject ("disable")).transform;
			tr_disable.parent = transform;
		}
	}

	void Start()
	{
	}

	public GameObject PeekObject(string objName)
	{
		if (!dicData.ContainsKey(objName) || dicData[objName].Count == 0)
			return null;

		return dicData [objName].Peek ();
	}

	public GameObject GetObject(GameObject prefab, Vector3 position) { return GetObject(prefab, position, Quaternion.identity); }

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
			// A queued object destroyed elsewhere dequeues as null in Unity; it is dropped and a
			// fresh instance is made below.
			if (result != null) {				
				result.transform.position = position;
				result.transform.rotation = rotation;
			}
        }

        if (result == null)
        {
            result = Instantiate(prefab, position, rotation) as GameObject;
            result.name = prefab.name;
        }

		if (result == null)
			return null;

		if (result.activeInHierarchy != enable)
			result.SetActive (enable);

		if (tr_enable == null) 
			Init ();

		if (tr_enable != null)
			result.transform.SetParent (tr_enable);
		else
			result.transform.parent = transform;

        return result;
    }

	/// <summary>
	/// Creates an empty queue for an unknown name as a side effect and returns 0.
	/// </summary>
	public int GetobjectCount(string name)
	{
		Queue<GameObject> queue = GetQueue( name );
		return queue.Count;
	}

	public void SetObject(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		if( tr_disable == null )
			Init();
				
		Queue<GameObject> queue = GetQueue(obj.name);
		queue.Enqueue(obj);

		if (tr_disable != null) 
		{			
			if (obj.transform.parent != tr_disable)				
				obj.transform.SetParent (tr_disable);
		}

		if( obj.activeInHierarchy )
			obj.SetActive (false);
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
	/// Empties the queues first, then destroys every child of both containers, counting down;
	/// Destroy is deferred to the end of the frame.
	/// </summary>
	public void Clear()
	{
		dicData.Clear();

		if (tr_enable != null) {
			int e_count = tr_enable.childCount;
			for (int i = e_count - 1; -1 < i; i--)
			{
				Destroy(tr_enable.GetChild (i).gameObject);				
			}
		}

		if (tr_disable != null) {

			int d_count = tr_disable.childCount;

			for (int i = d_count - 1; -1 < i; i--) {
				Destroy (tr_disable.GetChild (i).gameObject);
			}
		}
	}

	public void EnableClear()
	{
		if (tr_enable == null)
			return;

		int count = tr_enable.childCount;

		// Children are collected first because SetObject reparents them to "disable", which would
		// shift the indices of this loop.
		List<GameObject> l_obj = new List<GameObject> ();
		for( int i  = 0 ; i < count ; ++i)
		{
			Transform trans = tr_enable.GetChild (i);

			if( trans == null )
				continue;

			trans.gameObject.SetActive (false);

			l_obj.Add (trans.gameObject);
		}

		foreach (GameObject go in l_obj) {
			SetObject (go);
		}
	}
}
