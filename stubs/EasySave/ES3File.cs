// Stand-in for Easy Save 3's ES3File: a key/value save file. The file (a path relative to
// Application.persistentDataPath unless absolute) is read when the ES3File is made; Save/Load/DeleteKey/Clear work
// on the copy in memory, and Sync writes it back. The file is one JSON object, key -> value, values written with
// JsonUtility's rules (public and [SerializeField] fields, no properties).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class ES3File
{
    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new FieldsResolver() });

    readonly string path;
    readonly Dictionary<string, JToken> values = new Dictionary<string, JToken>();

    public ES3File(string filePath)
    {
        path = Path.IsPathRooted(filePath) ? filePath : Path.Combine(Application.persistentDataPath, filePath);
        string text = File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : string.Empty;
        if (text.Trim().Length == 0) return;
        foreach (var pair in JObject.Parse(text)) values[pair.Key] = pair.Value;
    }

    public void Save<T>(string key, T value)
    {
        values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
    }

    public T Load<T>(string key)
    {
        if (!values.TryGetValue(key, out JToken token)) throw new KeyNotFoundException("Key \"" + key + "\" was not found in " + path);
        return token.ToObject<T>(serializer);
    }

    public bool KeyExists(string key) { return values.ContainsKey(key); }

    public void DeleteKey(string key) { values.Remove(key); }

    public string[] GetKeys() { return values.Keys.ToArray(); }

    public void Clear() { values.Clear(); }

    /// <summary>Writes the keys and values in memory to the file.</summary>
    public void Sync()
    {
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllBytes(path, LoadRawBytes());
    }

    /// <summary>The file's bytes as Sync would write them.</summary>
    public byte[] LoadRawBytes()
    {
        var obj = new JObject();
        foreach (var pair in values) obj[pair.Key] = pair.Value;
        return Encoding.UTF8.GetBytes(obj.ToString(Formatting.Indented));
    }

    // JsonUtility's rules for objects: public fields that are not [NonSerialized], and [SerializeField] private ones.
    class FieldsResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var fields = new List<MemberInfo>();
            for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false)) fields.Add(f);
            return fields;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.Readable = p.Writable = true;
            return p;
        }
    }
}
