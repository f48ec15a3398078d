/*
 * Acts as the front end to a PoolManager on the same object. It keeps a map from name to
 * registered original, prewarms pool copies of those originals, and hands out and takes back
 * instances through the pool while copying its enabled and disabled counts. Init must run before
 * the other calls, because it creates the pool component and the hidden "object" parent that holds
 * originals. Instantiate by name looks in the map first and then asks the pool to peek an object
 * with that name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectManager : MonoSingleton<ObjectManager>
{
    /// <summary>
    /// An inspector entry: a prefab and how many copies Init prewarms, subject to the cap in Load.
    /// </summary>
    [System.Serializable]
    public class ObjectData
    {
        public GameObject prefab;
        public int count;
    }

    /// <summary>
    /// These copy the PoolManager counts and are refreshed after each get, return or EnableClear.
    /// ClearObject sets them to zero.
    /// </summary>
    public int enableCount = 0;
    public int disableCount = 0;
    public int totalCount = 0;

    public int objectcount;

    /// <summary>
    /// The per-name cap that Load applies to prewarmed copies.
    /// </summary>
    const int OBJ_MAX = 4;

    Dictionary<string, GameObject> dicOrgData = new Dictionary<string, GameObject>();

    Transform tr_object;

    public ObjectData[] data = new ObjectData[0];
    PoolManager manager;

    public static void InitData()
    {
        if (!ObjectManager.IsInstance())
            GResourceLoad.Create_Object(GResourcePath.Resource_Prefab_Path, "ObjectManager");
    }

    public override void Init()
    {
        m_Instance = this;

        manager = GetComponent<PoolManager>();
        if (manager == null)
            manager = gameObject.AddComponent<PoolManager>();

        manager.Init();

        // Reuses an existing child named object or creates one, so calling Init again does not add
        // a second parent.
        if (tr_object == null)
            tr_object = transform.Find("object");

        if (tr_object == null)
        {
            tr_object = new GameObject("object").transform;
            tr_object.parent = transform;
        }

        foreach (var item in data)
        {
            if (item == null || item.prefab == null) continue;

            Load(item.prefab, item.count);
        }
    }

    public static void OnNull()
    {
        m_Instance = null;
    }

    public void ClearObject()
    {
        enableCount = disableCount = totalCount = 0;
        manager.Clear();
    }

    /// <summary>
    /// Forgets the originals and destroys the parent that holds them. LoadObject with a count calls
    /// Init again to recreate the parent once it is null.
    /// </summary>
    public void ClearData()
    {
        dicOrgData.Clear();

        if (tr_object != null)
        {
            Object.Destroy(tr_object.gameObject);
            tr_object = null;
        }
    }

    //메모리 해제
    public void Clear()
    {
        ClearObject();
        ClearData();
    }

    //늘어난 오브젝트 개수가 비활성화 리스트보다 많으면 초과분은 삭제한다
    //씬이 끝날때 한번씩 해주면 되겠다
    public void EnableClear()
    {
        manager.EnableClear();

        enableCount = manager.enableCount;
        disableCount = manager.disableCount;
        totalCount = enableCount + disableCount;
    }

    public bool IsLoadObject(string objName)
    {
        return dicOrgData.ContainsKey(objName);
    }

    public void LoadObject(string objName, int count)
    {
        // An unknown name passes null, and Load then returns without doing anything.
        GameObject orgObj = dicOrgData.ContainsKey(objName) ? dicOrgData[objName] : null;
        Load(orgObj, count);
    }

    public void LoadObject(GameObject newObj)
    {
        // Parks the object under the hidden parent and disables it. Only the first object with a
        // given name is kept as the original, and this overload prewarms no pool copies.
        newObj.transform.parent = tr_object;

        if (newObj.activeInHierarchy)
            newObj.SetActive(false);

        if (!dicOrgData.ContainsKey(newObj.name))
            dicOrgData.Add(newObj.name, newObj);

        objectcount = dicOrgData.Count;
    }

    public void LoadObject(GameObject newObj, int count)
    {
        if (newObj == null)
            return;

        // Rebuilds the parent after ClearData. Init also prewarms the inspector data again.
        if (tr_object == null)
            Init();

        newObj.transform.parent = tr_object;

        if (newObj.activeInHierarchy)
            newObj.SetActive(false);

        Load(newObj, count);
    }

    public void Load(GameObject newObj, int count)
    {
        if (newObj == null)
            return;

        if (!dicOrgData.ContainsKey(newObj.name))
            dicOrgData.Add(newObj.name, newObj);

        objectcount = dicOrgData.Count;

        // Caps prewarming at OBJ_MAX copies per name. With 3 already counted and a request for 5,
        // count becomes 1; with 4 or more counted, count drops to zero or below and the loop adds
        // nothing.
        int pooledCount = manager.GetobjectCount(newObj.name);

        if (pooledCount + count > OBJ_MAX)
        count = OBJ_MAX - pooledCount;

        for (int i = 0; i < count; i++)
        {
            manager.AddObject(newObj);
        }
    }

    public GameObject GetOrgData(string orgName)
    {
        return dicOrgData.ContainsKey(orgName) ? dicOrgData[orgName] : null;
    }

    public GameObject Instantiate(string objName)
    {
        return Instantiate(objName, true);
    }

    public GameObject Instantiate(string objName, bool enable)
    {
        // Tries the map first and then the pool's peek, and returns null if neither knows the
        // name. Without a given position, the prefab's own transform is used.
        GameObject prefab = dicOrgData.ContainsKey(objName) ? dicOrgData[objName] : null;

        if (prefab == null)
        {
            prefab = manager.PeekObject(objName);
        }

        return prefab == null ? null : Instantiate(prefab, prefab.transform.position, prefab.transform.rotation, enable);
    }

    public GameObject Instantiate(string objName, Vector3 position, Quaternion rotation)
    {
        return Instantiate(objName, position, rotation, true);
    }

    public GameObject Instantiate(string objName, Vector3 position, Quaternion rotation, bool enable)
    {
        GameObject prefab = dicOrgData.ContainsKey(objName) ? dicOrgData[objName] : null;

        if (prefab == null)
        {
            prefab = manager.PeekObject(objName);
        }

        return prefab == null ? null : Instantiate(prefab, position, rotation, enable);
    }

    public GameObject Instantiate(GameObject prefab)
    {
        return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation, true);
    }

    public GameObject Instantiate(GameObject prefab, bool enable)
    {
        return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation, enable);
    }

    public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Instantiate(prefab, position, rotation, true);
    }

    /// <summary>
    /// Every other Instantiate overload ends here, and this is where objects are taken from the
    /// pool. The counts are copied back afterwards.
    /// </summary>
    public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, bool enable)
    {
        if (prefab == null)
            return null;

        GameObject objClone = manager.GetObject(prefab, position, rotation, enable);

        enableCount = manager.enableCount;
        disableCount = manager.disableCount;
        totalCount = enableCount + disableCount;

        return objClone;
    }

    /// <summary>
    /// Hands the object back to the pool instead of destroying it.
    /// </summary>
    public void Destroy(GameObject obj)
    {
        manager.SetObject(obj);

        enableCount = manager.enableCount;
        disableCount = manager.disableCount;
        totalCount = enableCount + disableCount;
    }
}
