/*
 * Loads prefabs, text, sprites, audio clips and sprite atlases from asset bundles. Every opened
 * bundle is kept in a static dictionary keyed by bundle name, so later loads reuse it. The Load_*
 * methods forward to ResourcesAssetLoad_* methods, which open the bundle through Load_AssetBundle,
 * call LoadAsset with the file name, and return null as soon as a step fails. GameObjects are
 * cloned through ObjectManager.i. Bundles stay open until RemoveAssets or RemoveAllAssets unloads
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class GResourceManager : MonoSingleton<GResourceManager>
{
    /// <summary>
    /// The dictionary is static, so every instance shares it. An entry is added only after
    /// Load_AssetBundle opens a bundle successfully.
    /// </summary>
    private static Dictionary<string, AssetBundle> m_AssetBundle = new Dictionary<string, AssetBundle>();

    public override void Init()
    {
        m_Instance = this;
    }

    void Start()
    {
        Debug.Log("Application.persistentDataPath : " + Application.persistentDataPath);
        Debug.Log("Application.streamingAssetsPath : " + Application.streamingAssetsPath);
    }

    /// <summary>
    /// Unloads each cached bundle and then empties the cache, so the next request reopens the
    /// bundle through GResourceLoad. Passing true also destroys objects already loaded from those
    /// bundles.
    /// </summary>
    public void RemoveAllAssets(bool unloadAllLoadedObjects = false)
    {
        foreach (var data in m_AssetBundle)
        {
            data.Value.Unload(unloadAllLoadedObjects);
        }
        m_AssetBundle.Clear();
    }

    public void RemoveAssets(string assetFileName, bool unloadAllLoadedObjects = false)
    {
        if (!m_AssetBundle.ContainsKey(assetFileName))
            return;

        m_AssetBundle[assetFileName].Unload(unloadAllLoadedObjects);
        m_AssetBundle.Remove(assetFileName);
    }

    /// <summary>
    /// Every effect comes from the bundle named effect, under Effect_Path plus the subfolder for
    /// its type. Effects_Path has four entries, so an EFFECT_TYPE whose integer value is 4 or more
    /// throws IndexOutOfRangeException.
    /// </summary>
    public GameObject Load_Effect(EFFECT_TYPE type, string fileName)
    {
        return Load_GameObject(GResourcePath.Effect_Path + GResourcePath.Effects_Path[(int)type], fileName, "effect");
    }

    /// <summary>
    /// A cached entry is returned as it is, so path is ignored for a name already known. A failed
    /// open returns null and is not cached, so the next call tries again. The null test on a cached
    /// entry also catches a bundle that Unity has since destroyed, because a destroyed
    /// UnityEngine.Object compares equal to null.
    /// </summary>
    public AssetBundle Load_AssetBundle(string path, string assetFileName)
    {
        AssetBundle assets = null;

        if (m_AssetBundle.ContainsKey(assetFileName))
        {
            assets = m_AssetBundle[assetFileName];

            if (assets == null) return null;
        }
        else
        {
            assets = GResourceLoad.Resource_AssetBundle(path, assetFileName);
            if (assets == null) return null;

            m_AssetBundle.Add(assetFileName, assets);
        }

        return assets;
    }

    public GameObject Load_GameObject(string path, string fileName, string assetFileName = "")
    {
        return ResourcesAssetLoad_GameObject(path, fileName, assetFileName);
    }

    /// <summary>
    /// This is the only loader that uses GResourceLoad.Resource_Object instead of a bundle. With
    /// isManager the clone comes through ObjectManager's pool; otherwise it is a plain
    /// Object.Instantiate at the prefab's own position and rotation.
    /// </summary>
    public GameObject ResourcesLoad_GameObject(string path, string fileName, bool isManager = true)
    {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(fileName))
            return null;

        GameObject obj = null;

        GameObject prefab = GResourceLoad.Resource_Object<GameObject>(path, fileName);
        if (prefab != null)
        {
            if (isManager)
                obj = ObjectManager.i.Instantiate(prefab) as GameObject;
            else
                obj = Object.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
        }

        return obj;
    }

    public GameObject ResourcesAssetLoad_GameObject(string path, string fileName)
    {
        // The bundle name is taken to be the same as the asset name.
        return ResourcesAssetLoad_GameObject(path, fileName, fileName);
    }

    public GameObject ResourcesAssetLoad_GameObject(string path, string fileName, string assetFileName)
    {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(fileName))
            return null;

        GameObject obj = null;

        AssetBundle assets = Load_AssetBundle(path, assetFileName);

        if (assets == null)
            return null;

        GameObject prefab = assets.LoadAsset<GameObject>(fileName);

        if (prefab == null)
            return null;

        obj = ObjectManager.i.Instantiate(prefab) as GameObject;

        return obj;
    }

    public TextAsset Load_Text(string path, string fileName, string assetFileName = "")
    {
        return ResourcesAssetLoad_Text(path, fileName, assetFileName);
    }

    public TextAsset ResourcesAssetLoad_Text(string path, string fileName)
    {
        return ResourcesAssetLoad_Text(path, fileName, fileName);
    }

    public TextAsset ResourcesAssetLoad_Text(string path, string fileName, string assetFileName)
    {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(fileName))
            return null;

        AssetBundle assets = Load_AssetBundle(path, assetFileName);

        if (assets == null)
            return null;

        TextAsset patch = assets.LoadAsset<TextAsset>(fileName);

        if (patch == null)
            return null;

        return patch;
    }

    public Sprite Load_Sprite(string path, string fileName, string assetFileName = "")
    {
        return ResourcesAssetLoad_Sprite(path, fileName, assetFileName);
    }

    public Sprite ResourcesAssetLoad_Sprite(string path, string fileName, string assetFileName = "")
    {
        AssetBundle assets = Load_AssetBundle(path, assetFileName);

        if (assets == null)
            return null;

        Sprite sprite = assets.LoadAsset<Sprite>(fileName);

        return sprite;
    }

    /// <summary>
    /// Sounds_Path has five entries, so sound_type must have an integer value from 0 to 4. The
    /// asset name is sound.sound_name.
    /// </summary>
    public AudioClip Load_Sound(Sound_Info sound, string assetFileName = "", string ext = "")
    {
        string path = GResourcePath.Sound_Path + GResourcePath.Sounds_Path[(int)sound.sound_type];

        return Load_AudioClip(path, sound.sound_name, assetFileName, ext);
    }

    public AudioClip Load_AudioClip(string path, string fileName, string assetFileName = "", string ext = "")
    {
        return ResourcesAssetLoad_AudioClip(path, fileName, assetFileName, ext);
    }

    public AudioClip ResourcesAssetLoad_AudioClip(string path, string fileName, string assetFileName, string ext)
    {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(fileName))
            return null;

        AssetBundle assets = Load_AssetBundle(path, assetFileName);

        if (assets == null)
            return null;

        AudioClip clip = assets.LoadAsset<AudioClip>(fileName);

        if (clip == null)
            return null;

        return clip;
    }

    public SpriteAtlas Load_Atlas(string path, string fileName, string assetFileName = "")
    {
        return ResourcesAssetLoad_Atlas(path, fileName, assetFileName);
    }

    public SpriteAtlas ResourcesAssetLoad_Atlas(string path, string fileName, string assetFileName)
    {
        if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(fileName))
            return null;

        AssetBundle assets = Load_AssetBundle(path, assetFileName);

        if (assets == null)
            return null;

        SpriteAtlas atlas = assets.LoadAsset<SpriteAtlas>(fileName);

        if (atlas == null)
            return null;

        return atlas;
    }
}
