using UnityEngine;

/// <summary>
/// A row of child objects (stars, class icons, stat labels) of which the first n are shown.
/// </summary>
public class ObjectArrayActive : MonoBehaviour
{
    public GameObject[] objects = new GameObject[0];

    public void SetArrayActive(int count)
    {
        for (int n = 0; n < objects.Length; ++n)
        {
            bool active = n < count;
            if (objects[n] != null && objects[n].activeSelf != active)
                objects[n].SetActive(active);
        }
    }

    public GameObject GetObject(int index)
    {
        return objects[index];
    }

    public T[] GetObjects<T>()
    {
        T[] result = new T[objects.Length];
        for (int n = 0; n < objects.Length; ++n)
            result[n] = objects[n] == null ? default(T) : objects[n].GetComponent<T>();
        return result;
    }
}
