using UnityEngine;

/// <summary>
/// Plain loaders over Resources and asset bundle files; the paths come from GResourcePath and end with '/'.
/// </summary>
public static class GResourceLoad
{
    public static T Resource_Object<T>(string path, string name) where T : Object
    {
        return Resources.Load<T>(path + name);
    }

    public static AssetBundle Resource_AssetBundle(string path, string name)
    {
        return AssetBundle.LoadFromFile(path + name);
    }

    /// <summary>
    /// Instantiates the prefab at path + name; null when there is no such prefab.
    /// </summary>
    public static GameObject Create_Object(string path, string name)
    {
        GameObject prefab = Resource_Object<GameObject>(path, name);
        if (prefab == null)
            return null;

        return Object.Instantiate(prefab);
    }
}
