/*
 * Base for table loaders. LoadFile and LoadResource fetch a text asset and pass its text to the
 * subclass's Load only when it is non-empty. GetText returns the raw text, or an empty string when
 * the asset is missing.
 */
using UnityEngine;

public abstract class TableData
{
    public string GetText(string path, string file)
    {
        TextAsset text = GResourceManager.i.Load_Text( path, file, "table");
        if (text == null)
            return string.Empty;

        return text.text;
    }

    public void LoadFile(string path, string file)
    {   
        TextAsset text = GResourceManager.i.Load_Text( path, file, "table" );

        if (text != null && string.IsNullOrEmpty(text.text) == false)
        {
            Load(text.text);
        }
    }

    public void LoadResource(string file)
    {
        TextAsset text = Resources.Load<TextAsset>(file);

        if (text != null && string.IsNullOrEmpty(text.text) == false)
        {
            Load(text.text);
        }
    }

    public abstract void Load(string text);
}
